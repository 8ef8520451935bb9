namespace com.belrabex.util.ui.component
{
	public class TextArea : TextComponent {
		public static readonly string CLASS_TEXT_AREA = "textArea";

		/// <summary>
		/// The base constructor runs first, so this adds CLASS_TEXT_AREA after the TextComponent
		/// classes.
		/// </summary>
		public TextArea() {
			addClass(CLASS_TEXT_AREA);
		}

		/**
		 * Creates and returns a new TextArea with the label set to label .
		 *
		 * @param label
		 *            the short label to appear before the text
		 * @return new TextArea
		 */
		public static TextArea newWithLabel(string label) {
			TextArea textArea = new TextArea();
			textArea.setLabel(label);
			return textArea;
		}

		/**
		 * Creates and returns a new TextArea with the placeholder set to placeholder .
		 *
		 * @param placeholder
		 *            the text to display in grey inside the input if the text is empty
		 * @return new TextArea
		 */
		public static TextArea newWithPlaceholder(string placeholder) {
			TextArea textArea = new TextArea();
			textArea.setPlaceholder(placeholder);
			return textArea;
		}

		/**
		 * Creates and returns a new TextArea with the label set to label and the place
		 * holder set to placeholder .
		 *
		 * @param label
		 *            the short label to appear before the text
		 * @param placeholder
		 *            the text to display in grey inside the input if the text is empty
		 * @return new TextArea
		 */
		public static TextArea newWithLabelAndPlaceholder(string label, string placeholder) {
			// setLabel adds or removes CLASS_TEXT_COMPONENT_WITH_LABEL depending on the label
			// length. A null label throws there because its Length is read.
			TextArea textArea = new TextArea();
			textArea.setPlaceholder(placeholder);
			textArea.setLabel(label);
			return textArea;
		}

	}
}
