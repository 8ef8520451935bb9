using System; 
using com.belrabex.std;

namespace com.belrabex.util.test {
public class TestSequence {
	private Array<Object> ts;
	public TestSequence() {
		ts = new Array<Object>();
	}

	public void addObject(Object o) {
		this.ts.push(o);
	}
}
}
