/*
 * Collects the child objects the unserializer passes to addObject, in document order.
 */
using System; 
using com.belrabex.std;

namespace com.belrabex.util.test {
public class TestSequence {
	private Array<Object> objects;
	public TestSequence() {
		objects = new Array<Object>();
	}

	public void addObject(Object o) {
		this.objects.push(o);
	}
}
}
