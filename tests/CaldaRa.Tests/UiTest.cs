/*
 * Tests the UI component library by firing synthetic mouse, touch, key and focus events at
 * components, or by calling their methods, and checking their state and what listeners received.
 * Log records listener callbacks in arrival order and can stop propagation or block defaults, so
 * the expected strings show both dispatch order and which listeners ran. PanelBuilder and
 * LabelBuilder render component trees as text through CompoundComponentBuilder. TestDisplay stands
 * in for a plotter display and records only pointer, drag, use and option calls. The static
 * helpers wrap GenericEvent factories so each test can drive a component with one call per event.
 */
using System.Collections.Generic;
using com.belrabex.std;
using com.belrabex.util.graphics;
using com.belrabex.util.ui;
using com.belrabex.util.ui.component;
using com.belrabex.util.ui.interaction;
using Xunit;

namespace CaldaRa.Tests
{
	public class UiTest
	{
		// Records what reaches it; can stop propagation or prevent the default listeners.
		class Log : ComponentListener, ComponentTreeListener, MouseListener, KeyListener, FocusListener, ActionListener
		{
			public List<string> seen = new List<string>();
			public bool stop, prevent;
			void add(Event e, string s) { seen.Add(s); if (stop) e.stopPropagation(); if (prevent) e.preventDefault(); }
			public override string ToString() { return string.Join(",", seen); }
			public void visibilityChanged(ComponentEvent e) { add(e, "visibility"); }
			public void enabledChanged(ComponentEvent e) { add(e, "enabled"); }
			public void draggableChanged(ComponentEvent e) { add(e, "draggable"); }
			public void focusRequested(ComponentEvent e) { add(e, "focusRequested"); }
			public void blurRequested(ComponentEvent e) { add(e, "blurRequested"); }
			public void styleChanged(ComponentEvent e) { add(e, "style"); }
			/// <summary>
			/// The tree callbacks cast the child to Label, so they suit only trees whose children
			/// are Labels.
			/// </summary>
			public void childAdded(ComponentTreeEvent e) { add(e, "added " + ((Label) e.getChild()).getText() + "@" + e.getChildPosition()); }
			public void childMoved(ComponentTreeEvent e) { add(e, "moved " + ((Label) e.getChild()).getText() + "@" + e.getChildPosition() + ">" + e.getChildDestination()); }
			public void childRemoved(ComponentTreeEvent e) { add(e, "removed " + ((Label) e.getChild()).getText() + "@" + e.getChildPosition()); }
			public void mouseClick(MouseEvent e) { add(e, "click"); }
			public void mouseDoubleClick(MouseEvent e) { add(e, "doubleClick"); }
			public void mousePress(MouseEvent e) { add(e, "press"); }
			public void mouseRelease(MouseEvent e) { add(e, "release"); }
			public void mouseEnter(MouseEvent e) { add(e, "enter"); }
			public void mouseExit(MouseEvent e) { add(e, "exit"); }
			public void keyPress(KeyEvent e) { add(e, "keyPress " + e.getKeyCode()); }
			public void keyRelease(KeyEvent e) { add(e, "keyRelease"); }
			public void keyType(KeyEvent e) { add(e, "keyType"); }
			public void focusGained(FocusEvent e) { add(e, "focusGained"); }
			public void focusLost(FocusEvent e) { add(e, "focusLost"); }
			public void actionPerformed(ActionEvent e) { add(e, "action " + e.getAction().getId()); }
		}

		// The caller's render: panels and labels as text.
		class PanelBuilder : ComponentBuilder
		{
			ComponentBuilder main;
			/// <summary>
			/// Returns null for anything that is not a Panel, which lets the compound builder try
			/// its next builder. Children are rendered through main, with ";" after each, so a
			/// panel holding label a gives "panel(label a;)".
			/// </summary>
			public object buildComponent(Component c)
			{
				if (!(c is Panel)) return null;
				string s = "panel(";
				Iterator<Component> it = ((Panel) c).getComponents().iterator();
				while (it.hasNext()) s += main.buildComponent(it.next()) + ";";
				return s + ")";
			}
			/// <summary>
			/// buildComponent depends on main being set here; if it is unset, rendering any child
			/// would fail on null.
			/// </summary>
			public void setMainComponentBuilder(ComponentBuilder builder) { main = builder; }
		}

