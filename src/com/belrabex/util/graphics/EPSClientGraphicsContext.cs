/*
 * Records vector drawing calls as PostScript commands and assembles them into an EPS image, while
 * passing font metrics and style queries to a wrapped ClientGraphicsContext. Each drawing method
 * appends lines to sbEpsBody through addEpsLine. The last color, line width and font are cached so
 * that set commands are emitted only when they change. Every font touched is recorded in
 * systemFontsUsed, customFontsUsed and cachingFontsArray. After drawing, getEPS appends the
 * trailer and builds the prolog and font dictionaries from those lists. It then fills the bounding
 * box and baseline placeholders and, when embedFonts is set, embeds Type 42 subsets of the custom
 * fonts, covering the character codes that drawText collected.
 */
using StringBuf = com.belrabex.std.StringBuf;
using TrueTypeFont = com.belrabex.util.graphics.ttf.TrueTypeFont;
using Bytes = com.belrabex.std.Bytes;
using WCharacterBase = com.belrabex.util.xml.WCharacterBase;
using CSSUtils = com.belrabex.util.css.CSSUtils;
using Storage = com.belrabex.system.Storage;
using Utf8 = com.belrabex.system.Utf8;
using Std = com.belrabex.std.Std;
using Arrays = com.belrabex.util.type.Arrays;
using System;
namespace com.belrabex.util.graphics
{
	
	
	/// <summary>
	/// Creates the code to draw the image using EPS.
	/// </summary>
	public class EPSClientGraphicsContext:ClientGraphicsContext
	{
		/// <summary>
		/// Family names that drawFontName translates through fontOutMap into PostScript names; a
		/// font that is neither custom nor listed here falls back to DEFAULT_FONT.
		/// </summary>
		private string[] validOutputFonts;
		/// <summary>
		/// Maps the upper-cased, trimmed second column of fonts/epsglyphlist.txt to the trimmed
		/// first column; glyphEquivalent uses it to find PostScript glyph names.
		/// </summary>
		private com.belrabex.std.Hash<string> glyphEquivalence;
		/// <summary>
		/// Embedded font resources written by updateSubsetFont; getEPS places them between the
		/// header comments and the body.
		/// </summary>
		private com.belrabex.std.StringBuf sbEpsFonts;
		private string fontBaseURL;
		private string mathML;
		/// <summary>
		/// Accumulated translation added to every drawing coordinate; it starts at 0.5 on both axes
		/// and is moved by beginTranslate/endTranslate.
		/// </summary>
		private double x;
		private double y;
		private string currentFontFamily;
		/// <summary>
		/// Proportional size in percent; setStyle combines it with zoom and pixel size into
		/// currentTotalFontSize, e.g. 20 * 1.5 * 75 / 100 = 22.5, truncated to 22.
		/// </summary>
		private double currentP;
		private double currentZoom;
		private int currentFontSize;
		private bool currentBold;
		private bool currentItalic;
		private int currentColor;
		/// <summary>
		/// Line width in points applied to every stroke; setStyle keeps it at least 1.
		/// </summary>
		private int strokeWidth;
		private int currentTotalFontSize;
		
		/// <summary>
		/// Measures text and resolves fonts; its style is pinned to the base size with zoom 1 and P
		/// 100, so its metrics stay unscaled and getMetrics rescales them.
		/// </summary>
		private ClientGraphicsContext graphics;
		/// <summary> default font to use</summary>
		private System.String DEFAULT_FONT;
		private com.belrabex.std.Hash<string> fontMap;
		private com.belrabex.std.Hash<string> fontOutMap;
		private com.belrabex.std.Array<string> systemFontsUsed;
		private com.belrabex.std.Array<string> customFontsUsed;
		
