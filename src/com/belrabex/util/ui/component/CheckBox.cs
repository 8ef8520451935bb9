/*
 * Adds a name to toggle-button behavior so a checkbox can be looked up and reported by that name,
 * as CheckGroup does.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class CheckBox : ToggleButton {
        public static readonly string CLASS_CHECKBOX = "checkBox";

        private string name;

        public CheckBox() {
            addClass(CLASS_CHECKBOX);
        }

        /// <summary>
        /// The listener receives the box's change notifications; CheckGroup passes itself here.
        /// </summary>
        public static CheckBox newCheckBox(string name, string text, ChangeListener listener) {
            CheckBox checkbox = new CheckBox();
            checkbox.setName(name);
            checkbox.setText(text);
            checkbox.addChangeListener(listener);

            return checkbox;
        }

        public string getName() {
            return name;
        }

        public void setName(string name) {
            this.name = name;
        }
    }
} } } } }