		class LabelBuilder : ComponentBuilder
		{
			/// <summary>
			/// Leaf builder: it never recurses, so it ignores the main builder.
			/// </summary>
			public object buildComponent(Component c) { return c is Label ? "label " + ((Label) c).getText() : null; }
			public void setMainComponentBuilder(ComponentBuilder builder) { }
		}

		// The caller's plotter display: records the calls.
		class TestDisplay : Display
		{
			/// <summary>
			/// Only setOptionDictionary, setPointer, drag and useCurrentPoint add to seen; every
			/// other member does nothing or returns a fixed empty value.
			/// </summary>
			public List<string> seen = new List<string>();
			Hash<string> options = new Hash<string>();
			public Hash<string> getOptionDictionary() { return options; }
			public void setOptionDictionary(Hash<string> o) { options = o; seen.Add("options"); }
			public void setPointer(double x, double y) { seen.Add("pointer " + x + "," + y); }
			public void drag() { seen.Add("drag"); }
			public void useCurrentPoint() { seen.Add("use"); }
			public int getWidth() { return 0; }
			public int getHeight() { return 0; }
			public void resizeWindow(int x, int y) { }
			public void update(ClientGraphicsContext2D g) { }
			public void invalidate() { }
			public void setActionParameter(string name, object value) { }
			public void setActionParameters(Hash<object> parameters) { }
			public void useCurrentActionParameters() { }
			public void startAction(string name) { }
			public void cancelAction() { }
			public void addDisplayListener(DisplayListener l) { }
			public void removeDisplayListeners() { }
			public void undoAction() { }
			public void redoAction() { }
			public string getId() { return null; }
			public bool canRedo() { return false; }
			public bool canUndo() { return false; }
			public void zoom(double f) { }
			public void freeze() { }
			public void unfreeze() { }
		}

		/// <summary>
		/// Fires a mouse event of the given type at (x, y) straight at the component.
		/// </summary>
		static void mouse(Component c, string type, int x, int y) { c.fireEvent(GenericEvent.createMouseEvent(c, type, x, y, 1)); }

		static void move(Component c, int x, int y) { c.fireEvent(GenericEvent.createMouseMotionEvent(c, EventType.MOUSE_MOTION_EVENT_MOVE, x, y)); }

		static void click(Component c) { mouse(c, EventType.MOUSE_EVENT_CLICK, 0, 0); }

		/// <summary>
		/// xy is read as flat x,y pairs, so an odd count throws on xy[i + 1]. With no pairs the
		/// list is empty, as the release calls use. The same list is passed for all three touch
		/// arguments.
		/// </summary>
		static void touch(Component c, string type, params int[] xy)
		{
			Array<Touch> touches = new Array<Touch>();
			for (int i = 0; i < xy.Length; i += 2) touches.push(new Touch(xy[i], xy[i + 1]));
			c.fireEvent(GenericEvent.createTouchEvent(c, type, touches, touches, touches));
		}