		/// <summary>
		/// Font keys such as "FArialMT-16" or "FArialMT-16-italic", stored without duplicates;
		/// initVariablesAndFonts turns each one into a makefont dictionary.
		/// </summary>
		private com.belrabex.std.Array<string> cachingFontsArray;
		private static int ANGLE_NORMAL = (0);
		private static int BASE_FONT_SIZE = UtilsClientGraphicsContext.BASE_FONT_SIZE;
		
		
		/// <summary>
		/// sbEpsBody holds the drawing commands, and sbEpsInit holds the DSC header comments that
		/// go before everything else.
		/// </summary>
		private com.belrabex.std.StringBuf sbEpsBody;
		private com.belrabex.std.StringBuf sbEpsInit;
		/// <summary>
		/// These values remember what was last written to the body, so that setfont, srgb and
		/// setlinewidth are repeated only when the value changes.
		/// </summary>
		private System.String lastFontUsed;
		private System.String lastColorUsed;
		private int lastLineWidthUsed;
		private int lastFontSizeUsed;
		private bool lastItalicsUsed;
		/// <summary>
		/// Set once the ellipse procedure has been written into the body, so that it is defined a
		/// single time, before its first use.
		/// </summary>
		private bool ellipseLoaded;
		private System.String SYMBOL_FONT;
		private bool embedFonts;
		private System.String backgroundColor;
		/// <summary>
		/// For each font name, the distinct code points drawn with it; these are collected only
		/// when embedFonts is set and drive font subsetting.
		/// </summary>
		private com.belrabex.std.Hash<com.belrabex.std.ArrayInt> characterCodes;
		private com.belrabex.std.Array<string> customFonts;
		/// <summary>
		/// bodyEps and initEps are assembled in getEPS; updateFontName rewrites findfont references
		/// inside bodyEps.
		/// </summary>
		private string bodyEps;
		private string initEps;
		
		
		
		
		private System.String newLine;
		public EPSClientGraphicsContext(ClientGraphicsContext graphics, string baseURL, string mathML, bool embedFonts, string backgroundColor):base()
		{
			DEFAULT_FONT = "ArialMT";
			SYMBOL_FONT = "SymbolMT";
			
			this.graphics = graphics;
			this.fontBaseURL = baseURL;
			this.mathML = mathML;
			// Foce to 1, we need unscaled fonts
			BoxStyle ss = new BoxStyle();
			ss.setFontSize(EPSClientGraphicsContext.BASE_FONT_SIZE);
			ss.setZoom(1);
			ss.setP(100);
			// The wrapped context must measure at base size, zoom 1 and 100 percent; getMetrics
			// applies the real scale itself.
			this.graphics.setStyle(ss, ss);
			
			newLine = UtilsClientGraphicsContext.NEW_LINE;
			
			strokeWidth = 1;
			x = .5;
			y = .5;
			currentP = 100;
			currentZoom = 1;
			currentFontSize = 16;
			currentTotalFontSize = 16;
			currentBold = false;
			currentItalic = false;
			currentColor = 0;
			
			lastFontSizeUsed = 0;
			lastItalicsUsed = false;
			lastColorUsed = "";
			// -1 does not match any width that setStyle produces, so the first stroke always emits
			// setlinewidth.
			lastLineWidthUsed = - 1;
			
			this.embedFonts = embedFonts;
			this.backgroundColor = backgroundColor;
			sbEpsBody = new StringBuf();
			sbEpsInit = new StringBuf();
			
			// Writes the header with "X" placeholders, which updateBoundingBox replaces later.
			epsInit();
			
			ellipseLoaded = false;
			
			sbEpsFonts = new StringBuf();
			
			glyphEquivalence = new com.belrabex.std.Hash<System.String>();
			// Reads a resource through this.graphics, so graphics must be assigned before this
			// call.
			initGlyphEquivalence();
			customFonts = UtilsClientGraphicsContext.getCustomFontsArray();
			characterCodes = new com.belrabex.std.Hash<com.belrabex.std.ArrayInt>();
			
			fontMap = new com.belrabex.std.Hash<System.String>();
			
			validOutputFonts = new string[]{"Arial", "Shruti", "Times New Roman", "Courier", "Tahoma", "Courier New", "Verdana", "SymbolMT"};
			fontOutMap = new com.belrabex.std.Hash<System.String>();
			fontOutMap.set("Arial", "ArialMT");
			fontOutMap.set("Shruti", "Shruti");
			fontOutMap.set("Times New Roman", "TimesNewRomanPSMT");
			fontOutMap.set("Courier", "CourierNewPSMT");
			fontOutMap.set("Tahoma", "Tahoma");
			fontOutMap.set("Courier New", "CourierNewPSMT");
			fontOutMap.set("Verdana", "Verdana");
			fontOutMap.set("SymbolMT", "SymbolMT");
			
			systemFontsUsed = new com.belrabex.std.Array<System.String>();
			customFontsUsed = new com.belrabex.std.Array<System.String>();
			
			cachingFontsArray = new com.belrabex.std.Array<System.String>();
		}
		
		
		/// <summary>
		/// carry pulls the end point one unit back toward the start: w = 10 ends at x + 9, w = -5
		/// ends at x - 4, and w = 0 ends at x + 1.
		/// </summary>
		public  void  drawHorizontalLine(int id, int x, int y, int w)
		{
			drawLine(x, y, x + w + carry(w), y);
		}
		
		
		public  void  drawVerticalLine(int id, int x, int y, int h)
		{
			drawLine(x, y, x, y + h + carry(h));
		}
		
		
		public  void  drawLine(int x1, int y1, int x2, int y2)
		{
			
			drawLineWithType(x1, y1, x2, y2, UtilsClientGraphicsContext.TYPE_SOLID);
		}
		
		
		public  void  drawHorizontalLineWithType(int id, int x, int y, int w, string type)
		{
			drawLineWithType(x, y, x + w + carry(w), y, type);
		}
		
		
		public  void  drawVerticalLineWithType(int id, int x, int y, int h, string type)
		{
			drawLineWithType(x, y, x, y + h + carry(h), type);
		}
		
		
		/// <summary>
		/// Dotted lines use the dash array [1] with offset 0, and dashed lines use [2] with offset
		/// 1. The dash pattern is reset after the stroke, so later lines are solid again.
		/// </summary>
		private  void  drawLineWithType(int x1, int y1, int x2, int y2, string type)
		{
			
			epsSetLineWidth(strokeWidth);
			epsSetColor();
			bool dashed = type.Equals(UtilsClientGraphicsContext.TYPE_DASHED) || type.Equals(UtilsClientGraphicsContext.TYPE_DOTTED);
			if (dashed)
				addEpsLine((type.Equals(UtilsClientGraphicsContext.TYPE_DOTTED) ? "[1] 0" : "[2] 1") + " setdash");
			epsMoveTo((double) (x + x1), (double) (y + y1));
			epsLineTo((double) (x + x2), (double) (y + y2));
			epsStroke(false);
			if (dashed)
				addEpsLine("[] 0 setdash");
		}
		
		
		/// <summary>
		/// When length is 0 nothing is emitted; px and py must hold at least length entries. Each
		/// point is offset by the translation and by x0, y0.
		/// </summary>
		public  void  drawPolyline(int x0, int y0, int[] px, int[] py, int length)
		{
			if (length > 0)
			{
				epsSetLineWidth(strokeWidth);
				epsSetColor();
				epsMoveTo((double) (x + px[0] + x0), (double) (y + py[0] + y0));
				int i = 1;
				while (i < length)
				{
					epsLineTo((double) (x + px[i] + x0), (double) (y + py[i] + y0));
					i++;
				}
				epsStroke(false);
			}
		}
		
		
		/// <summary>
		/// The parameters x and y shadow the translation fields, so the translation is read as
		/// this.x and this.y.
		/// </summary>
		public  void  drawArc(int x, int y, int width, int height, int startAngle, int arcAngle)
		{
			double semiWidth = width / 2d;
			double semiHeight = height / 2d;
			// The radii are reduced by the stroke width so that the stroke's outer edge meets the
			// box, e.g. width 20 with stroke 2 gives rx 9.
			double actualWidth = width - strokeWidth;
			double actualHeight = height - strokeWidth;
			double rx = actualWidth / 2d;
			double ry = actualHeight / 2d;
			
			epsSetLineWidth(strokeWidth);
			epsSetColor();
			// A full circle uses the ellipse procedure with separate radii. A partial arc flips
			// the y axis inside gsave/grestore and draws a circular arc of radius rx from
			// startAngle to startAngle + arcAngle, e.g. 90 and 180 give "90 270 arc".
			if (arcAngle == 360)
			{
				epsEllipse(floatToString(semiWidth + this.x + x - .5), floatToString(semiHeight + this.y + y - .5), floatToString(rx), floatToString(ry));
			}
			else
			{
				int totalAngle = (startAngle + arcAngle);
				addEpsLine("gsave");
				addEpsLine(floatToString(x + this.x - .5) + " " + floatToString(ry * 2 + y + this.y + .5) + " translate");
				addEpsLine("1 -1 scale");
				addEpsLine(floatToString(semiWidth) + " " + floatToString(semiHeight) + " " + floatToString(rx) + " " + startAngle + " " + totalAngle + " arc s");
				addEpsLine("grestore");
			}
			
		}
		
		
		/// <summary> Draws the specified string at the specified location. The string begins at the left.
		/// 
		/// </summary>
		/// <param name="t">the string to draw.
		/// </param>
		/// <param name="x">the x coordinate of the point to draw the string.
		/// </param>
		/// <param name="y">the y coordinate of the point to draw the string.
		/// </param>
		public  void  drawText(int id, System.String fontName, System.String t, int x, int y, int b)
		{
			// Text is drawn one code point at a time. Every character, visible or not, advances x
			// by its measured width.
			int length = Utf8.getLength(t);
			/*PATCH TO HANDLE DIFFERENTLY ITALIC VARIABLES*/
			if (fontName.Equals("stix") && currentItalic)
			{
				fontName = "stix_italic";
			}
			System.String textFontName = fontName;
			for (int i = 0; i < length; i++)
			{
				// The font name is reset on each pass, because the Greek branch below replaces it
				// with SYMBOL_FONT for that character only.
				fontName = textFontName;
				System.String substr = Utf8.sub(t, i, 1);
				int characterCode = Utf8.charCodeAt(substr, 0);
				if (UtilsClientGraphicsContext.isVisibleCharacter(characterCode))
				{
					if (embedFonts)
						updateCharacterCodes(characterCode, fontName);
					bool useCustomFont = customFonts.contains(fontName);
					bool greekFont = false;
					if (WCharacterBase.isGreek(characterCode) && !useCustomFont)
					{
						fontName = SYMBOL_FONT;
						greekFont = true;
						characterCode = UtilsClientGraphicsContext.convertGreekCharacterCodeToSymbolFont(characterCode);
					}
					// A setfont is emitted only when the font, size or italic state differs from
					// the last one used; getItalics inside drawFontSupport refreshes
					// lastItalicsUsed.
					if (!fontName.Equals(lastFontUsed) || lastFontSizeUsed != currentTotalFontSize || currentItalic != lastItalicsUsed)
					{
						drawFontSupport(drawFontName(fontName), currentTotalFontSize);
						lastFontUsed = getActualFont(fontName);
						lastFontSizeUsed = currentTotalFontSize;
					}
					
					epsSetColor();
					drawTextSupport(characterCode, substr, fontName, this.x + x, this.y + y + b, greekFont);
					// Bold is simulated by drawing the same glyph a second time, 0.3 units to the
					// right.
					if (currentBold)
					{
						drawTextSupport(characterCode, substr, fontName, this.x + x + .3, this.y + y + b, greekFont);
					}
				}
				// The advance is measured with the font actually used, which is SYMBOL_FONT for
				// Greek characters.
				x += getMetrics(fontName, substr)[0];
			}
		}
		
		
		/// <summary>
		/// Builds the dictionary key, e.g. "FArialMT-16-italic", and registers it for the prolog on
		/// first use. getItalics also updates lastItalicsUsed as a side effect.
		/// </summary>
		private  void  drawFontSupport(System.String fontName, int fontSize)
		{
			StringBuf s = new StringBuf();
			s.add("F" + fontName + "-" + fontSize);
			
			if (getItalics())
			{
				s.add("-italic");
			}
			System.String sf = s.ToString();
			if (Arrays.indexOfElement<string>(cachingFontsArray, s.ToString()) == - 1)
			{
				cachingFontsArray.push(sf);
			}
			addEpsLine(sf + " setfont");
		}
		
		
		/// <summary>
		/// Custom fonts are drawn by uniXXXX glyph names, and Greek characters by a one-byte Symbol
		/// code. Codes '0' through '~' (48 to 126) go through show. Everything else, including
		/// space and punctuation such as '(' (40), is drawn by a glyph name from glyphEquivalent.
		/// </summary>
		private  void  drawTextSupport(int characterCode, System.String t, System.String fontName, double x, double y, bool greekFont)
		{
			
			if (Arrays.indexOfElement<string>(customFonts, fontName) != - 1)
			{
				drawGlyphshow(toUniHex(t), x, y);
			}
			else if (greekFont)
			{
				drawShowGreekSymbol(characterCode, x, y);
			}
			else if (characterCode >= '0' && characterCode <= '~')
			{
				drawShowText(t, x, y);
			}
			else
			{
				drawGlyphshow(glyphEquivalent(t), x, y);
			}
		}
		
		
		private  void  drawGlyphshow(System.String gs, double x, double y)
		{
			addEpsLine("/" + gs + " " + floatToString(x) + " " + floatToString(y) + " gs");
		}
		
		
		private  void  drawShowText(System.String t, double x, double y)
		{
			addEpsLine("(" + escapePostScriptString(t) + ") " + floatToString(x) + " " + floatToString(y) + " sh");
		}

