/*
 * Lays out child components by compass position, keeping a positions array in step with the
 * panel's child list so that entry i holds the POSITION_ value of child i. Each add or insert tags
 * the child with the matching CSS class from positionClasses. The overrides of moveComponent and
 * removeComponent reorder or drop the matching entry before handing off to the base panel. An
 * overlap flag chosen at construction adds one more class to the panel itself.
 */
namespace com { namespace belrabex { namespace util { namespace ui { namespace component {
    public class BorderPanel : Panel {
        public static readonly string CLASS_BORDER_PANEL = "borderPanel";
        public static readonly string CLASS_BORDER_PANEL_OVERLAP = "borderPanelOverlap";
        public static readonly string CLASS_BORDER_PANEL_AT_UNDEFINED = "borderPanelAtUndefined";
        public static readonly string CLASS_BORDER_PANEL_AT_NORTH = "borderPanelAtNorth";
        public static readonly string CLASS_BORDER_PANEL_AT_SOUTH = "borderPanelAtSouth";
        public static readonly string CLASS_BORDER_PANEL_AT_EAST = "borderPanelAtEast";
        public static readonly string CLASS_BORDER_PANEL_AT_WEST = "borderPanelAtWest";
        public static readonly string CLASS_BORDER_PANEL_AT_NORTH_EAST = "borderPanelAtNorthEast";
        public static readonly string CLASS_BORDER_PANEL_AT_NORTH_WEST = "borderPanelAtNorthWest";
        public static readonly string CLASS_BORDER_PANEL_AT_SOUTH_EAST = "borderPanelAtSouthEast";
        public static readonly string CLASS_BORDER_PANEL_AT_SOUTH_WEST = "borderPanelAtSouthWest";
        public static readonly string CLASS_BORDER_PANEL_AT_CENTER = "borderPanelAtCenter";
        public static readonly int POSITION_UNDEFINED = 0;
        public static readonly int POSITION_NORTH = 1;
        public static readonly int POSITION_SOUTH = 2;
        public static readonly int POSITION_EAST = 3;
        public static readonly int POSITION_WEST = 4;
        public static readonly int POSITION_NORTH_EAST = 5;
        public static readonly int POSITION_NORTH_WEST = 6;
        public static readonly int POSITION_SOUTH_EAST = 7;
        public static readonly int POSITION_SOUTH_WEST = 8;
        public static readonly int POSITION_CENTER = 9;
        /// <summary>
        /// Indexed by the POSITION_ constants, so their values 0 to 9 must stay in the same order
        /// as these classes; a position outside that range throws IndexOutOfRangeException on
        /// lookup.
        /// </summary>
        private static string[] positionClasses = new string[] { CLASS_BORDER_PANEL_AT_UNDEFINED, CLASS_BORDER_PANEL_AT_NORTH, CLASS_BORDER_PANEL_AT_SOUTH, CLASS_BORDER_PANEL_AT_EAST, CLASS_BORDER_PANEL_AT_WEST, CLASS_BORDER_PANEL_AT_NORTH_EAST, CLASS_BORDER_PANEL_AT_NORTH_WEST, CLASS_BORDER_PANEL_AT_SOUTH_EAST, CLASS_BORDER_PANEL_AT_SOUTH_WEST, CLASS_BORDER_PANEL_AT_CENTER };

        /// <summary>
        /// One entry per child, in child order; getPositions returns this same array object.
        /// </summary>
        private com.belrabex.std.Array<int> positions;
        private bool overlap;

        public BorderPanel(bool overlap) {
            addClass(CLASS_BORDER_PANEL);
            this.overlap = overlap;

            if (overlap) {
                addClass(CLASS_BORDER_PANEL_OVERLAP);
            }

            positions = new com.belrabex.std.Array<int>();
        }

        public void addComponent(Component component, int position) {
            component.addClass(positionClasses[position]);
            // Appends the position so it lines up with the child that addComponentImpl appends
            // next.
            positions.push(position);
            addComponentImpl(component);
        }

        public void insertComponentAt(Component component, int index, int position) {
            component.addClass(positionClasses[position]);
            // Inserted at the same index as the child, so later entries shift right together with
            // their children.
            positions.insert(index, position);
            insertComponentAtImpl(component, index);
        }

        public bool isOverlapping() {
            return overlap;
        }

        public com.belrabex.std.Array<int> getPositions() {
            return positions;
        }

        public override void moveComponent(int index, int destination) {
            if (index != destination) {
                int position = positions.splice(index, 1)[0];
                // The entry at index has already been removed, so later slots have shifted left by
                // one: moving index 1 to destination 4 removes entry 1 and reinserts it at 3,
                // while moving 4 to 1 reinserts it at 1 unchanged.
                int realDestination = index < destination ? destination - 1 : destination;
                positions.insert(realDestination, position);
            }

            base.moveComponent(index, destination);
        }

        public override void removeComponent(int index) {
            // Drops the entry before the base method removes the child, so positions stays aligned
            // with the child list.
            positions.splice(index, 1);
            base.removeComponent(index);
        }
    }
} } } } }
