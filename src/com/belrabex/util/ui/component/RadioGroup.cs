/*
 * A panel of mutually exclusive RadioButtons or ChoiceChips, keyed by value, with at most one
 * checked at a time. A button added with a panel gets an indented panel placed right after it,
 * which is shown only while that value is selected. The first option added becomes selected.
 * setSelectedValue unchecks and hides the old choice, checks and shows the new one, then fires the
 * change action. stateChanged forwards user checks into setSelectedValue.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class RadioGroup : FlowPanel, com.belrabex.util.ui.interaction.ChangeListener, Field {
		public static readonly string CLASS_RADIO_GROUP = "radioGroup";
		public static readonly string CLASS_RADIO_GROUP_RADIO_WITH_PANEL = "radioGroupRadioWithPanel";
		private Action changeAction;
		/// <summary>
		/// ChoiceChips share this map, so ChoiceChip must be a RadioButton subtype for the code to
		/// compile.
		/// </summary>
		private com.belrabex.std.Hash<RadioButton> options;
		/// <summary>
		/// Only values added through addRadioButtonWithPanel have an entry here.
		/// </summary>
		private com.belrabex.std.Hash<Panel> panels;
		private string selectedValue;
		public RadioGroup(int direction) : base(direction) {
			addClass(CLASS_RADIO_GROUP);
			options = new com.belrabex.std.Hash<RadioButton>();
			panels = new com.belrabex.std.Hash<Panel>();
			selectedValue = null;
		}
		public static RadioGroup newWithVerticalLayout() {
			return new RadioGroup(FlowPanel.DIRECTION_TOP_TO_BOTTOM);
		}
		public static RadioGroup newWithHorizontalLayout() {
			return new RadioGroup(FlowPanel.DIRECTION_LEFT_TO_RIGHT_WITH_WRAP);
		}
		public RadioButton addRadioButton(string value, string text) {
			RadioButton radioButton = RadioButton.newRadioButton(value, text, this);
			options.set(value, radioButton);
			addComponent(radioButton);
			if (selectedValue == null) {
				setSelectedValue(value);
			}
			return radioButton;
		}
		public RadioButton addRadioButtonWithPanel(string value, string text, Panel panel) {
			RadioButton radioButton = RadioButton.newRadioButton(value, text, this);
			radioButton.addClass(CLASS_RADIO_GROUP_RADIO_WITH_PANEL);
			options.set(value, radioButton);
			addComponent(radioButton);
			// The panel starts hidden and is placed directly after its button; it becomes visible
			// when its value is selected.
			panel.addClass(Panel.CLASS_PANEL_INDENTED);
			panel.setVisible(false);
			panels.set(value, panel);
			addComponent(panel);
			if (selectedValue == null) {
				setSelectedValue(value);
			}
			return radioButton;
		}
		public ChoiceChip addChoiceChip(string value, string text) {
			ChoiceChip choiceChip = com.belrabex.util.ui.component.ChoiceChip.newChoiceChip(value, text, this);
			options.set(value, choiceChip);
			addComponent(choiceChip);
			if (selectedValue == null) {
				setSelectedValue(value);
			}
			return choiceChip;
		}
		public void stateChanged(com.belrabex.util.ui.interaction.ChangeEvent e) {
			RadioButton radioButton = (RadioButton)e.getSource();
			// Reacts only when a button becomes checked with a value other than the current one,
			// so unchecks and repeats do not re-run setSelectedValue or fire the change action.
			if (radioButton.isChecked() && !radioButton.getValue().Equals(getSelectedValue())) {
				setSelectedValue(radioButton.getValue());
			}
		}
		public string getSelectedValue() {
			return selectedValue;
		}
		public Action getChangeAction() {
			return changeAction;
		}
		public void setSelectedValue(string value) {
			// Clears the old choice first so only one option stays checked and one panel stays
			// visible.
			if (getSelectedValue() != null) {
				options.get(getSelectedValue()).setChecked(false);
				if (panels.exists(getSelectedValue())) {
					panels.get(getSelectedValue()).setVisible(false);
				}
			}
			selectedValue = value;
			options.get(getSelectedValue()).setChecked(true);
			if (panels.get(getSelectedValue()) != null) {
				panels.get(getSelectedValue()).setVisible(true);
			}
			// Fires on every call, even when the same value is selected again, including the
			// automatic first selection.
			if (changeAction != null) {
				performAction(changeAction);
			}
		}
		/// <summary>
		/// Looks up the option's text by its value.
		/// </summary>
		public string getTextByValue(string value) {
			return options.get(value).getText();
		}
		public void setChangeAction(Action action) {
			changeAction = action;
		}
		public string getValue() {
			return getSelectedValue();
		}
		public void setValue(string value) {
			setSelectedValue(value);
		}
		public Component getComponent() {
			return this;
		}
	}
}