		[Fact]
		public void componentTreeAddInsertMoveRemoveWithTreeEvents()
		{
			Log log = new Log();
			FlowPanel panel = new FlowPanel(FlowPanel.DIRECTION_LEFT_TO_RIGHT);
			panel.addComponentTreeListener(log);
			Label a = Label.newWithText("a"), b = Label.newWithText("b"), c = Label.newWithText("c");
			panel.addComponent(a);
			panel.addComponent(b);
			// Trace: after a, b and inserting c at 0, the order is c, a, b. Moving index 0 to
			// destination 3 puts c at the end (a, b, c). Removing index 1 drops b, and
			// a.removeFromParent leaves only c at index 0.
			panel.insertComponentAt(c, 0);
			panel.moveComponent(0, 3);
			panel.removeComponent(1);
			a.removeFromParent();
			Assert.Equal("added a@0,added b@1,added c@0,moved c@0>3,removed b@1,removed a@0", log.ToString());
			Assert.Same(c, panel.getComponents()[0]);
			Assert.Equal(0, c.getChildIndex());
			Assert.Null(b.getParent());
			// A detached component reports no parent and index -1.
			Assert.Equal(-1, b.getChildIndex());
		}

		[Fact]
		public void classesVisibilityAndStyleFireComponentEvents()
		{
			Log log = new Log();
			Label label = new Label();
			label.addComponentListener(log);
			label.setVisible(false);
			// A repeat of the same visibility fires nothing. Likewise the second addClass("x")
			// adds no style event and no duplicate class, which is why the log has three style
			// entries before enabled.
			label.setVisible(false);
			Assert.True(label.hasClass(Component.CLASS_HIDDEN));
			label.addClass("x").addClass("x");
			label.getStyle().setWidth(10);
			label.setEnabled(false);
			label.requestFocus();
			label.setVisible(true);
			Assert.False(label.hasClass(Component.CLASS_HIDDEN));
			Assert.Equal("style,visibility,style,style,enabled,focusRequested,style,visibility", log.ToString());
			// The base classes come first, then added classes, each once.
			Assert.Equal("component,label,x", label.getClasses().join(","));
		}

		[Fact]
		public void mouseKeyAndFocusEventsReachListenersDefaultsAndState()
		{
			Log log = new Log(), later = new Log();
			Button button = Button.newWithText("Go", new Action("go", null), log);
			button.addMouseListener(log).addMouseListener(later).addKeyListener(log).addFocusListener(log);
			mouse(button, EventType.MOUSE_EVENT_ENTER, 1, 2);
			Assert.True(button.hasHover());
			Assert.True(button.hasClass(Component.CLASS_HOVER));
			// Three clicks. The plain click logs click and the action. The prevented one logs only
			// the click, since preventDefault suppresses the action while later still receives it.
			// The stopped one logs click and action but never reaches later.
			click(button);
			log.prevent = true;
			click(button);
			log.prevent = false;
			log.stop = true;
			click(button);
			log.stop = false;
			button.fireEvent(GenericEvent.createFocusEvent(button, EventType.FOCUS_EVENT_FOCUS_GAINED));
			Assert.True(button.hasFocus());
			Assert.True(button.hasClass(Component.CLASS_FOCUSED));
			// Key code 65 is what keyPress records; later listens only for mouse events, so it
			// logs no key or focus entries.
			button.fireEvent(GenericEvent.createKeyEvent(button, EventType.KEY_EVENT_KEY_PRESS, 65, 97, true, false, false));
			mouse(button, EventType.MOUSE_EVENT_EXIT, 1, 2);
			button.fireEvent(GenericEvent.createFocusEvent(button, EventType.FOCUS_EVENT_FOCUS_LOST));
			Assert.False(button.hasHover());
			Assert.False(button.hasFocus());
			Assert.Equal("enter,click,action go,click,click,action go,focusGained,keyPress 65,exit,focusLost", log.ToString());
			Assert.Equal("enter,click,click,exit", later.ToString());
		}

