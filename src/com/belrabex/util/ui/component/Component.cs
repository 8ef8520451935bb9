using System;
using com.belrabex.std;
using com.belrabex.util.ui.interaction;

namespace com.belrabex.util.ui.component
{
	/**
	 * A component with behaviour and appearance.
	 */
	public class Component
	{
		/**
		 * The element associated to this component.
		 * This property is set by the component builder during the build process.
		 */
		private Object element;
		
		/**
		 * The component builder that built this component.
		 * This property is not set when the component hasn't been built yet
		 * with a component builder.
		 */
		private ComponentBuilder componentBuilder;
		
		/**
		 * Whether the component is visible or not.
		 * This property changes the class list of the component.
		 */
		private bool visible;
		
		/**
		 * Whether the component is enabled or not.
		 * This property does not affect the appearance of the component,
		 * it must be handled by the component builders.
		 */
		private bool enabled;
		
		/**
		 * Whether the component is draggable or not.
		 */
		private bool draggable;
		
		/**
		 * Whether the cursor is hovering the component or not.
		 * This property is managed by the {@link ComponentStateManger}.
		 */
		private bool hovered;
		
		/**
		 * Whether the component has focus or not.
		 * This property is managed by the {@link ComponentStateManger}.
		 */
		private bool focused;
		
		/**
		* The parent panel that contains this component.
		* This property is set by the {@link Panel} methods.
		*/
		private Component parent;
		
		/**
		 * the index in the parent panel
		 */
		private int childIndex;

		/**
		 * An array containing all the the CSS classes of the component.
		 */
		private Array<String> classes;
		
		/**
		 * The style of the component.
		 */
		private Style style;
		
		/**
		 * The component state manager.
		 * Handles internal states (hover and focus) and appearance changes
		 * according to these states.
		 */
		private ComponentStateManager componentStateManager;

		/**
		 * The component listeners.
		 */
		private Array<ComponentListener> componentListeners;
		
		/**
		 * The action listeners.
		 */
		private Array<ActionListener> actionListeners;
		
		/**
		 * The change listeners.
		 */
		private Array<ChangeListener> changeListeners;
		
		/**
		 * The mouse listeners.
		 */
		private Array<MouseListener> mouseListeners;
		
		/**
		 * The mouse motion listeners.
		 */
		private Array<MouseMotionListener> mouseMotionListeners;
		
		/**
		 * The touch listeners.
		 */
		private Array<TouchListener> touchListeners;
		
		/**
		 * The focus listeners.
		 */
		private Array<FocusListener> focusListeners;
		
		/**
		 * The key listeners.
		 */
		private Array<KeyListener> keyListeners;
		
		/**
		 * The drag and drop listeners.
		 */
		private Array<DragAndDropListener> dragAndDropListeners;

		/**
		 * Default component listeners.
		 */
		private Array<ComponentListener> defaultComponentListeners;
		
		/**
		 * Default action listeners.
		 */
		private Array<ActionListener> defaultActionListeners;
		
		/**
		 * Default change listeners.
		 */
		private Array<ChangeListener> defaultChangeListeners;
		
		/**
		 * Default mouse listeners.
		 */
		private Array<MouseListener> defaultMouseListeners;
		
		/**
		 * Default mouse motion listeners.
		 */
		private Array<MouseMotionListener> defaultMouseMotionListeners;
		
		/**
		 * Default touch listeners.
		 */
		private Array<TouchListener> defaultTouchListeners;
		
		/**
		 * Default focus listeners.
		 */
		private Array<FocusListener> defaultFocusListeners;
		
		/**
		 * Default key listeners.
		 */
		private Array<KeyListener> defaultKeyListeners;
		
		/**
		 * Default drag and drop listeners.
		 */
		private Array<DragAndDropListener> defaultDragAndDropListeners;

		/**
		 * CSS class of all components.
		 */
		public static readonly String CLASS_COMPONENT = "component";
		
