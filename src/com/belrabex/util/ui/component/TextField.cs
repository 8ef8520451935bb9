namespace com.belrabex.util.ui.component
{
	public class TextField : TextComponent {
		public static readonly string CLASS_TEXT_FIELD = "textField";

		/// <summary>
		/// The base constructor runs first, so this adds CLASS_TEXT_FIELD after the TextComponent
		/// classes.
		/// </summary>
		public TextField() {
			addClass(CLASS_TEXT_FIELD);
		}

		/**
		 * Creates and returns a new TextField with the label set to label .
		 *
		 * @param label
		 *            the short label to appear before the text
		 * @return new TextField
		 */
		public static TextField newWithLabel(string label) {
			TextField textField = new TextField();
			textField.setLabel(label);
			return textField;
		}

		/**
		 * Creates and returns a new TextField with the placeholder set to
		 * placeholder .
		 *
		 * @param placeholder the text to display in grey inside the input if the text is empty
		 * @return new TextField
		 */
		public static TextField newWithPlaceholder(string placeholder) {
			TextField textField = new TextField();
			textField.setPlaceholder(placeholder);
			return textField;
		}

		/**
		 * Creates and returns a new TextField with the label set to label and
		 * the placeholder set to placeholder .
		 *
		 * @param label
		 *            the short label to appear before the text
		 * @param placeholder
		 *            the text to display in grey inside the input if the text is empty
		 * @return new TextField
		 */
		public static TextField newWithLabelAndPlaceholder(string label, string placeholder) {
			// setLabel adds or removes CLASS_TEXT_COMPONENT_WITH_LABEL depending on the label
			// length. A null label throws there because its Length is read.
			TextField textField = new TextField();
			textField.setPlaceholder(placeholder);
			textField.setLabel(label);
			return textField;
		}

	}
}