		[Fact]
		public void compoundBuilderBuildsTheTreeAndFailsOnAnUnknownComponent()
		{
			CompoundComponentBuilder builder = new CompoundComponentBuilder(), inner = new CompoundComponentBuilder();
			inner.addComponentBuilder(new LabelBuilder());
			builder.addComponentBuilder(new PanelBuilder());
			builder.addComponentBuilder(inner);
			FlowPanel root = FlowPanel.newWithChild(FlowPanel.DIRECTION_TOP_TO_BOTTOM, Label.newWithText("a"));
			root.addComponent(FlowPanel.newWithChild(FlowPanel.DIRECTION_TOP_TO_BOTTOM, Label.newWithText("b")));
			// The outer builder tries PanelBuilder, then the inner compound builder with
			// LabelBuilder, so nested panels and labels both render.
			Assert.Equal("panel(label a;panel(label b;);)", builder.buildComponent(root));
			root.addComponent(new TextField());
			// The TextField matches no builder, so building the whole tree throws an Error
			// starting "Cannot build component".
			Error e = Assert.Throws<Error>(() => builder.buildComponent(root));
			Assert.StartsWith("Cannot build component", e.Message);
		}

		[Fact]
		public void togglesAndGroupsFollowClicks()
		{
			Log log = new Log();
			ToggleButton toggle = ToggleButton.newWithText("T", new Action("toggled", null), log);
			// Clicking sets the checked state and the pressed class and performs the toggle's
			// action. The radio and check groups have no listener, so the log holds only this one
			// action.
			click(toggle);
			Assert.True(toggle.isChecked());
			Assert.True(toggle.hasClass(ToggleButton.CLASS_TOGGLE_BUTTON_PRESSED));
			RadioGroup radios = RadioGroup.newWithVerticalLayout();
			RadioButton a = radios.addRadioButton("a", "A"), b = radios.addRadioButton("b", "B");
			click(b);
			Assert.Equal("b", radios.getValue());
			Assert.False(a.isChecked());
			CheckGroup checks = new CheckGroup();
			checks.addCheckbox("x", "X");
			checks.addCheckboxWithPanel("y", "Y", new FlowPanel(FlowPanel.DIRECTION_TOP_TO_BOTTOM));
			// Index 1 is the "y" checkbox; after the click, y maps to TRUE, x stays FALSE, and the
			// component at index 2 is expected visible.
			click(checks.getComponents()[1]);
			Assert.Same(StdBoolean.TRUE, checks.getSelectedValues().get("y"));
			Assert.Same(StdBoolean.FALSE, checks.getSelectedValues().get("x"));
			Assert.True(checks.getComponents()[2].isVisible());
			Assert.Equal("action toggled", log.ToString());
		}

		[Fact]
		public void formGetsAndSetsFieldValues()
		{
			Dropdown size = new Dropdown();
			size.addValue("s", "Small").addValue("l", "Large");
			Interval range = Interval.newInterval("to");
			ColorPicker color = new ColorPicker();
			RadioGroup kind = RadioGroup.newWithHorizontalLayout();
			kind.addRadioButton("a", "A");
			kind.addRadioButton("b", "B");
			Form form = new Form();
			form.addField("name", "Name", null, TextField.newWithLabel("N"));
			form.addField("kind", null, null, kind);
			form.addField("size", "Size", null, size);
			form.addField("range", "Range", null, range);
			form.addField("color", "Colour", null, color);
			Hash<string> values = form.getValues();
			// Defaults before any input: an empty name, the first radio and dropdown values, ","
			// for an empty interval, and black for the colour.
			Assert.Equal("|a|s|,|#000000", values.get("name") + "|" + values.get("kind") + "|" + values.get("size") + "|" + values.get("range") + "|" + values.get("color"));
			values = new Hash<string>();
			values.set("name", "Ann");
			values.set("kind", "b");
			values.set("size", "l");
			values.set("range", "1,5");
			values.set("color", "#00ff00");
			// A key with no matching field is ignored. The colour comes back as upper-case hex,
			// and the range "1,5" sets a max of "5".
			values.set("other", "x");
			form.setValues(values);
			values = form.getValues();
			Assert.Equal("Ann|b|l|1,5|#00FF00", values.get("name") + "|" + values.get("kind") + "|" + values.get("size") + "|" + values.get("range") + "|" + values.get("color"));
			Assert.Equal("Large", size.getText());
			Assert.Equal("5", range.getMax().getValue());
			click(size);
			// Opening the dropdown and clicking its first entry selects "s" and hides the context
			// panel again.
			click(size.getContextPanel().getComponents()[0]);
			Assert.Equal("s", size.getValue());
			Assert.False(size.getContextPanel().isVisible());
			click(color.getContextPanel().getComponentsByClassName(Button.CLASS_BUTTON)[0]);
			Assert.Equal("#FFEBEE", color.getValue());
			TextField green = (TextField) color.getContextPanel().getComponentsByClassName(TextField.CLASS_TEXT_FIELD)[2];
			// The green field at index 2 clamps 300 to 255, so #FFEBEE becomes #FFFFEE.
			green.setValue("300");
			Assert.Equal("255|#FFFFEE", green.getValue() + "|" + color.getValue());
		}