		/**
		 * CSS class of the application components.
		 * The application must be associated to a TextEditorApp.
		 */
		public static readonly String CLASS_APP = "app";
		
		/**
		 * CSS class of the main content of the application.
		 * The main content of the application is edited by the text editor.
		 */
		public static readonly String CLASS_MAIN_CONTENT = "mainContent";
		
		/**
		 * CSS class of the interesting components.
		 */
		public static readonly String CLASS_INTERESTING = "interesting";
		
		/**
		 * CSS class of the components that have the cursor over it.
		 */
		public static readonly String CLASS_HOVER = "hover";
		
		/**
		 * CSS class of the components that have focus.
		 */
		public static readonly String CLASS_FOCUSED = "focused";
		
		/**
		 * CSS class of hidden components.
		 */
		public static readonly String CLASS_HIDDEN = "hidden";

		/**
		 * Component constructor.
		 */
		public Component()
		{
			this.element = null;
			this.componentBuilder = null;
			
			// The component is visible by default.
			this.visible = true;
			
			// The component is enabled by default.
			this.enabled = true;
			
			// The component is not draggable by default.
			this.draggable = false;
			
			// The component does not have hover by default.
			this.hovered = false;
			
			// The component does not have focus by default.
			this.focused = false;

			this.parent = null;
			this.childIndex = -1;

			// Declare the array of CSS classes.
			this.classes = new Array<String>();
			
			//this default class is used so the components can be "selected" with CSS.
			this.classes.push(Component.CLASS_COMPONENT);
			
			// The components always have the default class.
			
			// Initialize the component style.
			this.style = new Style(this);
			
			// Initialize the component state manager.
			this.componentStateManager = new ComponentStateManager(this);
			
			// Declare the listener arrays.
			this.componentListeners = new Array<ComponentListener>();
			this.actionListeners = new Array<ActionListener>();
			this.changeListeners = new Array<ChangeListener>();
			this.mouseListeners = new Array<MouseListener>();
			this.mouseMotionListeners = new Array<MouseMotionListener>();
			this.touchListeners = new Array<TouchListener>();
			this.focusListeners = new Array<FocusListener>();
			this.keyListeners = new Array<KeyListener>();
			this.dragAndDropListeners = new Array<DragAndDropListener>();
			
			// Declare the default listener arrays.
			this.defaultComponentListeners = new Array<ComponentListener>();
			this.defaultActionListeners = new Array<ActionListener>();
			this.defaultChangeListeners = new Array<ChangeListener>();
			this.defaultMouseListeners = new Array<MouseListener>();
			this.defaultMouseMotionListeners = new Array<MouseMotionListener>();
			this.defaultTouchListeners = new Array<TouchListener>();
			this.defaultFocusListeners = new Array<FocusListener>();
			this.defaultKeyListeners = new Array<KeyListener>();
			this.defaultDragAndDropListeners = new Array<DragAndDropListener>();
			
			// Add the the component state manager to the listeners.
			this.addMouseListener(this.componentStateManager);
			this.addFocusListener(this.componentStateManager);
		}

		public Component getParent()
		{
			return this.parent;
		}

		public void setParent(Component parent)
		{
			this.parent = parent;
		}
		
		public Component removeFromParent()
		{
			if (this.getParent() != null && this.getParent() is Panel)
			{
				Panel panel = (Panel)this.getParent();
				panel.removeComponent(this.getChildIndex());
			}
			
			return this;
		}

		public int getChildIndex()
		{
			return this.childIndex;
		}

		public void setChildIndex(int index)
		{
			this.childIndex = index;
		}

		public Object getElement()
		{
			return this.element;
		}
		
		public void setElement(Object element)
		{
			this.element = element;
		}

		public ComponentBuilder getComponentBuilder()
		{
			return this.componentBuilder;
		}

		public void setComponentBuilder(ComponentBuilder builder)
		{
			this.componentBuilder = builder;
		}
		
