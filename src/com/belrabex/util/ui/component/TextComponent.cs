/*
 * Text field base: holds the text, label, placeholder and an optional change action, and keeps CSS
 * classes in step with whether the text and the label are empty. Only setValue reports a state
 * change and runs the action; label and placeholder updates do not.
 */
using com.belrabex.util.ui.interaction;

namespace com.belrabex.util.ui.component
{
	public class TextComponent : Component, Field {
		public static readonly string CLASS_TEXT_COMPONENT = "textComponent";
		public static readonly string CLASS_TEXT_COMPONENT_EMPTY = "textComponentEmpty";
		public static readonly string CLASS_TEXT_COMPONENT_WITH_LABEL = "textComponentWithLabel";

		private string text;
		private string label;
		private string placeholder;
		private Action changeAction;

		public TextComponent() {
			// The empty class is added up front because text starts as the empty string.
			addClass(CLASS_TEXT_COMPONENT).addClass(CLASS_TEXT_COMPONENT_EMPTY);
			text = "";
			placeholder = "";
			label = "";
			changeAction = null;
		}

		public Action getChangeAction() {
			return changeAction;
		}

		public bool isEmpty() {
			return text.Length == 0;
		}

		public string getPlaceholder() {
			return placeholder;
		}

		public void setPlaceholder(string placeholder) {
			this.placeholder = placeholder;
		}

		public string getLabel() {
			return label;
		}

		public void setLabel(string label) {
			this.label = label;
			if (this.label.Length > 0) {
				addClass(CLASS_TEXT_COMPONENT_WITH_LABEL);
			} else {
				removeClass(CLASS_TEXT_COMPONENT_WITH_LABEL);
			}
		}

		public void setChangeAction(Action action) {
			changeAction = action;
		}

		public string getValue() {
			return text;
		}

		public void setValue(string value) {
			// Equal text returns early, so setting the same value again causes no change
			// notification and no action; value must not be null.
			if (value.Equals(text)) {
				return;
			}
			text = value;
			changeState();
			if (text.Length == 0) {
				addClass(CLASS_TEXT_COMPONENT_EMPTY);
			} else {
				removeClass(CLASS_TEXT_COMPONENT_EMPTY);
			}
			if (changeAction != null) {
				performAction(changeAction);
			}
		}

		public Component getComponent() {
			return this;
		}

	}
}
