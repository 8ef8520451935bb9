/*
 * One event object that can be handed out as any of the ten event interfaces it implements. Each
 * static factory fixes the category and subtype and fills only the fields that kind of event uses;
 * the rest keep their default values of 0, false or null. Every subtype getter, whatever interface
 * declares it, returns the same eventSubtype field, and the dragged component and the tree child
 * share one field. Propagation and the default action are flags that start enabled and can only be
 * turned off.
 */
using com.belrabex.std;
using com.belrabex.util.ui.component;

namespace com.belrabex.util.ui.interaction
{
	public class GenericEvent :
			ActionEvent,
			ChangeEvent,
			ComponentEvent,
			ComponentTreeEvent,
			DragAndDropEvent,
			FocusEvent,
			KeyEvent,
			MouseEvent,
			MouseMotionEvent,
			TouchEvent,
			Event {

		// Basic event info
		private string eventType;
		/// <summary>
		/// Subtype within eventType: fixed by the action and change factories, and for every other
		/// kind whatever string the caller passed.
		/// </summary>
		private string eventSubtype;
		private bool propagating;
		private bool defaultPrevented;
		/// <summary>
		/// The component the event is about, as given to the factory.
		/// </summary>
		private Component source;

		// Atributs that not all events will use
		private Action action;
		/// <summary>
		/// x and y are written by the drag-and-drop, mouse and mouse motion factories and stay 0
		/// for every other kind.
		/// </summary>
		private int x;
		private int y;
		/// <summary>
		/// Reported as getChild for tree events and as getDraggedComponent for drag-and-drop
		/// events, so only one of the two meanings holds for a given event.
		/// </summary>
		private Component referencedComponent;
		private int childPosition;
		private int childDestination;
		private int keyCode;
		private int charCode;
		private bool shiftPressed;
		private bool ctrlPressed;
		private bool altPressed;
		private int button;
		private Array<Touch> touches;
		private Array<Touch> targetTouches;
		private Array<Touch> changedTouches;

		/// <summary>
		/// The action event's subtype is always actionPerformed; getAction returns null on any
		/// event not built here.
		/// </summary>
		public static ActionEvent createActionEvent(Component source, Action action) {
			GenericEvent @event = new GenericEvent(source, EventType.ACTION_EVENT, EventType.ACTION_EVENT_ACTION_PERFORMED);
			@event.action = action;
			return @event;
		}

		/// <summary>
		/// Change events carry nothing besides the source and the fixed stateChanged subtype.
		/// </summary>
		public static ChangeEvent createChangeEvent(Component source) {
			return new GenericEvent(source, EventType.CHANGE_EVENT, EventType.CHANGE_EVENT_STATE_CHANGED);
		}

		public static ComponentEvent createComponentEvent(Component source, string componentEventType) {
			return new GenericEvent(source, EventType.COMPONENT_EVENT, componentEventType);
		}

		public static ComponentTreeEvent createComponentTreeEvent(Component source, string componentTreeEventType, Component child, int childPosition, int childDestination) {
			GenericEvent @event = new GenericEvent(source, EventType.COMPONENT_TREE_EVENT, componentTreeEventType);
			@event.referencedComponent = child;
			@event.childPosition = childPosition;
			@event.childDestination = childDestination;
			return @event;
		}

		public static DragAndDropEvent createDragAndDropEvent(Component source, string dragAndDropEventType, int x, int y, Component draggedComponent) {
			GenericEvent @event = new GenericEvent(source, EventType.DRAG_AND_DROP_EVENT, dragAndDropEventType);
			@event.x = x;
			@event.y = y;
			@event.referencedComponent = draggedComponent;
			return @event;
		}

		public static FocusEvent createFocusEvent(Component source, string focusEventType) {
			return new GenericEvent(source, EventType.FOCUS_EVENT, focusEventType);
		}

		public static KeyEvent createKeyEvent(Component source, string keyEventType, int keyCode, int charCode, bool shiftPressed, bool ctrlPressed, bool altPressed) {
			GenericEvent @event = new GenericEvent(source, EventType.KEY_EVENT, keyEventType);
			@event.keyCode = keyCode;
			@event.charCode = charCode;
			@event.shiftPressed = shiftPressed;
			@event.ctrlPressed = ctrlPressed;
			@event.altPressed = altPressed;
			return @event;
		}

		/// <summary>
		/// button is stored as given; this class gives its values no meaning.
		/// </summary>
		public static MouseEvent createMouseEvent(Component source, string mouseEventType, int x, int y, int button) {
			GenericEvent @event = new GenericEvent(source, EventType.MOUSE_EVENT, mouseEventType);
			@event.x = x;
			@event.y = y;
			@event.button = button;
			return @event;
		}

		public static MouseMotionEvent createMouseMotionEvent(Component source, string mouseMotionEventType, int x, int y) {
			GenericEvent @event = new GenericEvent(source, EventType.MOUSE_MOTION_EVENT, mouseMotionEventType);
			@event.x = x;
			@event.y = y;
			return @event;
		}

		public static TouchEvent createTouchEvent(Component source, string touchEventType, Array<Touch> touches, Array<Touch> targetTouches, Array<Touch> changedTouches) {
			GenericEvent @event = new GenericEvent(source, EventType.TOUCH_EVENT, touchEventType);
			@event.touches = touches;
			@event.targetTouches = targetTouches;
			@event.changedTouches = changedTouches;
			return @event;
		}

		/// <summary>
		/// Private so events are only built through the factories, which keeps category and subtype
		/// paired.
		/// </summary>
		private GenericEvent(Component source, string eventType, string eventSubtype) {
			this.source = source;
			this.eventType = eventType;
			this.eventSubtype = eventSubtype;
			propagating = true;
			defaultPrevented = false;
		}

		/* Public methods */

		public void stopPropagation() {
			// One-way: no method sets propagating back to true, so stopping is final for this
			// event.
			propagating = false;
		}

		/// <summary>
		/// Like stopPropagation, this cannot be undone on the same event.
		/// </summary>
		public void preventDefault() {
			defaultPrevented = true;
		}

		public bool isPropagating() {
			return propagating;
		}

		public bool defaultIsPrevented() {
			return defaultPrevented;
		}

		public Component getSource() {
			return source;
		}

		public string getEventType() {
			return eventType;
		}

		public Action getAction() {
			return action;
		}

		/// <summary>
		/// Returns eventSubtype even when the event is not an action event, as do all the other
		/// subtype getters.
		/// </summary>
		public string getActionEventType() {
			return eventSubtype;
		}

		public string getChangeEventType() {
			return eventSubtype;
		}

		public string getComponentEventType() {
			return eventSubtype;
		}

		public int getX() {
			return x;
		}

		public int getY() {
			return y;
		}

		public Component getDraggedComponent() {
			return referencedComponent;
		}

		public string getDragAndDropEventType() {
			return eventSubtype;
		}

		public string getFocusEventType() {
			return eventSubtype;
		}

		public int getKeyCode() {
			return keyCode;
		}

		public int getCharCode() {
			return charCode;
		}

		public bool isShiftPressed() {
			return shiftPressed;
		}

		public bool isCtrlPressed() {
			return ctrlPressed;
		}

		public bool isAltPressed() {
			return altPressed;
		}

		public string getKeyEventType() {
			return eventSubtype;
		}

		public int getButton() {
			return button;
		}

		public string getMouseEventType() {
			return eventSubtype;
		}

		public Component getChild() {
			return referencedComponent;
		}

		public int getChildPosition() {
			return childPosition;
		}

		public int getChildDestination() {
			return childDestination;
		}

		public string getComponentTreeEventType() {
			return eventSubtype;
		}

		public string getMouseMotionEventType() {
			return eventSubtype;
		}

		public string getTouchEventType() {
			return eventSubtype;
		}

		public Array<Touch> getTouches() {
			return touches;
		}

		public Array<Touch> getTargetTouches() {
			return targetTouches;
		}

		public Array<Touch> getChangedTouches() {
			return changedTouches;
		}
	}
}