		[Fact]
		public void colorPickerFieldsTakeEmptiedAndNonNumericEntries()
		{
			ColorPicker color = new ColorPicker();
			color.setValue("#102030");
			// The fields are used as hex at index 0, then red, green and blue.
			Array<Component> fields = color.getContextPanel().getComponentsByClassName(TextField.CLASS_TEXT_FIELD);
			TextField red = (TextField) fields[1];
			red.setValue("");
			// An emptied red field reads 0, so #102030 becomes #002030.
			Assert.Equal("0|#002030", red.getValue() + "|" + color.getValue());
			TextField blue = (TextField) fields[3];
			blue.setValue("64abc");
			// Trailing non-digits are dropped: "64abc" reads 64, which is 0x40, giving #002040.
			Assert.Equal("64|#002040", blue.getValue() + "|" + color.getValue());
			TextField hex = (TextField) fields[0];
			hex.setValue("");
			// Emptying the hex field first does not stop a later valid entry from setting the
			// colour.
			hex.setValue("#00ff00");
			Assert.Equal("#00FF00", color.getValue());
		}

		[Fact]
		public void selectPerformsItsChangeAction()
		{
			Log log = new Log();
			Select select = new Select();
			select.addOption("a", "A");
			select.addOption("b", "B");
			select.setChangeAction(new Action("changed", null));
			select.addActionListener(log);
			// Setting the value programmatically performs the change action on the listeners.
			select.setValue("b");
			Assert.Equal("b|action changed", select.getValue() + "|" + log);
		}

		[Fact]
		public void dialogConfirmsWithEnterAndDismissesWithEscape()
		{
			Log log = new Log();
			Dialog dialog = Dialog.newConfirmDialog("Title", "Sure?", "OK", "Cancel", new Action("confirm", null), new Action("dismiss", null));
			dialog.addActionListener(log);
			dialog.open();
			// Enter as a typed key confirms and closes; Escape as a pressed key dismisses and
			// closes. Each performs its own action once.
			dialog.fireEvent(GenericEvent.createKeyEvent(dialog, EventType.KEY_EVENT_KEY_TYPE, KeyCode.ENTER, 13, false, false, false));
			Assert.False(dialog.isVisible());
			dialog.open();
			dialog.fireEvent(GenericEvent.createKeyEvent(dialog, EventType.KEY_EVENT_KEY_PRESS, KeyCode.ESCAPE, 0, false, false, false));
			Assert.False(dialog.isVisible());
			Assert.Equal("action confirm,action dismiss", log.ToString());
		}

