/*
 * Tracks whether one component is hovered or focused by listening to its mouse and focus events,
 * and mirrors each flag onto the component as the CLASS_HOVER or CLASS_FOCUSED class so styling
 * follows the state. The click, double-click, press and release handlers do nothing here and are
 * virtual for subclasses.
 */
using com.belrabex.util.geometry;
using com.belrabex.util.graphics;
using com.belrabex.util.type;
using com.belrabex.system;
using com.belrabex.util.ui;
using com.belrabex.util.ui.interaction;
using com.belrabex.util.xml;
using com.belrabex.util.math;
using com.belrabex.util.sys;

using com.belrabex.std;
namespace com.belrabex.util.ui.component {
	public class ComponentStateManager : MouseListener, FocusListener {
		private Component component;
		private bool hovered;
		private bool focused;
		public ComponentStateManager(Component component) { unchecked {
			this.component = component;
			hovered = false;
			focused = false;
		}}
		public bool hasHover() { unchecked {
			return hovered;
		}}
		public bool hasFocus() { unchecked {
			return focused;
		}}
		public virtual void mouseClick(MouseEvent e) {
			// Implemented by the children
		}
		public virtual void mouseDoubleClick(MouseEvent e) {
			// Implemented by the children
		}
		public virtual void mousePress(MouseEvent e) {
			// Implemented by the children
		}
		public virtual void mouseRelease(MouseEvent e) {
			// Implemented by the children
		}
		/// <summary>
		/// An override of mouseEnter or mouseExit that does not call this base version leaves the
		/// hover flag and the hover class unchanged.
		/// </summary>
		public virtual void mouseEnter(MouseEvent e) { unchecked {
			hovered = true;
			component.addClass(Component.CLASS_HOVER);
		}}
		public virtual void mouseExit(MouseEvent e) { unchecked {
			hovered = false;
			component.removeClass(Component.CLASS_HOVER);
		}}
		/// <summary>
		/// Focus flags are set only by these events; nothing here checks that the focus event
		/// belongs to this component.
		/// </summary>
		public void focusGained(FocusEvent e) { unchecked {
			focused = true;
			component.addClass(Component.CLASS_FOCUSED);
		}}
		public void focusLost(FocusEvent e) { unchecked {
			focused = false;
			component.removeClass(Component.CLASS_FOCUSED);
		}}
	}
}
