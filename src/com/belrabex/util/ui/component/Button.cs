/*
 * Implements a clickable control that can show text, a normal icon and an optional hover icon, and
 * that performs its activation action when clicked. It registers itself as its own default mouse
 * listener, so clicks reach mouseClick, which subclasses override to add toggling or menu
 * behavior. The setters keep the CSS classes for text and icon in step with the fields and call
 * changeState so the new look is picked up. getText enforces that a button has text or a tooltip.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class Button : Component, MouseListener {
        public static readonly string CLASS_BUTTON = "button";
        public static readonly string CLASS_BUTTON_OUTLINED = "buttonOutlined";
        public static readonly string CLASS_BUTTON_CONTAINED = "buttonContained";
        public static readonly string CLASS_BUTTON_TEXT = "buttonText";
        public static readonly string CLASS_BUTTON_ICON = "buttonIcon";

        private Icon normalIcon;
        private Icon hoverIcon;
        private Action activationAction;
        private string tooltip;
        private string text;

        public Button() {
            addClass(CLASS_BUTTON);
            getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_CENTER);

            normalIcon = null;
            hoverIcon = null;
            activationAction = null;
            tooltip = null;
            text = null;

            // Registering the button as its own listener is what routes clicks into mouseClick and
            // hovering into mouseEnter and mouseExit.
            addDefaultMouseListener(this);
        }

        public static Button newWithText(string text, Action activationAction, ActionListener listener) {
            Button button = new Button();
            button.setText(text);
            button.setActivationAction(activationAction);
            button.addActionListener(listener);

            return button;
        }

        public static Button newWithIcon(string tooltip, Icon icon, Action activationAction, ActionListener listener) {
            Button button = new Button();
            button.setTooltip(tooltip);
            button.setNormalIcon(icon);
            button.setActivationAction(activationAction);
            button.addActionListener(listener);

            return button;
        }

        public static Button newWithTextAndIcon(string text, Icon icon, Action activationAction, ActionListener listener) {
            Button button = new Button();
            button.setText(text);
            button.setNormalIcon(icon);
            button.setActivationAction(activationAction);
            button.addActionListener(listener);

            return button;
        }

        public Icon getIcon() {
            Icon hoverIcon = getHoverIcon();

            // The hover icon wins only when one is set and hasHover() is true; otherwise the
            // normal icon is returned, which may be null.
            return hoverIcon != null && hasHover() ? hoverIcon : getNormalIcon();
        }

        public Icon getNormalIcon() {
            return normalIcon;
        }

        public Icon getHoverIcon() {
            return hoverIcon;
        }

        public Action getActivationAction() {
            return activationAction;
        }

        public string getTooltip() {
            return tooltip;
        }

        public string getText() {
            // Throws instead of returning when both text and tooltip are null; with only a tooltip
            // set the result is null, which is how icon-only buttons pass.
            if (text == null && getTooltip() == null) {
                throw new com.belrabex.std.Error("Due to accessibility reasons, all buttons must have text or a tooltip. Failing button: " + this);
            }

            return text;
        }

        public void setNormalIcon(Icon icon) {
            normalIcon = icon;
            // updateIconClass looks at both icons, so CLASS_BUTTON_ICON stays on while either is
            // set and is cleared only when both are null.
            updateIconClass();
            changeState();
        }

        public void setHoverIcon(Icon icon) {
            hoverIcon = icon;
            updateIconClass();
            changeState();
        }

        public void setActivationAction(Action action) {
            activationAction = action;
        }

        public void setTooltip(string tooltip) {
            this.tooltip = tooltip;
            changeState();
        }

        public void setText(string text) {
            this.text = text;

            // CLASS_BUTTON_TEXT follows whether text is set, so passing null removes it;
            // ColorPicker uses setText(null) to clear its check mark.
            if (text == null) {
                removeClass(CLASS_BUTTON_TEXT);
            } else {
                addClass(CLASS_BUTTON_TEXT);
            }

            changeState();
        }

        /// <summary>
        /// Does nothing unless an activation action is set; an override that skips the base call
        /// also skips this action.
        /// </summary>
        public virtual void mouseClick(MouseEvent e) {
            if (activationAction != null) {
                performAction(activationAction);
            }
        }

        public void mouseDoubleClick(MouseEvent e) { }

        public void mousePress(MouseEvent e) { }

        public void mouseRelease(MouseEvent e) { }

        public void mouseEnter(MouseEvent e) {
            // A disabled button ignores hovering entirely.
            if (!isEnabled()) {
                return;
            }

            // Only a button with a hover icon needs a state change on entering, since only then
            // does getIcon depend on hover.
            if (hoverIcon != null) {
                changeState();
            }
        }

        public void mouseExit(MouseEvent e) {
            if (!isEnabled()) {
                return;
            }

            if (hoverIcon != null) {
                changeState();
            }
        }

        public override string ToString() {
            com.belrabex.std.StringBuf str = new com.belrabex.std.StringBuf();
            str.add("Button with:");
            str.add("\r\nText: "); str.add(text);
            str.add("\r\nNormal icon: "); str.add(normalIcon);
            str.add("\r\nHover icon: "); str.add(hoverIcon);
            str.add("\r\nTooltip: "); str.add(tooltip);

            return str.ToString();
        }

        /// <summary>
        /// Called from both icon setters, so the class depends on the pair and not on whichever
        /// icon was set last.
        /// </summary>
        private void updateIconClass() {
            if (normalIcon == null && hoverIcon == null) {
                removeClass(CLASS_BUTTON_ICON);
            } else {
                addClass(CLASS_BUTTON_ICON);
            }
        }
    }
} } } } }
