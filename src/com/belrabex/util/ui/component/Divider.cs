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
	/// The width (or height) should be managed by the components that contains this one.
	/// </summary>
	public class Divider : Panel {
		public static readonly string CLASS_DIVIDER = "divider";
		public static readonly string CLASS_DIVIDER_VERTICAL = "dividerVertical";
		/// <summary>
		/// Only the stretched dimension is set here. The thickness is left to the style classes and
		/// the containing component.
		/// </summary>
		public Divider(bool vertical) { unchecked {
			// Class
			addClass(CLASS_DIVIDER);
			if (vertical) {
				addClass(CLASS_DIVIDER_VERTICAL);
				// Fill the height of the container
				getStyle().setHeight(Style.SIZE_FULL);
			}
			else {
				// Fill the width of the container
				getStyle().setWidth(Style.SIZE_FULL);
			}
		}}
	}
}