		private System.String escapePostScriptString(System.String t)
		{
			// Backslashes are escaped first, so the backslashes added for the parentheses are not
			// doubled again.
			return t.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
		}

		private void drawShowGreekSymbol(int characterCode, double x, double y)
		{

			var hexa = com.belrabex.std.StringTools.hex(characterCode, 2);
			// The code is written as a two-digit hexadecimal string literal, e.g. <61>.
			addEpsLine("<" + hexa + "> " + floatToString(x) + " " + floatToString(y) + " sh");
		}
		
		
		/// <summary>
		/// Custom font names are returned unchanged, listed families are mapped (for example "Times
		/// New Roman" becomes TimesNewRomanPSMT), and any other name becomes DEFAULT_FONT. Each
		/// result is recorded once in its used-fonts list for the prolog and DSC comments.
		/// </summary>
		private  System.String drawFontName(System.String fontName)
		{
			for (int i = 0; i < customFonts.Length; i++)
			{
				System.String customFont = customFonts[i];
				if (fontName.Equals(customFont))
				{
					if (!com.belrabex.util.type.Arrays.contains<string>(customFontsUsed, fontName))
					{
						customFontsUsed.push(fontName);
					}
					return (fontName);
				}
			}
			for (int i = 0; i < validOutputFonts.Length; i++)
			{
				if (fontName.Equals(validOutputFonts[i]) && fontOutMap.exists(fontName))
				{
					System.String fontMappedName = fontOutMap.get(fontName);
					if (!systemFontsUsed.contains(fontMappedName))
					{
						systemFontsUsed.push(fontMappedName);
					}
					return (fontMappedName);
				}
			}
			if (!systemFontsUsed.contains(DEFAULT_FONT))
			{
				systemFontsUsed.push(DEFAULT_FONT);
			}
			return DEFAULT_FONT;
		}
		
		
		public  void  fillRect(int x, int y, int width, int height)
		{
			
			// Traces the four corners, closes the path and fills it with the current color; the
			// line width is not set here.
			epsMoveTo((double) (this.x + x), (double) (this.y + y));
			epsLineTo((double) (this.x + x), (double) (this.y + y + height));
			epsLineTo((double) (this.x + x + width), (double) (this.y + y + height));
			epsLineTo((double) (this.x + x + width), (double) (this.y + y));
			addEpsLine("cp");
			epsSetColor();
			addEpsLine("fill");
			addEpsLine("s");
		}
		
		
		private  void  initGlyphEquivalence()
		{
			Storage storage = Storage.newResourceStorage("fonts/epsglyphlist.txt");
			storage.setResourceObject(this.graphics);
			System.String lines = storage.read();
			
			// Each line must have at least two fields separated by ';', the glyph name first and
			// the hexadecimal code second.
			com.belrabex.std.Iterator<string> iter = Std.Split(lines, "\n").iterator();
			while (iter.hasNext())
			{
				System.String line = iter.next();
				com.belrabex.std.Array<System.String> lineSplitted = Std.Split(line, ";");
				glyphEquivalence.set(lineSplitted[1].ToUpper().Trim(), lineSplitted[0].Trim());
			}
		}
		
		
		private  System.String toUniHex(System.String t)
		{
			// Pads the code to four hexadecimal digits, so 945 becomes "uni03B1".
			int i = Utf8.charCodeAt(t, 0);
			System.String s = com.belrabex.std.StringTools.hex(i, 4);
			return "uni" + s.ToUpper();
		}
		
		
		private  System.String glyphEquivalent(System.String t)
		{
			int i = Utf8.charCodeAt(t, 0);
			System.String s = com.belrabex.std.StringTools.hex(i, 4);
			// Uses the mapped glyph name when the code is in the list; otherwise it falls back to
			// the same uniXXXX form as toUniHex.
			if (glyphEquivalence.exists(s))
				return glyphEquivalence.get(s);
			else
				return "uni" + s.ToUpper();
		}
		
		
		private  void  epsInit()
		{
			sbEpsInit.add("%!PS-Adobe-3.0 EPSF-3.0");
			sbEpsInit.add(newLine);
			// The exact text "BoundingBox: 0 0 X X" and "Baseline: X" is what updateBoundingBox
			// searches for, so both must stay in step.
			sbEpsInit.add("%%BoundingBox: 0 0 X X");
			sbEpsInit.add(newLine);
			sbEpsInit.add("%%Creator: BELRABEX");
			sbEpsInit.add(newLine);
			sbEpsInit.add("%%Baseline: X");
			sbEpsInit.add(newLine);
		}
		
		
		private  System.String initVariablesAndFonts(int height)
		{
			StringBuf ret = new StringBuf();
			
			// Defines the short procedures used by every body command: m, l, cp, s, srgb, sh for
			// show and gs for glyphshow.
			ret.add(((newLine + "%%BeginProlog" + newLine)));
			ret.add(("/bdef {bind def} bind def" + newLine));
			ret.add(("/m {newpath moveto} bdef" + newLine));
			ret.add(("/l {lineto} bdef" + newLine));
			ret.add(("/cp {closepath} bdef" + newLine));
			ret.add(("/s {stroke} bdef" + newLine));
			ret.add(("/sg {setgray} bdef" + newLine));
			ret.add(("/srgb {setrgbcolor} bdef" + newLine));
			ret.add(("/sh {m show} bdef" + newLine));
			ret.add(("/gs {m glyphshow} bdef" + newLine));
			
			ret.add(("%%EndProlog" + newLine));
			
			ret.add((newLine + "% Caching Font Dictionaries" + newLine));
			
			for (int i = 0; i < systemFontsUsed.Length; i++)
			{
				System.String s = systemFontsUsed[i];
				ret.add(("/F" + s + " /" + s + " findfont def" + newLine));
			}
			for (int i = 0; i < customFontsUsed.Length; i++)
			{
				System.String s = customFontsUsed[i];
				ret.add(("/F" + s + " /" + s + " findfont def" + newLine));
			}
			for (int i = 0; i < cachingFontsArray.Length; i++)
			{
				
				System.String s = cachingFontsArray[i];
				
				// "FArialMT-16" splits into two parts and keeps angle 0. "FArialMT-16-italic"
				// splits into three, and its italic angle is derived from the size in splitted[1].
				com.belrabex.std.Array<System.String> splitted = Std.Split(s, "-");
				System.String f = (splitted[0]);
				System.String fs = (splitted[1]);
				
				int italicAngle = 0;
				
				if ((s.IndexOf("-italic")) > - 1)
				{
					italicAngle = UtilsClientGraphicsContext.calcItalicAngle(Std.parseInt(splitted[splitted.Length - 2]));
				}
				System.String italicAngleDecimal = (splitted.Length == 3)?(italicAngle + ""):(ANGLE_NORMAL + "");
				
				if ((s.IndexOf("stix_italic")) != - 1)
				{
					italicAngleDecimal = ANGLE_NORMAL + "";
				}
				// Fdouble size -> need to pick first item of stack and call it f, instead of f
				if (f.Equals("Fdouble"))
				{
					fs = (splitted[2]);
					f = f + "-" + splitted[1];
					italicAngleDecimal = (splitted.Length == 4)?(italicAngle + ""):(ANGLE_NORMAL + "");
				}

				// The matrix negates the vertical scale to offset the flipped page coordinates
				// below, so glyphs stay upright; the third entry sets the slant.
				ret.add(("/" + s + " " + f + " [" + fs + " 0 " + italicAngleDecimal + " -" + fs + " 0 0] makefont def" + newLine));
			}
			
			ret.add((newLine + "% Rescaling and translate" + newLine));
			// Moves the origin to the top and flips y, so the body's top-down coordinates render
			// correctly.
			ret.add(("0 " + height + " translate" + newLine));
			ret.add(("1 -1 scale" + newLine));
			
			ret.add((newLine + "% Including resources" + newLine));
			// Only system fonts are listed as included resources; embedded custom fonts appear in
			// sbEpsFonts instead.
			if (systemFontsUsed.Length > 0)
			{
				ret.add(("%%BeginSetup" + newLine));
				ret.add(("%%IncludeResource: font " + systemFontsUsed[0] + newLine));
				for (int i = 1; i < systemFontsUsed.Length; i++)
				{
					ret.add(("%%IncludeResource: font " + systemFontsUsed[i] + newLine));
				}
				ret.add(("%%EndSetup"));
				ret.add((newLine));
			}
			
			return ret.ToString();
		}
		
		
		private  void  epsInitEllipse()
		{
			
			// Scales a unit circle by the two radii about the centre and then restores the saved
			// matrix, so the later stroke is not distorted by the scaling.
			addEpsLine("/ellipse {7 dict begin /endangle exch def /startangle exch def /yradius exch def /xradius exch def /yC exch def /xC exch def /savematrix matrix currentmatrix def xC yC translate xradius yradius scale 0 0 1 startangle endangle arc savematrix setmatrix end } def");
			ellipseLoaded = true;
		}
		
		
		public  void  addEpsLine(System.String s)
		{
			sbEpsBody.add(s);
			sbEpsBody.add(newLine);
		}
		
		
		private  void  epsSetColor()
		{
			// Compares the full command string, so the same color is written only once in a row.
			System.String c = getRGBCurrentColor() + " srgb";
			if (!lastColorUsed.Equals(c))
			{
				addEpsLine(c);
				lastColorUsed = c;
			}
		}
		
		
		private  System.String getRGBCurrentColor()
		{
			return (UtilsClientGraphicsContext.getRGBCurrentColor(currentColor));
		}
		
		
		private  void  epsMoveTo(double x, double y)
		{
			// Every moveto and lineto adds one more unit on top of the translation.
			addEpsLine(floatToString(x + 1) + " " + floatToString(y + 1) + " m");
		}
		
		
		private  void  epsLineTo(double x, double y)
		{
			
			// Projecting square caps (2) are set before every segment.
			addEpsLine("2 setlinecap" + " " + floatToString(x + 1) + " " + floatToString(y + 1) + " l");
		}
		
		
		private  void  epsStroke(bool closepath)
		{
			if (closepath)
				addEpsLine("cp s");
			else
				addEpsLine("s");
		}
		
		
		private  void  epsSetLineWidth(int newLineWidth)
		{
			if (lastLineWidthUsed != newLineWidth)
			{
				addEpsLine(newLineWidth + " setlinewidth");
				lastLineWidthUsed = newLineWidth;
			}
		}
		
		
		private  void  epsEllipse(System.String cx, System.String cy, System.String rx, System.String ry)
		{
			
			if (!ellipseLoaded)
			{
				epsInitEllipse();
			}
			addEpsLine("newpath " + cx + " " + cy + " " + rx + " " + ry + " 0 360 ellipse stroke");
		}
		
		
		/// <summary>
		/// Keeps text inside PostScript comments by starting each output line with "% ". It breaks
		/// every 62 characters and at every CR or LF, so a CRLF pair gives two breaks. A
		/// 130-character line breaks before indices 62 and 124.
		/// </summary>
		private  System.String constrainLineInComments(System.String s)
		{
			int line_length = 62;
			System.String s2 = "\r\n% ";
			for (int i = 0; i < s.Length; i++)
			{
				if (i > 0 && i % line_length == 0)
					s2 += "\r\n% ";
				s2 += (s[i] == '\r' || s[i] == '\n') ? "\r\n% " : s[i] + "";
			}
			return s2;
		}
		
		
		private  void  finishEps()
		{
			// The trailer ends the page and stores the MathML source as comment lines.
			addEpsLine(newLine + "showpage");
			addEpsLine(newLine + "%Created by BELRABEX");
			addEpsLine("%MathML:" + constrainLineInComments(mathML));
			addEpsLine("%EOF");
		}
		