		/**
		 * Returns whether the component is visible.
		 * 
		 * @return Whether the component is visible.
		 */
		public bool isVisible()
		{
			return this.visible;
		}
		
		/**
		 * Returns whether the component is enabled.
		 * 
		 * @return Whether the component is enabled.
		 */
		public bool isEnabled()
		{
			return this.enabled;
		}
		
		/**
		 * Returns whether the component is draggable.
		 * 
		 * @return Whether the component is draggable.
		 */
		public bool isDraggable()
		{
			return this.draggable;
		}
		
		/**
		 * Returns whether the component has the cursor over.
		 * 
		 * @return Whether the component has hover.
		 */
		public bool hasHover()
		{
			return this.componentStateManager.hasHover();
		}
		
		/**
		 * Returns whether the component has focus.
		 * 
		 * @return Whether the component has focus.
		 */
		public bool hasFocus()
		{
			return this.componentStateManager.hasFocus();
		}
		
		/**
		 * Sets the component visibility.
		 * 
		 * @param visible If set to true the component will be visible, otherwise is will be hidden.
		 * @return Returns this panel to allow chaining.
		 */
		public virtual Component setVisible(bool visible)
		{
			// Check if the visibility is the same.
			if (this.visible == visible)
			{
				// Return the same object.
				return this;
			}
			
			// Change the visibility.
			this.visible = visible;
			
			// Check if the component must be visible.
			if (visible)
			{
				// Remove the hidden class.
				this.removeClass(Component.CLASS_HIDDEN);
			}
			else
			{
				// Add the hidden class.
				this.addClass(Component.CLASS_HIDDEN);
			}
			
			// Fire visibility change event.
			this.fireEvent(GenericEvent.createComponentEvent(this, EventType.COMPONENT_EVENT_VISIBILITY_CHANGED));
			
			// Return this panel to allow chaining.
			return this;
		}
		
		/**
		 * Sets the component enabled state.
		 * 
		 * @param enabled If set to true the component will be enabled, otherwise is will be disabled.
		 * @return Returns this panel to allow chaining.
		 */
		public Component setEnabled(bool enabled)
		{
			// Check if the enabled state is the same.
			if (this.enabled == enabled)
			{
				// Return the same object.
				return this;
			}
			
			// Change the enabled state.
			this.enabled = enabled;
			
			// Fire enabled state change event.
			this.fireEvent(GenericEvent.createComponentEvent(this, EventType.COMPONENT_EVENT_ENABLED_CHANGED));
			
			// Return this panel to allow chaining.
			return this;
		}
		
		/**
		 * Sets the component draggable state.
		 * 
		 * @param draggable If set to true, the component will be draggable.
		 * @return Returns this panel to allow chaining.
		 */
		public Component setDraggable(bool draggable)
		{
			// Check if the draggable state is the same.
			if (this.draggable == draggable)
			{
				// Return the same object.
				return this;
			}

			// Change the draggable state.
			this.draggable = draggable;
			
			// Fire draggable state change event.
			this.fireEvent(GenericEvent.createComponentEvent(this, EventType.COMPONENT_EVENT_DRAGGABLE_CHANGED));
			
			// Return this panel to allow chaining.
			return this;
		}
		
		/**
		 * Requests the focus of the component.
		 * 
		 * @return Returns this panel to allow chaining.
		 */
		public Component requestFocus()
		{
			// Fire focus request event.
			this.fireEvent(GenericEvent.createComponentEvent(this, EventType.COMPONENT_EVENT_FOCUS_REQUESTED));
			
			// Return this panel to allow chaining.
			return this;
		}
		
		/**
		 * Requests the component to remove the focus.
		 * 
		 * @return Returns this panel to allow chaining.
		 */
		public Component requestBlur()
		{
			// Fire blur request event.
			this.fireEvent(GenericEvent.createComponentEvent(this, EventType.COMPONENT_EVENT_BLUR_REQUESTED));
			
			// Return this panel to allow chaining.
			return this;
		}

