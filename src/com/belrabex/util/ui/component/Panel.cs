using System;
using com.belrabex.std;
using com.belrabex.util.ui.interaction;

namespace com.belrabex.util.ui.component
{
	/**
	 * Base component panel.
	 * This component can be used to build other components.
	 * Panels can have components associated to it.
	 */
	public class Panel : Component
	{
	    /**
	     * Array of components of the panel.
	     */
	    private Array<Component> components;
	    
	    /**
		 * Component tree listeners.
		 */
		private Array<ComponentTreeListener> componentTreeListeners;
		
		/**
		 * Default component tree listeners.
		 */
		private Array<ComponentTreeListener> defaultComponentTreeListeners;

	    /**
	     * CSS class of a panel.
	     */
	    public static readonly String CLASS_PANEL = "panel";
	    
	    /**
	     * CSS class of a solid panel.
	     */
	    public static readonly String CLASS_PANEL_SOLID = "panelSolid";
	    
	    /**
	     * CSS class of a card panel.
	     */
	    public static readonly String CLASS_PANEL_CARD = "panelCard";
	    
	    /**
	     * CSS class of an indented panel.
	     */
	    public static readonly String CLASS_PANEL_INDENTED = "panelIndented";
	    
	    /**
	     * Panel constructor.
	     */
	    public Panel()
	    {
	        // Initialize the components array.
    	    this.components = new Array<Component>();
    	    
    		// Declare the component tree listener array.
    		this.componentTreeListeners = new Array<ComponentTreeListener>();
    		
    		// Declare the default component tree listener array.
    		this.defaultComponentTreeListeners = new Array<ComponentTreeListener>();
    		
    		this.addClass(Panel.CLASS_PANEL);
	    } 

	    /**
	     * Represents all of the components that are in the Panel.
	     * 
	     * @return Array with the Components of the panel.
	     */
	    public Array<Component> getComponents()
	    {
	        return this.components;
	    }
	    
	    /**
	     * Represents all of the Components that in the Panel and have a specific CSS class.
	     * 
	     * @param className Name of the class.
	     * @return Array of Components that have the CSS class.
	     */
	    public Array<Component> getComponentsByClassName(String className)
	    {
	    	Array<Component> components = new Array<Component>();
	    	Iterator<Component> iterator = this.components.iterator();
	    	while (iterator.hasNext()) {
	    		Component component = iterator.next();
	    		
	    		if (component.hasClass(className)) {
	    			components.push(component);
	    		}
	    		
				if ((component is MenuItem)) {
	    			 component = ((MenuItem)component).getContextPanel();
	    		}
				if ((component is Panel)) {
					Panel panel = (Panel)component;
					Iterator<Component> iterator2 = panel.getComponentsByClassName(className).iterator();
					while (iterator2.hasNext()) {
						components.push(iterator2.next());
					}
				}
	    	}
	    	return components;
	    }

	    /**
		 * Adds a component tree event listener to the panel.
		 * 
		 * @param listener Component tree event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Panel addComponentTreeListener(ComponentTreeListener listener)
		{
			this.componentTreeListeners.push(listener);
			
			return this;
		}
		
		/**
		 * Adds a default component tree event listener to the panel.
		 * 
		 * @param listener Default component tree event listener.
		 * @return Returns this panel to allow chaining.
		 */
		public Panel addDefaultComponentTreeListener(ComponentTreeListener listener)
		{
			this.defaultComponentTreeListeners.push(listener);
			
			return this;
		}

		/*######################
		###   EVENT FIRING   ###
		######################*/
		
		/**
		 * Fires an event.
		 * 
		 * @param e The event.
		 */
		public override void fireEvent(Event e)
		{
		    String eventType = e.getEventType();
		    
			// Check the event type and fires it.
			if (EventType.COMPONENT_TREE_EVENT.Equals(eventType))
			{
				ComponentTreeEvent componentTreeEvent = (ComponentTreeEvent) e;
				String componentTreeEventType = componentTreeEvent.getComponentTreeEventType();
				Iterator<ComponentTreeListener> iterator = this.componentTreeListeners.iterator();
				while (iterator.hasNext() && e.isPropagating())
				{
					this.fireComponentTreeEvent(iterator.next(), componentTreeEvent, componentTreeEventType);
				}
				iterator = this.defaultComponentTreeListeners.iterator();
				while (iterator.hasNext() && !e.defaultIsPrevented())
				{
					this.fireComponentTreeEvent(iterator.next(), componentTreeEvent, componentTreeEventType);
				}
			}
			else
			{
			    base.fireEvent(e);
			}
		}
		
