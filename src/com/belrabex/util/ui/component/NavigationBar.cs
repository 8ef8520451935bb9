/*
 * A TabbedPanel with the navigation class, plus factories that add a left-side or right-side
 * class. The factories return the base TabbedPanel type.
 */
namespace com.belrabex.util.ui.component {
	public class NavigationBar : TabbedPanel {
		public static readonly string CLASS_NAVIGATION_BAR = "tabbedPanelNavigation";
		public static readonly string CLASS_NAVIGATION_BAR_AT_LEFT = "tabbedPanelAtLeft";
		public static readonly string CLASS_NAVIGATION_BAR_AT_RIGHT = "tabbedPanelAtRight";
		public NavigationBar() {
			addClass(CLASS_NAVIGATION_BAR);
		}
		public static TabbedPanel newAtLeft() {
			TabbedPanel tabbedPanel = new NavigationBar();
			tabbedPanel.addClass(CLASS_NAVIGATION_BAR_AT_LEFT);
			return tabbedPanel;
		}
		public static TabbedPanel newAtRight() {
			TabbedPanel tabbedPanel = new NavigationBar();
			tabbedPanel.addClass(CLASS_NAVIGATION_BAR_AT_RIGHT);
			return tabbedPanel;
		}
	}
}
