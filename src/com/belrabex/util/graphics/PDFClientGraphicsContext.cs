/*
 * Records drawing calls from a layout engine as PDF content-stream operators, then assembles them
 * into a one-page PDF file. Drawing methods append operators to the content buffer. They shift
 * coordinates by the offset kept by beginTranslate and endTranslate, and flip y through realPosY
 * because PDF's origin is at the bottom left. Text and line calls also widen the media box.
 * Metrics, font checks and font file loading go to the wrapped graphics context, with metrics
 * scaled by the current total font size. Because realPosY reads the height at every call,
 * setWidthHeightBaseline should come before drawing. getPDF then builds the header, numbered
 * objects, xref table and trailer from the fonts and character codes gathered while drawing, so it
 * comes last.
 */
using com.belrabex.std;
using com.belrabex.system;
using com.belrabex.util.graphics.ttf;
using com.belrabex.util.xml;
using com.belrabex.util.css;

namespace com.belrabex.util.graphics
{
  public class PDFClientGraphicsContext : ClientGraphicsContext {
    /// <summary>
    /// Added by realPosY to every flipped y and counted twice in the media box height, leaving a
    /// one-unit band above and below the drawing.
    /// </summary>
    private int shiftY = 1;

    /// <summary>
    /// Media box width; recalculateMediaBox grows it past the farthest x drawn.
    /// </summary>
    private double width;

    /// <summary>
    /// Layout height used by realPosY to flip y into PDF's bottom-up space.
    /// </summary>
    private double height;

    private double maxUsedHeight;

    private int baseline;

    /// <summary>
    /// Translation offset accumulated by beginTranslate and endTranslate; it starts at 0.5, so
    /// every drawn coordinate carries a half-unit offset.
    /// </summary>
    private double x;

    private double y;

    private double lastX;

    private double lastY;

    /// <summary>
    /// Family name already passed through getActualFont; it stands in when a caller passes a null
    /// font name.
    /// </summary>
    private string currentFontFamily;

    /// <summary>
    /// Percentage scale; with the pixel size and zoom it gives currentTotalFontSize, e.g. 16 * 1.0
    /// * 150 / 100 = 24.
    /// </summary>
    private double currentP;

    private double currentZoom;

    private int currentFontSize;

    /// <summary>
    /// The size written into each text matrix and used by getMetrics to scale the wrapped context's
    /// base-size metrics.
    /// </summary>
    private int currentTotalFontSize;

    private bool currentBold;

    private bool currentItalic;

    /// <summary>
    /// Packed color turned into RGB operands by the utility helper; paintBackgroundColor and
    /// paintWaterMark overwrite it while painting.
    /// </summary>
    private int currentColor;

    /// <summary>
    /// Integer line width in user units, never below 1 once setStyle recalculates it.
    /// </summary>
    private int strokeWidth;

    /// <summary>
    /// Wrapped context that answers metrics, font existence and display checks, and serves as the
    /// resource object for loading font files.
    /// </summary>
    private ClientGraphicsContext graphics;

    private string newLine;

    /// <summary>
    /// Caches of the last font and colors written, so the Tf, RG and rg operators are emitted only
    /// when the value changes.
    /// </summary>
    private string lastFontUsed;

    private string lastStrokeColorUsed;

    private string lastFillColorUsed;

    private int lastFontSizeUsed;

    /// <summary>
    /// Content-stream operators gathered during drawing; doContents wraps them in one BT/ET pair
    /// and the stream dictionary.
    /// </summary>
    private StringBuf content;

    private StringBuf header;

    private StringBuf body;

    private StringBuf xref;

    private StringBuf trailer;

    private Hash<string> fontMap;

    /// <summary>
    /// Maps each output font name to the resource number used in /F&lt;n&gt;, assigned in order of
    /// first use from replaceFontIndex.
    /// </summary>
    private Hash<string> fontReplaceNameToNumber;

    /// <summary>
    /// Maps requested family names to output font names; names missing here fall to getOutputFont's
    /// embedding and default rules.
    /// </summary>
    private Hash<string> fontOutMap;

    /// <summary>
    /// Per embedded font, the distinct character codes in the order first drawn; that order sets
    /// the glyph index used in mappingCharacterGlyphIndex.
    /// </summary>
    private Hash<ArrayInt> characterCodes;

    /// <summary>
    /// Standard Type1 font names that are referenced by name only, with no font file embedded.
    /// </summary>
    private Array<string> pdfGuaranteedFonts;

    /// <summary>
    /// Fonts embedded from fonts/&lt;name&gt;.ttf; their characters are written as placeholders and
    /// remapped to glyph indices at output time.
    /// </summary>
    private Array<string> customFonts;

    private ArrayInt countingBytes;

    private int replaceFontIndex;

    /// <summary>
    /// Finished PDF objects keyed by object number as a string; writeObjects writes them into the
    /// body.
    /// </summary>
    private Hash<string> objects;

    /// <summary>
    /// Next free object number while the file is assembled; updateObject advances it on every call,
    /// whatever number it stores.
    /// </summary>
    private int indexObject;

    private string DEFAULT_FONT = "Helvetica";

    private string SYMBOL_FONT = "Symbol";

    private static readonly int BASE_FONT_SIZE = UtilsClientGraphicsContext.BASE_FONT_SIZE;

    /// <summary>
    /// When false, getOutputFont sends every unmapped family to the default font, so nothing is
    /// embedded.
    /// </summary>
    private bool FLAG_EMBED_FONT = true;

    /// <summary>
    /// Source text copied into the file header as PDF comment lines.
    /// </summary>
    private string mathml;

    /// <summary>
    /// CSS color string for a full-page background; null means none is painted.
    /// </summary>
    private string backgroundColor = null;

    /// <summary>
    /// Packed color for the striped watermark; -1 means none is painted.
    /// </summary>
    private int watermarkColor = -1;

    /// <summary>
    /// Choice between the simple TrueType and CIDFontType2 embeddings in getPDFCustomFont; the
    /// constructor selects CIDFontType2.
    /// </summary>
    private int TYPE_TRUETYPEFONT = 0;

    private int TYPE_CIDFONTYPE2 = 1;

    private int TYPE_EMBED_FONT;

