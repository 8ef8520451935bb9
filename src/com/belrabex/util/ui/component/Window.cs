/*
 * Provides a hidden-by-default panel that lays its children out top to bottom and centred, and is
 * shown by open() and hidden by close(). Its modal and relative flags are mirrored as style
 * classes. The window listens to its own keys, so when easy modal close is on, Escape calls the
 * overridable close().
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
	public class Window : FlowPanel, KeyListener {
		public static readonly string CLASS_WINDOW = "window";
		public static readonly string CLASS_WINDOW_MODAL = "windowModal";
		public static readonly string CLASS_WINDOW_RELATIVE = "windowRelative";
		private string title;
		private bool modal;
		private bool easyModalCloseEnabled;
		private bool relative;
		/// <summary>
		/// Defaults are hidden, not modal, relative positioning and Escape closing disabled, with
		/// no title.
		/// </summary>
		public Window() : base(DIRECTION_TOP_TO_BOTTOM) { unchecked {
			setVisible(false);
			getStyle().setHorizontalAlignment(Style.HORIZONTAL_ALIGNMENT_CENTER);
			title = null;
			setEasyModalCloseEnabled(false);
			setModal(false);
			setRelative(true);
			addClass(CLASS_WINDOW);
			addKeyListener(this);
		}}
		public void open() { unchecked {
			setVisible(true);
		}}
		/// <summary>
		/// The Window is not destroyed when closed.
		/// It is just hidden, so you can easily reopen it again.
		/// </summary>
		public virtual void close() { unchecked {
			// Subclasses can override this to change what Escape and other closes do, as it is the
			// only hiding path keyPress uses.
			setVisible(false);
		}}
		public string getTitle() { unchecked {
			return title;
		}}
		public void setTitle(string title) { unchecked {
			this.title = title;
			// The state change is signalled because the title is shown outside this class's
			// fields.
			changeState();
		}}
		public void setModal(bool modal) { unchecked {
			this.modal = modal;
			if (modal) {
				addClass(CLASS_WINDOW_MODAL);
			} else {
				removeClass(CLASS_WINDOW_MODAL);
			}
		}}
		public bool isModal() { unchecked {
			return modal;
		}}
		public void setEasyModalCloseEnabled(bool easyModalCloseEnabled) { unchecked {
			this.easyModalCloseEnabled = easyModalCloseEnabled;
		}}
		public bool isEasyModalCloseEnabled() { unchecked {
			return easyModalCloseEnabled;
		}}
		public void setRelative(bool relative) { unchecked {
			this.relative = relative;
			if (relative) {
				addClass(CLASS_WINDOW_RELATIVE);
			} else {
				removeClass(CLASS_WINDOW_RELATIVE);
			}
		}}
		public bool isRelative() { unchecked {
			return relative;
		}}
		public virtual void keyPress(KeyEvent e) { unchecked {
			// Key presses on a hidden window are ignored, so Escape cannot trigger close twice.
			if (!isVisible()) {
				return;
			}
			// Close on ESC
			if (isEasyModalCloseEnabled() && e.getKeyCode() == KeyCode.ESCAPE) {
				// Depends only on the easy-close flag, not on whether the window is modal.
				close();
			}
		}}
		public virtual void keyRelease(KeyEvent e) { unchecked {
			// Overwritten by the children
		}}
		public virtual void keyType(KeyEvent e) { unchecked {
			// Overwritten by the children
		}}
	}
}
