/*
 * A panel whose children are its tab panels, with tab i's text, icon and tooltip kept at index i
 * of three parallel arrays. Each tab is marked with a class saying whether it lies before, at or
 * after the selected index. updateClasses refreshes these classes when a tab is added or selected.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class TabbedPanel : Panel {
		public static readonly string CLASS_TABBED_PANEL = "tabbedPanel";
		public static readonly string CLASS_TABBED_PANEL_SELECTED = "tabbedPanelSelected";
		public static readonly string CLASS_TABBED_PANEL_BEFORE_SELECTED = "tabbedPanelBeforeSelected";
		public static readonly string CLASS_TABBED_PANEL_AFTER_SELECTED = "tabbedPanelAfterSelected";
		private com.belrabex.std.Array<string> texts;
		private com.belrabex.std.Array<Icon> icons;
		private com.belrabex.std.Array<string> tooltips;
		private int selectedTab;
		public TabbedPanel() {
			addClass(CLASS_TABBED_PANEL);
			texts = new com.belrabex.std.Array<string>();
			icons = new com.belrabex.std.Array<Icon>();
			tooltips = new com.belrabex.std.Array<string>();
			// Index 0 is selected from the start, so the first tab added is marked as selected.
			selectedTab = 0;
		}
		public Panel getTabPanel(int index) {
			// Assumes child i is tab i, which holds because createTabWithPanel adds the panel at
			// the same time as its array entries.
			return (Panel)getComponents()[index];
		}
		public BorderPanel createTab(string text, Icon icon, string tooltip) {
			BorderPanel panel = new BorderPanel(true);
			createTabWithPanel(text, icon, tooltip, panel);
			return panel;
		}
		public void createTabWithPanel(string text, Icon icon, string tooltip, Panel panel) {
			// The three arrays and the child list grow together, and this order keeps their
			// indices aligned.
			texts.push(text);
			icons.push(icon);
			tooltips.push(tooltip);
			addComponentImpl(panel);
			updateClasses();
		}
		public com.belrabex.std.Array<string> getTexts() {
			return texts;
		}
		public com.belrabex.std.Array<Icon> getIcons() {
			return icons;
		}
		public com.belrabex.std.Array<string> getTooltips() {
			return tooltips;
		}
		public int getSelectedTab() {
			return selectedTab;
		}
		public void selectTab(int index) {
			// The index is stored without a range check; updateClasses then reads that child.
			selectedTab = index;
			updateClasses();
			changeState();
		}
		private void updateClasses() {
			int i;
			Panel element;
			// With four tabs and tab 2 selected, tabs 0 and 1 get the before class, tab 2 gets the
			// selected class and tab 3 gets the after class.
			for (i = 0; i < selectedTab; i++) {
				element = getTabPanel(i);
				element.removeClass(CLASS_TABBED_PANEL_SELECTED);
				element.removeClass(CLASS_TABBED_PANEL_AFTER_SELECTED);
				element.addClass(CLASS_TABBED_PANEL_BEFORE_SELECTED);
			}
			element = getTabPanel(selectedTab);
			element.removeClass(CLASS_TABBED_PANEL_BEFORE_SELECTED);
			element.addClass(CLASS_TABBED_PANEL_SELECTED);
			element.removeClass(CLASS_TABBED_PANEL_AFTER_SELECTED);
			// The tab count comes from texts.Length, which matches the child count while tabs are
			// only added through createTabWithPanel.
			for (i = selectedTab + 1; i < texts.Length; i++) {
				element = getTabPanel(i);
				element.removeClass(CLASS_TABBED_PANEL_SELECTED);
				element.removeClass(CLASS_TABBED_PANEL_BEFORE_SELECTED);
				element.addClass(CLASS_TABBED_PANEL_AFTER_SELECTED);
			}
		}
	}
}