    public PDFClientGraphicsContext(ClientGraphicsContext graphics, string mathml, string backgroundColor, int watermarkColor) {
      TYPE_EMBED_FONT = TYPE_CIDFONTYPE2;
      this.graphics = graphics;
      this.mathml = mathml;
      this.backgroundColor = backgroundColor;
      this.watermarkColor = watermarkColor;
      newLine = UtilsClientGraphicsContext.NEW_LINE;
      BoxStyle bs = new BoxStyle();
      // Keeps the wrapped context at the base size, zoom 1 and 100 percent, so its metrics come
      // back unscaled and getMetrics can apply currentTotalFontSize itself.
      bs.setFontSize(BASE_FONT_SIZE);
      bs.setZoom(1.0);
      bs.setP(100);
      graphics.setStyle(bs, bs);
      strokeWidth = 1;
      currentP = 100;
      currentZoom = 1.0;
      currentFontSize = 16;
      currentTotalFontSize = 16;
      x = 0.5;
      y = 0.5;
      lastX = 0.0;
      lastY = 0.0;
      maxUsedHeight = 0.0;
      fontReplaceNameToNumber = new Hash<string>();
      countingBytes = new ArrayInt();
      lastFontSizeUsed = -1;
      lastFontUsed = "";
      lastStrokeColorUsed = "";
      lastFillColorUsed = "";
      content = new StringBuf();
      fontMap = new Hash<string>();
      fontReplaceNameToNumber = new Hash<string>();
      replaceFontIndex = 1;
      fontOutMap = new Hash<string>();
      // A target name that is neither a standard nor a custom font gets no font resource in
      // includeFont.
      fontOutMap.set("Arial", "Helvetica");
      fontOutMap.set("Shruti", "Shruti");
      fontOutMap.set("Times New Roman", "Times-Roman");
      fontOutMap.set("Courier", "Courier");
      fontOutMap.set("Tahoma", "Helvetica");
      fontOutMap.set("Courier New", "Courier");
      fontOutMap.set("Verdana", "Helvetica");
      fontOutMap.set("TimesNewRomanForZ", "Times-Roman");
      pdfGuaranteedFonts = new Array<string>();
      pdfGuaranteedFonts.push("Times-Roman");
      pdfGuaranteedFonts.push("Times-Italic");
      pdfGuaranteedFonts.push("Times-Bold");
      pdfGuaranteedFonts.push("Times-BoldItalic");
      pdfGuaranteedFonts.push("Courier");
      pdfGuaranteedFonts.push("Courier-Oblique");
      pdfGuaranteedFonts.push("Courier-Bold");
      pdfGuaranteedFonts.push("Courier-BoldOblique");
      pdfGuaranteedFonts.push("Helvetica");
      pdfGuaranteedFonts.push("Helvetica-Oblique");
      pdfGuaranteedFonts.push("Helvetica-Bold");
      pdfGuaranteedFonts.push("Helvetica-BoldOblique");
      pdfGuaranteedFonts.push("Symbol");
      // Fonts in this list keep their own name in getOutputFont and are embedded from their font
      // file.
      customFonts = UtilsClientGraphicsContext.getCustomFontsArray();
      objects = new Hash<string>();
      characterCodes = new Hash<ArrayInt>();
    }

    /// <summary>
    /// Only x and y shift the origin; the size arguments are ignored. endTranslate must later be
    /// called with the same x and y to undo the shift.
    /// </summary>
    public void beginTranslate(int x, int y, int width, int height) {
      this.x += x;
      this.y += y;
    }

    /// <summary>
    /// Adds the code only if it is new for this font, so each character is embedded and mapped
    /// once. Drawing "ba" then "a" gives [98, 97], and later glyph indices 1 and 2.
    /// </summary>
    private void updateCharacterCodes(int characterCode, string font) {
      ArrayInt chars;
      if (characterCodes.exists(font)) {
        chars = characterCodes.get(font);
        if (!chars.contains(characterCode)) {
          chars.push(characterCode);
        }
      }
      else {
        chars = new ArrayInt();
        chars.push(characterCode);
        characterCodes.set(font, chars);
      }
    }

    /// <summary>
    /// Draws each character separately with its own font selection and text matrix, advancing the
    /// local x by the measured width of each one.
    /// </summary>
    public void drawText(int id, string fontName, string t, int x, int y, int b) {
      int len = Utf8.getLength(t);
      // A lone invisible character returns at once, with no advance and no media box change.
      if (len == 1) {
        int c = Utf8.charCodeAt(t, 0);
        if (!UtilsClientGraphicsContext.isVisibleCharacter(c)) {
          return;
        }
      }
      // Italic stix text switches to the separate stix_italic font; pdfText then skips its own
      // slant for that font.
      if (fontName.Equals("stix") && currentItalic) {
        fontName = "stix_italic";
      }
      for (int i = 0; i < len; ++i) {
        string currentChar = Utf8.sub(t, i, 1);
        int candidateCode = Utf8.charCodeAt(currentChar, 0);
        if (UtilsClientGraphicsContext.isVisibleCharacter(candidateCode)) {
          string outputFontName = getOutputFont(fontName);
          bool customFont = customFonts.contains(fontName);
          // Greek letters in a non-custom font are redirected to the Symbol font, with the code
          // converted into that font's encoding.
          bool greekFont = WCharacterBase.isGreek(candidateCode);
          int characterCode = candidateCode;
          if (!customFont) {
            if (greekFont) {
              outputFontName = SYMBOL_FONT;
              characterCode = UtilsClientGraphicsContext.convertGreekCharacterCodeToSymbolFont(candidateCode);
            }
            else if (pdfGuaranteedFonts.contains(outputFontName)) {
              // Times variants replace the whole name, because appending a suffix to the Times
              // roman name would give a name that is not a standard font. Other families take a
              // suffix: a bold italic Courier becomes Courier-BoldOblique, and a bold Times-Roman
              // becomes Times-Bold.
              bool isTimes = StringTools.StartsWith(outputFontName, "Times");
              if (currentItalic && currentBold) {
                if (isTimes) {
                  outputFontName = "Times-BoldItalic";
                }
                else {
                  outputFontName += "-BoldOblique";
                }
              }
              else if (currentItalic) {
                if (isTimes) {
                  outputFontName = "Times-Italic";
                }
                else {
                  outputFontName += "-Oblique";
                }
              }
              else if (currentBold) {
                if (isTimes) {
                  outputFontName = "Times-Bold";
                }
                else {
                  outputFontName += "-Bold";
                }
              }
            }
          }
          // The first use of an output font assigns the next resource number, so the first font
          // becomes /F1 and the next /F2.
          if (!fontReplaceNameToNumber.exists(outputFontName)) {
            fontReplaceNameToNumber.set(outputFontName, replaceFontIndex++ + "");
          }
          string outputFontIndex = fontReplaceNameToNumber.get(outputFontName);
          if (!lastFontUsed.Equals(outputFontName)) {
            // The size in Tf is 1 because pdfText scales each glyph through the text matrix
            // instead.
            content.add("/F" + outputFontIndex + " 1 Tf" + newLine);
            lastFontUsed = outputFontName;
          }
          // Only embedded fonts track their codes; standard fonts write the code directly as a
          // single hex byte.
          if (customFont) {
            updateCharacterCodes(characterCode, outputFontName);
          }
          // Emits the fill color only if it differs from the one last written.
          pdfSetColorFill(null);
          // The b argument is added to y before flipping, so glyphs sit at the given vertical
          // offset within the translated box.
          pdfText(characterCode, this.x + x, realPosY(this.y + y + b), customFont, greekFont, outputFontName);
        }
        // The advance is taken for every character, including invisible ones that drew nothing,
        // and is measured with the requested font name, not the substituted output font.
        x += getMetrics(fontName, currentChar)[0];
      }
      recalculateMediaBox(this.x + x);
    }

    /// <summary>
    /// Keeps the width at least 1.5 beyond the farthest x drawn. With width 100, a candidate of 99
    /// exceeds 98.5 and sets the width to 100.5.
    /// </summary>
    private void recalculateMediaBox(double candidateWidth) {
      if (candidateWidth > width - 1.5) {
        width = candidateWidth + 1.5;
      }
    }

    /// <summary>
    /// Uses projecting square caps, and carry trims one unit from the length: w = 10 draws 9, w =
    /// -10 draws -9, and w = 0 draws 1.
    /// </summary>
    public void drawHorizontalLine(int id, int x, int y, int w) {
      pdfSetLineCap(2);
      drawPDFLine(x, y, w + carry(w), 0);
    }

    public void drawVerticalLine(int id, int x, int y, int h) {
      pdfSetLineCap(2);
      drawPDFLine(x, y, 0, h + carry(h));
    }

