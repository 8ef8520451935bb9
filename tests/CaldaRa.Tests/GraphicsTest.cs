/*
 * A fixed-metric ClientGraphicsContext serves as the measuring context for SVG, EPS and PDF
 * graphics contexts. Those contexts draw a shared scene, and the tests check their markup,
 * operators, xref offsets and, through a Ghostscript render, pixel colours and stroke widths.
 * Other tests cover hand-stroke joining, a geometry JSON round trip, polyline-to-polygon and
 * crossing tools, and BoxStyle parsing. The render and font tests need "gs" on the path.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using com.belrabex.std;
using com.belrabex.system;
using com.belrabex.util.css;
using com.belrabex.util.geometry;
using com.belrabex.util.graphics;
using com.belrabex.util.xml;
using Xunit;

namespace CaldaRa.Tests
{
	// The caller's metrics context: every glyph 600 wide, 800 up, 200 down (at size 1000).
	// Its assembly (this one) holds fonts/epsglyphlist.txt and, as the custom font fonts/math1.ttf, data/fonts/CaldaTest.ttf.
	public class TestMetrics : ClientGraphicsContext
	{
		/// <summary>
		/// The width is 600 × Utf8.getLength(str), the ascent 800 and the descent 200, whatever the
		/// font.
		/// </summary>
		public int[] getMetrics(string fontName, string str) { return new int[] { 600 * Utf8.getLength(str), 800, 200 }; }
		public bool fontExists(string fontFamily) { return true; }
		public bool canDisplay(string fontName, int c) { return true; }
		public string[] getFonts() { return new string[] { "Arial" }; }
		/// <summary>
		/// The drawing members do nothing, since the contexts under test only measure through this
		/// class.
		/// </summary>
		public void setStyle(BoxStyleInterface s, BoxStyleInterface c) { }
		public bool selects(string selector) { return false; }
		public string getIdentifier() { return "test"; }
		public int getLineWidth() { return 1; }
		public void beginTranslate(int x, int y, int width, int height) { }
		public void endTranslate(int x, int y, int width, int height) { }
		public void drawText(int id, string fontName, string t, int x, int y, int b) { }
		public void drawHorizontalLine(int id, int x, int y, int w) { }
		public void drawVerticalLine(int id, int x, int y, int h) { }
		public void drawHorizontalLineWithType(int id, int x, int y, int w, string type) { }
		public void drawVerticalLineWithType(int id, int x, int y, int h, string type) { }
		public void drawLine(int x1, int y1, int x2, int y2) { }
		public void drawPolyline(int x0, int y0, int[] px, int[] py, int length) { }
		public void drawArc(int x, int y, int width, int height, int startAngle, int arcAngle) { }
		public void fillRect(int x, int y, int width, int height) { }
	}

	public class GraphicsTest
	{
		// Blue 20px Arial; text, a dashed line then a solid one, a half arc, a filled rectangle, a polyline.
		private static void draw(ClientGraphicsContext g)
		{
			// setP(100) sets the size percentage that getP reads back, as 150 for "150%" in the
			// last test.
			BoxStyle s = new BoxStyle();
			s.setParams(CSSUtils.cssToHash("font-size:20px;color:#0000ff;font-family:Arial"));
			s.setZoom(1.0);
			s.setP(100);
			s.setLineWidth(1);
			// The same style is passed as both arguments.
			g.setStyle(s, s);
			g.drawText(0, "Arial", "x+1", 4, 4, 16);
			// The EPS and PDF contexts write this alpha in the Symbol font as code <61>.
			g.drawText(1, "Arial", "2\u03b1", 50, 4, 16);
			g.drawHorizontalLineWithType(2, 4, 30, 80, UtilsClientGraphicsContext.TYPE_DASHED);
			g.drawLine(4, 36, 84, 36);
			g.drawArc(4, 42, 30, 30, 0, 180);
			g.fillRect(44, 44, 20, 10);
			// The points are absolute, since the origin passed is 0, 0.
			g.drawPolyline(0, 0, new int[] { 70, 80, 90 }, new int[] { 60, 44, 60 }, 3);
		}

		// Red 20px, line width 3
		private static BoxStyle red()
		{
			BoxStyle s = new BoxStyle();
			s.setParams(CSSUtils.cssToHash("font-size:20px;color:#ff0000;font-family:Arial"));
			s.setZoom(1.0);
			// The pixel test measures this width 3 by counting red rows.
			s.setLineWidth(3);
			return s;
		}

		// Ghostscript's rendering of a PDF at 72 dpi
		private static Bitmap render(string pdf)
		{
			// A Guid keeps the temporary names of separate renders distinct.
			string file = Path.Combine(Path.GetTempPath(), "caldara-" + Guid.NewGuid().ToString("N") + ".pdf");
			File.WriteAllText(file, pdf);
			ProcessStartInfo info = new ProcessStartInfo("gs", "-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=png16m -sOutputFile=" + file + ".png " + file);
			info.UseShellExecute = false;
			Process.Start(info).WaitForExit();
			// The PNG is loaded from a memory copy, so the Bitmap does not keep the file open and
			// the file can be deleted.
			Bitmap image = new Bitmap(new MemoryStream(File.ReadAllBytes(file + ".png")));
			File.Delete(file);
			File.Delete(file + ".png");
			return image;
		}

		[Fact]
		public void svgHasTheDrawnElementsBaselineAndColours()
		{
			// The last argument, 0x00ff00, becomes the fill of filled paths (asserted at the end).
			SVGClientGraphicsContext g = new SVGClientGraphicsContext(new TestMetrics(), null, null, false, null, 0x00ff00);
			g.setMathML("<math><mi>\u03b1</mi></math>");
			draw(g);
			// The baseline attribute is matched by local name, so its namespace is not checked.
			XElement svg = XElement.Parse(WXmlUtils.serializeXML(g.getSVG(100, 70, 20)));
			XNamespace ns = "http://www.w3.org/2000/svg";
			Assert.Equal("20", (string) svg.Attributes().Single(e => e.Name.LocalName == "baseline"));
			Assert.Equal(new string[] { "x+1", "2\u03b1" }, svg.Elements(ns + "text").Select(e => e.Value).ToArray());
			Assert.Equal("#0000ff", ((string) svg.Element(ns + "text").Attribute("fill")).ToLower());
			// The dashed horizontal line and drawLine give two line elements, and only the first
			// is dashed.
			Assert.Equal(2, svg.Elements(ns + "line").Count());
			Assert.NotNull((string) svg.Elements(ns + "line").First().Attribute("stroke-dasharray"));
			Assert.Null((string) svg.Elements(ns + "line").Last().Attribute("stroke-dasharray"));
			Assert.Equal("#0000ff", ((string) svg.Element(ns + "rect").Attribute("fill")).ToLower());
			Assert.Single(svg.Elements(ns + "polyline"));
			// The arc is a path with an elliptical arc "A" command.
			Assert.Contains(svg.Elements(ns + "path"), e => ((string) e.Attribute("d")).Contains("A"));
			Assert.All(svg.Elements(ns + "path").Where(e => e.Attribute("fill") != null && (string) e.Attribute("fill") != "none"),
				e => Assert.Equal("#00ff00", ((string) e.Attribute("fill")).ToLower()));
		}

		[Fact]
		public void pdfHasRightXrefOffsetsFontsAndPaths()
		{
			PDFClientGraphicsContext g = new PDFClientGraphicsContext(new TestMetrics(), "<math>\n<mi>\u03b1</mi></math>", null, -1);
			g.setWidthHeightBaseline(100, 70, 20);
			draw(g);
			// "math1" names the custom font (CaldaTest.ttf), which adds an embedded TrueType font
			// to the PDF.
			g.drawText(3, "math1", "CA", 4, 50, 16);
			byte[] pdf = Encoding.UTF8.GetBytes(g.getPDF());
			// ISO-8859-1 maps each byte to one char, so string indices equal the byte offsets that
			// xref records.
			string text = Encoding.GetEncoding("iso-8859-1").GetString(pdf);
			// Group 1 holds the object count, and group 3 holds each 10-digit offset in turn.
			Match xref = Regex.Match(text, "\nxref\r\n0 (\\d+)\r\n0000000000 65535 f\r\n((\\d{10}) 00000 n\r\n)*");
			Assert.True(xref.Success);
			int n = int.Parse(xref.Groups[1].Value);
			// Every object except the free entry 0 has an offset.
			Assert.Equal(n - 1, xref.Groups[3].Captures.Count);
			for (int i = 1; i < n; i++)
			{
				// Each offset must land exactly on "i 0 obj".
				Assert.StartsWith(i + " 0 obj", text.Substring(int.Parse(xref.Groups[3].Captures[i - 1].Value)));
			}
			Assert.StartsWith("xref", text.Substring(int.Parse(Regex.Match(text, "startxref (\\d+)").Groups[1].Value)));
			// Everything before the first object is comment lines.
			Assert.All(Regex.Split(text.Substring(0, text.IndexOf("1 0 obj")), "\r\n|\r|\n").Where(l => l != ""), l => Assert.StartsWith("%", l));
			// Arial is written as the standard Helvetica with WinAnsi encoding, and alpha uses
			// Symbol.
			Assert.Contains("/BaseFont /Helvetica /Encoding /WinAnsiEncoding", text);
			Assert.Matches("/BaseFont /Symbol +>>", text);
			string content = text.Substring(text.IndexOf("stream"));
			Assert.Contains("<61> Tj", content);
			// The dash pattern is reset to solid after the dashed line.
			Assert.True(content.IndexOf("[] 0 d") > content.IndexOf("[2] 1 d"));
			bool point = false;
			// A path operator l or c must follow an m with no stroke (S) or fill (b) in between.
			foreach (string op in Regex.Split(content, "\\s+"))
			{
				if (op == "m")
				{
					point = true;
				}
				else if (op == "S" || op == "b")
				{
					point = false;
				}
				else if (op == "l" || op == "c")
				{
					Assert.True(point, "path operator " + op + " without a current point");
				}
			}
		}

		[Fact]
		public void pdfKeepsColourWidthAndGraphicsStateAfterFillRectTextAndWatermark()
		{
			// 0x00ff00 gives the green seen in the rendered pixels.
			PDFClientGraphicsContext g = new PDFClientGraphicsContext(new TestMetrics(), "", null, 0x00ff00);
			g.setWidthHeightBaseline(100, 70, 20);
			BoxStyle s = red();
			g.setStyle(s, s);
			g.fillRect(4, 4, 20, 10);
			g.drawText(0, "Arial", "x", 30, 4, 16);
			g.drawArc(4, 30, 24, 24, 0, 360);
			g.drawArc(30, 30, 40, 40, 0, 180);
			string pdf = g.getPDF();
			string[] ops = Regex.Split(pdf.Substring(pdf.IndexOf("stream")), "\\s+");
			// Every q has a matching Q.
			Assert.Equal(ops.Count(o => o == "q"), ops.Count(o => o == "Q"));
			Bitmap image = render(pdf);
			// only the watermark's white and green and the drawing's red: the text and the arc are not black
			Assert.All(Enumerable.Range(0, image.Width * image.Height).Select(i => image.GetPixel(i % image.Width, i / image.Width).ToArgb() & 0xffffff),
				c => Assert.Contains(c, new int[] { 0xffffff, 0x00ff00, 0xff0000 }));
			// the circle's top (at x 15) and the arc's top (at x 51) are 3 units wide
			Assert.InRange(Enumerable.Range(20, 25).Count(y => (image.GetPixel(15, y).ToArgb() & 0xffffff) == 0xff0000), 3, 4);
			// 3 or 4 allows the stroke to fall across pixel edges.
			Assert.InRange(Enumerable.Range(20, 25).Count(y => (image.GetPixel(51, y).ToArgb() & 0xffffff) == 0xff0000), 3, 4);
		}

		[Fact]
		public void epsHasTheHeaderBoundingBoxAndDrawingOperators()
		{
			EPSClientGraphicsContext g = new EPSClientGraphicsContext(new TestMetrics(), null, "<math><mi>\u03b1</mi></math>", false, null);
			draw(g);
			string eps = g.getEPS(100, 70, 20);
			// The box is one unit larger than 100 × 70, and lines end in CRLF.
			Assert.StartsWith("%!PS-Adobe-3.0 EPSF-3.0\r\n%%BoundingBox: 0 0 101 71\r\n", eps);
			Assert.Contains("%%Baseline: 20\r\n", eps);
			Assert.Contains("%%DocumentNeededResources: font ArialMT\r\n%%+ font SymbolMT\r\n%%EndComments", eps);
			// Text drawn at 4, 4 with 16 appears at 4.5, 20.5. The "+" glyph starts 12 further on
			// (600 × 20 / 1000), at 16.5.
			Assert.Contains("FArialMT-20 setfont\r\n0 0 1 srgb\r\n(x) 4.5 20.5 sh\r\n/plus 16.5 20.5 gs\r\n", eps);
			// The "2" is drawn at 50.5, so alpha comes 12 later, at 62.5.
			Assert.Contains("FSymbolMT-20 setfont\r\n<61> 62.5 20.5 sh\r\n", eps);
			Assert.Contains(" arc s\r\n", eps);
			Assert.Contains("cp\r\nfill\r\n", eps);
			// Each polyline point appears shifted by 1.5, so 70, 60 becomes 71.5, 61.5.
			Assert.Contains("71.5 61.5 m\r\n2 setlinecap 81.5 45.5 l\r\n2 setlinecap 91.5 61.5 l\r\ns\r\n", eps);
			Assert.Contains("showpage", eps);
		}

		[Fact]
		public void epsTextAfterAGreekLetterKeepsItsFontAndArcsAndPolylinesTheirWidth()
		{
			EPSClientGraphicsContext g = new EPSClientGraphicsContext(new TestMetrics(), null, "", false, null);
			BoxStyle s = red();
			g.setStyle(s, s);
			// After alpha in Symbol, the font is reset to Arial before "x".
			g.drawText(0, "Arial", "\u03b1x", 4, 4, 16);
			g.drawArc(4, 30, 30, 30, 0, 180);
			s.setLineWidth(2);
			g.setStyle(s, s);
			g.drawPolyline(0, 0, new int[] { 40, 50 }, new int[] { 40, 40 }, 2);
			string eps = g.getEPS(100, 70, 20);
			// Width 3 is set before the arc, which is drawn between gsave and grestore.
			Assert.Contains("<61> 4.5 20.5 sh\r\nFArialMT-20 setfont\r\n(x) 16.5 20.5 sh\r\n3 setlinewidth\r\ngsave\r\n", eps);
			// The new width 2 is set after grestore, before the polyline.
			Assert.Contains("grestore\r\n2 setlinewidth\r\n41.5 41.5 m\r\n", eps);
		}

		[Fact]
		public void epsKeepsMultiLineMathMLInCommentsAndSlantsEachFontByItsOwnSize()
		{
			// This MathML has line breaks and the word showpage, so it must stay within comment
			// lines.
			EPSClientGraphicsContext g = new EPSClientGraphicsContext(new TestMetrics(), null, "<math>\n<mi>x</mi> showpage\r\n</math>", false, null);
			BoxStyle s = red();
			s.setParams(CSSUtils.cssToHash("font-size:40px;font-style:italic"));
			g.setStyle(s, s);
			g.drawText(0, "Arial", "x", 4, 4, 30);
			s.setParams(CSSUtils.cssToHash("font-size:20px"));
			g.setStyle(s, s);
			g.drawText(1, "Arial", "y", 40, 4, 30);
			string eps = g.getEPS(100, 70, 20);
			// The slant grows with size: 7 for 40 and 4 for 20.
			Assert.Contains("/FArialMT-40-italic FArialMT [40 0 7 -40 0 0] makefont def\r\n/FArialMT-20-italic FArialMT [20 0 4 -20 0 0] makefont def", eps);
			Assert.All(Regex.Split(eps.Substring(eps.IndexOf("%MathML:")), "\r\n|\r|\n").Where(l => l != ""), l => Assert.StartsWith("%", l));
		}

		[Fact]
		public void pdfMediaBoxAndShapesAreNotShifted()
		{
			PDFClientGraphicsContext g = new PDFClientGraphicsContext(new TestMetrics(), "", null, -1);
			g.setWidthHeightBaseline(100, 70, 20);
			BoxStyle s = red();
			g.setStyle(s, s);
			g.fillRect(0, 0, 100, 70);
			Bitmap image = render(g.getPDF());
			// A 100 × 70 drawing renders as 101 × 72 pixels.
			Assert.Equal(new Size(101, 72), image.Size);
			// Red at both edges, x 0 and 100, shows nothing is shifted sideways.
			Assert.Equal(0xff0000, image.GetPixel(0, 35).ToArgb() & 0xffffff);
			Assert.Equal(0xff0000, image.GetPixel(100, 35).ToArgb() & 0xffffff);
		}

		[Fact]
		public void aStyleWithoutZoomGivesThePixelSize()
		{
			// No setZoom is called, yet all three formats use the 30 px size.
			BoxStyle s = new BoxStyle();
			s.setParams(CSSUtils.cssToHash("font-size:30px"));
			SVGClientGraphicsContext svg = new SVGClientGraphicsContext(new TestMetrics(), null, null, false, null, -1);
			svg.setStyle(s, s);
			svg.drawText(0, "Arial", "x", 4, 4, 16);
			Assert.Contains("font-size=\"30\"", WXmlUtils.serializeXML(svg.getSVG(100, 70, 20)));
			EPSClientGraphicsContext eps = new EPSClientGraphicsContext(new TestMetrics(), null, "", false, null);
			eps.setStyle(s, s);
			eps.drawText(0, "Arial", "x", 4, 4, 16);
			Assert.Contains("FArialMT [30 0 0 -30 0 0] makefont", eps.getEPS(100, 70, 20));
			PDFClientGraphicsContext pdf = new PDFClientGraphicsContext(new TestMetrics(), "", null, -1);
			pdf.setWidthHeightBaseline(100, 70, 20);
			pdf.setStyle(s, s);
			pdf.drawText(0, "Arial", "x", 4, 4, 16);
			Assert.Contains("30 0 0 30 ", pdf.getPDF());
		}

		[Fact]
		public void handStrokesJoinTouchingPolylines()
		{
			HandClientGraphicsContext g = new HandClientGraphicsContext();
			g.drawPolyline(0, 0, new int[] { 0, 10 }, new int[] { 0, 0 }, 2);
			g.drawPolyline(0, 0, new int[] { 40, 50 }, new int[] { 0, 0 }, 2);
			// Its start (11, 1) takes the place of the first stroke's end (10, 0) and continues
			// that stroke, while (40, 0)–(50, 0) stays apart.
			g.drawPolyline(0, 0, new int[] { 11, 10 }, new int[] { 1, 10 }, 2);
			Assert.Equal("[[[0,0],[11,1],[10,10]],[[40,0],[50,0]]]", g.getStrokes());
		}

		[Fact]
		public void geometryFileSurvivesAJsonRoundTrip()
		{
			GeometryFile f = GeometryFile.newGeometryFile();
			GeometryElement e = GeometryElement.newGeometryElement();
			e.setType(GeometryElement.POLYGON);
			e.setId("p");
			// The x values come first, then the y values: the points are (0.5, −1) and (2, 3).
			e.setPolygonalCoordinates(2, new double[] { 0.5, 2 }, new double[] { -1, 3 });
			f.addElement(e);
			GeometryConstraint c = GeometryConstraint.newGeometryConstraint();
			c.setType(GeometryConstraint.POLYGON_BY_POINTS);
			c.setInput(new string[] { "A", "B" });
			c.setOutput(new string[] { "p" });
			f.addConstraint(c);
			GeometryDisplay d = f.newDisplay();
			d.setProperty(GeometryDisplay.ID, "d1");
			d.setStyle("p", GeometryDisplay.COLOR, "#ff0000");
			GeometryHandwriting h = GeometryHandwriting.newGeometryHandwriting();
			Array<double[]> stroke = new Array<double[]>();
			stroke.push(new double[] { 1.5, 2 });
			Array<Array<double[]>> strokes = new Array<Array<double[]>>();
			strokes.push(stroke);
			h.setStrokes(strokes);
			f.addHandwriting(h);
			GeometryFile r = GeometryFile.readJSON(f.toJSON());
			// Writing the read file again gives identical JSON.
			Assert.Equal(f.toJSON(), r.toJSON());
			Assert.Equal("polygon", r.getElement(0).getType());
			Array<object> second = (Array<object>) r.getElement(0).getCoordinates()[1];
			// The coordinates come back as object arrays, and getFloat reads the 3 as 3.0.
			Assert.Equal(3.0, com.belrabex.util.json.JSon.getFloat(second[1]));
			Assert.Equal(new string[] { "A", "B" }, r.getGeometryConstraint(0).getInput());
			Assert.Equal("d1", r.getDisplay(0).getProperty(GeometryDisplay.ID));
			// Element styles are looked up by the element's position.
			Assert.Equal("#ff0000", r.getDisplay(0).getStringElementStyle(r.getDisplay(0).getElementPosition("p"), GeometryDisplay.COLOR));
			Assert.Equal(new double[] { 1.5, 2 }, r.getGeometryHandwriting(0).getStrokes()[0][0]);
		}

		[Fact]
		public void polylineBecomesAStripAndCrossingsAreFound()
		{
			Array<double[]> line = new Array<double[]>();
			line.push(new double[] { 0, 0 });
			line.push(new double[] { 10, 0 });
			line.push(new double[] { 10, 10 });
			// Width 2 offsets each side by 1. The outline goes out along one side and back along
			// the other, giving eight points for three.
			Array<double[]> polygon = GeometryTools.polyineToPolygon(line, 2);
			Assert.Equal("0,1 10,1 9,0 9,10 11,10 11,0 10,-1 0,-1", string.Join(" ", Enumerable.Range(0, polygon.Length).Select(i => polygon[i][0] + "," + polygon[i][1])));
			// (5, 0) lies on the line and is inside; (5, 5) is off it.
			Assert.True(GeometryTools.pointInsidePolygon(new double[] { 5, 0 }, polygon));
			Assert.False(GeometryTools.pointInsidePolygon(new double[] { 5, 5 }, polygon));
			Assert.True(GeometryTools.segmentsIntersect(new double[] { 0, 0 }, new double[] { 10, 10 }, new double[] { 0, 10 }, new double[] { 10, 0 }));
			// Segments that only share the end point (10, 10) do not count, nor do parallel ones.
			Assert.False(GeometryTools.segmentsIntersect(new double[] { 0, 0 }, new double[] { 10, 10 }, new double[] { 10, 10 }, new double[] { 20, 0 }));
			Assert.False(GeometryTools.segmentsIntersect(new double[] { 0, 0 }, new double[] { 10, 0 }, new double[] { 0, 1 }, new double[] { 10, 1 }));
		}

		[Fact]
		public void boxStyleTakesFlagsAndValuesFromCss()
		{
			BoxStyle s = new BoxStyle();
			s.setParams(CSSUtils.cssToHash("font-size: 20px; font-style: italic"));
			Assert.Equal(20, s.getFontSize());
			Assert.True(s.isFlag(BoxStyle.ITALIC_FLAG));
			// A percentage sets P to 150, clears the pixel flag and gives font size 0. "normal"
			// clears ITALIC and sets REMOVE_ITALIC.
			s.setParams(CSSUtils.cssToHash("color: #ff0000; font-size: 150%; font-style: normal; font-weight: bold; font-family: 'Times New Roman'; text-align: right"));
			Assert.Equal(0xff0000, s.getColor());
			Assert.Equal(150.0, s.getP());
			Assert.False(s.isFlagMask(BoxStyle.PIXELS_SIZE_FLAG));
			Assert.Equal(0, s.getFontSize());
			Assert.False(s.isFlag(BoxStyle.ITALIC_FLAG));
			Assert.True(s.isFlag(BoxStyle.REMOVE_ITALIC_FLAG));
			Assert.True(s.isFlag(BoxStyle.BOLD_FLAG));
			Assert.Equal("Times New Roman", s.getFontFamily());
			Assert.Equal(BoxStyle.RIGHT_ALIGN, s.getAlign());
			BoxStyle green = new BoxStyle();
			green.setParams(CSSUtils.cssToHash("color: #00ff00"));
			// Joining a default style with green gives a style equal to green.
			Assert.True(BoxStyle.join(new BoxStyle(), green).equalStyle(green));
		}
	}
}
