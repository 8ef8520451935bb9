/*
 * Lays out children in one of five directions, each marked by a CSS class that DIRECTION_CLASSES
 * maps from the DIRECTION_ constant used as its index. The constructor adds the base flow class
 * and the direction class, and setDirection swaps the direction class so exactly one is present at
 * a time. addComponent and insertComponentAt forward to the panel's add methods.
 */
namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class FlowPanel : Panel {
        public static readonly string CLASS_FLOW_PANEL = "flowPanel";
        public static readonly string CLASS_FLOW_PANEL_LEFT_TO_RIGHT = "flowPanelLeftToRight";
        public static readonly string CLASS_FLOW_PANEL_LEFT_TO_RIGHT_WITH_WRAP = "flowPanelLeftToRightWithWrap";
        public static readonly string CLASS_FLOW_PANEL_TOP_TO_BOTTOM = "flowPanelTopToBottom";
        public static readonly string CLASS_FLOW_PANEL_RIGHT_TO_LEFT = "flowPanelRightToLeft";
        public static readonly string CLASS_FLOW_PANEL_RIGHT_TO_LEFT_WITH_WRAP = "flowPanelRightToLeftWithWrap";

        public static readonly int DIRECTION_LEFT_TO_RIGHT = 0;
        public static readonly int DIRECTION_LEFT_TO_RIGHT_WITH_WRAP = 1;
        public static readonly int DIRECTION_TOP_TO_BOTTOM = 2;
        public static readonly int DIRECTION_RIGHT_TO_LEFT = 3;
        public static readonly int DIRECTION_RIGHT_TO_LEFT_WITH_WRAP = 4;

        /// <summary>
        /// Order must match the DIRECTION_ values 0 to 4; any other value throws
        /// IndexOutOfRangeException in the constructor or setDirection.
        /// </summary>
        private static readonly string[] DIRECTION_CLASSES = new string[] { CLASS_FLOW_PANEL_LEFT_TO_RIGHT, CLASS_FLOW_PANEL_LEFT_TO_RIGHT_WITH_WRAP, CLASS_FLOW_PANEL_TOP_TO_BOTTOM, CLASS_FLOW_PANEL_RIGHT_TO_LEFT, CLASS_FLOW_PANEL_RIGHT_TO_LEFT_WITH_WRAP };

        private int direction;

        public FlowPanel(int direction) {
            addClass(CLASS_FLOW_PANEL).addClass(DIRECTION_CLASSES[direction]);
            this.direction = direction;
        }

        public static FlowPanel newWithChild(int direction, Component child) {
            FlowPanel flowPanel = new FlowPanel(direction);
            flowPanel.addComponent(child);

            return flowPanel;
        }

        /// <summary>
        /// Virtual so subclasses can change how children are added; insertComponentAt does not go
        /// through it.
        /// </summary>
        public virtual void addComponent(Component component) {
            addComponentImpl(component);
        }

        public void insertComponentAt(Component component, int index) {
            insertComponentAtImpl(component, index);
        }

        public int getDirection() {
            return direction;
        }

        public void setDirection(int direction) {
            // Removes the class of the stored direction before storing the new one; setting the
            // same direction removes and re-adds the same class.
            removeClass(DIRECTION_CLASSES[this.direction]).addClass(DIRECTION_CLASSES[direction]);
            this.direction = direction;
        }
    }
} } } } }