    /// <summary>
    /// Sets the dash pattern just for this line, then resets it to solid so later strokes are not
    /// dashed.
    /// </summary>
    public void drawHorizontalLineWithType(int id, int x, int y, int w, string type) {
      pdfSetLineType(type);
      drawHorizontalLine(id, x, y, w);
      content.add("[] 0 d" + newLine);
    }

    /// <summary>
    /// Solid emits nothing. Dotted gives one-unit dashes and gaps; dashed gives two-unit dashes and
    /// gaps starting one unit into the pattern.
    /// </summary>
    private void pdfSetLineType(string type) {
      if (!type.Equals(UtilsClientGraphicsContext.TYPE_SOLID)) {
        string code = "";
        if (type.Equals(UtilsClientGraphicsContext.TYPE_DOTTED)) {
          code = "[1] 0";
        }
        else if (type.Equals(UtilsClientGraphicsContext.TYPE_DASHED)) {
          code = "[2] 1";
        }
        content.add(code + " d" + newLine);
      }
    }

    public void drawVerticalLineWithType(int id, int x, int y, int h, string type) {
      pdfSetLineType(type);
      drawVerticalLine(id, x, y, h);
      content.add("[] 0 d" + newLine);
    }

    /// <summary>
    /// Uses round caps and converts the end point into the offsets that drawPDFLine expects.
    /// </summary>
    public void drawLine(int x1, int y1, int x2, int y2) {
      pdfSetLineCap(1);
      drawPDFLine(x1, y1, x2 - x1, y2 - y1);
    }

    /// <summary>
    /// The second pair is an offset from the first, not an end point. Stroke color is written only
    /// when it changes, the line width on every call, and only the end x widens the media box.
    /// </summary>
    public void drawPDFLine(int x1, int y1, int x2, int y2) {
      pdfSetColorStroke(null);
      pdfSetLineWidth();
      pdfMoveTo(x + x1, y + y1);
      pdfLineTo(x + x1 + x2, y + y1 + y2);
      pdfStroke(false, false);
      recalculateMediaBox(x + x1 + x2);
    }

    private void pdfSetLineWidth() {
      // Written with no line break, so the following moveto shares its line.
      content.add(strokeWidth + " w ");
    }

    public void endTranslate(int x, int y, int width, int height) {
      this.x -= x;
      this.y -= y;
    }

    public string getMetricCompatibleFont(string fontName) {
      if (graphics.fontExists(fontName)) {
        return fontName;
      }
      return UtilsClientGraphicsContext.getCompatibleMetricsSystemFont(fontName);
    }

    /// <summary>
    /// Returns the wrapped context's metrics scaled from the base size to currentTotalFontSize.
    /// When the total size is twice BASE_FONT_SIZE, a width of 7 becomes 14.
    /// </summary>
    public int[] getMetrics(string fontName, string str) {
      fontName = getMetricCompatibleFont(fontName);
      string actualFontName = getActualFont(fontName);
      int[] m = graphics.getMetrics(actualFontName, str);
      double factor = (double) currentTotalFontSize / (double) BASE_FONT_SIZE;
      m[0] = (int) System.Math.Round(m[0] * factor);
      m[1] = (int) System.Math.Round(m[1] * factor);
      m[2] = (int) System.Math.Round(m[2] * factor);
      return m;
    }

    /// <summary>
    /// The flags in c decide which size, zoom, color, line width and family values are updated;
    /// bold and italic are read from s on every call.
    /// </summary>
    public void setStyle(BoxStyleInterface s, BoxStyleInterface c) {
      if (c.isFlagMask(BoxStyle.PROPORTIONAL_SIZE_FLAG)) {
        currentP = c.getP();
      }
      if (c.isFlagMask(BoxStyle.PIXELS_SIZE_FLAG)) {
        currentFontSize = c.getFontSize();
      }
      if (c.isFlagMask(BoxStyle.ZOOM_FLAG)) {
        currentZoom = c.getZoom();
      }
      if (c.isFlagMask(BoxStyle.COLOR_FLAG)) {
        currentColor = c.getColor();
      }
      // Truncates toward zero: 15 * 1.1 * 100 / 100 = 16.5 gives 16.
      currentTotalFontSize = (int) (currentFontSize * currentZoom * currentP / 100);
      if (c.isFlagMask(BoxStyle.LINE_WIDTH_FLAG) || c.isFlagMask(BoxStyle.ZOOM_FLAG)) {
        // Also recomputed on a zoom change, because the width scales with zoom: 3 * 0.5 = 1.5
        // truncates to 1, and anything below 1 is raised to 1.
        strokeWidth = (int) System.Math.Max(s.getLineWidth() * currentZoom, 1.0);
      }
      // The wrapped context gets only weight, slant and family, never a size, so it stays at the
      // base size that getMetrics scales from.
      BoxStyle os = new BoxStyle();
      currentBold = s.isFlag(BoxStyle.BOLD_FLAG);
      os.setFlag(BoxStyle.BOLD_FLAG, currentBold);
      currentItalic = s.isFlag(BoxStyle.ITALIC_FLAG);
      os.setFlag(BoxStyle.ITALIC_FLAG, currentItalic);
      if (c.isFlagMask(BoxStyle.FONT_FAMILY_FLAG)) {
        currentFontFamily = getActualFont(c.getFontFamily());
        os.setFontFamily(currentFontFamily);
      }
      graphics.setStyle(os, os);
    }

    /// <summary>
    /// A null font falls back to the current family, which is already mapped to its output name.
    /// </summary>
    public bool canDisplay(string fontName, int c) {
      return graphics.canDisplay(getCanDisplayFont(fontName), c);
    }

    public string[] getFonts() {
      return graphics.getFonts();
    }

    /// <summary>
    /// Points are offset by x0 and y0 and by the translation, and drawn with butt caps. A length of
    /// 0 emits nothing, and the media box is not widened.
    /// </summary>
    public void drawPolyline(int x0, int y0, int[] px, int[] py, int length) {
      if (length > 0) {
        pdfSetLineCap(0);
        pdfSetColorStroke(null);
        pdfSetLineWidth();
        pdfMoveTo(x + px[0] + x0, y + py[0] + y0);
        for (int i = 1; i < length; i++) {
          pdfLineTo(x + px[i] + x0, y + py[i] + y0);
        }
        pdfStroke(false, false);
      }
    }

    public int getLineWidth() {
      return strokeWidth;
    }

    /// <summary>
    /// Arcs are split into pieces of at most this many degrees, so each piece stays within the
    /// range a single cubic curve approximates well.
    /// </summary>
    private double maxAnglePerCurve() {
      return 90;
    }

