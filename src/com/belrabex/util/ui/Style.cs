using com.belrabex.std;
using Color = com.belrabex.util.graphics.Color;
using Arrays = com.belrabex.util.type.Arrays;
using Component = com.belrabex.util.ui.component.Component;

namespace com.belrabex.util.ui
{
	/**
	 * Styles are used to change the look and feel of the Components in HTML, CSS.
	 */
	public class Style {

		private Component component;
		private int[] borderSize;
		private Array<Color> borderColor;
		private int width;
		private int height;
		private int minWidth;
		private int minHeight;
		private Color backgroundColor;
		private Color foregroundColor;
		private int horizontalAlignment;
		private int verticalAlignment;
		private int zIndex;
		/// <summary>
		/// The size markers are negative so they cannot be taken for pixel sizes.
		/// </summary>
		public static readonly int SIZE_AUTO = -1;
		public static readonly int SIZE_FULL = -2;
		public static readonly int HORIZONTAL_ALIGNMENT_LEFT = 0;
		public static readonly int HORIZONTAL_ALIGNMENT_CENTER = 1;
		public static readonly int HORIZONTAL_ALIGNMENT_RIGHT = 2;
		public static readonly int HORIZONTAL_ALIGNMENT_STRETCH = 3;
		public static readonly int VERTICAL_ALIGNMENT_TOP = 0;
		public static readonly int VERTICAL_ALIGNMENT_MIDDLE = 1;
		public static readonly int VERTICAL_ALIGNMENT_BOTTOM = 2;
		public static readonly int VERTICAL_ALIGNMENT_STRETCH = 3;
		/// <summary>
		/// Vertical alignment values run from 0 to 4; BASELINE is the only one not listed in the
		/// getter and setter docs.
		/// </summary>
		public static readonly int VERTICAL_ALIGNMENT_BASELINE = 4;

		public Style(Component component) {
			this.component = component;
			// Border sizes and colors always hold four entries in the order top, right, bottom,
			// left; the setters write to indexes 0 to 3.
			borderSize = Arrays.newIntArray(4, 0);
			borderColor = new Array<Color>();
			// Four null entries are pushed so setBorderColor can assign by index; null means no
			// color is set.
			borderColor.push(null);
			borderColor.push(null);
			borderColor.push(null);
			borderColor.push(null);
			width = SIZE_AUTO;
			height = SIZE_AUTO;
			minWidth = SIZE_AUTO;
			minHeight = SIZE_AUTO;
			backgroundColor = null;
			foregroundColor = null;
			horizontalAlignment = HORIZONTAL_ALIGNMENT_LEFT;
			// The default vertical alignment is middle, not top.
			verticalAlignment = VERTICAL_ALIGNMENT_MIDDLE;
			zIndex = 0;
		}

		/**
		 * Returns the size of the different edges of the border.
		 *
		 * @return The array includes four elements, in order: top, right, bottom,
		 *         and left.
		 */
		public int[] getBorderSize() {
			// Returns the internal array; writing to it skips changeStyle, so the component is not
			// notified.
			return borderSize;
		}

		/**
		 * Sets the size of the different edges of the border.
		 *
		 * @param top
		 *            The size of the top border.
		 * @param right
		 *            The size of the right border.
		 * @param bottom
		 *            The size of the bottom border.
		 * @param left
		 *            The size of the left border.
		 */
		public Style setBorderSize(int top, int right, int bottom, int left) {
			borderSize[0] = top;
			borderSize[1] = right;
			borderSize[2] = bottom;
			borderSize[3] = left;
			// Every setter stores the value first and then calls changeStyle, so the component
			// sees the new state. component must not be null. Setters return this so calls can be
			// chained.
			component.changeStyle();
			return this;
		}

		/**
		 * Returns the color of the border for the different edges.
		 *
		 * @return The array includes four elements, in order: top, right, bottom,
		 *         and left.
		 */
		public Array<Color> getBorderColor() {
			return borderColor;
		}

		/**
		 * Sets the color of the border for the different edges.
		 *
		 * @param top
		 *            The color of the top border.
		 * @param right
		 *            The color of the right border.
		 * @param bottom
		 *            The color of the bottom border.
		 * @param left
		 *            The color of the left border.
		 */
		public Style setBorderColor(Color top, Color right, Color bottom, Color left) {
			borderColor[0] = top;
			borderColor[1] = right;
			borderColor[2] = bottom;
			borderColor[3] = left;
			component.changeStyle();
			return this;
		}

		/**
		 * Gets the width of the component.
		 *
		 * @return The width in pixels, SIZE_AUTO that indicates that as big as its
		 *         content or SIZE_FULL that indicates that as big as its parent.
		 */
		public int getWidth() {
			return width;
		}

		/**
		 * Sets the width of the Component.
		 *
		 * @param width
		 *            The width in pixels, SIZE_AUTO that indicates that as big as its
		 *            content or SIZE_FULL that indicates that as big as its parent.
		 */
		public Style setWidth(int width) {
			// No check is made: any value is stored, including negatives other than SIZE_AUTO and
			// SIZE_FULL.
			this.width = width;
			component.changeStyle();
			return this;
		}

		/**
		 * Gets the height of the Component.
		 *
		 * @return The height in pixels, SIZE_AUTO that indicates that as big as its
		 *         content or SIZE_FULL that indicates that as big as its parent.
		 */
		public int getHeight() {
			return height;
		}