		[Fact]
		public void tabbedPanelSelectTabMarksTheTabs()
		{
			TabbedPanel tabs = NavigationBar.newAtLeft();
			// The factory's return type is TabbedPanel, but the object is a NavigationBar carrying
			// the left-side class.
			Assert.IsType<NavigationBar>(tabs);
			Assert.True(tabs.hasClass(NavigationBar.CLASS_NAVIGATION_BAR) && tabs.hasClass(NavigationBar.CLASS_NAVIGATION_BAR_AT_LEFT));
			tabs.createTab("One", null, null);
			tabs.createTab("Two", null, null);
			tabs.createTab("Three", null, null);
			// Selecting tab 1 marks tab 0 as before the selected one, tab 1 as selected but not
			// after, and tab 2 as after.
			tabs.selectTab(1);
			Assert.Equal(1, tabs.getSelectedTab());
			Assert.True(tabs.getTabPanel(0).hasClass(TabbedPanel.CLASS_TABBED_PANEL_BEFORE_SELECTED));
			Assert.True(tabs.getTabPanel(1).hasClass(TabbedPanel.CLASS_TABBED_PANEL_SELECTED));
			Assert.False(tabs.getTabPanel(1).hasClass(TabbedPanel.CLASS_TABBED_PANEL_AFTER_SELECTED));
			Assert.True(tabs.getTabPanel(2).hasClass(TabbedPanel.CLASS_TABBED_PANEL_AFTER_SELECTED));
		}

		[Fact]
		public void toolBarCreatesSectionsAtStartAndEnd()
		{
			ToolBar bar = new ToolBar(FlowPanel.DIRECTION_LEFT_TO_RIGHT);
			Label a = new Label(), b = new Label();
			bar.addComponentInSection(a, 1);
			bar.addComponentInSection(b, -1);
			// After placing a in section 1 and b at -1 there are three sections: section 0 is
			// empty, a is in 1, and b is in the last one, which getSection(-1) also returns.
			Assert.Equal(3, bar.getNumberOfSections());
			Assert.Same(a, bar.getSection(1).getComponents()[0]);
			Assert.Same(b, bar.getSection(2).getComponents()[0]);
			Assert.Same(bar.getSection(-1), bar.getSection(2));
			Assert.Equal(0, bar.getSection(0).getComponents().Length);
		}

		[Fact]
		public void listNestsAnIndentedItemOncePerLevel()
		{
			CompoundComponentBuilder builder = new CompoundComponentBuilder();
			builder.addComponentBuilder(new PanelBuilder());
			builder.addComponentBuilder(new LabelBuilder());
			List list = new List();
			list.addIndentedItem(Label.newWithText("p"), "text", Label.newWithText("s"), 2);
			// With depth 2, the item's row panel (prefix, text, suffix, each in its own panel) is
			// wrapped in two indented panels; only those two wrappers carry the indented class.
			Assert.Equal("panel(panel(panel(panel(panel(label p;);panel(label text;);panel(label s;););););)", builder.buildComponent(list));
			Component outer = list.getComponents()[0], inner = ((Panel) outer).getComponents()[0];
			Assert.True(outer.hasClass(Panel.CLASS_PANEL_INDENTED) && inner.hasClass(Panel.CLASS_PANEL_INDENTED));
			Assert.False(((Panel) inner).getComponents()[0].hasClass(Panel.CLASS_PANEL_INDENTED));
		}

