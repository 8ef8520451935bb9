using com.belrabex.util.geometry;
using com.belrabex.util.graphics;
using com.belrabex.util.image;
using com.belrabex.util.type;
using com.belrabex.settings;
using com.belrabex.system;
using com.belrabex.util.math.position;
using com.belrabex.util.ui;
using com.belrabex.util.ui.interaction;
using com.belrabex.util.xml;
using com.belrabex.util.math;
using com.belrabex.util.apps;
using com.belrabex.util.debug;
using com.belrabex.util.log;
using com.belrabex.util.param;
using com.belrabex.util.plugin;
using com.belrabex.util.sys;
using com.belrabex.util.mathml.postprocessor.math;
using com.belrabex.util.mathml.postprocessor.media;
using com.belrabex.util.mathml.postprocessor.param;
using com.belrabex.util.mathml.postprocessor.serializer;
using com.belrabex.util.math.commands;
using com.belrabex.util.math.format.apply.converters;
using com.belrabex.util.math.format.apply;
using com.belrabex.util.math.format;

using com.belrabex.std;
namespace com.belrabex.util.ui.component {
	/// <summary>
	/// The width (or height) should be managed by the components that contains this one.
	/// </summary>
	public class Divider : Panel {
		public static readonly string CLASS_DIVIDER = "divider";
		public static readonly string CLASS_DIVIDER_VERTICAL = "dividerVertical";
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
