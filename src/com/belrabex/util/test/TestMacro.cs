/*
 * Holds the TestSequence children added while unserializing a macro element; its id is always
 * null, and running it checks nothing.
 */
using System; 
using com.belrabex.std;
using com.belrabex.util.sys;

namespace com.belrabex.util.test {
public class TestMacro : Test {
	private Array<TestSequence> sequences;
	public TestMacro() {
		this.sequences = new Array<TestSequence>();
	}

	public void addSequence(Object o) {
		this.sequences.push((TestSequence)o);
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
