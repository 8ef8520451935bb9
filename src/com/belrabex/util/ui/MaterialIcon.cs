namespace com.belrabex.util.ui
{
	/**
	 * Class to represent the name of the Material icon.
	 */
	public class MaterialIcon : Icon {

		/// <summary>
		/// Stored as given, with no check against known icon names.
		/// </summary>
		private string iconName;

		public MaterialIcon(string iconName) {
			this.iconName = iconName;
		}

		public string getIconName() {
			return iconName;
		}

		public override string ToString() {
			return "MaterialIcon " + iconName;
		}

	}
}