		/// <summary>
		/// Adds the code to the font's list only if it is not already there, creating the list on
		/// the font's first character.
		/// </summary>
		private void updateCharacterCodes(int characterCode, System.String font)
		{
			if (characterCodes.exists(font))
			{
				com.belrabex.std.ArrayInt array = characterCodes.get(font);
				if (!array.contains(characterCode))
				{
					array.push(characterCode);
				}
			}
			else
			{
				com.belrabex.std.ArrayInt array = new com.belrabex.std.ArrayInt();
				array.push(characterCode);
				characterCodes.set(font, array);
			}
		}
		
		/// <summary>
		/// Only fonts listed in customFonts are embedded. Each one is read from
		/// fonts/&lt;font&gt;.ttf and reduced to a Type 42 font holding only its collected codes.
		/// This must run after getEPS has assigned bodyEps, because updateFontName edits it.
		/// </summary>
		private void updateSubsetFont()
		{
			var iter = characterCodes.keys();
			while (iter.hasNext())
			{
				System.String font = iter.next();
				if (!(Arrays.indexOfElement<string>(customFonts, font) == - 1))
				{
					System.String fileName = "fonts/" + font + ".ttf";
					com.belrabex.std.ArrayInt characterCodesUsed = characterCodes.get(font);
					Storage storage = Storage.newResourceStorage(fileName);
					storage.setResourceObject(this.graphics);
					com.belrabex.std.Bytes b = com.belrabex.std.Bytes.ofData(storage.readBinary());
					var fontName = updateFontName(characterCodesUsed, font);
					System.String subsetFont = TrueTypeFont.subsetFontToType42(b, characterCodesUsed, fontName);
					sbEpsFonts.add(newLine + "%%BeginResource: font " + fontName + newLine);
					sbEpsFonts.add(subsetFont);
					sbEpsFonts.add("%%EndResource" + newLine);
				}
			}
		}

