/*
 * Routes mouse and touch input to a graphics Display. Movement updates the pointer, a press starts
 * a drag, and a release commits the current point. Every Display call is wrapped so its exceptions
 * are rethrown as com.belrabex.std.Error with a message prefix, and each successful update signals
 * a state change. Two flags pair each release with its press, and a mouse release is ignored while
 * a touch press is active.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class PlotterPanel : BorderPanel, com.belrabex.util.ui.interaction.MouseListener, com.belrabex.util.ui.interaction.MouseMotionListener, com.belrabex.util.ui.interaction.TouchListener {
		public static readonly string CLASS_PLOTTER_PANEL = "plotterPanel";
		private com.belrabex.util.graphics.Display display;
		/// <summary>
		/// Set by a button 1 mouse press and cleared on every mouse release.
		/// </summary>
		private bool mouseWasPressed;
		/// <summary>
		/// Set by touchPress and cleared by touchRelease. It also stops mouse releases from
		/// committing while a touch is active.
		/// </summary>
		private bool touchWasPressed;
		public PlotterPanel(com.belrabex.util.graphics.Display display) : base(true) {
			addClass(CLASS_PLOTTER_PANEL);
			setDisplay(display);
			addClass(CLASS_PLOTTER_PANEL);
			addDefaultMouseListener(this);
			addDefaultMouseMotionListener(this);
			addDefaultTouchListener(this);
			mouseWasPressed = false;
			touchWasPressed = false;
		}
		public com.belrabex.util.graphics.Display getDisplay() {
			return display;
		}
		public void setDisplay(com.belrabex.util.graphics.Display display) {
			this.display = display;
		}
		public com.belrabex.std.Hash<string> getOptions() {
			// Reads straight from the display, so it fails with a null display.
			return display.getOptionDictionary();
		}
		public void setOptions(com.belrabex.std.Hash<string> options) {
			try {
				display.setOptionDictionary(options);
			} catch (System.Exception e) {
				throw new com.belrabex.std.Error("Error setting options: " + e.Message);
			}
			changeState();
		}
		public void setOption(string key, string value) {
			com.belrabex.std.Hash<string> options = new com.belrabex.std.Hash<string>();
			options.set(key, value);
			// Wraps one key and value in a new map and passes it through setOptions.
			setOptions(options);
		}
		public void mouseClick(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mouseDoubleClick(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mousePress(com.belrabex.util.ui.interaction.MouseEvent e) {
			// Only button 1 starts a drag; other buttons leave the flags and display untouched.
			if (e.getButton() != 1) {
				return;
			}
			mouseWasPressed = true;
			try {
				display.drag();
			} catch (System.Exception ex) {
				throw new com.belrabex.std.Error("Error pressing mouse: " + ex.Message);
			}
			changeState();
		}
		public void mouseRelease(com.belrabex.util.ui.interaction.MouseEvent e) {
			// Commits only a drag this panel started with the mouse, and never while a touch is
			// active.
			if (mouseWasPressed && !touchWasPressed) {
				try {
					display.useCurrentPoint();
				} catch (System.Exception ex) {
					throw new com.belrabex.std.Error("Error releasing mouse: " + ex.Message);
				}
				changeState();
			}
			// Cleared even when nothing was committed, so the next release needs a new press.
			mouseWasPressed = false;
		}
		public void mouseEnter(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mouseExit(com.belrabex.util.ui.interaction.MouseEvent e) {
		}
		public void mouseMove(com.belrabex.util.ui.interaction.MouseMotionEvent e) {
			try {
				// The pointer follows the mouse whether or not a button is held.
				display.setPointer(e.getX(), e.getY());
			} catch (System.Exception ex) {
				throw new com.belrabex.std.Error("Error moving mouse: " + ex.Message);
			}
			changeState();
			e.preventDefault();
		}
		public void touchPress(com.belrabex.util.ui.interaction.TouchEvent e) {
			touchWasPressed = true;
			// Only the first touch is used, and its position moves the pointer before the drag
			// starts.
			com.belrabex.util.ui.interaction.Touch touch = e.getTouches()[0];
			try {
				display.setPointer(touch.getX(), touch.getY());
				display.drag();
			} catch (System.Exception ex) {
				throw new com.belrabex.std.Error("Error pressing mouse: " + ex.Message);
			}
			changeState();
			e.preventDefault();
		}
		public void touchRelease(com.belrabex.util.ui.interaction.TouchEvent e) {
			// Commits only if a touch press came first.
			if (touchWasPressed) {
				try {
					display.useCurrentPoint();
				} catch (System.Exception ex) {
					throw new com.belrabex.std.Error("Error pressing mouse: " + ex.Message);
				}
				changeState();
			}
			touchWasPressed = false;
		}
		public void touchMove(com.belrabex.util.ui.interaction.TouchEvent e) {
			// Touch movement is ignored unless a touch press is active, unlike mouse movement.
			if (touchWasPressed) {
				com.belrabex.util.ui.interaction.Touch touch = e.getTouches()[0];
				try {
					display.setPointer(touch.getX(), touch.getY());
				} catch (System.Exception ex) {
					throw new com.belrabex.std.Error("Error moving mouse: " + ex.Message);
				}
				changeState();
				e.preventDefault();
			}
		}
	}
}
