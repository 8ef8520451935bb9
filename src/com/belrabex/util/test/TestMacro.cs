using System; 
using com.belrabex.std;
using com.belrabex.util.sys;

namespace com.belrabex.util.test {
public class TestMacro : Test {
	private Array<TestSequence> sequences;
	private TestSequence seq;
	public TestMacro() {
		this.sequences = new Array<TestSequence>();
	}

	public void addSequence(Object o) {
		TestSequence s = (TestSequence)o;
		this.sequences.push(s);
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