		private string updateFontName(com.belrabex.std.ArrayInt characterCodesUsed, string fontName)
		{
			var hashName = "";
			for (var i = 0; i < characterCodesUsed.Length; i++)
			{
				hashName += characterCodesUsed[i];
				if (i < characterCodesUsed.Length - 1)
				{
					hashName += "_";
				}
			}
			var shortFontName = fontName;
			// Names of 31 characters or more are cut to their first 31 characters, and the body's
			// findfont references are rewritten to match.
			if (!(shortFontName.Length < 31))
			{
				shortFontName = shortFontName.Substring(0, 31);
			}

			bodyEps = bodyEps.Replace("/" + fontName + " findfont", "/" + shortFontName + " findfont");
			return shortFontName;
		}

		
		/// <summary>
		/// Must be paired with endTranslate using the same x and y, so that the offset returns to
		/// its previous value.
		/// </summary>
		public  void  beginTranslate(int x, int y, int width, int height)
		{
			this.x += x;
			this.y += y;
		}
		
		
		public  void  endTranslate(int x, int y, int width, int height)
		{
			this.x -= x;
			this.y -= y;
		}

		
		public  int getLineWidth()
		{
			return strokeWidth;
		}

		
		public  bool fontExists(System.String fontFamily)
		{
			return (UtilsClientGraphicsContext.isFontMetricCompatible(fontFamily) || this.graphics.fontExists(fontFamily));
		}

		
		public  bool canDisplay(System.String fontName, int c)
		{
			return (this.graphics.canDisplay(getActualFont(fontName), c));
		}

		
		public  System.String[] getFonts()
		{
			return (this.graphics.getFonts());
		}

		
		public  System.String getMetricCompatibleFont(System.String fontName)
		{
			if (this.graphics.fontExists(fontName))
			{
				return fontName;
			}
			else
				return (UtilsClientGraphicsContext.getCompatibleMetricsSystemFont(fontName));
		}
		
		
		public  int[] getMetrics(System.String fontName, System.String str)
		{
			fontName = getMetricCompatibleFont(fontName);
			System.String actualFontName = getActualFont(fontName);
			int[] ret = this.graphics.getMetrics(actualFontName, str);
			// The wrapped context measures at base size, so width, and the entries at indices 1
			// and 2, are scaled in place by the current size ratio. With a ratio of 1.5, width 10
			// becomes 15.
			double d = ((double) currentTotalFontSize) / ((double) BASE_FONT_SIZE);
			ret[0] = (int) System.Math.Round((double) ret[0] * d);
			ret[1] = (int) System.Math.Round((double) ret[1] * d);
			ret[2] = (int) System.Math.Round((double) ret[2] * d);
			return ret;
		}

		
		public  void  setStyle(BoxStyleInterface s, BoxStyleInterface flags)
		{
			// Only the values whose flags are set are taken from flags, but the total font size is
			// recomputed on every call.
			if (flags.isFlagMask(BoxStyle.PROPORTIONAL_SIZE_FLAG))
			{
				currentP = flags.getP();
			}
			if (flags.isFlagMask(BoxStyle.PIXELS_SIZE_FLAG))
			{
				currentFontSize = flags.getFontSize();
			}
			if (flags.isFlagMask(BoxStyle.ZOOM_FLAG))
			{
				currentZoom = flags.getZoom();
			}
			if (flags.isFlagMask(BoxStyle.COLOR_FLAG))
			{
				currentColor = flags.getColor();
			}
			currentTotalFontSize = (int) (currentFontSize * currentZoom * currentP / 100);
			if (flags.isFlagMask(BoxStyle.LINE_WIDTH_FLAG) || flags.isFlagMask(BoxStyle.ZOOM_FLAG))
			{
				// Stroke width follows zoom but never drops below 1, e.g. width 1 at zoom 0.5
				// stays 1.
				strokeWidth = (int) System.Math.Max(s.getLineWidth() * currentZoom, 1);
			}

			
			// The wrapped context receives only bold, italic and family, so its size stays at base
			// for unscaled metrics.
			BoxStyle tmp = new BoxStyle();
			currentBold = s.isFlag(BoxStyle.BOLD_FLAG);
			tmp.setFlag(BoxStyle.BOLD_FLAG, currentBold);
			currentItalic = s.isFlag(BoxStyle.ITALIC_FLAG);
			tmp.setFlag(BoxStyle.ITALIC_FLAG, currentItalic);
			if (flags.isFlagMask(BoxStyle.FONT_FAMILY_FLAG))
			{
				currentFontFamily = getActualFont(flags.getFontFamily());
				tmp.setFontFamily(currentFontFamily);
			}
			
			this.graphics.setStyle(tmp, tmp);
		}
		
		
		/// <summary>
		/// Returns -1 for positive lengths and +1 for zero or negative lengths.
		/// </summary>
		private  int carry(int l)
		{
			return (l > 0?-1:1);
		}

		
		public  bool selects(System.String selector)
		{
			bool selectedByGraphics = this.graphics.selects(selector);
			if (selectedByGraphics)
			{
				return true;
			}
			
			return (selector.Equals("eps"));
		}
		
