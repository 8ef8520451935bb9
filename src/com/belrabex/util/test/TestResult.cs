/*
 * Holds errors, n, status and the Test passed to its constructor.
 */
using com.belrabex.std;

namespace com.belrabex.util.test {
public class TestResult {

	public int errors;
	public int n;
	public string status;
	public Test parent;
	public TestResult (Test parent) {
		this.parent = parent;
	}
}
}
