using com.belrabex.std;
using com.belrabex.util.type;

namespace com.belrabex.util.xml
{
	/**
	 * Class to use the attributes of an XML tag.
	 */
	public class Attributes {

		/// <summary>
		/// names keeps insertion order for index access. values maps each name to its current
		/// value.
		/// </summary>
		private Array<string> names;
		private Hash<string> values;

		/**
		 * Constructor.
		 */
		public Attributes() {
			names = new Array<string>();
			values = new Hash<string>();
		}

		/**
		 * Gets the name of an attribute.
		 * 
		 * @param i the number of the attribute
		 * @return the name
		 */
		public string getName(int i) {
			// An index outside 0..getLength()-1 fails here.
			return names[i];
		}

		/**
		 * Gets the value of an attribute.
		 * 
		 * @param i the number of the attribute
		 * @return the value
		 */
		public string getValue(int i) {
			return values.get(getName(i));
		}

		/**
		 * Gets the value assigned to an attribute name.
		 * 
		 * @param name the name of the attribute
		 * @return the value
		 */
		public string getValueFromName(string name) {
			return values.get(name);
		}

		/**
		 * Adds a new attribute from its name and value.
		 * 
		 * @param name the name of the attribute
		 * @param value the value of the attribute
		 */
		public void add(string name, string value) {
			// A repeated name keeps its first position and only replaces the value. For example,
			// add("a","1") then add("a","2") gives a length of 1 and the value "2".
			if (Arrays.indexOfElement(names, name) == -1) names.push(name);
			values.set(name, value);
		}

		/**
		 * Returns the length (number of attributes) of this Attributes 
		 * object.
		 * 
		 * @return the length of this Attributes object.
		 */
		public int getLength() {
			return names.Length;
		}

	}
}
