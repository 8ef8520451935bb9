/*
 * Circle shape component holding a border color, a fill color and a diameter; each setter stores
 * its value and calls changeState so the change is reported, while the getters only read.
 */
using Color = com.belrabex.util.graphics.Color;

namespace com.belrabex.util.ui.component
{
	public class ShapeCircle : Component {
		public static readonly string CLASS_SHAPE_CIRCLE = "shapeCircle";

		private Color borderColor;
		private Color fillColor;
		private double diameter;

		/// <summary>
		/// Defaults are a black border, a white fill and a diameter of 20; setDiameter accepts any
		/// value without a range check.
		/// </summary>
		public ShapeCircle() {
			addClass(CLASS_SHAPE_CIRCLE);
			borderColor = Color.fromText("black");
			fillColor = Color.fromText("white");
			diameter = 20;
		}

		public Color getBorderColor() {
			return borderColor;
		}

		public Color getFillColor() {
			return fillColor;
		}

		public double getDiameter() {
			return diameter;
		}

		public void setBorderColor(Color color) {
			borderColor = color;
			changeState();
		}

		public void setFillColor(Color color) {
			fillColor = color;
			changeState();
		}

		public void setDiameter(double diameter) {
			this.diameter = diameter;
			changeState();
		}
	}
}
