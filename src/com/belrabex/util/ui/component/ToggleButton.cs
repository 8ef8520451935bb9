/*
 * Gives a button an on/off state that each click flips, exposed as the field value "true" or
 * "false". setChecked is the one place the state changes: it ignores unchanged values, then
 * updates the pressed class and performs the change action. The click handler then runs the
 * button's activation action through the base class.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class ToggleButton : Button, Field {
        public static readonly string CLASS_TOGGLE_BUTTON = "toggleButton";
        public static readonly string CLASS_TOGGLE_BUTTON_PRESSED = "toggleButtonPressed";

        private bool check;
        private Action changeAction;

        public ToggleButton() {
            addClass(CLASS_TOGGLE_BUTTON);

            this.check = false;
            this.changeAction = null;
        }

        public static ToggleButton newWithText(string text, Action changeAction, ActionListener listener) {
            ToggleButton button = new ToggleButton();
            button.setText(text);
            button.setChangeAction(changeAction);
            button.addActionListener(listener);

            return button;
        }

        public static ToggleButton newWithIcon(string tooltip, Icon icon, Action changeAction, ActionListener listener) {
            ToggleButton button = new ToggleButton();
            button.setTooltip(tooltip);
            button.setNormalIcon(icon);
            button.setChangeAction(changeAction);
            button.addActionListener(listener);

            return button;
        }

        public virtual bool isChecked() {
            return check;
        }

        public Action getChangeAction() {
            return changeAction;
        }

        public virtual void setChecked(bool check) {
            // The early return means repeated calls with the same state fire no change action;
            // CheckGroup depends on this when it sets state from inside its own listener.
            if (this.check == check) {
                return;
            }

            this.check = check;
            changeState();

            if (this.check) {
                addClass(CLASS_TOGGLE_BUTTON_PRESSED);
            } else {
                removeClass(CLASS_TOGGLE_BUTTON_PRESSED);
            }

            if (changeAction != null) {
                performAction(changeAction);
            }
        }

        public void setChangeAction(Action action) {
            changeAction = action;
        }

        public override void mouseClick(MouseEvent e) {
            // Flips the state first, so the change action fires before the activation action
            // performed by the base click.
            setChecked(!isChecked());
            base.mouseClick(e);
        }

        public virtual string getValue() {
            if (isChecked()) {
                return "true";
            } else {
                return "false";
            }
        }

        public virtual void setValue(string value) {
            // Anything but exactly "false" checks the button, so "False" or "no" give true, and a
            // null value throws NullReferenceException.
            setChecked(!value.Equals("false"));
        }

        public Component getComponent() {
            return this;
        }
    }
} } } } }
