/*
 * Runs a group of tests in order against one shared Assertions object and records a result for
 * each test. Each result comes from the change in the shared assertion and error counters across
 * that test's run. addObject keeps tests and results index-aligned, and test relies on that when
 * it reads results[i].
 */
using System;
using com.belrabex.std;

namespace com.belrabex.util.test {
	/// <summary>This class defines a group of tests.</summary>
	/// <remarks>A file is defined by the tags &lt;test id="" level="0" desc="" file&gt; ... &lt;test
	/// file&gt;.</remarks>
	public class TestFile : Test {
		private string id;
		private Array<Test> tests;
		private Array<TestResult> results;
		public TestFile():base() {
			tests = new Array<Test>();
			results = new Array<TestResult>();
		}

		public void addObject(object obj) {
			Test x = (Test)obj;
			tests.push(x);
			results.push(new TestResult(x));
		}
		
		public virtual void test(Assertions ass) {
			int i;
			int old_n = 0;
			int old_errors = 0;
			for (i = 0; i < tests.Length; i++) {
				Test t = tests[i];
				string tid = t.getId();
				// A skipped test keeps whatever its result already held. The running counters stay
				// valid because no assertions are made for it.
				if (ass.ignoreTest(tid, 1)) {
					Console.WriteLine("Ignoring test: " + tid);
					continue;
				}
				TestResult tresult = results[i];
				tresult.n = 1;
				tresult.errors = 0;
				tresult.status = "ok";
				try {
					t.test(ass);
					if (ass.errors > old_errors) {
					   tresult.status = "failed";
					}
					tresult.errors = ass.errors - old_errors;
				}
				catch (Exception e) {
					ass.testAssert(false, com.belrabex.system.StackTrace.getStackTrace(e));
					tresult.errors = ass.errors - old_errors;
					tresult.status = "failed";
				}
				// Example: if ass.n moves from 4 to 7 and ass.errors from 1 to 2, the result gets
				// n=3, errors=1 and status failed.
				tresult.n = ass.n - old_n;
				old_n = ass.n;
				old_errors = ass.errors;
			}
		}

		public string getId() {
			return id;
		}

		public void setId(string id) {
			this.id = id;
		}

		public int getLength() {
			return tests.Length;
		}

		public Array<Test> getTests() {
			return tests;
		}
		public Array<TestResult> getResults() {
			return results;
		}
	}
}