		private void updateBoundingBox(int width, int height, int baseline)
		{
			
			// Fills in the header placeholders; initEps must already be assigned.
			initEps = com.belrabex.std.StringTools.replace(initEps, "BoundingBox: 0 0 X X", "BoundingBox: 0 0 " + width + " " + height);
			initEps = com.belrabex.std.StringTools.replace(initEps, "Baseline: X", "Baseline: " + baseline);
		}
		
		private System.String initBackgroundColor(int width, int height)
		{
			// Adds one unit on top of getEPS's own increment, so the background spans the original
			// size plus 2.
			width += 1;
			height += 1;
			StringBuf stringBuf = new StringBuf();
			if (!System.Object.ReferenceEquals(backgroundColor, null))
			{		
				stringBuf.add("0 0 m\n\r");
				stringBuf.add("0 " + height + " l\n\r");
				stringBuf.add(width + " " + height + " l\n\r");
				stringBuf.add(width + " 0 l\n\r");
				stringBuf.add("cp\n\r");
				// The color is normalised to "#rrggbb" for getRGBColor, e.g. "#ff8000" becomes
				// 255/255, 128/255 and 0/255.
				stringBuf.add(getRGBColor(CSSUtils.intToColor(CSSUtils.colorToInt(backgroundColor))) + " srgb\n\r");
				stringBuf.add("fill\n\r");
				stringBuf.add("s\n\r");
			}
			return stringBuf.ToString();
		}