		/*################
		###   STYLE    ###
		################*/
		
		/**
 		 * Returns the CSS class list.
		 * 
		 * @return The component CSS class list.
		 */
		public Array<String> getClasses()
		{
			return this.classes;
		}
		
		/**
		 * Tells whether the component has a CSS class or not.
		 * 
		 * @param className The CSS class.
		 * @return Whether the component has that CSS class or not.
		 */
		public bool hasClass(String className)
		{
			return this.classes.contains(className);
		}
		
		/**
		 * Adds a CSS class to the component.
		 * 
		 * @param className The CSS class.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addClass(String className)
		{
			if (!this.hasClass(className))
			{
				this.classes.push(className);
				this.changeStyle();
			}
			
			return this;
		}
			
		/**
		 * Removed a CSS class from the component.
		 * 
		 * @param className The CSS class.
		 * @return Returns this panel to allow chaining.
		 */
		public Component removeClass(String className)
		{
			this.classes.remove(className);
			this.changeStyle();
			
			return this;
		}
		
		/**
		 * Sets the component style.
		 * 
		 * @param style The component style.
		 * @return Returns this panel to allow chaining.
		 */
		public Component setStyle(Style style)
		{
			this.style = style;
			this.changeStyle();
			
			return this;
		}
		
		/**
		 * Returns the component style.
		 * 
		 * @return The component style.
		 */
		public Style getStyle()
		{
			return this.style;
		}
		
		/*###################
		###   LISTENERS   ###
		###################*/
		
		/**
		 * Adds a component event listener to the component.
		 * 
		 * @param listener Component event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addComponentListener(ComponentListener listener)
		{
			this.componentListeners.push(listener);

			return this;
		}
		
		/**
		 * Adds an action event listener to the component.
		 * 
		 * @param listener Action event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addActionListener(ActionListener listener)
		{
			this.actionListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a change event listener to the component.
		 * 
		 * @param listener Change event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addChangeListener(ChangeListener listener)
		{
			this.changeListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a mouse event listener to the component.
		 * 
		 * @param listener Mouse event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addMouseListener(MouseListener listener)
		{
			this.mouseListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a mouse motion event listener to the component.
		 * 
		 * @param listener Mouse motion event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addMouseMotionListener(MouseMotionListener listener)
		{
			this.mouseMotionListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a touch event listener to the component.
		 * 
		 * @param listener Touch event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addTouchListener(TouchListener listener)
		{
			this.touchListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a focus event listener to the component.
		 * 
		 * @param listener Focus event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addFocusListener(FocusListener listener)
		{
			this.focusListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a key event listener to the component.
		 * 
		 * @param listener Key event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addKeyListener(KeyListener listener)
		{
			this.keyListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a drag and drop event listener to the component.
		 * 
		 * @param listener Mouse event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDragAndDropListener(DragAndDropListener listener)
		{
			this.dragAndDropListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default component event listener to the component.
		 * 
		 * @param listener Component event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultComponentListener(ComponentListener listener)
		{
			this.defaultComponentListeners.push(listener);
			
			return this;
		}
				
		/**
		 * Adds a default action event listener to the component.
		 * 
		 * @param listener Action event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultActionListener(ActionListener listener)
		{
			this.defaultActionListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default change event listener to the component.
		 * 
		 * @param listener Change event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultChangeListener(ChangeListener listener)
		{
			this.defaultChangeListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default mouse event listener to the component.
		 * 
		 * @param listener Mouse event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultMouseListener(MouseListener listener)
		{
			this.defaultMouseListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default mouse motion event listener to the component.
		 * 
		 * @param listener Mouse motion event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultMouseMotionListener(MouseMotionListener listener)
		{
			this.defaultMouseMotionListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default touch event listener to the component.
		 * 
		 * @param listener Touch event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultTouchListener(TouchListener listener)
		{
			this.defaultTouchListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default focus event listener to the component.
		 * 
		 * @param listener Focus event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultFocusListener(FocusListener listener)
		{
			this.defaultFocusListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default key event listener to the component.
		 * 
		 * @param listener Key event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultKeyListener(KeyListener listener)
		{
			this.defaultKeyListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default drag and drop event listener to the component.
		 * 
		 * @param listener Mouse event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Component addDefaultDragAndDropListener(DragAndDropListener listener)
		{
			this.defaultDragAndDropListeners.push(listener);
			
			return this;
		}
		
		/*######################
		###   EVENT FIRING   ###
		######################*/
		
