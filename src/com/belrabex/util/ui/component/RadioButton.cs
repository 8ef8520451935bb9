/*
 * Makes a toggle button that a click can only check, never uncheck, and whose value is a free
 * string instead of the checked state.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class RadioButton : ToggleButton {
        public static readonly string CLASS_RADIO_BUTTON = "radioButton";
        public static readonly string CLASS_RADIO_BUTTON_INLINE = "radioButtonInline";

        private string value;

        public RadioButton() {
            addClass(CLASS_RADIO_BUTTON);
        }

        public static RadioButton newRadioButton(string value, string text, ChangeListener listener) {
            RadioButton radioButton = new RadioButton();
            radioButton.setValue(value);
            radioButton.setText(text);
            radioButton.addChangeListener(listener);

            return radioButton;
        }

        /// <summary>
        /// No base call, so a click does not run the activation action; an already checked button
        /// ignores the click.
        /// </summary>
        public override void mouseClick(MouseEvent e) {
            if (!isChecked()) {
                setChecked(true);
            }
        }

        /// <summary>
        /// Returns the stored string, not "true" or "false"; the checked state is still available
        /// through isChecked.
        /// </summary>
        public override string getValue() {
            return value;
        }

        public override void setValue(string value) {
            this.value = value;
        }
    }
} } } } }