		private void updatePostScriptFontNames()
		{
			if (systemFontsUsed.Length > 0)
			{
				// Continuation entries use the DSC "%%+" form after the first font.
				sbEpsInit.add(("%%DocumentNeededResources: font " + systemFontsUsed[0]));
				sbEpsInit.add(newLine);
				for (var i = 1; i < systemFontsUsed.Length; i++)
				{
					sbEpsInit.add(("%%+ font " + systemFontsUsed[i]));
					sbEpsInit.add(newLine);
				}
			}
			if (customFontsUsed.Length > 0)
			{
				sbEpsInit.add(("%%DocumentSuppliedResources: font " + customFontsUsed[0]));
				sbEpsInit.add(newLine);
				for (var i = 1; i < customFontsUsed.Length; i++)
				{
					sbEpsInit.add(("%%+ font " + customFontsUsed[i]));
					sbEpsInit.add(newLine);
				}
			}
		}
		
		public  System.String getEPS(int width, int height, int baseline)
		{
			// The bounding box is one unit larger than the requested size on each axis.
			width += 1;
			height += 1;
			// The trailer is appended before the body is copied. The prolog is built from the
			// fonts recorded during drawing, and subsetting runs last so its name rewrites reach
			// bodyEps.
			finishEps();
			System.String eps = initVariablesAndFonts(height);
			System.String bcolor = initBackgroundColor(width, height);

			bodyEps = eps + bcolor + sbEpsBody.ToString();
			updatePostScriptFontNames();
			
			sbEpsInit.add("%%EndComments");
			sbEpsInit.add(newLine);
			initEps = sbEpsInit.ToString();
			updateBoundingBox(width, height, baseline);
			if (embedFonts)
				updateSubsetFont();
			return initEps + sbEpsFonts.ToString() + bodyEps;
		}