		/**
		 * Fires a component tree event.
		 * 
		 * @param listener Component tree event listener.
		 * @param e Component tree event.
		 * @param componentTreeEventType Event type.
		 */
		private void fireComponentTreeEvent(ComponentTreeListener listener, ComponentTreeEvent e, String componentTreeEventType)
		{
			if (listener == null) { } // Null listeners are ignored.
			else if (EventType.COMPONENT_TREE_EVENT_CHILD_ADDED.Equals(componentTreeEventType))
			{
				listener.childAdded(e);
			}
			else if (EventType.COMPONENT_TREE_EVENT_CHILD_MOVED.Equals(componentTreeEventType))
			{
				listener.childMoved(e);
			}
			else if (EventType.COMPONENT_TREE_EVENT_CHILD_REMOVED.Equals(componentTreeEventType))
			{
				listener.childRemoved(e);
			}
		}

	    /**
	     * Puts a component inside a panel.
	     * 
	     * @param component The component to add.
	     */
	    public void addComponentImpl(Component component)
	    {
	    	this.components.push(component);
	    	component.setParent(this);
	    	component.setChildIndex(components.Length - 1);
    		this.fireEvent(GenericEvent.createComponentTreeEvent(this, EventType.COMPONENT_TREE_EVENT_CHILD_ADDED, component, components.Length - 1, -1));
	    }
	    
        public void insertComponentAtImpl(Component component, int index) {
            int childIndex = components.Length - 1;
            while (childIndex >= index) {
                this.components[childIndex].setChildIndex(childIndex + 1);
                childIndex--;
            }
            this.components.insert(index, component);
            component.setParent(this);
            component.setChildIndex(index);
            this.fireEvent(GenericEvent.createComponentTreeEvent(this, EventType.COMPONENT_TREE_EVENT_CHILD_ADDED, component, index, -1));
        }
	    
	    /**
	     * Move a Component to a specified position within this Panel.
	     * 
	     * @param index Position from where are moving the component.
	     * @param destination Target position.
	     */
	    public virtual void moveComponent(int index, int destination)
	    {
	    	if (index != destination)
	     	{
				// Move the component in the array.
	    		Component component = this.components.splice(index, 1)[0];
	    		
	    		// Compute the array insert position.
	    		int insertPosition = index < destination ? destination - 1 : destination;
	    		
	    		// Insert the removed element in the new position.
	    		this.components.insert(insertPosition, component);
	    		
	    		// Refresh the children indexes.
	    		int currentIndex = System.Math.Min(index, destination);
	    		int lastIndex = System.Math.Max(index, insertPosition);
	    		while (currentIndex <= lastIndex)
	    		{
	    			components[currentIndex].setChildIndex(currentIndex);
	    			currentIndex++;
	    		}
	    		
	    		// Fire the component moved event,
	    		this.fireEvent(GenericEvent.createComponentTreeEvent(this, EventType.COMPONENT_TREE_EVENT_CHILD_MOVED, component, index, destination));
	    	}
	    }
	    
	    /**
	     * Removes the component in the index place.
	     * 
	     * @param index Position of the component in the component array.
	     */
	    public virtual void removeComponent(int index)
	    {
	    	Component component = this.components.splice(index, 1)[0];
	    	component.setParent(null);
	    	component.setChildIndex(-1);
	    	int childIndex = index;
	    	while (childIndex < components.Length) {
	    		this.components[childIndex].setChildIndex(childIndex);
	    		childIndex++;
	    	}
    		this.fireEvent(GenericEvent.createComponentTreeEvent(this, EventType.COMPONENT_TREE_EVENT_CHILD_REMOVED, component, index, -1));
	    }

	    /**
	     * Removes all the components in the Panel.
	     */
	    public void removeAllComponents()
	    {
			int childIndex = components.Length;
			while (childIndex > 0) {
				this.removeComponent(0);
				childIndex--;
			}
	    }
	}
}