		[Fact]
		public void drawingPanelStrokesFromMouseAndTouchWithUndoRedo()
		{
			DrawingPanel panel = new DrawingPanel();
			panel.setCanvasSize(100, 100);
			mouse(panel, EventType.MOUSE_EVENT_PRESS, 10, 10);
			move(panel, 20, 20);
			// The move to x=500 lies outside the 100×100 canvas and adds nothing. The move after
			// release is also ignored, so the first stroke is just (10,10) to (20,20).
			move(panel, 500, 20);
			mouse(panel, EventType.MOUSE_EVENT_RELEASE, 20, 20);
			move(panel, 30, 30);
			touch(panel, EventType.TOUCH_EVENT_PRESS, 30, 30);
			touch(panel, EventType.TOUCH_EVENT_MOVE, 40, 40);
			touch(panel, EventType.TOUCH_EVENT_RELEASE);
			// Of the last two presses, the single-touch one has no move or release and the
			// two-finger one starts no stroke, so only two strokes are recorded.
			touch(panel, EventType.TOUCH_EVENT_PRESS, 50, 50);
			touch(panel, EventType.TOUCH_EVENT_PRESS, 50, 50, 60, 60);
			Assert.Equal("[[[10,10],[20,20]],[[30,30],[40,40]]]", panel.getStrokesAsString());
			Assert.False(panel.hasClass(DrawingPanel.CLASS_DRAWING_PANEL_EMPTY));
			// Undo drops the last stroke and enables redo. Clear empties the panel and adds the
			// empty class, and undoing the clear brings back both strokes.
			panel.undo();
			Assert.Equal(1, panel.getStrokes().Length);
			Assert.True(panel.canRedo());
			panel.redo();
			panel.clear();
			Assert.True(panel.hasClass(DrawingPanel.CLASS_DRAWING_PANEL_EMPTY));
			panel.undo();
			Assert.Equal("[[[10,10],[20,20]],[[30,30],[40,40]]]", panel.getStrokesAsString());
		}

		[Fact]
		public void drawingPanelEraseGestureRemovesTheCrossedStroke()
		{
			DrawingPanel panel = new DrawingPanel();
			panel.setCanvasSize(300, 300);
			mouse(panel, EventType.MOUSE_EVENT_PRESS, 100, 150);
			move(panel, 200, 150);
			mouse(panel, EventType.MOUSE_EVENT_RELEASE, 200, 150);
			mouse(panel, EventType.MOUSE_EVENT_PRESS, 10, 280);
			move(panel, 40, 290);
			mouse(panel, EventType.MOUSE_EVENT_RELEASE, 40, 290);
			// A scribble over the first stroke: ten passes left and right.
			mouse(panel, EventType.MOUSE_EVENT_PRESS, 50, 100);
			// Rows step y from 100 to 190, ten passes. Passes whose y is a multiple of 20 run
			// right from x=50 to 250, the others run left from 250 to 50, and each pass drifts
			// down by up to 10 as x/20 grows. The scribble crosses the stroke at y=150.
			for (int y = 100; y < 200; y += 10)
				for (int x = 0; x <= 200; x += 20)
					move(panel, y % 20 == 0 ? 50 + x : 250 - x, y + x / 20);
			// While the gesture is still held, a deletion polygon already exists.
			Assert.NotNull(panel.getDeletionPolygon());
			mouse(panel, EventType.MOUSE_EVENT_RELEASE, 50, 200);
			// Release removes only the crossed stroke, and undo puts it back ahead of the other
			// one.
			Assert.Equal("[[[10,280],[40,290]]]", panel.getStrokesAsString());
			panel.undo();
			Assert.Equal("[[[100,150],[200,150]],[[10,280],[40,290]]]", panel.getStrokesAsString());
		}

		[Fact]
		public void plotterPanelSendsMouseAndTouchToTheDisplay()
		{
			TestDisplay display = new TestDisplay();
			PlotterPanel panel = new PlotterPanel(display);
			mouse(panel, EventType.MOUSE_EVENT_PRESS, 1, 2);
			move(panel, 3, 4);
			mouse(panel, EventType.MOUSE_EVENT_RELEASE, 3, 4);
			touch(panel, EventType.TOUCH_EVENT_PRESS, 5, 6);
			touch(panel, EventType.TOUCH_EVENT_MOVE, 7, 8);
			touch(panel, EventType.TOUCH_EVENT_RELEASE);
			panel.setOption("grid", "true");
			// A mouse press records nothing, a move records drag and then the pointer, and a
			// release records use. A touch press, by contrast, sets the pointer at once. setOption
			// ends with a setOptionDictionary call.
			Assert.Equal("drag,pointer 3,4,use,pointer 5,6,drag,pointer 7,8,use,options", string.Join(",", display.seen));
			Assert.Equal("true", panel.getOptions().get("grid"));
		}
	}
}