    /// <summary>
    /// Approximates one elliptical arc piece in the box at x, y by a cubic Bézier curve. Angles are
    /// in degrees, counter-clockwise, with y growing downward. Returns start, two control points
    /// and end. The start point stays in layout coordinates because pdfMoveTo flips it, while the
    /// other three are flipped here because pdfCurveTo writes its values unchanged.
    /// </summary>
    private double[] bezierCurve(double x, double y, double width, double height, double startAngle, double arcAngle) {
      double pi = 3.141592;
      double horizontalRadius = width / 2;
      double verticalRadius = height / 2;
      double centerX = x + horizontalRadius;
      double centerY = y + verticalRadius;
      double cosPhi = System.Math.Cos(startAngle * pi / 180);
      double sinPhi = System.Math.Sin(startAngle * pi / 180);
      double cosTheta = System.Math.Cos((startAngle + arcAngle) * pi / 180);
      double sinTheta = System.Math.Sin((startAngle + arcAngle) * pi / 180);
      double x1 = (centerX + horizontalRadius * cosPhi);
      double y1 = (centerY - verticalRadius * sinPhi);
      // Tangent directions at the start and end, from the derivatives of the ellipse equations.
      double px1 = (-horizontalRadius * sinPhi);
      double py1 = (-verticalRadius * cosPhi);
      double x2 = (centerX + horizontalRadius * cosTheta);
      double y2 = (centerY - verticalRadius * sinTheta);
      double px2 = (-horizontalRadius * sinTheta);
      double py2 = (-verticalRadius * cosTheta);
      double alpha = System.Math.Tan((arcAngle / 2) * pi / 180);
      // Control-point distance as a fraction of the tangent: for a 90-degree piece, tan 45 = 1 and
      // sqrt(7) is about 2.646, giving (2.646 - 1) / 3, about 0.549 of the radius.
      double ct = System.Math.Sin(arcAngle * pi / 180) * (System.Math.Sqrt(4 + 3 * alpha * alpha) - 1) / 3;
      double ctx1 = x1 + ct * px1;
      double cty1 = y1 + ct * py1;
      double ctx2 = x2 - ct * px2;
      double cty2 = y2 - ct * py2;
      return new double[] {x1, y1, ctx1, realPosY(cty1), ctx2, realPosY(cty2), x2, realPosY(y2)};
    }

    /// <summary>
    /// Expects the current point to be at the curve's start already; each piece is stroked as its
    /// own path.
    /// </summary>
    private void drawBezierCurve(double[] c) {
      pdfSetLineCap(2);
      pdfCurveTo(c[2], c[3], c[4], c[5], c[6], c[7]);
      pdfStroke(false, false);
    }

    private void pdfCurveTo(double x1, double y1, double x2, double y2, double x3, double y3) {
      content.add(floatToString(x1) + " " + floatToString(y1) + " " + floatToString(x2) + " " + floatToString(y2) + " " + floatToString(x3) + " " + floatToString(y3) + " c");
      content.add(newLine);
    }

    private void pdfSetLineCap(int linecap) {
      content.add(linecap + " J" + newLine);
    }

    private void pdfSetLineJoin(int linejoin) {
      content.add(linejoin + " j" + newLine);
    }

    /// <summary>
    /// Draws a full ellipse as four quarter curves around its center, with 0.551784 as the
    /// control-point factor. The center must already be flipped by the caller.
    /// </summary>
    private void pdfEllipse(double cx, double cy, double rx, double ry) {
      double controlConstant = 0.551784;
      double crx = rx * controlConstant;
      double cry = ry * controlConstant;
      // Color and width are set before q, so the cached last-used values still match the graphics
      // state after Q.
      pdfSetColorStroke(null);
      pdfSetLineWidth();
      pdfSaveGraphicsState();
      // Moves the origin to the center, so the curves below use local coordinates with y pointing
      // up.
      pdfTranslate(cx, cy);
      // pdfMoveTo flips again: realPosY(realPosY(0)) = height - (height + shiftY) + shiftY = 0, so
      // the path starts at local (-rx, 0).
      pdfMoveTo(-rx, realPosY(0));
      pdfCurveTo(-rx, cry, -crx, ry, 0, ry);
      pdfCurveTo(crx, ry, rx, cry, rx, 0);
      pdfCurveTo(rx, -cry, crx, -ry, 0, -ry);
      pdfCurveTo(-crx, -ry, -rx, -cry, -rx, 0);
      pdfStroke(false, false);
      pdfRestoreGraphicsState();
    }

    /// <summary>
    /// The box shrinks by one unit in each direction. The arc is split into ceil(|arcAngle / 90|)
    /// equal pieces: 180 gives two 90-degree pieces, 100 gives two 50-degree pieces, -45 gives one,
    /// and 0 draws nothing.
    /// </summary>
    private void pdfArc(int x, int y, int width, int height, int startAngle, int arcAngle) {
      width = width - 1;
      height = height - 1;
      pdfSetColorStroke(null);
      pdfSetLineWidth();
      int arcs = (int) System.Math.Ceiling(System.Math.Abs(arcAngle / maxAnglePerCurve()));
      double ss = startAngle;
      double sa = (double) arcAngle / (double) arcs;
      for (int i = 0; i < arcs; i++) {
        double[] c = bezierCurve(this.x + x, this.y + y, width, height, ss, sa);
        pdfMoveTo(c[0], c[1]);
        drawBezierCurve(c);
        ss += sa;
      }
    }

    /// <summary>
    /// A forced color bypasses the cache check. A null result means the color is unchanged, so
    /// nothing is written.
    /// </summary>
    private void pdfSetColorStroke(string forceRGBColor) {
      string colorStroke = getNewStrokeColor();
      if (forceRGBColor != null) {
        colorStroke = forceRGBColor;
      }
      if (colorStroke != null) {
        content.add(colorStroke + " RG" + newLine);
        lastStrokeColorUsed = colorStroke;
      }
    }

    private void pdfSetColorFill(string forceRGBColor) {
      string colorFill = getNewFillColor();
      if (forceRGBColor != null) {
        colorFill = forceRGBColor;
      }
      if (colorFill != null) {
        content.add(colorFill + " rg" + newLine);
        lastFillColorUsed = colorFill;
      }
    }

    private void pdfRestoreGraphicsState() {
      content.add("Q" + newLine);
    }

    private void pdfSaveGraphicsState() {
      content.add("q" + newLine);
    }

    private void pdfTranslate(double x, double y) {
      content.add("1 0 0 1 " + floatToString(x) + " " + floatToString(y) + " cm" + newLine);
    }

    /// <summary>
    /// Only exactly 360 degrees uses the closed ellipse. The stroke width is taken off the radii so
    /// the outline stays inside the box: width 20 with stroke 2 gives rx = 9.
    /// </summary>
    public void drawArc(int x, int y, int width, int height, int startAngle, int arcAngle) {
      if (arcAngle == 360) {
        double semiWidth = width / 2.0;
        double semiHeight = height / 2.0;
        double actualWidth = width - strokeWidth;
        double actualHeight = height - strokeWidth;
        double rx = actualWidth / 2;
        double ry = actualHeight / 2;
        pdfEllipse(semiWidth + this.x + x - 0.5, realPosY(semiHeight + this.y + y - 0.5), rx, ry);
      }
      else {
        pdfArc(x, y, width, height, startAngle, arcAngle);
      }
    }

    /// <summary>
    /// Fills and strokes the rectangle in the fill color, so its edges are painted too. Because Q
    /// restores the earlier colors, both caches are cleared so the next drawing writes its colors
    /// again.
    /// </summary>
    public void fillRect(int x, int y, int width, int height) {
      pdfSaveGraphicsState();
      pdfSetLineJoin(0);
      pdfSetColorFill(null);
      // If pdfSetColorFill wrote nothing, the cached fill already equals the current color, so the
      // stroke still matches the fill.
      pdfSetColorStroke(lastFillColorUsed);
      pdfFillRect(x, y, width, height);
      pdfStroke(true, true);
      pdfRestoreGraphicsState();
      lastFillColorUsed = "";
      lastStrokeColorUsed = "";
    }

