/*
 * Declares the UI event model. A base Event offers propagation and default-action control plus a
 * source component. For each kind (action, change, component, component tree, drag and drop,
 * focus, key, mouse, mouse motion and touch) there is a sub-interface adding that kind's data and
 * a type string, and a listener interface with one method per occurrence. DrawingListener is the
 * exception: it receives the DrawingPanel itself rather than an event.
 */
namespace com.belrabex.util.ui.interaction
{
	public interface ActionEvent : Event
	{
		Action getAction();
		string getActionEventType();
	}

	public interface ActionListener
	{
		void actionPerformed(ActionEvent e);
	}

	public interface ChangeEvent : Event
	{
		string getChangeEventType();
	}

	public interface ChangeListener
	{
		void stateChanged(ChangeEvent e);
	}

	public interface ComponentEvent : Event
	{
		string getComponentEventType();
	}

	public interface ComponentListener
	{
		void visibilityChanged(ComponentEvent e);
		void enabledChanged(ComponentEvent e);
		void draggableChanged(ComponentEvent e);
		void focusRequested(ComponentEvent e);
		void blurRequested(ComponentEvent e);
		void styleChanged(ComponentEvent e);
	}

	public interface ComponentTreeEvent : Event
	{
		/// <summary>
		/// Carries the affected child together with its position and, for moves, its destination.
		/// </summary>
		com.belrabex.util.ui.component.Component getChild();
		int getChildPosition();
		int getChildDestination();
		string getComponentTreeEventType();
	}

	public interface ComponentTreeListener
	{
		void childRemoved(ComponentTreeEvent e);
		void childMoved(ComponentTreeEvent e);
		void childAdded(ComponentTreeEvent e);
	}

	public interface DragAndDropEvent : Event
	{
		/// <summary>
		/// Coordinates are plain ints, as in the mouse events.
		/// </summary>
		int getX();
		int getY();
		com.belrabex.util.ui.component.Component getDraggedComponent();
		string getDragAndDropEventType();
	}

	public interface DragAndDropListener
	{
		void dragStart(DragAndDropEvent e);
		void dragOver(DragAndDropEvent e);
		void drop(DragAndDropEvent e);
	}

	public interface DrawingListener
	{
		void drawingPointsChanged(com.belrabex.util.ui.component.DrawingPanel source);
		void drawingStrokesChanged(com.belrabex.util.ui.component.DrawingPanel source);
	}

	/// <summary>
	/// Every other event interface in this file extends Event, so each event has both getEventType
	/// and a kind-specific type string.
	/// </summary>
	public interface Event
	{
		/// <summary>
		/// stopPropagation and preventDefault have query counterparts in isPropagating and
		/// defaultIsPrevented.
		/// </summary>
		void stopPropagation();
		void preventDefault();
		bool isPropagating();
		bool defaultIsPrevented();
		com.belrabex.util.ui.component.Component getSource();
		string getEventType();
	}

	public interface FocusEvent : Event
	{
		string getFocusEventType();
	}

	public interface FocusListener
	{
		void focusGained(FocusEvent e);
		void focusLost(FocusEvent e);
	}

	/// <summary>
	/// Exposes both a key code and a character code, along with three modifier flags.
	/// </summary>
	public interface KeyEvent : Event
	{
		int getKeyCode();
		int getCharCode();
		bool isShiftPressed();
		bool isCtrlPressed();
		bool isAltPressed();
		string getKeyEventType();
	}

	public interface KeyListener
	{
		void keyPress(KeyEvent e);
		void keyRelease(KeyEvent e);
		void keyType(KeyEvent e);
	}

	public interface MouseEvent : Event
	{
		int getX();
		int getY();
		int getButton();
		string getMouseEventType();
	}

	public interface MouseListener
	{
		void mouseClick(MouseEvent e);
		void mouseDoubleClick(MouseEvent e);
		void mousePress(MouseEvent e);
		void mouseRelease(MouseEvent e);
		void mouseEnter(MouseEvent e);
		void mouseExit(MouseEvent e);
	}

	public interface MouseMotionEvent : Event
	{
		int getX();
		int getY();
		string getMouseMotionEventType();
	}

	public interface MouseMotionListener
	{
		void mouseMove(MouseMotionEvent e);
	}

	public interface TouchEvent : Event
	{
		/// <summary>
		/// Returns three separate lists of Touch: all touches, touches on the target and touches
		/// that changed.
		/// </summary>
		com.belrabex.std.Array<Touch> getTouches();
		com.belrabex.std.Array<Touch> getTargetTouches();
		com.belrabex.std.Array<Touch> getChangedTouches();
		string getTouchEventType();
	}

	public interface TouchListener
	{
		void touchPress(TouchEvent e);
		void touchRelease(TouchEvent e);
		void touchMove(TouchEvent e);
	}
}