		/**
		 * Performs an action event.
		 * 
		 * @param action The performed action.
		 */
		public void performAction(Action action)
		{
			this.fireEvent(GenericEvent.createActionEvent(this, action));
		}
		
		/**
		 * Changes the state of the component.
		 */
		public void changeState()
		{
			this.fireEvent(GenericEvent.createChangeEvent(this));
		}
		
		/**
		 * Changes the style of the component.
		 */
		public void changeStyle()
		{
			this.fireEvent(GenericEvent.createComponentEvent(this, EventType.COMPONENT_EVENT_STYLE_CHANGED));
		}
		
		/**
		 * Fires an event.
		 * 
		 * @param e The event.
		 */
		public virtual void fireEvent(Event e)
		{
			String eventType = e.getEventType();
			
			// Check the event type and fires it.
			if (EventType.ACTION_EVENT.Equals(eventType))
			{
				ActionEvent actionEvent = (ActionEvent) e;
				Iterator<ActionListener> iterator = this.actionListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireActionEvent(iterator.next(), actionEvent);
				}
				iterator = this.defaultActionListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireActionEvent(iterator.next(), actionEvent);
				}
			}
			else if (EventType.CHANGE_EVENT.Equals(eventType))
			{
				ChangeEvent changeEvent = (ChangeEvent) e;
				Iterator<ChangeListener> iterator = this.changeListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireChangeEvent(iterator.next(), changeEvent);
				}
				iterator = this.defaultChangeListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireChangeEvent(iterator.next(), changeEvent);
				}
			}
			else if (EventType.COMPONENT_EVENT.Equals(eventType))
			{
				ComponentEvent componentEvent = (ComponentEvent) e;
				String componentEventType = componentEvent.getComponentEventType();
				Iterator<ComponentListener> iterator = this.componentListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireComponentEvent(iterator.next(), componentEvent, componentEventType);
				}
				iterator = this.defaultComponentListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireComponentEvent(iterator.next(), componentEvent, componentEventType);
				}
			}
			else if (EventType.DRAG_AND_DROP_EVENT.Equals(eventType))
			{
				DragAndDropEvent dragAndDropEvent = (DragAndDropEvent) e;
				String dragAndDropEventType = dragAndDropEvent.getDragAndDropEventType();
				Iterator<DragAndDropListener> iterator = this.dragAndDropListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireDragAndDropEvent(iterator.next(), dragAndDropEvent, dragAndDropEventType);
				}
				iterator = this.defaultDragAndDropListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireDragAndDropEvent(iterator.next(), dragAndDropEvent, dragAndDropEventType);
				}
			}
			else if (EventType.FOCUS_EVENT.Equals(eventType))
			{
				FocusEvent focusEvent = (FocusEvent) e;
				String focusEventType = focusEvent.getFocusEventType();
				Iterator<FocusListener> iterator = this.focusListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireFocusEvent(iterator.next(), focusEvent, focusEventType);
				}
				iterator = this.defaultFocusListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireFocusEvent(iterator.next(), focusEvent, focusEventType);
				}
			}
			else if (EventType.KEY_EVENT.Equals(eventType))
			{
				KeyEvent keyEvent = (KeyEvent) e;
				String keyEventType = keyEvent.getKeyEventType();
				Iterator<KeyListener> iterator = this.keyListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireKeyEvent(iterator.next(), keyEvent, keyEventType);
				}
				iterator = this.defaultKeyListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireKeyEvent(iterator.next(), keyEvent, keyEventType);
				}
			}
			else if (EventType.MOUSE_EVENT.Equals(eventType))
			{
				MouseEvent mouseEvent = (MouseEvent) e;
				String mouseEventType = mouseEvent.getMouseEventType();
				Iterator<MouseListener> iterator = this.mouseListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireMouseEvent(iterator.next(), mouseEvent, mouseEventType);
				}
				iterator = this.defaultMouseListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireMouseEvent(iterator.next(), mouseEvent, mouseEventType);
				}
			}
			else if (EventType.MOUSE_MOTION_EVENT.Equals(eventType))
			{
				MouseMotionEvent mouseMotionEvent = (MouseMotionEvent) e;
				Iterator<MouseMotionListener> iterator = this.mouseMotionListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireMouseMotionEvent(iterator.next(), mouseMotionEvent);
				}
				iterator = this.defaultMouseMotionListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireMouseMotionEvent(iterator.next(), mouseMotionEvent);
				}
			}
			else if (EventType.TOUCH_EVENT.Equals(eventType))
			{
				TouchEvent touchEvent = (TouchEvent) e;
				String touchEventType = touchEvent.getTouchEventType();
				Iterator<TouchListener> iterator = this.touchListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireTouchEvent(iterator.next(), touchEvent, touchEventType);
				}
				iterator = this.defaultTouchListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireTouchEvent(iterator.next(), touchEvent, touchEventType);
				}
			}
		}
		
		/**
		 * Fires an action event.
		 * 
		 * @param listener Action event listener.
		 * @param e Action event.
		 */
		private void fireActionEvent(ActionListener listener, ActionEvent e)
		{
			if (listener == null) { } // Null listeners are ignored.
			else listener.actionPerformed(e);
		}
		
		/**
		 * Fires an change event.
		 * 
		 * @param listener Change event listener.
		 * @param e Change event.
		 */
		private void fireChangeEvent(ChangeListener listener, ChangeEvent e)
		{
			if (listener == null) { } // Null listeners are ignored.
			else listener.stateChanged(e);
		}
		
		/**
		 * Fires an component event.
		 * 
		 * @param listener Component event listener.
		 * @param e Component event.
		 * @param componentEventType Event type.
		 */
		private void fireComponentEvent(ComponentListener listener, ComponentEvent e, String componentEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.COMPONENT_EVENT_DRAGGABLE_CHANGED.Equals(componentEventType))
			{
				listener.draggableChanged(e);
			}
			else if (EventType.COMPONENT_EVENT_ENABLED_CHANGED.Equals(componentEventType))
			{
				listener.enabledChanged(e);
			}
			else if (EventType.COMPONENT_EVENT_BLUR_REQUESTED.Equals(componentEventType))
			{
				listener.blurRequested(e);
			}
			else if (EventType.COMPONENT_EVENT_FOCUS_REQUESTED.Equals(componentEventType))
			{
				listener.focusRequested(e);
			}
			else if (EventType.COMPONENT_EVENT_STYLE_CHANGED.Equals(componentEventType))
			{
				listener.styleChanged(e);
			}
			else if (EventType.COMPONENT_EVENT_VISIBILITY_CHANGED.Equals(componentEventType))
			{
				listener.visibilityChanged(e);
			}
		}
		
		/**
		 * Fires an drag and drop event.
		 * 
		 * @param listener Drag and drop event listener.
		 * @param e Drag and drop event.
		 * @param dragAndDropEventType Event type.
		 */
		private void fireDragAndDropEvent(DragAndDropListener listener, DragAndDropEvent e, String dragAndDropEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.DRAG_AND_DROP_EVENT_DRAG_OVER.Equals(dragAndDropEventType))
			{
				listener.dragOver(e);
			}
			else if (EventType.DRAG_AND_DROP_EVENT_DRAG_START.Equals(dragAndDropEventType))
			{
				listener.dragStart(e);
			}
			else if (EventType.DRAG_AND_DROP_EVENT_DROP.Equals(dragAndDropEventType))
			{
				listener.drop(e);
			}
		}
		
		/**
		 * Fires focus event.
		 * 
		 * @param listener Focus event listener.
		 * @param e Focus event.
		 * @param focusEventType Event type.
		 */
		private void fireFocusEvent(FocusListener listener, FocusEvent e, String focusEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.FOCUS_EVENT_FOCUS_GAINED.Equals(focusEventType))
			{
				listener.focusGained(e);
			}
			else if (EventType.FOCUS_EVENT_FOCUS_LOST.Equals(focusEventType))
			{
				listener.focusLost(e);
			}
		}
		
		/**
		 * Fires key event.
		 * 
		 * @param listener Key event listener.
		 * @param e Key event.
		 * @param keyEventType Event type.
		 */
		private void fireKeyEvent(KeyListener listener, KeyEvent e, String keyEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.KEY_EVENT_KEY_PRESS.Equals(keyEventType))
			{
				listener.keyPress(e);
			}
			else if (EventType.KEY_EVENT_KEY_RELEASE.Equals(keyEventType))
			{
				listener.keyRelease(e);
			}
			else if (EventType.KEY_EVENT_KEY_TYPE.Equals(keyEventType))
			{
				listener.keyType(e);
			}
		}
		
		/**
		 * Fires an mouse event.
		 * 
		 * @param listener Mouse event listener.
		 * @param e Mouse event.
		 * @param mouseEventType Event type.
		 */
		private void fireMouseEvent(MouseListener listener, MouseEvent e, String mouseEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.MOUSE_EVENT_CLICK.Equals(mouseEventType))
			{
				listener.mouseClick(e);
			}
			else if (EventType.MOUSE_EVENT_DOUBLE_CLICK.Equals(mouseEventType))
			{
				listener.mouseDoubleClick(e);
			}
			else if (EventType.MOUSE_EVENT_ENTER.Equals(mouseEventType))
			{
				listener.mouseEnter(e);
			}
			else if (EventType.MOUSE_EVENT_EXIT.Equals(mouseEventType))
			{
				listener.mouseExit(e);
			}
			else if (EventType.MOUSE_EVENT_PRESS.Equals(mouseEventType))
			{
				listener.mousePress(e);
			}
			else if (EventType.MOUSE_EVENT_RELEASE.Equals(mouseEventType))
			{
				listener.mouseRelease(e);
			}
		}
		
		/**
		 * Fires an mouse motion event.
		 * 
		 * @param listener Mouse motion event listener.
		 * @param e Mouse motion event.
		 */
		private void fireMouseMotionEvent(MouseMotionListener listener, MouseMotionEvent e)
		{
			if (listener == null) { } // Null listeners are ignored.
			else listener.mouseMove(e);
		}
		
		/**
		 * Fires an touch event.
		 * 
		 * @param listener Touch event listener.
		 * @param e Touch event.
		 * @param touchEventType Event type.
		 */
		private void fireTouchEvent(TouchListener listener, TouchEvent e, String touchEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.TOUCH_EVENT_MOVE.Equals(touchEventType))
			{
				listener.touchMove(e);
			}
			else if (EventType.TOUCH_EVENT_PRESS.Equals(touchEventType))
			{
				listener.touchPress(e);
			}
			else if (EventType.TOUCH_EVENT_RELEASE.Equals(touchEventType))
			{
				listener.touchRelease(e);
			}
		}
	}
}