    /// <summary>
    /// Builds the four corners; the closing edge comes from the b operator in pdfStroke.
    /// </summary>
    private void pdfFillRect(int x, int y, int width, int height) {
      pdfMoveTo(this.x + x, this.y + y);
      pdfLineTo(this.x + x, this.y + y + height);
      pdfLineTo(this.x + x + width, this.y + y + height);
      pdfLineTo(this.x + x + width, this.y + y);
    }

    public bool fontExists(string fontFamily) {
      return UtilsClientGraphicsContext.isFontMetricCompatible(fontFamily) || graphics.fontExists(fontFamily);
    }

    /// <summary>
    /// Adds "pdf" to the selectors the wrapped context matches, paired with getIdentifier.
    /// </summary>
    public bool selects(string selector) {
      bool selects = graphics.selects(selector);
      if (selects) {
        return true;
      }
      return selector.Equals("pdf");
    }

    private string getCanDisplayFont(string fontName) {
      if (fontName == null) {
        fontName = currentFontFamily;
      }
      return fontName;
    }

    /// <summary>
    /// A null font becomes the current family, and then any fontOutMap entry is applied.
    /// </summary>
    private string getActualFont(string fontName) {
      if (fontName == null) {
        fontName = currentFontFamily;
      }
      if (fontOutMap.exists(fontName)) {
        fontName = fontOutMap.get(fontName);
      }
      return fontName;
    }

    public void setWidthHeightBaseline(int width, int height, int baseline) {
      // Adds one unit to the given width for the media box.
      this.width = width + 1;
      this.height = height;
      this.baseline = baseline;
    }

    /// <summary>
    /// Flips a layout y into PDF space: with height 100, posY 10 becomes 91.
    /// </summary>
    private double realPosY(double posY) {
      return height - posY + shiftY;
    }

    private int carry(int l) {
      return l > 0 ? -1 : 1;
    }

    /// <summary>
    /// Checks in order: a mapped name, embedding turned off (default font), a custom font (its own
    /// name), and otherwise the default font.
    /// </summary>
    private string getOutputFont(string fontName) {
      if (fontOutMap.exists(fontName)) {
        return fontOutMap.get(fontName);
      }
      else if (!FLAG_EMBED_FONT) {
        return DEFAULT_FONT;
      }
      else if (customFonts.contains(fontName)) {
        return fontName;
      }
      return DEFAULT_FONT;
    }

    private string floatToString(double value) {
      return UtilsClientGraphicsContext.floatToString(value);
    }

    private string getRGBCurrentColor() {
      return UtilsClientGraphicsContext.getRGBCurrentColor(currentColor);
    }

    /// <summary>
    /// Standard fonts write the code as a two-digit hex byte, e.g. 65 as &lt;41&gt;. Custom fonts
    /// write a placeholder of font name plus decimal code, which mappingCharacterGlyphIndex later
    /// turns into a four-digit glyph index.
    /// </summary>
    private void pdfText(int characterCode, double x, double y, bool customFont, bool greekFont, string fontName) {
      string hexCharacterCode;
      if (!customFont) hexCharacterCode = "<" + StringTools.hex(characterCode, 2) + ">"; else hexCharacterCode = "<" + fontName + characterCode + ">";
      // Embedded and Symbol glyphs have no styled variants, so italic is produced as a shear in
      // the matrix's third entry. Bold is imitated by drawing the glyph twice more, 0.2 units to
      // each side.
      if (customFont || greekFont) {
        int italicAngle = 0;
        if (currentItalic) {
          italicAngle = UtilsClientGraphicsContext.calcItalicAngle(currentTotalFontSize);
        }
        // stix_italic is already slanted, so no extra shear is added.
        if (fontName.Equals("stix_italic")) {
          italicAngle = 0;
        }
        content.add(currentTotalFontSize + " 0 " + italicAngle + " " + currentTotalFontSize + " " + floatToString(x) + " " + floatToString(y) + " Tm " + hexCharacterCode + " Tj" + newLine);
        if (currentBold) {
          content.add(currentTotalFontSize + " 0 " + italicAngle + " " + currentTotalFontSize + " " + floatToString(x + 0.2) + " " + floatToString(y) + " Tm " + hexCharacterCode + " Tj" + newLine);
          content.add(currentTotalFontSize + " 0 " + italicAngle + " " + currentTotalFontSize + " " + floatToString(x - 0.2) + " " + floatToString(y) + " Tm " + hexCharacterCode + " Tj" + newLine);
        }
      }
      else {
        // Standard fonts get their style from the variant name chosen in drawText, so the matrix
        // only scales and positions.
        content.add(currentTotalFontSize + " 0 0 " + currentTotalFontSize + " " + floatToString(x) + " " + floatToString(y) + " Tm " + hexCharacterCode + " Tj" + newLine);
      }
    }

    /// <summary>
    /// Returns null when the current color was the last one written, which tells the caller to
    /// write nothing.
    /// </summary>
    private string getNewStrokeColor() {
      string current = getRGBCurrentColor();
      if (lastStrokeColorUsed.Equals(current)) {
        return null;
      }
      else {
        return current;
      }
    }

    private string getNewFillColor() {
      string current = getRGBCurrentColor();
      if (lastFillColorUsed.Equals(current)) {
        return null;
      }
      else {
        return current;
      }
    }

    private void pdfMoveTo(double x, double y) {
      content.add(floatToString(x) + " " + floatToString(realPosY(y)) + " m ");
    }

    private void pdfLineTo(double x, double y) {
      content.add(floatToString(x) + " " + floatToString(realPosY(y)) + " l");
      content.add(newLine);
    }

    /// <summary>
    /// Neither flag strokes (S); close and fill gives b; fill alone gives B; close alone gives s.
    /// </summary>
    private void pdfStroke(bool closepath, bool fill) {
      string type = "S";
      if (closepath && fill) {
        type = "b";
      }
      else if (fill && !closepath) {
        type = "B";
      }
      else if (!fill && closepath) {
        type = "s";
      }
      content.add(type + newLine);
    }

    private void doHeader() {
      header = new StringBuf();
      header.add("%PDF-1.6" + newLine);
      header.add("%Creator: BELRABEX" + newLine);
      // The source text becomes PDF comments: each line break is followed by "% ". Carriage
      // returns become breaks first, so CRLF input produces an extra empty comment line, and null
      // writes an empty comment.
      header.add("%MathML: " + (mathml ?? "").Replace("\r", "\n").Replace("\n", newLine + "% ") + newLine);
    }

    /// <summary>
    /// Every call advances indexObject, even when it stores an earlier number; the font writers
    /// undo this with decrements.
    /// </summary>
    private void updateObject(int nObject, string strObject) {
      objects.set(nObject + "", strObject);
      indexObject++;
    }

    private void doCatalog() {
      // The catalog is always object 1 and points to the pages tree as object 2.
      indexObject = 1;
      StringBuf strCatalog = new StringBuf();
      strCatalog.add("<< /Type /Catalog /Pages " + (indexObject + 1) + " 0 R >>");
      updateObject(indexObject, strCatalog.ToString());
    }

    private void doPages() {
      StringBuf strPages = new StringBuf();
      // The page count is fixed at one. The media box adds shiftY at top and bottom to the layout
      // height.
      strPages.add("<< /Type /Pages /Kids [" + (indexObject + 1) + " 0 R] /Count 1 " + "/MediaBox [0 0 " + floatToString(width) + " " + floatToString(height + shiftY * 2) + "]  >>");
      updateObject(indexObject, strPages.ToString());
    }

