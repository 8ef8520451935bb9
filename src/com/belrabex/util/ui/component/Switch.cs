namespace com.belrabex.util.ui.component
{
	public class Switch : ToggleButton {
		public static readonly string CLASS_SWITCH = "switch";

		/// <summary>
		/// The base constructor runs first, so CLASS_SWITCH is added after the classes ToggleButton
		/// sets.
		/// </summary>
		public Switch() {
			addClass(CLASS_SWITCH);
		}

		/**
		 * Creates and returns a new Switch with the tooltip set to tooltip .
		 *
		 * @param tooltip
		 *            textual description on the tooltip
		 * @return new Switch
		 */
		public static Switch newWithTooltip(string tooltip) {
			Switch materialSwitch = new Switch();
			materialSwitch.setTooltip(tooltip);
			return materialSwitch;
		}
	}
}
