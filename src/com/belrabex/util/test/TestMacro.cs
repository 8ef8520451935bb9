using System; 
using com.belrabex.std;
using com.belrabex.util.sys;

namespace com.belrabex.util.test {
public class TestMacro : Test {
	private Array<TestSequence> ss;
	private TestSequence seq;
	public TestMacro() {
		this.ss = new Array<TestSequence>();
	}

	public void addSequence(Object o) {
		TestSequence s = (TestSequence)o;
		this.ss.push(s);
	}

	public string getId() {
		return null;
	}

	public void setId(string id) {
	}

	public void test(Assertions ass) {
	}
}
}