    private void doPage() {
      StringBuf page = new StringBuf();
      int actualObject = indexObject;
      page.add("<< /Type /Page /Parent " + (actualObject - 1) + " 0 R ");
      // Moves past the page's own number, so the font and ExtGState objects from includeResources
      // take the following numbers. The contents number is read only after them.
      indexObject++;
      includeResources(page);
      page.add("/Contents " + indexObject + " 0 R >>");
      // This store advances indexObject once more, leaving it one past the contents number that
      // doContents writes with indexObject - 1.
      updateObject(actualObject, page.ToString());
    }

    private void doContents() {
      // Background and watermark are placed before the drawing so the drawing paints over them;
      // both change currentColor while building.
      string belrabexPaint = "";
      if (backgroundColor != null) {
        belrabexPaint += paintBackgroundColor((int) width, (int) height);
      }
      if (watermarkColor != -1) {
        belrabexPaint += paintWaterMark((int) width, (int) height);
      }
      string charsMapped = mappingCharacterGlyphIndex(content.ToString());
      string strContent = belrabexPaint + charsMapped;
      StringBuf contents = new StringBuf();
      // Every operator, paths included, sits in one text object that starts by selecting graphics
      // state GS0.
      string contentWithoutLength = newLine + "BT" + newLine +"/GS0 gs" + newLine + strContent + "ET";
      int length = countBytes(contentWithoutLength);
      contents.add("<< /Length " + length + " >> " + newLine);
      contents.add("stream" + contentWithoutLength + newLine + "endstream");
      updateObject(indexObject - 1, contents.ToString());
    }

    private void includeResources(StringBuf page) {
      page.add("/Resources << ");
      includeFonts(page);
      includeExtGState(page);
      includeProcSet(page);
      page.add(">> ");
    }

    private void includeProcSet(StringBuf page) {
      page.add("/ProcSet [/PDF /Text] ");
    }

    private void includeFonts(StringBuf page) {
      page.add("/Font << ");
      var it = fontReplaceNameToNumber.keys();
      while (it.hasNext()) {
        string fontName = it.next();
        includeFont(fontName, page);
      }
      page.add(">> ");
    }

    /// <summary>
    /// A font that is neither standard nor custom gets no /F entry in the resources.
    /// </summary>
    private void includeFont(string fontName, StringBuf page) {
      int currentIndex = -1;
      if (pdfGuaranteedFonts.contains(fontName)) {
        currentIndex = getPDFGuaranteedFont(fontName);
      }
      else if (customFonts.contains(fontName)) {
        currentIndex = getPDFCustomFont(fontName);
      }
      if (currentIndex != -1) {
        page.add("/F" + fontReplaceNameToNumber.get(fontName) + " " + currentIndex + " 0 R ");
      }
    }

    /// <summary>
    /// Loads fonts/&lt;name&gt;.ttf through resource storage tied to the wrapped context, and
    /// embeds only the codes recorded while drawing. Returns the font dictionary's object number,
    /// or -1 if neither embedding mode is selected.
    /// </summary>
    private int getPDFCustomFont(string outputFontName) {
      string fontPath = "fonts/" + outputFontName + ".ttf";
      ArrayInt charCodes = characterCodes.get(outputFontName);
      Storage st = Storage.newResourceStorage(fontPath);
      st.setResourceObject(graphics);
      Bytes data = Bytes.ofData(st.readBinary());
      int candidate = -1;
      if (TYPE_EMBED_FONT == TYPE_TRUETYPEFONT) {
        PDFTrueTypeFont obj = TrueTypeFont.embedFontToPDFTrueTypeFont(data, outputFontName, charCodes);
        candidate = doPDFTrueTypeFont(obj);
      }
      else if (TYPE_EMBED_FONT == TYPE_CIDFONTYPE2) {
        PDFCIDFontType2 obj = TrueTypeFont.embedFontToPDFCIDFontType2(data, outputFontName, charCodes);
        candidate = doPDFCIDFontType2(obj);
      }
      return candidate;
    }

    /// <summary>
    /// Writes five consecutive objects starting at the current number: Type0 font, descendant
    /// CIDFont, CIDSystemInfo, FontDescriptor and FontFile2 stream. indexObject ends five higher,
    /// and the first number is returned for the /F reference.
    /// </summary>
    private int doPDFCIDFontType2(PDFCIDFontType2 pdfFont) {
      int candidate = indexObject;
      StringBuf st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /BaseFont " + pdfFont.getBaseFont() + newLine);
      pdfFont.setDescendantFontsReference(candidate + 1);
      st.add(" /DescendantFonts [ " + pdfFont.getDescendantFontsReference() + " 0 R ]" + newLine);
      st.add(" /Encoding " + pdfFont.getEncoding() + newLine);
      st.add(" /Subtype " + pdfFont.getSubtype() + newLine);
      st.add(" /Type " + pdfFont.getTypeFont() + newLine);
      st.add(">>");
      updateObject(candidate, st.ToString());
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /BaseFont " + pdfFont.getBaseFont() + newLine);
      pdfFont.setCIDSystemInfoReference(candidate + 2);
      st.add(" /CIDSystemInfo " + pdfFont.getCIDSystemInfoReference() + " 0 R" + newLine);
      st.add(" /CIDToGIDMap " + pdfFont.getCIDToGIDMap() + newLine);
      st.add(" /DW " + pdfFont.getDW() + newLine);
      pdfFont.setFontDescriptor(candidate + 3);
      st.add(" /FontDescriptor " + pdfFont.getFontDescriptor() + " 0 R" + newLine);
      st.add(" /Subtype " + pdfFont.getSubtypeCID() + newLine);
      st.add(" /Type " + pdfFont.getTypeFont() + newLine);
      st.add(">>");
      updateObject(pdfFont.getDescendantFontsReference(), st.ToString());
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /Ordering " + pdfFont.getOrdering() + newLine);
      st.add(" /Registry " + pdfFont.getRegistry() + newLine);
      st.add(" /Supplement " + pdfFont.getSupplement() + newLine);
      st.add(">>");
      updateObject(pdfFont.getCIDSystemInfoReference(), st.ToString());
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /Ascent " + pdfFont.getAscent() + newLine);
      st.add(" /CapHeight " + pdfFont.getCapHeight() + newLine);
      st.add(" /Descent " + pdfFont.getDescent() + newLine);
      st.add(" /Flags " + pdfFont.getFlags() + newLine);
      st.add(" /FontBBox " + pdfFont.getFontBBox() + newLine);
      st.add(" /FontFamily " + pdfFont.getFontFamily() + newLine);
      pdfFont.setFontFile2(candidate + 4);
      st.add(" /FontFile2 " + pdfFont.getFontFile2() + " 0 R" + newLine);
      st.add(" /FontName " + pdfFont.getBaseFont() + newLine);
      st.add(" /ItalicAngle " + pdfFont.getItalicAngle() + newLine);
      st.add(" /StemV " + pdfFont.getStemV() + newLine);
      st.add(" /Type " + pdfFont.getTypeFontDescriptor() + newLine);
      st.add(">>");
      updateObject(pdfFont.getFontDescriptor(), st.ToString());
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /Length1 " + pdfFont.getLength1FontFile2() + newLine);
      st.add(" /Length " + pdfFont.getLengthFontFile2() + newLine);
      if (pdfFont.getFilter() != null) {
        st.add(" /Filter " + pdfFont.getFilter() + newLine);
      }
      st.add(">>" + newLine);
      st.add("stream" + newLine);
      st.add(pdfFont.getStreamFontFile2() + newLine);
      st.add("endstream");
      updateObject(pdfFont.getFontFile2(), st.ToString());
      return candidate;
    }

