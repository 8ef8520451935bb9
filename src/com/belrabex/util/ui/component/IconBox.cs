/*
 * Shows a single icon and signals a state change each time the icon is set, including when it is
 * set to null.
 */
namespace com.belrabex.util.ui.component {
	public class IconBox : Component {
		public static readonly string CLASS_ICON_BOX = "iconBox";
		private Icon icon;
		public IconBox() {
			addClass(CLASS_ICON_BOX);
			icon = null;
		}
		public static IconBox newIconBox(Icon icon) {
			IconBox box = new IconBox();
			box.setIcon(icon);
			return box;
		}
		public Icon getIcon() {
			return icon;
		}
		public void setIcon(Icon icon) {
			this.icon = icon;
			changeState();
		}
	}
}
