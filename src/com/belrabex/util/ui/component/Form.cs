/*
 * Lays fields out as rows of a List and keeps a map from field name to Field, so values can be
 * read or written as a name-to-string hash. A field with a caption gets a label row, and one
 * without a caption fills the text slot of its row.
 */
namespace com.belrabex.util.ui.component {
	public class Form : List {
		public static readonly string CLASS_FORM = "form";
		private com.belrabex.std.Hash<Field> fields;
		public Form() {
			addClass(CLASS_FORM);
			fields = new com.belrabex.std.Hash<Field>();
		}
		public void addField(string name, string text, string description, Field field) {
			if (text == null) {
				// With no caption, the field's component takes the text slot of a row with no
				// indentation.
				addCustomItem(null, field.getComponent(), null, 0);
			} else {
				// With a caption, the caption becomes the row label and the field sits in the
				// right-aligned secondary slot.
				addItem(null, text, field.getComponent());
			}
			fields.set(name, field);
		}
		public com.belrabex.std.Hash<string> getValues() {
			com.belrabex.std.Hash<string> values = new com.belrabex.std.Hash<string>();
			com.belrabex.std.Iterator<string> keys = fields.keys();
			while (keys.hasNext()) {
				string key = keys.next();
				values.set(key, fields.get(key).getValue());
			}
			return values;
		}
		/// <summary>
		/// Keys in values that have no registered field are skipped, and fields missing from values
		/// keep their current value.
		/// </summary>
		public void setValues(com.belrabex.std.Hash<string> values) {
			com.belrabex.std.Iterator<string> keys = values.keys();
			while (keys.hasNext()) {
				string key = keys.next();
				Field field = fields.get(key);
				if (field != null) {
					fields.get(key).setValue(values.get(key));
				}
			}
		}
	}
}