    /// <summary>
    /// Starting at n, the descriptor is numbered n and ToUnicode n+1, the font dictionary is stored
    /// at n+2, and the font file takes n+3. The two decrements cancel the extra advances from
    /// storing earlier numbers, leaving indexObject at n+4. Returns n+2.
    /// </summary>
    private int doPDFTrueTypeFont(PDFTrueTypeFont pdfFont) {
      StringBuf st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /BaseFont " + pdfFont.getBaseFont() + newLine);
      st.add(" /FirstChar " + pdfFont.getFirstChar() + newLine);
      pdfFont.setFontDescriptor(indexObject);
      indexObject++;
      st.add(" /FontDescriptor " + pdfFont.getFontDescriptor() + " 0 R" + newLine);
      st.add(" /LastChar " + pdfFont.getLastChar() + newLine);
      st.add(" /Subtype " + pdfFont.getSubtype() + newLine);
      st.add(" /Type " + pdfFont.getTypeFont() + newLine);
      st.add(" /Widths " + pdfFont.getWidths() + newLine);
      pdfFont.setToUnicodeReference(indexObject);
      indexObject++;
      st.add(" /ToUnicode " + pdfFont.getToUnicodeReference() + " 0 R" + newLine);
      st.add(">>");
      int candidate = indexObject;
      updateObject(indexObject, st.ToString());
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /Ascent " + pdfFont.getAscent() + newLine);
      st.add(" /CapHeight " + pdfFont.getCapHeight() + newLine);
      st.add(" /Descent " + pdfFont.getDescent() + newLine);
      st.add(" /Flags " + pdfFont.getFlags() + newLine);
      st.add(" /FontBBox " + pdfFont.getFontBBox() + newLine);
      pdfFont.setFontFile2(indexObject);
      st.add(" /FontFile2 " + pdfFont.getFontFile2() + " 0 R" + newLine);
      st.add(" /FontName " + pdfFont.getBaseFont() + newLine);
      st.add(" /ItalicAngle " + pdfFont.getItalicAngle() + newLine);
      st.add(" /StemV " + pdfFont.getStemV() + newLine);
      st.add(" /Type " + pdfFont.getTypeFontDescriptor() + newLine);
      st.add(">>");
      updateObject(pdfFont.getFontDescriptor(), st.ToString());
      indexObject -= 1;
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /Length1 " + pdfFont.getLength1FontFile2() + newLine);
      st.add(" /Length " + pdfFont.getLengthFontFile2() + newLine);
      if (pdfFont.getFilter() != null) {
        st.add(" /Filter " + pdfFont.getFilter() + newLine);
      }
      st.add(">>" + newLine);
      st.add("stream" + newLine);
      st.add(pdfFont.getStreamFontFile2() + newLine);
      st.add("endstream");
      updateObject(pdfFont.getFontFile2(), st.ToString());
      st = new StringBuf();
      st.add("<<" + newLine);
      st.add(" /Length " + countBytes(pdfFont.getToUnicode()) + newLine);
      st.add(">>" + newLine);
      st.add("stream");
      st.add(pdfFont.getToUnicode());
      st.add(newLine + "endstream");
      updateObject(pdfFont.getToUnicodeReference(), st.ToString());
      indexObject -= 1;
      return candidate;
    }

    /// <summary>
    /// Writes a standard font dictionary at the current number and returns that number. Symbol
    /// keeps its built-in encoding; the others use WinAnsiEncoding.
    /// </summary>
    private int getPDFGuaranteedFont(string outputFontName) {
      string strFont = "/Type /Font /Subtype /Type1 /BaseFont /" + outputFontName + " " +
      (outputFontName.Equals(SYMBOL_FONT) ? "" : "/Encoding /WinAnsiEncoding");
      updateObject(indexObject, "<< " + strFont + " >> ");
      return indexObject - 1;
    }

    /// <summary>
    /// Written after the fonts, so it takes the next number; doContents selects GS0 at the start of
    /// the stream.
    /// </summary>
    private void includeExtGState(StringBuf page) {
      page.add("/ExtGState << /GS0 " + indexObject + " 0 R ");
      updateObject(indexObject, "<< /Type /ExtGState /OPM 1 /LC 0 /LJ 1 >>");
      page.add(">> ");
    }

    /// <summary>
    /// The order sets object numbers: catalog 1, pages 2, page 3, then the page's resources, then
    /// contents.
    /// </summary>
    private void prepareBody() {
      body = new StringBuf();
      doCatalog();
      doPages();
      doPage();
      doContents();
    }

    /// <summary>
    /// Writes each object as "&lt;n&gt; 0 obj", in the key order the hash gives.
    /// </summary>
    private void writeObjects() {
      var it = objects.keys();
      while (it.hasNext()) {
        string key = it.next();
        string v = objects.get(key);
        body.add(newLine + key + " 0 obj" + newLine + v + newLine + "endobj" + newLine);
      }
    }

    /// <summary>
    /// Counts one byte per code point and one more for each code above 128: "aé" gives 2 + 1 = 3.
    /// </summary>
    public static int countBytes(string str) {
      int counter = 0;
      int len = Utf8.getLength(str);
      for (int i = 0; i < len; i++) {
        int c = Utf8.charCodeAt(str, i);
        if (c > 128) {
          counter++;
        }
      }
      return len + counter;
    }

    /// <summary>
    /// Each object's offset is found by searching the header and body for its "obj" line and
    /// measuring the bytes before it. Offsets are zero-padded to ten digits, so 1234 becomes
    /// 0000001234.
    /// </summary>
    private void doXref() {
      xref = new StringBuf();
      xref.add(newLine + "xref" + newLine);
      int max = indexObject - 1;
      xref.add("0 " + max + newLine);
      // Entry 0 is the head of the free list, with generation 65535.
      xref.add("0000000000 65535 f" + newLine);
      string strContent = header.ToString() + body.ToString();
      for (int i = 1; i <= max - 1; i++) {
        string strObject = "" + Bytes.ofString(strContent.Substring(0, strContent.IndexOf(newLine + i + " 0 obj") + 2)).Length;
        while (strObject.Length < 10) {
          strObject = "0" + strObject;
        }
        xref.add(strObject + " 00000 n" + newLine);
      }
    }

    private void doTrailer() {
      trailer = new StringBuf();
      trailer.add(newLine + "trailer << /Root 1 0 R /Size " + (indexObject - 1) + " >>" + newLine);
      string strContent = header.ToString() + body.ToString() + xref.ToString();
      // The startxref offset is the byte length of everything before the last "xref" keyword.
      trailer.add("startxref " + Bytes.ofString(strContent.Substring(0, strContent.LastIndexOf("xref"))).Length + newLine);
      trailer.add(newLine + "%%EOF");
    }

    /// <summary>
    /// The content buffer is kept, so this reads everything drawn so far. The helpers must run in
    /// this order because the xref and trailer measure the text built before them.
    /// </summary>
    public string getPDF() {
      countingBytes = new ArrayInt();
      doHeader();
      prepareBody();
      writeObjects();
      doXref();
      doTrailer();
      return header.ToString() + body.ToString() + xref.ToString() + trailer.ToString();
    }

