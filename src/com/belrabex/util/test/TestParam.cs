/*
 * Holds a named string value behind getter and setter pairs.
 */
using com.belrabex.std;

namespace com.belrabex.util.test {
public class TestParam {
	private string name;
	private string value;
	public TestParam() {
		// Value starts empty; name stays null until set.
		value = "";
	}

	public string getValue() {
		return value;
	}

	public void setValue(string value) {
		this.value = value;
	}

	public string getName() {
		return name;
	}

	public void setName(string name) {
		this.name = name;
	}
}
}