		/**
		 * Sets the height of the Component.
		 *
		 * @param height
		 *            The height in pixels, SIZE_AUTO that indicates that as big as its
		 *            content or SIZE_FULL that indicates that as big as its parent.
		 */
		public Style setHeight(int height) {
			this.height = height;
			component.changeStyle();
			return this;
		}

		/**
		 * Gets the minimum width of the Component.
		 *
		 * @return The minWidth in pixels, SIZE_AUTO that indicates that the minWidth
		 *         is as big as its content or SIZE_FULL that indicates that the
		 *         minWidth is as big as its parent.
		 */
		public int getMinWidth() {
			return minWidth;
		}

		/**
		 * Sets the minimum width of the Component.
		 *
		 * @param minWidth
		 *            The minWidth in pixels, SIZE_AUTO that indicates that the
		 *            minWidth is as big as its content or SIZE_FULL that indicates
		 *            that the minWidth is as big as its parent.
		 */
		public Style setMinWidth(int minWidth) {
			this.minWidth = minWidth;
			component.changeStyle();
			return this;
		}

		/**
		 * Gets the minimum height of the Component.
		 *
		 * @return The minHeight in pixels, SIZE_AUTO that indicates that the
		 *         minHeight is as big as its content or SIZE_FULL that indicates
		 *         that the minHeight is as big as its parent.
		 */
		public int getMinHeight() {
			return minHeight;
		}

		/**
		 * Sets the minimum height of the Component.
		 *
		 * @param minHeight
		 *            The minHeight in pixels, SIZE_AUTO that indicates that the
		 *            minHeight is as big as its content or SIZE_FULL that indicates
		 *            that the minHeight is as big as its parent.
		 */
		public Style setMinHeight(int minHeight) {
			this.minHeight = minHeight;
			component.changeStyle();
			return this;
		}

		/**
		 * Gets the color of the background.
		 *
		 * @return The background color.
		 */
		public Color getBackgroundColor() {
			return backgroundColor;
		}

		/**
		 * Sets the color of the background.
		 *
		 * @param backgroundColor
		 *            The background color.
		 */
		public Style setBackgroundColor(Color backgroundColor) {
			this.backgroundColor = backgroundColor;
			component.changeStyle();
			return this;
		}

		/**
		 * Returns the color used when painting the text.
		 *
		 * @return The foreground color.
		 */
		public Color getForegroundColor() {
			return foregroundColor;
		}

		/**
		 * Sets the color that will be used when painting the text.
		 *
		 * @param foregroundColor
		 *            The foreground color.
		 */
		public Style setForegroundColor(Color foregroundColor) {
			this.foregroundColor = foregroundColor;
			component.changeStyle();
			return this;
		}

		/**
		 * Returns the horizontal alignment of the component.
		 *
		 * @return The horizontal alignment, HORIZONTAL_ALIGNMENT_LEFT,
		 *         HORIZONTAL_ALIGNMENT_CENTER, HORIZONTAL_ALIGNMENT_RIGHT or
		 *         HORIZONTAL_ALIGNMENT_STRETCH.
		 */
		public int getHorizontalAlignment() {
			return horizontalAlignment;
		}

		/**
		 * Sets the horizontal alignment of the component.
		 *
		 * @param horizontalAlignment
		 *            The horizontal alignment, HORIZONTAL_ALIGNMENT_LEFT,
		 *            HORIZONTAL_ALIGNMENT_CENTER, HORIZONTAL_ALIGNMENT_RIGHT or
		 *            HORIZONTAL_ALIGNMENT_STRETCH.
		 */
		public Style setHorizontalAlignment(int horizontalAlignment) {
			// The value is not checked against the HORIZONTAL_ALIGNMENT constants.
			this.horizontalAlignment = horizontalAlignment;
			component.changeStyle();
			return this;
		}

		/**
		 * Returns the vertical alignment of the component.
		 *
		 * @return The vertical alignment, VERTICAL_ALIGNMENT_TOP,
		 *         VERTICAL_ALIGNMENT_MIDDLE, VERTICAL_ALIGNMENT_BOTTOM or
		 *         VERTICAL_ALIGNMENT_STRETCH.
		 */
		public int getVerticalAlignment() {
			return verticalAlignment;
		}

		/**
		 * Sets the vertical alignment of the component.
		 *
		 * @param verticalAlignment
		 *            The vertical alignment, VERTICAL_ALIGNMENT_TOP,
		 *            VERTICAL_ALIGNMENT_MIDDLE, VERTICAL_ALIGNMENT_BOTTOM or
		 *            VERTICAL_ALIGNMENT_STRETCH.
		 */
		public Style setVerticalAlignment(int verticalAlignment) {
			this.verticalAlignment = verticalAlignment;
			component.changeStyle();
			return this;
		}

		/**
		 * Returns the zIndex of the Component.
		 *
		 * @return The zIndex of the Component.
		 */
		public int getZIndex() {
			return zIndex;
		}

		/**
		 * Sets the zIndex of the Component.
		 *
		 * @param zIndex The zIndex of the Component.
		 * @return The style of the Component.
		 */
		public Style setZIndex(int zIndex) {
			this.zIndex = zIndex;
			component.changeStyle();
			return this;
		}
	}
}