    /// <summary>
    /// Replaces each placeholder written by pdfText with the code's position plus one in hex. For
    /// font stix with codes [8747, 120], &lt;stix8747&gt; becomes &lt;0001&gt; and &lt;stix120&gt;
    /// becomes &lt;0002&gt;.
    /// </summary>
    private string mappingCharacterGlyphIndex(string content) {
      var it = characterCodes.keys();
      while (it.hasNext()) {
        string fontName = it.next();
        ArrayInt chars = characterCodes.get(fontName);
        for (int i = 0; i < chars.Length; i++) {
          string charCode = chars[i] + "";
          int glyphIndex = i + 1;
          content = content.Replace("<" + fontName + charCode + ">", "<" + StringTools.hex(glyphIndex, 4) + ">");
        }
      }
      return content;
    }

    /// <summary>
    /// Fills and strokes a rectangle over the whole media box, both shift margins included, inside
    /// q/Q. It uses raw coordinates because the rectangle covers the full page and needs no flip.
    /// </summary>
    private string paintBackgroundColor(int width, int height) {
      height += 2 * shiftY;
      StringBuf buf = new StringBuf();
      currentColor = CSSUtils.colorToInt(backgroundColor);
      buf.add("q" + newLine);
      buf.add(getRGBCurrentColor() + " rg" + newLine);
      buf.add(getRGBCurrentColor() + " RG" + newLine);
      buf.add("0 0 m" + newLine);
      buf.add("0 " + height + " l" + newLine);
      buf.add(width + " " + height + " l" + newLine);
      buf.add(width + " 0 l" + newLine);
      buf.add("b" + newLine);
      buf.add("Q" + newLine);
      return buf.ToString();
    }

    /// <summary>
    /// Fills diagonal bands ten units apart over the whole media box, skipping every other one.
    /// Each pass takes two neighbouring diagonals and fills the area between them, adding a box
    /// corner when the two end on different edges.
    /// </summary>
    private string paintWaterMark(int width, int height) {
      height += 2 * shiftY;
      StringBuf buf = new StringBuf();
      // Sets the top byte, making the watermark color fully opaque.
      currentColor = watermarkColor | unchecked((int) 0xff000000);
      int distanceFromLine = 10;
      Array<int> x1 = new Array<int>();
      Array<int> x2 = new Array<int>();
      Array<int> y1 = new Array<int>();
      Array<int> y2 = new Array<int>();
      int line = 0;
      int count = 0;
      // Positions every ten units down the left edge; the matching list below holds positions
      // along the top edge. A diagonal joins equal values on the two edges.
      while (line <= height) {
        x1.push(line);
        count++;
        line = x1[count-1] + distanceFromLine;
      }
      line = 0;
      count = 0;
      while (line <= width) {
        y2.push(line);
        count++;
        line = y2[count-1] + distanceFromLine;
      }
      // Continues the ten-unit spacing around the corner. With height 25 the left list is 0, 10,
      // 20, so the bottom list starts at 10 - (25 - 20) = 5.
      line = distanceFromLine - (height - x1[x1.Length - 1]);
      count = 0;
      while (line <= width) {
        y1.push(line);
        count++;
        line = y1[count-1] + distanceFromLine;
      }
      line = distanceFromLine - (width - y2[y2.Length - 1]);
      count = 0;
      while (line <= height) {
        x2.push(line);
        count++;
        line = x2[count-1] + distanceFromLine;
      }
      double x1MoveTo = 0;
      double x2LineTo = 0;
      double xYellowLine2LineTo = 0;
      double xYellowLine2MoveTo = 0;
      double y1MoveTo = 0;
      double y2LineTo = 0;
      double yYellowLine2MoveTo = 0;
      double yYellowLine2LineTo = 0;
      int indexPos = 0;
      int indexNeg = 0;
      int indexY1 = 0;
      int indexX2 = 0;
      bool isTopLine = false;
      bool isLeftLine = false;
      // The first pass joins left 0 to top 0, a single point, and left 10 to top 10, giving a
      // corner triangle. The next pass fills between diagonals 20 and 30, so filled and empty
      // bands alternate.
      while ((indexPos < y2.Length || indexNeg < y1.Length || indexY1 < x1.Length) || indexX2 < x2.Length) {
        if (indexY1 < x1.Length) {
          y1MoveTo = x1[indexY1];
          x1MoveTo = 0;
          indexY1++;
          isLeftLine = true;
        }
        else {
          x1MoveTo = y1[indexNeg];
          y1MoveTo = height;
          indexNeg++;
          isLeftLine = false;
        }
        if (indexPos < y2.Length) {
          x2LineTo = y2[indexPos];
          y2LineTo = 0;
          indexPos++;
          isTopLine = true;
        }
        else {
          y2LineTo = x2[indexX2];
          x2LineTo = width;
          indexX2++;
          isTopLine = false;
        }
        // When a list runs out, the far corner value is appended so the lookups for the second
        // diagonal stay within the lists.
        if (indexX2 >= x2.Length && indexPos >= y2.Length) {
          x2.push(height);
        }
        if (indexNeg >= y1.Length && indexY1 >= x1.Length) {
          y1.push(width);
        }
        if (indexPos < y2.Length) {
          xYellowLine2MoveTo = y2[indexPos];
          xYellowLine2LineTo = 0;
          indexPos++;
          isTopLine = false;
        }
        else {
          xYellowLine2LineTo = x2[indexX2];
          xYellowLine2MoveTo = width;
          indexX2++;
          if (!isTopLine) {
            isTopLine = false;
          }
        }
        if (indexY1 < x1.Length) {
          yYellowLine2LineTo = x1[indexY1];
          yYellowLine2MoveTo = 0;
          indexY1++;
          isLeftLine = false;
        }
        else {
          yYellowLine2MoveTo = y1[indexNeg];
          yYellowLine2LineTo = height;
          indexNeg++;
          if (!isLeftLine) {
            isLeftLine = false;
          }
        }
        buf.add("q" + newLine);
        buf.add("0 J 0 j" + newLine);
        // The local height already includes both margins, so realPosY(y - shiftY) maps 0 to the
        // top of the media box and the local height to its bottom.
        buf.add(floatToString(x1MoveTo) + " " + floatToString(realPosY(y1MoveTo - shiftY)) + " m " + newLine);
        buf.add(floatToString(x2LineTo) + " " + floatToString(realPosY(y2LineTo - shiftY)) + " l" + newLine);
        // Set only when the first diagonal ends on the top edge and the second on the right, so
        // the top-right corner is added to close the band.
        if (isTopLine) {
          buf.add(floatToString(width) + " " + floatToString(realPosY(-shiftY)) + " l" + newLine);
        }
        buf.add(floatToString(xYellowLine2MoveTo) + " " + floatToString(realPosY(xYellowLine2LineTo - shiftY)) + " l" + newLine);
        buf.add(floatToString(yYellowLine2MoveTo) + " " + floatToString(realPosY(yYellowLine2LineTo - shiftY)) + " l" + newLine);
        // Set only when the first diagonal starts on the left edge and the second on the bottom,
        // so the bottom-left corner is added.
        if (isLeftLine) {
          buf.add(floatToString(0) + " " + floatToString(realPosY(yYellowLine2LineTo - shiftY)) + " l" + newLine);
        }
        buf.add(getRGBCurrentColor() + " rg" + newLine);
        buf.add(getRGBCurrentColor() + " RG" + newLine);
        buf.add("b" + newLine);
        buf.add("Q" + newLine);
      }
      return buf.ToString();
    }

    /// <summary>
    /// Matches the extra selector accepted by selects.
    /// </summary>
    public string getIdentifier() {
      return "pdf";
    }
  }
}
