/*
 * Holds a text string that is set and read as it stands. The factories create a label and add one
 * extra style class: important, header or tiny.
 */
namespace com.belrabex.util.ui.component {
	public class Label : Component {
		public static readonly string CLASS_LABEL = "label";
		public static readonly string CLASS_LABEL_TINY = "labelTiny";
		public static readonly string CLASS_LABEL_IMPORTANT = "labelImportant";
		public static readonly string CLASS_LABEL_HEADER = "labelHeader";
		private string text;
		public Label() {
			addClass(CLASS_LABEL);
			text = null;
		}
		public static Label newWithText(string text) {
			Label label = new Label();
			label.setText(text);
			return label;
		}
		public static Label newImportantWithText(string text) {
			Label label = newWithText(text);
			label.addClass(CLASS_LABEL_IMPORTANT);
			return label;
		}
		public static Label newHeaderWithText(string text) {
			Label label = newWithText(text);
			label.addClass(CLASS_LABEL_HEADER);
			return label;
		}
		public static Label newTinyWithText(string text) {
			Label label = newWithText(text);
			label.addClass(CLASS_LABEL_TINY);
			return label;
		}
		public string getText() {
			return text;
		}
		public void setText(string text) {
			this.text = text;
			// Signals a state change on every call, even when the text is the same.
			changeState();
		}
	}
}
