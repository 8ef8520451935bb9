/*
 * Provides a radio button styled as a chip through one extra CSS class, with a factory that sets
 * its value, text and change listener.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class ChoiceChip : RadioButton {
        public static readonly string CLASS_CHOICE_CHIP = "choiceChip";

        public ChoiceChip() {
            addClass(CLASS_CHOICE_CHIP);
        }

        public static ChoiceChip newChoiceChip(string value, string text, ChangeListener listener) {
            ChoiceChip choiceChip = new ChoiceChip();
            choiceChip.setValue(value);
            choiceChip.setText(text);
            choiceChip.addChangeListener(listener);

            return choiceChip;
        }
    }
} } } } }
