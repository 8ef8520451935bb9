/*
 * A single-choice picker whose options are buttons inside the context panel it inherits from
 * MenuItem. The options are kept in a sorted map from value to button. addValue and
 * addValueWithIcon register an option, and the first option registered becomes the current value.
 * Clicking an option calls back into actionPerformed, which runs pickValue and hides the panel.
 * pickValue either copies the option's text onto the dropdown or, when text display is off, marks
 * the option with the ticked class, and then fires the change action.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class Dropdown : MenuItem, Field, com.belrabex.util.ui.interaction.ActionListener {
		public static readonly string CLASS_DROPDOWN = "dropdown";
		public static readonly string CLASS_DROPDOWN_DIALOG = "dropdownDialog";
		public static readonly string CLASS_DROPDOWN_HIDE_TEXT = "dropdownHideText";
		public static readonly string CLASS_DROPDOWN_TICKABLE = "dropdownTickable";
		public static readonly string CLASS_DROPDOWN_TICKED = "dropdownTicked";
		/// <summary>
		/// Maps each option value to its button; pickValue and setDisplayText look up the current
		/// option here to retitle or tick it.
		/// </summary>
		private com.belrabex.util.type.SortedHash<Button> buttons;
		/// <summary>
		/// Null until the first option is added.
		/// </summary>
		private string currentValue;
		private Action changeAction;
		private bool displayText;
		public Dropdown() {
			addClass(CLASS_DROPDOWN);
			getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_LEFT);
			getContextPanel().addClass(CLASS_DROPDOWN_DIALOG);
			buttons = new com.belrabex.util.type.SortedHash<Button>();
			currentValue = null;
			changeAction = null;
			displayText = true;
		}
		public Dropdown addValue(string value, string text) {
			// The button's Action is built from the value, so actionPerformed can read the value
			// back from the action id.
			Button btn = Button.newWithText(text, new Action(value, null), this);
			btn.getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_LEFT);
			buttons.set(value, btn);
			getContextPanel().addComponent(btn);
			// The first value added is selected at once, which fires the change action if one is
			// already set.
			if (currentValue == null) {
				pickValue(value);
			}
			return this;
		}
		public Dropdown addValueWithIcon(string value, string tooltip, Icon icon) {
			Button btn = Button.newWithIcon(tooltip, icon, new Action(value, null), this);
			btn.getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_LEFT);
			buttons.set(value, btn);
			getContextPanel().addComponent(btn);
			if (currentValue == null) {
				pickValue(value);
			}
			return this;
		}
		public void pickValue(string value) {
			// Picking the value already held, or null while nothing is held, does nothing and
			// fires no change action.
			if ((value == null && currentValue == null) || (value != null && value.Equals(currentValue))) {
				return;
			}
			// A value with no registered button is ignored, and the current value stays as it was.
			if (buttons.exists(value)) {
				// Untick the previous option first so at most one button carries the ticked class.
				if (currentValue != null && buttons.exists(currentValue)) {
					buttons.get(currentValue).removeClass(CLASS_DROPDOWN_TICKED);
				}
				Button btn = buttons.get(value);
				// In text mode the dropdown shows the chosen option's text. Otherwise the option
				// itself is ticked in the panel.
				if (displayText) {
					setText(btn.getText());
				} else {
					btn.addClass(CLASS_DROPDOWN_TICKED);
				}
				currentValue = value;
				if (changeAction != null) {
					// Runs after currentValue is updated, so a handler reading getValue sees the
					// new value.
					performAction(changeAction);
				}
			}
		}
		public Action getChangeAction() {
			return changeAction;
		}
		public void setChangeAction(Action action) {
			changeAction = action;
		}
		public string getValue() {
			return currentValue;
		}
		public void setValue(string value) {
			// Lets Form set the value; it follows pickValue's rules, so unknown values are
			// ignored.
			pickValue(value);
		}
		public Component getComponent() {
			return this;
		}
		public void setDisplayText(bool displayText) {
			this.displayText = displayText;
			// Switching modes swaps the hide-text and tickable classes and re-applies the current
			// option's text or tick.
			if (displayText) {
				removeClass(CLASS_DROPDOWN_HIDE_TEXT);
				getContextPanel().removeClass(CLASS_DROPDOWN_TICKABLE);
				if (currentValue != null && buttons.exists(currentValue)) {
					Button btn = buttons.get(currentValue);
					setText(btn.getText());
				}
			} else {
				addClass(CLASS_DROPDOWN_HIDE_TEXT);
				getContextPanel().addClass(CLASS_DROPDOWN_TICKABLE);
				// Clears the dropdown's own text, since in this mode the chosen option is shown
				// only by its tick.
				setText(null);
				if (currentValue != null && buttons.exists(currentValue)) {
					Button btn = buttons.get(currentValue);
					btn.addClass(CLASS_DROPDOWN_TICKED);
				}
			}
		}
		public bool isTextDisplayed() {
			return displayText;
		}
		public void actionPerformed(com.belrabex.util.ui.interaction.ActionEvent e) {
			// The action id is used as the value to pick, and the context panel is then hidden.
			pickValue(e.getAction().getId());
			getContextPanel().setVisible(false);
		}
	}
}