		private System.String getRGBColor(System.String hexColor)
		{
			// Expects a leading character followed by six hexadecimal digits, and converts each
			// pair to a fraction from 0 to 1.
			System.String color = "" + floatToString(Std.parseInt("0x" + hexColor.Substring(1, 2)) / 255.0);
			color = color + " " + floatToString(Std.parseInt("0x" + hexColor.Substring(3, 2)) / 255.0);
			color = color + " " + floatToString(Std.parseInt("0x" + hexColor.Substring(5, 2)) / 255.0);
			return (color);
		}

		private System.String floatToString(double value)
		{
			return UtilsClientGraphicsContext.floatToString(value);
		}

		/// <summary>
		/// Returns the current italic state and records it in lastItalicsUsed, which drawText uses
		/// to detect italic changes.
		/// </summary>
		private bool getItalics()
		{
			if (currentItalic)
			{
				lastItalicsUsed = true;
				return (true);
			}
			else
			{
				lastItalicsUsed = false;
				return (false);
			}
		}

		private System.String getActualFont(System.String fontName)
		{
			// A null name resolves to the current font family.
			if (System.Object.ReferenceEquals(fontName, null))
			{
				fontName = currentFontFamily;
			}
			return fontName;
		}
		
		public  string getIdentifier()
		{
			return "eps";
		}
	}
}
