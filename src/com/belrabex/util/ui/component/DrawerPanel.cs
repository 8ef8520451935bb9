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
	/// <summary>
	/// Starts hidden. open and close only toggle visibility and leave the style classes in place.
	/// </summary>
	public class DrawerPanel : BorderPanel {
		/// <summary>
		/// Base class, only inits visibility to false.
		/// </summary>
		public static readonly string CLASS_DRAWER_PANEL = "drawerPanel";
		/// <summary>
		/// Drawer moving from right to left.
		/// </summary>
		public static readonly string CLASS_DRAWER_PANEL_RIGHT_DRAWER = "drawerPanelRightDrawer";
		/// <summary>
		/// Drawer moving from bottom to top.
		/// </summary>
		public static readonly string CLASS_DRAWER_PANEL_BOTTOM_DRAWER = "drawerPanelBottomDrawer";
		/// <summary>
		/// Underlying content does not scroll.
		/// </summary>
		public static readonly string CLASS_DRAWER_PANEL_PERSISTENT_DRAWER_PANEL = "drawerPanelPersistentDrawerPanel";
		/// <summary>
		/// Fixed stacking order so the drawer draws over sibling content that has a lower z-index.
		/// </summary>
		private static readonly int ZINDEX = 900;
		public DrawerPanel() : base(true) { unchecked {
			setVisible(false);
			addClass(CLASS_DRAWER_PANEL);
			getStyle().setZIndex(ZINDEX);
		}}
		/// <summary>
		/// The drawer will be placed on top the Panel and at the same height.
		/// To make the drawer occupy the full screen, you can use a Shading with style
		/// 'drawerPanelPersistentDrawerPanel', meaning that the drawer panel won't scroll,
		/// and place the Shading so it encloses the shading,
		/// since Shadings occupy the full screen by default.
		/// </summary>
		public static DrawerPanel newAtRight(bool persistent) { unchecked {
			DrawerPanel drawerPanel = new DrawerPanel();
			drawerPanel.addClass(CLASS_DRAWER_PANEL_RIGHT_DRAWER);
			if (persistent) {
				drawerPanel.addClass(CLASS_DRAWER_PANEL_PERSISTENT_DRAWER_PANEL);
			}
			return drawerPanel;
		}}
		/// <summary>
		/// The drawer will be placed on top the Panel and at the same width.
		/// To make the drawer occupy the full screen, you can use a Shading with style
		/// 'drawerPanelPersistentDrawerPanel', position EAST,
		/// but the drawer can only fill as much as the screen height is reserved for the drawer container in the responsive theme.
		/// </summary>
		public static DrawerPanel newAtBottom(bool persistent) { unchecked {
			DrawerPanel drawerPanel = new DrawerPanel();
			drawerPanel.addClass(CLASS_DRAWER_PANEL_BOTTOM_DRAWER);
			if (persistent) {
				drawerPanel.addClass(CLASS_DRAWER_PANEL_PERSISTENT_DRAWER_PANEL);
			}
			return drawerPanel;
		}}
		public void open() { unchecked {
			setVisible(true);
		}}
		public void close() { unchecked {
			setVisible(false);
		}}
	}
}
