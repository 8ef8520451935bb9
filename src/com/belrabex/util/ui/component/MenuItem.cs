/*
 * Adds a hidden drop-down panel to a button: a click runs the button's own action and then shows
 * the context panel. The item listens to that panel's component events. Showing the panel adds the
 * pressed class; hiding it removes the class and requests focus back on the item. Subclasses such
 * as ColorPicker fill the panel and override visibilityChanged to act when it closes.
 */
using com.belrabex.util.ui.interaction;

namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class MenuItem : Button, ComponentListener {
        public static readonly string CLASS_MENU_ITEM = "menuItem";
        public static readonly string CLASS_MENU_ITEM_PRESSED = "menuItemPressed";
        public static readonly int ANIMATION_MODE_HORIZONTAL = 1;
        public static readonly int ANIMATION_MODE_VERTICAL = 2;

        private FlowPanel contextPanel;
        /// <summary>
        /// openAtBottom and openAnimationMode are only stored and returned by this class; the
        /// ANIMATION_MODE_ values are bit flags that can be combined, as 1 | 2 = 3.
        /// </summary>
        private bool openAtBottom;
        private int openAnimationMode;

        public MenuItem() {
            addClass(CLASS_MENU_ITEM);

            openAtBottom = false;
            openAnimationMode = ANIMATION_MODE_VERTICAL;
            contextPanel = new FlowPanel(FlowPanel.DIRECTION_TOP_TO_BOTTOM);
            // The panel's parent is set to this item without adding it as a child; it starts
            // hidden and reports its events back here.
            contextPanel.setParent(this);
            contextPanel.setVisible(false);
            contextPanel.addComponentListener(this);
        }

        public FlowPanel getContextPanel() {
            return contextPanel;
        }

        public override void mouseClick(MouseEvent e) {
            // The base action runs first, then the panel opens, which triggers visibilityChanged.
            base.mouseClick(e);
            getContextPanel().setVisible(true);
        }

        public bool contextMenuIsOpenedAtBottom() {
            return openAtBottom;
        }

        public void setContextMenuOpenedAtBottom(bool openAtBottom) {
            this.openAtBottom = openAtBottom;
        }

        public int getOpenAnimationMode() {
            return openAnimationMode;
        }

        public void setOpenAnimationMode(int openAnimationMode) {
            this.openAnimationMode = openAnimationMode;
        }

        public virtual void visibilityChanged(ComponentEvent e) {
            if (e.getSource().isVisible()) {
                addClass(CLASS_MENU_ITEM_PRESSED);
            } else {
                removeClass(CLASS_MENU_ITEM_PRESSED);
                requestFocus();
            }
        }

        public void enabledChanged(ComponentEvent e) {}

        public void draggableChanged(ComponentEvent e) {}

        public void focusRequested(ComponentEvent e) {}

        public void blurRequested(ComponentEvent e) {}

        public void styleChanged(ComponentEvent e) {}
    }
} } } } }
