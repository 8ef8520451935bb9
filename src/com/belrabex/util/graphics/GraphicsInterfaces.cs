/*
 * Declares the drawing contracts. BoxStyleInterface is a read-only style view,
 * ClientGraphicsContext is an integer drawing surface, and ClientGraphicsContext2D extends it with
 * layers, paths and double-precision shapes. Display is an interactive view that paints into a 2D
 * context and notifies DisplayListener callbacks. The last two interfaces cover creating, loading
 * and saving images and reading their pixels. ImageInterface hands out both kinds of drawing
 * context for an image, and Display.update receives a 2D context to paint into.
 */
namespace com.belrabex.util.graphics
{
	public interface BoxStyleInterface
	{
		bool isFlagMask(int flag);
		bool isFlag(int flag);
		int getColor();
		int getColorWithAlpha();
		int getBackgroundColor();
		int getBackgroundColorWithAlpha();
		int getLineWidth();
		int getLineStyle();
		double getP();
		double getZoom();
		string getFontFamily();
		int getFontSize();
		int getScriptLevel();
		int getFlags();
		int getFlagsMask();
		string getWidth();
		string getMaxWidth();
		int getAlign();
		string getClassType();
		bool hasClassType(string c);
		string getMathVariantFont();
	}

	public interface ClientGraphicsContext
	{
		void beginTranslate(int x, int y, int width, int height);
		void drawText(int id, string fontName, string t, int x, int y, int b);
		void drawHorizontalLine(int id, int x, int y, int w);
		void drawVerticalLine(int id, int x, int y, int h);
		void drawHorizontalLineWithType(int id, int x, int y, int w, string type);
		void drawVerticalLineWithType(int id, int x, int y, int h, string type);
		void drawLine(int x1, int y1, int x2, int y2);
		void endTranslate(int x, int y, int width, int height);
		int[] getMetrics(string fontName, string str);
		/// <summary>
		/// Takes two style objects at once rather than one.
		/// </summary>
		void setStyle(BoxStyleInterface s, BoxStyleInterface c);
		bool canDisplay(string fontName, int c);
		string[] getFonts();
		/// <summary>
		/// Points arrive as parallel x and y arrays with a separate count, after an integer origin.
		/// </summary>
		void drawPolyline(int x0, int y0, int[] px, int[] py, int length);
		int getLineWidth();
		void drawArc(int x, int y, int width, int height, int startAngle, int arcAngle);
		void fillRect(int x, int y, int width, int height);
		bool fontExists(string fontFamily);
		bool selects(string selector);
		string getIdentifier();
	}

	/// <summary>
	/// Any 2D context is also a ClientGraphicsContext, so the integer drawing calls stay available
	/// next to the double ones.
	/// </summary>
	public interface ClientGraphicsContext2D : ClientGraphicsContext
	{
		int getNumberLayers();
		void setLayer(int i);
		void clearLayer();
		void drawLine2D(double x1, double y1, double x2, double y2);
		void fillArc2D(double x, double y, double width, double height, double startAngle, double arcAngle);
		void drawArc2D(double x, double y, double width, double height, double startAngle, double arcAngle);
		void fillEllipse2D(double x, double y, double width, double height);
		void drawEllipse2D(double x, double y, double width, double height);
		/// <summary>
		/// Shapes take parallel x and y arrays plus a point count n.
		/// </summary>
		void fillPolygon2D(double[] x, double[] y, int n);
		void drawPolyline2D(double[] x, double[] y, int n);
		void addPath(double[] x, double[] y, int n);
		void fillRegion();
	}

	public interface Display
	{
		com.belrabex.std.Hash<string> getOptionDictionary();
		void setOptionDictionary(com.belrabex.std.Hash<string> optionDictionary);
		int getWidth();
		int getHeight();
		void resizeWindow(int x, int y);
		/// <summary>
		/// Painting goes through the 2D context type, not the plain one.
		/// </summary>
		void update(ClientGraphicsContext2D g);
		void invalidate();
		void setPointer(double x, double y);
		void drag();
		void useCurrentPoint();
		void setActionParameter(string name, object value);
		void setActionParameters(com.belrabex.std.Hash<object> parameters);
		void useCurrentActionParameters();
		void startAction(string name);
		void cancelAction();
		/// <summary>
		/// Listeners are added one at a time but removed only all together, through
		/// removeDisplayListeners.
		/// </summary>
		void addDisplayListener(DisplayListener l);
		void removeDisplayListeners();
		void undoAction();
		void redoAction();
		string getId();
		/// <summary>
		/// Answers the same two questions that undoredoQueueChanged reports to listeners.
		/// </summary>
		bool canRedo();
		bool canUndo();
		void zoom(double f);
		void freeze();
		void unfreeze();
	}

	public interface DisplayListener
	{
		void snapTypeChanged(int snapType);
		void elementSelected(com.belrabex.std.Hash<string> definition);
		void elementUnselected();
		void updatePaths();
		void undoredoQueueChanged(bool canUndo, bool canRedo);
		void repaint();
	}

	public interface ImageBuilderInterface
	{
		ImageInterface newImage(int w, int h);
		/// <summary>
		/// Takes raw Bytes plus a format name; save returns the same Bytes type.
		/// </summary>
		ImageInterface load(com.belrabex.std.Bytes b, string format);
		string[] getFormats();
	}

	public interface ImageInterface
	{
		int getWidth();
		int getHeight();
		int getRGB(int x, int y);
		void setRGB(int x, int y, int rgb);
		void clearWithColor(int color);
		bool isBackground(int x, int y);
		/// <summary>
		/// An image can give either the plain or the 2D drawing context.
		/// </summary>
		ClientGraphicsContext getClientGraphics();
		ClientGraphicsContext2D getClientGraphics2D();
		void destroy();
		/// <summary>
		/// Takes the same x, y, width and height form as the image's own size.
		/// </summary>
		ImageInterface subImage(int x, int y, int w, int h);
		com.belrabex.std.Bytes save(string format);
	}
}
