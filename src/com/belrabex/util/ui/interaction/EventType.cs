/*
 * String constants naming event categories and, for each category, its subtypes; GenericEvent
 * stores one of each, the category in eventType and the subtype in eventSubtype.
 */
namespace com.belrabex.util.ui.interaction
{
	public class EventType {

		/// <summary>
		/// Categories are the values getEventType returns.
		/// </summary>
		public static readonly string ACTION_EVENT = "action";
		public static readonly string CHANGE_EVENT = "change";
		public static readonly string COMPONENT_EVENT = "component";
		public static readonly string COMPONENT_TREE_EVENT = "componentTree";
		public static readonly string DRAG_AND_DROP_EVENT = "dragAndDrop";
		public static readonly string FOCUS_EVENT = "focus";
		public static readonly string KEY_EVENT = "key";
		public static readonly string MOUSE_EVENT = "mouse";
		public static readonly string MOUSE_MOTION_EVENT = "mouseMotion";
		public static readonly string TOUCH_EVENT = "touch";

		/// <summary>
		/// Subtype strings are unique only within a category: press, release and move are shared by
		/// the mouse, mouse motion and touch subtypes, so a subtype must be tested together with
		/// its category.
		/// </summary>
		public static readonly string ACTION_EVENT_ACTION_PERFORMED = "actionPerformed";
		public static readonly string CHANGE_EVENT_STATE_CHANGED = "stateChanged";
		/// <summary>
		/// These are the values createComponentEvent expects as its componentEventType argument;
		/// that factory passes the value through without checking it.
		/// </summary>
		public static readonly string COMPONENT_EVENT_VISIBILITY_CHANGED = "visibilityChanged";
		public static readonly string COMPONENT_EVENT_ENABLED_CHANGED = "enabledChanged";
		public static readonly string COMPONENT_EVENT_DRAGGABLE_CHANGED = "draggableChanged";
		public static readonly string COMPONENT_EVENT_FOCUS_REQUESTED = "focusRequested";
		public static readonly string COMPONENT_EVENT_BLUR_REQUESTED = "blurRequested";
		public static readonly string COMPONENT_EVENT_STYLE_CHANGED = "styleChanged";
		/// <summary>
		/// Tree subtypes go with createComponentTreeEvent, which also records the child, its
		/// position and its destination.
		/// </summary>
		public static readonly string COMPONENT_TREE_EVENT_CHILD_REMOVED = "childRemoved";
		public static readonly string COMPONENT_TREE_EVENT_CHILD_MOVED = "childMoved";
		public static readonly string COMPONENT_TREE_EVENT_CHILD_ADDED = "childAdded";
		public static readonly string DRAG_AND_DROP_EVENT_DRAG_START = "dragStart";
		public static readonly string DRAG_AND_DROP_EVENT_DRAG_OVER = "dragOver";
		public static readonly string DRAG_AND_DROP_EVENT_DROP = "drop";
		public static readonly string FOCUS_EVENT_FOCUS_GAINED = "focusGained";
		/// <summary>
		/// Match this subtype through the constant, as the string it holds does not spell the name
		/// it has.
		/// </summary>
		public static readonly string FOCUS_EVENT_FOCUS_LOST = "focusLosed";
		public static readonly string KEY_EVENT_KEY_PRESS = "keyPress";
		public static readonly string KEY_EVENT_KEY_RELEASE = "keyRelease";
		public static readonly string KEY_EVENT_KEY_TYPE = "keyType";
		public static readonly string MOUSE_EVENT_CLICK = "click";
		public static readonly string MOUSE_EVENT_DOUBLE_CLICK = "doubleClick";
		public static readonly string MOUSE_EVENT_PRESS = "press";
		public static readonly string MOUSE_EVENT_RELEASE = "release";
		public static readonly string MOUSE_EVENT_ENTER = "enter";
		public static readonly string MOUSE_EVENT_EXIT = "exit";
		public static readonly string MOUSE_MOTION_EVENT_MOVE = "move";
		public static readonly string TOUCH_EVENT_PRESS = "press";
		public static readonly string TOUCH_EVENT_RELEASE = "release";
		public static readonly string TOUCH_EVENT_MOVE = "move";

	}
}
