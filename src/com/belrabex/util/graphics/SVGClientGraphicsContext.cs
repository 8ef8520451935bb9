/*
 * Turns a sequence of drawing calls into child elements of one SVG root, shifting each by an
 * accumulated translation that starts at half a unit. A wrapped ClientGraphicsContext supplies
 * fonts, text metrics and font existence checks. setStyle keeps size, zoom, color and stroke width
 * here, and the draw methods read them. drawText records which registered fonts are used and, when
 * embedding, which character codes each one needs. getSVG is called after drawing: it sizes the
 * root, adds watermark stripes, a background rect, a defs/style block of @font-face rules for the
 * used fonts, and a leading MathML comment.
 */
using System;
namespace com.belrabex.util.graphics
{
	public class SVGClientGraphicsContext : com.belrabex.util.graphics.ClientGraphicsContext
	{
		/// <summary>
		/// The wrapped context must be non-null, since the constructor calls setStyle and
		/// fontExists on it. When document is null, a new document is created and the svg root is
		/// added as its child. Otherwise the root is only created by the given document and is not
		/// added to it here.
		/// </summary>
		public SVGClientGraphicsContext(com.belrabex.util.graphics.ClientGraphicsContext graphics, com.belrabex.std.Xml document, string baseURL, bool embedFonts, string backgroundColor, int watermarkColor)
		{
			unchecked
			{
				{
					this.graphics = graphics;
					// baseURL is joined directly with "fonts/", so it needs a trailing slash. For
					// example, "/static/" gives "/static/fonts/".
					string fontsDir = (( baseURL == null )?"resources/fonts/":baseURL + "fonts/");
					com.belrabex.util.graphics.BoxStyle bs = new com.belrabex.util.graphics.BoxStyle();
					bs.setFontSize(com.belrabex.util.graphics.UtilsClientGraphicsContext.BASE_FONT_SIZE);
					bs.setZoom(1.0);
					bs.setP(100.0);
					// Gives the wrapped context a neutral style at base size, zoom 1 and 100
					// percent. getMetrics scales the widths it returns from that base size.
					this.graphics.setStyle(bs, bs);
					this.includeStyle = true;
					this.strokeWidth = 1;
					// drawArc and drawText subtract this half unit again. Lines, polylines and
					// rects keep it.
					this.x = 0.5;
					this.y = 0.5;
					this.currentP = 100.0;
					this.currentZoom = 1.0;
					this.currentFontSize = 16;
					// Equals fontSize * zoom * p / 100 for the values above: 16 * 1 * 100 / 100 =
					// 16.
					this.currentTotalFontSize = 16;
					this.currentBold = false;
					this.currentItalic = false;
					this.currentColor = 0;
					this.customFonts = new com.belrabex.std.Hash<string>();
					this.usedCustomFonts = new com.belrabex.std.Hash<string>();
					this.fontMap = new com.belrabex.std.Hash<string>();
					this.outputFont = new com.belrabex.std.Hash<string>();
					// Must be set before the addCustomFont calls below, because addCustomFont
					// reads it to choose between a url() rule and an empty placeholder.
					this.embedFonts = embedFonts;
					this.backgroundColor = backgroundColor;
					this.watermarkColor = watermarkColor;
					// Registers the bundled faces under fontsDir. Only faces later passed to
					// useFont get their rule written out by getSVG.
					this.addCustomFont("a", (fontsDir + "a.ttf"), false, false);
					this.addCustomFont("horizontal", (fontsDir + "horizontal.ttf"), false, false);
					this.addCustomFont("math1_rtl", (fontsDir + "math1_rtl.ttf"), false, false);
					this.addCustomFont("script", (fontsDir + "script.ttf"), false, false);
					this.addCustomFont("fraktur", (fontsDir + "fraktur.ttf"), false, false);
					this.addCustomFont("double-struck", (fontsDir + "double-struck.ttf"), false, false);
					this.addCustomFont("math1", (fontsDir + "math1.ttf"), false, false);
					this.addCustomFont("brack_sm", (fontsDir + "brack_sm.ttf"), false, false);
					this.addCustomFont("brackets", (fontsDir + "brackets.ttf"), false, false);
					this.addCustomFont("round_brackets1854", (fontsDir + "round_brackets1854.ttf"), false, false);
					this.addCustomFont("round_brackets2254", (fontsDir + "round_brackets2254.ttf"), false, false);
					this.addCustomFont("round_brackets2654", (fontsDir + "round_brackets2654.ttf"), false, false);
					this.addCustomFont("round_brackets3054", (fontsDir + "round_brackets3054.ttf"), false, false);
					this.addCustomFont("round_brackets3454", (fontsDir + "round_brackets3454.ttf"), false, false);
					this.addCustomFont("stix", (fontsDir + "stix.ttf"), false, false);
					this.addCustomFont("stix_italic", (fontsDir + "stix_italic.ttf"), false, false);
					this.characterCodes = new com.belrabex.std.Hash<com.belrabex.std.ArrayInt>();
					// While this is false, setAlternativeFont fills only fontMap and never
					// outputFont. It must be assigned before the first setAlternativeFont call.
					this.listOuputFonts = false;
					string[] lucidaFonts = new string[]{"sans-serif"};
					// Maps "Lucida Sans" to "sans-serif" only if the wrapped context reports that
					// sans-serif exists.
					this.setAlternativeFont("Lucida Sans", lucidaFonts);
					if (document == null)
					{
						document = com.belrabex.std.Xml.createDocument();
						this.svg = document.createElement("svg");
						document.addChild(this.svg);
					}
					else
					{
						this.svg = document.createElement("svg");
					}
					// Declares the wrs prefix that getSVG uses for its wrs:baseline attribute.
					com.belrabex.util.xml.WXmlUtils.setAttribute(this.svg, "xmlns:wrs", "http://www.mathsvg.example/xml/cvs-extension");
					com.belrabex.util.xml.WXmlUtils.setAttribute(this.svg, "xmlns", "http://www.w3.org/2000/svg");
				}
			}
		}

		
		/// <summary>
		/// Stored text is written by getSVG as the first child comment. If nothing is set, C#
		/// concatenation with null leaves just "MathML: ".
		/// </summary>
		public virtual void setMathML(string mathml)
		{
			unchecked
			{
				this.mathml = mathml;
			}
		}

		
		/// <summary>
		/// Index 0 puts the comment before everything else, including defs, because getSVG calls
		/// this after all of its other insertions.
		/// </summary>
		private void setCommentWithMathML()
		{
			unchecked
			{
				com.belrabex.std.Xml commentMathml = this.svg.createComment("MathML: " + this.mathml);
				this.svg.insertChild(commentMathml, 0);
			}
		}

		
		/// <summary>
		/// A null backgroundColor means no background. The color is parsed to an int and formatted
		/// again, so any form CSSUtils accepts comes out in its standard form. Inserting at index 0
		/// makes SVG paint the rect beneath earlier content, including the watermark paths.
		/// </summary>
		private void initBackgroundColor(int width, int height)
		{
			unchecked
			{
				if (this.backgroundColor != null)
				{
					com.belrabex.std.Xml backgroundRect = this.svg.createElement("rect");
					com.belrabex.util.xml.WXmlUtils.setAttribute(backgroundRect, "x", "0");
					com.belrabex.util.xml.WXmlUtils.setAttribute(backgroundRect, "y", "0");
					com.belrabex.util.xml.WXmlUtils.setAttribute(backgroundRect, "width", "" + width);
					com.belrabex.util.xml.WXmlUtils.setAttribute(backgroundRect, "height", "" + height);
					com.belrabex.util.xml.WXmlUtils.setAttribute(backgroundRect, "fill", com.belrabex.util.css.CSSUtils.intToColor(com.belrabex.util.css.CSSUtils.colorToInt(this.backgroundColor)));
					this.svg.insertChild(backgroundRect, 0);
				}
			}
		}

		
		/// <summary>
		/// Keeps one duplicate-free code list per font name. Drawing "aa" twice in the same font
		/// stores 97 only once. updateSubsetFontBase64 later subsets the font to exactly this list.
		/// </summary>
		private void updateCharacterCodes(int characterCode, string font)
		{
			unchecked
			{
				com.belrabex.std.ArrayInt codes;
				if (this.characterCodes.exists(font))
				{
					codes = this.characterCodes.get(font);
					if (!codes.contains(characterCode))
					{
						codes.push(characterCode);
					}
				}
				else
				{
					codes = new com.belrabex.std.ArrayInt();
					codes.push(characterCode);
					this.characterCodes.set(font, codes);
				}
			}
		}

		
		/// <summary>
		/// Sorts each font's stored list in place, then writes one code per line to the console and
		/// a blank line after each font.
		/// </summary>
		private void printCharacterCodeFont()
		{
			unchecked
			{
				com.belrabex.std.Iterator<string> it;
				it = this.characterCodes.keys();
				while (it.hasNext())
				{
					string font = it.next();
					com.belrabex.std.ArrayInt codes = this.characterCodes.get(font);
					codes.sort(null);
					for (int i = 0; i < codes.Length; i++)
					System.Console.WriteLine("" + codes[i] + " ");
					System.Console.WriteLine("");
				}
			}
		}

		
		/// <summary>
		/// For each generic name, the first listed font the wrapped context has becomes the alias.
		/// An installed Arial maps to itself. If only FreeSans is installed, Arial maps to
		/// FreeSans. If neither is installed, no mapping is added.
		/// </summary>
		public virtual void disallowLogicFonts()
		{
			unchecked
			{
				string[] arialFonts = new string[]{"Arial", "FreeSans"};
				this.setAlternativeFont("Arial", arialFonts);
				string[] timesFonts = new string[]{"Times New Roman", "FreeSerif"};
				this.setAlternativeFont("Times New Roman", timesFonts);
				string[] courierFonts = new string[]{"Courier New", "FreeMono"};
				this.setAlternativeFont("Courier New", courierFonts);
			}
		}

		
		/// <summary>
		/// Translations add to x and y and are undone only by a matching endTranslate with the same
		/// x and y. Width and height are ignored.
		/// </summary>
		public virtual void beginTranslate(int x, int y, int width, int height)
		{
			unchecked
			{
				this.x += (double) x;
				this.y += (double) y;
			}
		}

		
		public virtual void endTranslate(int x, int y, int width, int height)
		{
			unchecked
			{
				this.x -= (double) x;
				this.y -= (double) y;
			}
		}

		
		/// <summary>
		/// Dash lengths follow the stroke width. With width 2, dashed gives "4,4" and dotted gives
		/// "2,2". TYPE_SOLID or any other type gets no dasharray. Square caps extend the stroke
		/// half its width past each endpoint.
		/// </summary>
		private void drawLineWithType(int x1, int y1, int x2, int y2, string type)
		{
			unchecked
			{
				com.belrabex.std.Xml line = this.svg.createElement("line");
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "x1", "" + floatToString(this.x + x1));
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "x2", "" + floatToString(this.x + x2));
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "y1", "" + floatToString(this.y + y1));
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "y2", "" + floatToString(this.y + y2));
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "stroke", this.getHTMLColor());
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "stroke-width", "" + this.strokeWidth);
				com.belrabex.util.xml.WXmlUtils.setAttribute(line, "stroke-linecap", "square");
				if (type.Equals(com.belrabex.util.graphics.UtilsClientGraphicsContext.TYPE_DASHED))
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(line, "stroke-dasharray", "" + (getLineWidth() * 2) + "," + (getLineWidth() * 2));
				}
				else if (type.Equals(com.belrabex.util.graphics.UtilsClientGraphicsContext.TYPE_DOTTED))
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(line, "stroke-dasharray", "" + getLineWidth() + "," + getLineWidth());
				}
				this.svg.addChild(line);
			}
		}

		
		/// <summary>
		/// Points are written as given, relative to the origin. The translated start (this.x + x0,
		/// this.y + y0) goes into a transform attribute instead. length must not exceed either
		/// array.
		/// </summary>
		public virtual void drawPolyline(int x0, int y0, int[] px, int[] py, int length)
		{
			unchecked
			{
				com.belrabex.std.Xml polyline = this.svg.createElement("polyline");
				com.belrabex.util.xml.WXmlUtils.setAttribute(polyline, "fill", "none");
				com.belrabex.util.xml.WXmlUtils.setAttribute(polyline, "stroke", this.getHTMLColor());
				com.belrabex.util.xml.WXmlUtils.setAttribute(polyline, "stroke-width", "" + this.strokeWidth);
				com.belrabex.util.xml.WXmlUtils.setAttribute(polyline, "stroke-linecap", "square");
				if (this.x != 0 || this.y != 0)
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(polyline, "transform", "translate(" + this.floatToString(this.x + x0) + "," + this.floatToString(this.y + y0) + ")");
				}
				com.belrabex.std.StringBuf points = new com.belrabex.std.StringBuf();
				for (int i = 0; i < length; i++)
				{
					if (i > 0)
					{
						points.add(" ");
					}
					points.add("" + px[i]);
					points.add(",");
					points.add("" + py[i]);
				}
				com.belrabex.util.xml.WXmlUtils.setAttribute(polyline, "points", points.ToString());
				this.svg.addChild(polyline);
			}
		}

		
		/// <summary>
		/// Both radii are reduced by half the stroke width, so the stroke stays inside the box.
		/// With width 20 and stroke 2, the center is at 10 and rx is 9, so the stroke spans 1 to
		/// 19.
		/// </summary>
		public virtual void drawArc(int x, int y, int width, int height, int startAngle, int arcAngle)
		{
			unchecked
			{
				double rw = ((double) width) / 2.0;
				double rh = ((double) height) / 2.0;
				double outerWidth = (width - this.strokeWidth);
				double outerHeight = (height - this.strokeWidth);
				double orw = outerWidth / 2.0;
				double orh = outerHeight / 2.0;
				com.belrabex.std.Xml arc = null;
				// Only exactly 360 degrees produces a closed ellipse. Every other sweep becomes an
				// open path.
				if (arcAngle == 360)
				{
					arc = this.svg.createElement("ellipse");
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "cx", "" + this.floatToString(rw));
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "cy", "" + this.floatToString(rh));
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "rx", "" + this.floatToString(orw));
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "ry", "" + this.floatToString(orh));
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "style", "fill:none;stroke:" + this.getHTMLColor() + ";stroke-width:" + this.strokeWidth);
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "transform", "translate(" + this.floatToString((this.x + ((double) x)) - 0.5) + " " + this.floatToString((this.y + ((double) y)) - 0.5) + ")");
				}
				else
				{
					// Sine is negated because SVG y grows downward, so increasing angles turn
					// counterclockwise on screen. With start 0, sweep 90, a 20-by-20 box and
					// stroke 1, the path runs from (19.5, 10) to (10, 0.5).
					double x1 = (rw + (System.Math.Cos((startAngle * System.Math.PI) / 180.0) * orw));
					double y1 = (rh + -(System.Math.Sin((startAngle * System.Math.PI) / 180.0) * orh));
					double x2 = (rw + (System.Math.Cos((((startAngle + arcAngle)) * System.Math.PI) / 180.0) * orw));
					double y2 = (rh + -(System.Math.Sin((((startAngle + arcAngle)) * System.Math.PI) / 180.0) * orh));
					// The large-arc flag is set above 180 degrees. The sweep flag is fixed at 0,
					// matching the counterclockwise direction of the endpoints.
					int largArcFlag = ((arcAngle > 180)?1:0);
					arc = this.svg.createElement("path");
					com.belrabex.std.StringBuf d = new com.belrabex.std.StringBuf();
					d.add("M");
					d.add(this.floatToString(x1));
					d.add(",");
					d.add(this.floatToString(y1));
					d.add(" ");
					d.add("A");
					d.add(this.floatToString(orw));
					d.add(",");
					d.add(this.floatToString(orh));
					d.add(" ");
					d.add("0 ");
					d.add("" + largArcFlag + ",");
					d.add("" + "0 ");
					d.add("" + this.floatToString(x2) + "," + this.floatToString(y2));
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "d", d.ToString());
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "fill", "none");
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "stroke", this.getHTMLColor());
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "stroke-width", "" + this.strokeWidth);
					// The 0.5 is subtracted because the arc's coordinates are already centered
					// inside the box, which cancels the initial half-unit offset.
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "transform", "translate(" + this.floatToString((this.x + ((double) x)) - 0.5) + " " + this.floatToString((this.y + ((double) y)) - 0.5) + ")");
				}
				this.svg.addChild(arc);
			}
		}

		
		public virtual int getLineWidth()
		{
			unchecked
			{
				return this.strokeWidth;
			}
		}

		
		/// <summary>
		/// Only the position receives the translation. Width and height are written as given, and
		/// the fill uses the current color.
		/// </summary>
		public virtual void fillRect(int x, int y, int width, int height)
		{
			unchecked
			{
				com.belrabex.std.Xml rect = this.svg.createElement("rect");
				com.belrabex.util.xml.WXmlUtils.setAttribute(rect, "x", "" + this.floatToString(this.x + x));
				com.belrabex.util.xml.WXmlUtils.setAttribute(rect, "y", "" + this.floatToString(this.y + y));
				com.belrabex.util.xml.WXmlUtils.setAttribute(rect, "width", "" + width);
				com.belrabex.util.xml.WXmlUtils.setAttribute(rect, "height", "" + height);
				com.belrabex.util.xml.WXmlUtils.setAttribute(rect, "fill", this.getHTMLColor());
				this.svg.addChild(rect);
			}
		}

		
		/// <summary>
		/// Skips a lone invisible character. Width is measured using the name before alias
		/// resolution, and the resolved name is used for embedding and the bracket check.
		/// </summary>
		public virtual void drawText(int id, string fontName, string t, int x, int y, int b)
		{
			unchecked
			{
				string requestedFontName = fontName;
				int len = com.belrabex.system.Utf8.getLength(t);
				if (len == 1)
				{
					int cCode = com.belrabex.system.Utf8.charCodeAt(t, 0);
					if (!com.belrabex.util.graphics.UtilsClientGraphicsContext.isVisibleCharacter(cCode))
					{
						return ;
					}
				}
				// An italic stix request switches to the separate stix_italic face.
				// requestedFontName follows it so that any fallback family also names the italic
				// face.
				if (fontName.Equals("stix"))
				{
					if (this.currentItalic)
					{
						fontName = "stix_italic";
						requestedFontName = fontName;
					}
				}
				int width = this.getMetrics(fontName, t)[0];
				fontName = this.getActualFont(fontName);
				// When embedding, every visible character is recorded against the resolved font,
				// and the font is marked used only if it has at least one visible character.
				// Without embedding, the font is always marked used.
				if (this.embedFonts)
				{
					for (int i = 0; i < len; i++)
					{
						string s = com.belrabex.system.Utf8.sub(t, i, 1);
						int charCode = com.belrabex.system.Utf8.charCodeAt(s, 0);
						if (com.belrabex.util.graphics.UtilsClientGraphicsContext.isVisibleCharacter(charCode))
						{
							this.updateCharacterCodes(charCode, fontName);
							this.useFont(fontName);
						}
					}
				}
				else
				{
					this.useFont(fontName);
				}
				com.belrabex.std.Xml text = this.svg.createElement("text");
				// Bracket faces are anchored at the left x. Other text is centered at x plus half
				// the width, using integer division, so width 15 adds 7.
				if (fontName.Equals("brackets") || fontName.Equals("brack_sm"))
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "text-anchor", "start");
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "x", this.floatToString(this.x + ((double) x)));
				}
				else
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "text-anchor", "middle");
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "x", this.floatToString((this.x + ((double) x)) + (width / 2)));
				}
				string fontFamily = this.getOutputFont(fontName);
				com.belrabex.util.xml.WXmlUtils.setAttribute(text, "y", this.floatToString((this.y + ((double) y)) + b - 0.5));
				if (fontFamily != null)
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "font-family", fontFamily);
				}
				else
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "font-family", this.getFontFamilyFallback(requestedFontName));
				}
				com.belrabex.util.xml.WXmlUtils.setAttribute(text, "font-size", "" + this.currentTotalFontSize);
				if (this.currentBold)
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "font-weight", "bold");
				}
				// The stix_italic face is already italic, so it gets no font-style attribute.
				if (this.currentItalic && !fontName.Equals("stix_italic"))
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "font-style", "italic");
				}
				// Color 0 writes no fill, which leaves SVG's default black fill.
				if (this.currentColor != 0)
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(text, "fill", this.getHTMLColor());
				}
				com.belrabex.std.Xml str = com.belrabex.util.xml.WXmlUtils.createPCData(text, t);
				text.addChild(str);
				this.svg.addChild(text);
			}
		}

		
		public virtual string[] getFonts()
		{
			unchecked
			{
				return this.graphics.getFonts();
			}
		}

		
		/// <summary>
		/// A name counts as existing if it has compatible metrics or if the wrapped context has its
		/// aliased form.
		/// </summary>
		public virtual bool fontExists(string fontFamily)
		{
			unchecked
			{
				return com.belrabex.util.graphics.UtilsClientGraphicsContext.isFontMetricCompatible(fontFamily) || this.graphics.fontExists(this.getActualFont(fontFamily));
			}
		}
		
		/// <summary>
		/// An installed name is used unchanged. Otherwise UtilsClientGraphicsContext supplies a
		/// system font with compatible metrics.
		/// </summary>
		public virtual string getMetricCompatibleFont(string fontName)
		{
			unchecked
			{
				if (this.graphics.fontExists(fontName))
				{
						return fontName;
				}
				else
				{
						return com.belrabex.util.graphics.UtilsClientGraphicsContext.getCompatibleMetricsSystemFont(fontName);
				}
			}
		}

		/// <summary>
		/// The wrapped context measures at base size, and the first three entries of its returned
		/// array are scaled in place by currentTotalFontSize / BASE_FONT_SIZE. With size 24 on base
		/// 16, f is 1.5. A width of 7 becomes 10.5, which Math.Round's default round-half-to-even
		/// turns into 10.
		/// </summary>
		public virtual int[] getMetrics(string fontName, string str)
		{
			unchecked
			{
				fontName = this.getMetricCompatibleFont(fontName);
				
				int[] metrics = this.graphics.getMetrics(this.getActualFont(fontName), str);
				double f = ((double) this.currentTotalFontSize) / ((double) com.belrabex.util.graphics.SVGClientGraphicsContext.BASE_FONT_SIZE);
				metrics[0] = ((int) System.Math.Round(metrics[0] * f));
				metrics[1] = ((int) System.Math.Round(metrics[1] * f));
				metrics[2] = ((int) System.Math.Round(metrics[2] * f));
				return metrics;
			}
		}

		
		public virtual bool canDisplay(string fontName, int c)
		{
			unchecked
			{
				return this.graphics.canDisplay(this.getActualFont(fontName), c);
			}
		}

		/// <summary>
		/// c's flags decide which of p, pixel size, zoom and color change. s always supplies bold,
		/// italic and the line width. The wrapped context receives a new style carrying only bold,
		/// italic and, when flagged, the family. Size, zoom and color stay here and reach the
		/// output through getMetrics scaling and the draw methods.
		/// </summary>
		public virtual void setStyle(com.belrabex.util.graphics.BoxStyleInterface s, com.belrabex.util.graphics.BoxStyleInterface c)
		{
			unchecked
			{
				if (c.isFlagMask(com.belrabex.util.graphics.BoxStyle.PROPORTIONAL_SIZE_FLAG))
				{
					this.currentP = c.getP();
				}
				if (c.isFlagMask(com.belrabex.util.graphics.BoxStyle.PIXELS_SIZE_FLAG))
				{
					this.currentFontSize = c.getFontSize();
				}
				if (c.isFlagMask(com.belrabex.util.graphics.BoxStyle.ZOOM_FLAG))
				{
					this.currentZoom = c.getZoom();
				}
				if (c.isFlagMask(com.belrabex.util.graphics.BoxStyle.COLOR_FLAG))
				{
					this.currentColor = c.getColor();
				}
				// Recomputed on every call and truncated. Size 16, zoom 1.5 and p 75 give 18. Size
				// 16, zoom 1.2 and p 70 give 13.44, stored as 13.
				this.currentTotalFontSize = ((int) (((this.currentFontSize * this.currentZoom) * this.currentP) / 100.0));
				if (c.isFlagMask(com.belrabex.util.graphics.BoxStyle.LINE_WIDTH_FLAG) || c.isFlagMask(com.belrabex.util.graphics.BoxStyle.ZOOM_FLAG))
				{
					// Truncated but at least 1. Line width 1 at zoom 0.5 gives 1, and at zoom 2.5
					// gives 2.
					this.strokeWidth = ((int) System.Math.Max(s.getLineWidth() * this.currentZoom, 1.0));
				}
				com.belrabex.util.graphics.BoxStyle ss = new com.belrabex.util.graphics.BoxStyle();
				this.currentBold = s.isFlag(com.belrabex.util.graphics.BoxStyle.BOLD_FLAG);
				ss.setFlag(com.belrabex.util.graphics.BoxStyle.BOLD_FLAG, this.currentBold);
				this.currentItalic = s.isFlag(com.belrabex.util.graphics.BoxStyle.ITALIC_FLAG);
				ss.setFlag(com.belrabex.util.graphics.BoxStyle.ITALIC_FLAG, this.currentItalic);
				if (c.isFlagMask(com.belrabex.util.graphics.BoxStyle.FONT_FAMILY_FLAG))
				{
					// currentFontFamily changes only when the flag is set. getActualFont falls
					// back to it when it is given a null name.
					this.currentFontFamily = this.getActualFont(c.getFontFamily());
					ss.setFontFamily(this.currentFontFamily);
				}
				this.graphics.setStyle(ss, ss);
			}
		}

		/// <summary>
		/// carry pulls the end one unit back toward the start. For x 5: w 10 ends at 14, w 0 ends
		/// at 6, and w -5 ends at 1.
		/// </summary>
		public virtual void drawHorizontalLine(int id, int x, int y, int w)
		{
			unchecked
			{
				this.drawLine(x, y, (x + w) + this.carry(w), y);
			}
		}

		public virtual void drawVerticalLine(int id, int x, int y, int h)
		{
			unchecked
			{
				this.drawLine(x, y, x, (y + h) + this.carry(h));
			}
		}

		public virtual void drawLine(int x1, int y1, int x2, int y2)
		{
			unchecked
			{
				this.drawLineWithType(x1, y1, x2, y2, com.belrabex.util.graphics.UtilsClientGraphicsContext.TYPE_SOLID);
			}
		}

		public virtual void drawHorizontalLineWithType(int id, int x, int y, int w, string type)
		{
			unchecked
			{
				this.drawLineWithType(x, y, x + w + this.carry(w), y, type);
			}
		}

		public virtual void drawVerticalLineWithType(int id, int x, int y, int h, string type)
		{
			unchecked
			{
				this.drawLineWithType(x, y, x, y + h + this.carry(h), type);
			}
		}

		
		
		/// <summary>
		/// Returns -1 for positive lengths, and +1 for zero or negative lengths.
		/// </summary>
		private int carry(int l)
		{
			unchecked
			{
				return (((l > 0))?-1:1);
			}
		}

		
		private string getHTMLColor()
		{
			unchecked
			{
				return com.belrabex.util.graphics.UtilsClientGraphicsContext.getHTMLColor(this.currentColor);
			}
		}

		
		/// <summary>
		/// Joins the codes with underscores, so [65, 66] becomes "65_66". Its MD5 encoding is
		/// appended to the font name, and the result is cut to 31 characters. Every element whose
		/// font-family exactly equals the old name is renamed, which is why this runs in getSVG
		/// after all text is drawn.
		/// </summary>
		private string updateFontName(com.belrabex.std.ArrayInt characterCodesUsed, string fontName)
		{
			unchecked
			{
				string chars = "";
				for (int i = 0; i < characterCodesUsed.Length; i++)
				{
					chars = "" + chars + characterCodesUsed[i];
					if (i < (characterCodesUsed.Length - 1))
					{
						chars += "_";
					}
				}
				string newFontName = fontName + com.belrabex.std.Md5.encode(chars);
				if (!(newFontName.Length < 31))
				{
					newFontName = newFontName.Substring(0, 31);
				}
				com.belrabex.std.Array<com.belrabex.std.Xml> elements = com.belrabex.util.xml.WXmlUtils.getElementsByAttributeValue(this.svg.iterator(), "font-family", fontName);
				for (int i = 0; i < elements.Length; i++)
				{
					com.belrabex.util.xml.WXmlUtils.setAttribute(elements[i], "font-family", newFontName);
				}
				return newFontName;
			}
		}

		
		/// <summary>
		/// Reads the font file through a resource storage that uses the wrapped context as its
		/// resource object. It subsets the font to the recorded codes and replaces the font's
		/// placeholder rule with a base64 data-URL rule under the renamed family. In embed mode,
		/// useFont only runs after updateCharacterCodes, so every used font has a code list here.
		/// </summary>
		private void updateSubsetFontBase64(string font, string file, bool bold, bool italic)
		{
			unchecked
			{
				com.belrabex.system.Storage fontStorage = com.belrabex.system.Storage.newResourceStorage(file);
				fontStorage.setResourceObject(this.graphics);
				com.belrabex.std.Bytes fontBytes = com.belrabex.std.Bytes.ofData(fontStorage.readBinary());
				com.belrabex.std.ArrayInt characterCodesUsed = this.characterCodes.get(font);
				string fontNameUsed = this.updateFontName(characterCodesUsed, font);
				string fontB64 = com.belrabex.util.graphics.ttf.TrueTypeFont.subsetFontForSVG(fontBytes, characterCodesUsed);
				string r = "@font-face{font-family:\'" + fontNameUsed + "\';src:url(data:font/truetype;charset=utf-8;base64," + fontB64 + ")format(\'truetype\');font-weight:" + ((bold?"bold":"normal")) + ";font-style:" + ((italic?"italic":"normal")) + ";}";
				this.customFonts.set(font, r);
			}
		}

		
		/// <summary>
		/// Without embedding, the new rule is appended to any existing rule for the same name, so
		/// several faces can share one family. With embedding, an empty placeholder overwrites the
		/// entry. Either way, the key's presence is what lets useFont accept the font.
		/// </summary>
		private void addCustomFont(string font, string file, bool bold, bool italic)
		{
			unchecked
			{
				string r = "";
				if (!this.embedFonts)
				{
					r = "@font-face {font-family:\'" + font + "\';src:url(\'" + file + "\')format(\'truetype\');font-weight:" + ((bold?"bold":"normal")) + ";font-style:" + ((italic?"italic":"normal")) + ";}";
					if (this.customFonts.exists(font))
					{
						r = this.customFonts.get(font) + r;
					}
				}
				this.customFonts.set(font, r);
			}
		}

		
		/// <summary>
		/// Falls back to matching only the exact selector "svg" when the wrapped context does not
		/// select it.
		/// </summary>
		public virtual bool selects(string selector)
		{
			unchecked
			{
				bool selectedByGraphics = this.graphics.selects(selector);
				if (selectedByGraphics)
				{
					return true;
				}
				else
				{
					return selector.Equals("svg");
				}
			}
		}

		
		public virtual void includeStyles(bool includeStyles)
		{
			unchecked
			{
				this.includeStyle = includeStyles;
			}
		}

		
		/// <summary>
		/// Width and height are each enlarged by one, so a 100-by-40 request gives 101-by-41. The
		/// watermark and background use the enlarged size. The root is changed in place, so each
		/// call inserts another background and watermark.
		/// </summary>
		public virtual com.belrabex.std.Xml getSVG(int width, int height, int baseline)
		{
			unchecked
			{
				width++;
				height++;
				// A watermarkColor of -1 disables the stripes.
				if (this.watermarkColor != -1)
				{
					this.paintWaterMark(width, height);
				}
				com.belrabex.util.xml.WXmlUtils.setAttribute(this.svg, "width", "" + width);
				com.belrabex.util.xml.WXmlUtils.setAttribute(this.svg, "height", "" + height);
				com.belrabex.util.xml.WXmlUtils.setAttribute(this.svg, "wrs:baseline", "" + baseline);
				this.initBackgroundColor(width, height);
				if (this.includeStyle)
				{
					com.belrabex.std.Xml defs;
					com.belrabex.std.Iterator<com.belrabex.std.Xml> it = this.svg.elements();
					defs = ((it.hasNext())?it.next():null);
					// An existing defs is reused only if it is the first element child. Otherwise
					// a new one is inserted at index 0, ahead of the background rect.
					if (defs == null || !defs.nodeName.Equals("defs"))
					{
						defs = this.svg.createElement("defs");
						this.svg.insertChild(defs, 0);
					}
					com.belrabex.std.Xml style;
					it = defs.elements();
					style = ((it.hasNext())?it.next():null);
					if (style == null || !style.nodeName.Equals("style"))
					{
						style = this.svg.createElement("style");
						style.set("type", "text/css");
						defs.insertChild(style, 0);
					}
					// The style is emptied before rebuilding, so its rules always match the
					// current usedCustomFonts.
					while (style.firstChild() != null)
					{
						style.removeChild(style.firstChild());
					}
					com.belrabex.std.StringBuf textContent = new com.belrabex.std.StringBuf();
					com.belrabex.std.Iterator<string> fontIt = this.usedCustomFonts.keys();
					while (fontIt.hasNext())
					{
						string font = fontIt.next();
						if (this.embedFonts)
						{
							// The path used for subsetting is "fonts/" plus the font name and
							// ".ttf". It does not depend on the baseURL given to the constructor.
							this.updateSubsetFontBase64(font, ("fonts/" + font + ".ttf"), false, false);
						}
						textContent.add(this.customFonts.get(font));
					}
					style.addChild(com.belrabex.util.xml.WXmlUtils.createPCData(this.svg, textContent.ToString()));
				}
				// The final child order is: comment, defs, background rect, watermark paths, then
				// drawn content.
				this.setCommentWithMathML();
				return this.svg;
			}
		}

		public virtual void setIncludeStyle(bool include)
		{
			unchecked
			{
				this.includeStyle = include;
			}
		}

		
		private void useFont(string fontName)
		{
			unchecked
			{
				if (this.customFonts.exists(fontName) && !this.usedCustomFonts.exists(fontName))
				{
					this.usedCustomFonts.set(fontName, "true");
				}
			}
		}

		
		/// <summary>
		/// A null name resolves to the current family. Only one alias step is applied, so Arial to
		/// FreeSans is not followed any further.
		/// </summary>
		private string getActualFont(string fontName)
		{
			unchecked
			{
				if (fontName == null)
				{
					fontName = this.currentFontFamily;
				}
				if (this.fontMap.exists(fontName))
				{
					fontName = this.fontMap.get(fontName);
				}
				return fontName;
			}
		}

		
		/// <summary>
		/// Prefers an explicit family list from outputFont. Otherwise it uses the generic fallback
		/// for the name.
		/// </summary>
		private string getOutputFont(string fontName)
		{
			unchecked
			{
				if (this.outputFont.exists(fontName))
				{
					return this.outputFont.get(fontName);
				}
				else
				{
					return this.getFontFamilyFallback(fontName);
				}
			}
		}

		
		/// <summary>
		/// Writes name first, followed by the other listed names separated by commas. Name
		/// "FreeSans" with names ["Arial", "FreeSans"] gives "FreeSans,Arial".
		/// </summary>
		private void setOutputFont(string name, string[] names)
		{
			unchecked
			{
				int i;
				string result = name;
				for (i = 0; i < names.Length; i++)
				{
					if (!names[i].Equals(name))
					{
						if (i != names.Length)
						{
							result += ",";
						}
						result += names[i];
					}
				}
				this.outputFont.set(name, result);
			}
		}

		
		/// <summary>
		/// The first name the wrapped context reports wins. If none is found, any earlier mapping
		/// for name stays in place.
		/// </summary>
		private void setAlternativeFont(string name, string[] names)
		{
			unchecked
			{
				for (int i = 0; i < names.Length; i++)
				{
					if (this.graphics.fontExists(names[i]))
					{
						this.fontMap.set(name, names[i]);
						if (this.listOuputFonts)
							this.setOutputFont(names[i], names);
						break;
					}
				}
			}
		}

		
		private string floatToString(double value)
		{
			unchecked
			{
				return com.belrabex.util.graphics.UtilsClientGraphicsContext.floatToString(value);
			}
		}

		
		/// <summary>
		/// Paints 45-degree stripes 10 units apart across the enlarged canvas. topx holds left-edge
		/// y values from 0 in steps of 10, and leftx holds top-edge x values. bottomx and buttomy
		/// continue each sequence around the corner, so every boundary point satisfies x + y = 10k.
		/// With height 25, the last topx is 20, so bottomx starts at 10 - 5 = 5, which lies on x +
		/// y = 30.
		/// </summary>
		private void paintWaterMark(int width, int height)
		{
			unchecked
			{
				int auxcolor;
				int colorWatermark;
				int separacio;
				com.belrabex.std.Array<int> topx;
				com.belrabex.std.Array<int> buttomy;
				com.belrabex.std.Array<int> leftx;
				com.belrabex.std.Array<int> bottomx;
				int z;
				int xtp;
				int xbt;
				int xlf;
				int xbm;
				int ytp;
				int ybm;
				int ylf;
				int ybt;
				int j;
				int t;
				int b;
				int ysize;
				int vysize;
				bool fbottom;
				bool fsize;
				colorWatermark = this.watermarkColor;
				// Alpha bits are set here and masked off again when the fill is written, so only
				// the 24-bit RGB value is output.
				auxcolor = colorWatermark | -16777216;
				separacio = 10;
				topx = new com.belrabex.std.Array<int>();
				buttomy = new com.belrabex.std.Array<int>();
				leftx = new com.belrabex.std.Array<int>();
				bottomx = new com.belrabex.std.Array<int>();
				z = 0;
				j = 0;
				while (z <= height)
				{
					topx.push(z);
					j++;
					z = topx[(j - 1)] + separacio;
				}
				z = 0;
				j = 0;
				while (z <= width)
				{
					leftx.push(z);
					j++;
					z = leftx[(j - 1)] + separacio;
				}
				z = separacio - (height - topx[topx.Length - 1]);
				j = 0;
				while (z <= width)
				{
					bottomx.push(z);
					j++;
					z = bottomx[(j - 1)] + separacio;
				}
				z = separacio - (width - leftx[leftx.Length - 1]);
				j = 0;
				while (z <= height)
				{
					buttomy.push(z);
					j++;
					z = buttomy[(j - 1)] + separacio;
				}
				xtp = (xlf = (xbm = (xbt = 0)));
				ybm = (ylf = (ybt = (ytp = 0)));
				ysize = (vysize = (t = (b = 0)));
				fsize = (fbottom = false);
				// Each pass takes two consecutive points from the left-then-bottom chain and two
				// from the top-then-right chain. It fills the band between two adjacent diagonals
				// and skips the next band, so filled and empty stripes alternate.
				while ((t < leftx.Length) || (ysize < buttomy.Length) || (b < topx.Length) || (vysize < bottomx.Length))
				{
					if (b < topx.Length)
					{
						ytp = topx[b];
						xtp = 0;
						b++;
						fbottom = true;
					}
					else
					{
						xtp = bottomx[vysize];
						ytp = height;
						vysize++;
						fbottom = false;
					}
					if (t < leftx.Length)
					{
						xlf = leftx[t];
						ylf = 0;
						t++;
						fsize = true;
					}
					else
					{
						ylf = buttomy[ysize];
						xlf = width;
						ysize++;
						fsize = false;
					}
					// Once a chain reaches its far edge, the corner coordinate is pushed so the
					// following read still finds an entry.
					if (ysize >= buttomy.Length && t >= leftx.Length)
					{
						buttomy.push(height);
					}
					if (vysize >= bottomx.Length && b >= topx.Length)
					{
						bottomx.push(width);
					}
					if (t < leftx.Length)
					{
						xbm = leftx[t];
						ybm = 0;
						t++;
						fsize = false;
					}
					else
					{
						ybm = buttomy[ysize];
						xbm = width;
						ysize++;
						fsize = ((fsize)?fsize:false);
					}
					if (b < topx.Length)
					{
						ybt = topx[b];
						xbt = 0;
						b++;
						fbottom = false;
					}
					else
					{
						xbt = bottomx[vysize];
						ybt = height;
						vysize++;
						fbottom = ((fbottom)?fbottom:false);
					}
					com.belrabex.std.Xml arc = this.svg.createElement("path");
					com.belrabex.std.StringBuf d = new com.belrabex.std.StringBuf();
					d.add("M");
					d.add(this.floatToString(xtp));
					d.add(",");
					d.add(this.floatToString(ytp));
					d.add(" ");
					d.add(this.floatToString(xlf) + "," + this.floatToString(ylf) + " ");
					// fsize adds the top-right corner (width, 0) as an extra vertex. fbottom adds
					// a point at x 0 with the height of the last vertex.
					if (fsize)
					{
						d.add(this.floatToString(width) + "," + this.floatToString(0) + " ");
					}
					d.add(this.floatToString(xbm) + "," + this.floatToString(ybm) + " ");
					d.add(this.floatToString(xbt) + "," + this.floatToString(ybt));
					if (fbottom)
					{
						d.add(" " + this.floatToString(0) + "," + this.floatToString(ybt) + " ");
					}
					d.add("z");
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "d", d.ToString());
					com.belrabex.util.xml.WXmlUtils.setAttribute(arc, "fill", com.belrabex.util.css.CSSUtils.intToColor(auxcolor & 0xffffff));
					// Each path is inserted at index 0, beneath all drawn content.
					this.svg.insertChild(arc, 0);
				}
			}
		}

		
		/// <summary>
		/// Names in the Verdana group map to one CSS family list. Tahoma gets its own list, and any
		/// other name is returned unchanged.
		/// </summary>
		private string getFontFamilyFallback(string fontName)
		{
			unchecked
			{
				if (fontName.Equals("Verdana") || fontName.Equals("DejaVu LGC Sans") || fontName.Equals("Geneva") || fontName.Equals("sans-serif"))
				{
					return "Verdana, 'DejaVu LGC Sans', Geneva, sans-serif";
				}
				else if (fontName.Equals("Tahoma") || fontName.Equals("DejaVu LGC Sans") || fontName.Equals("Geneva") || fontName.Equals("sans-serif"))
				{
					return "Tahoma, 'DejaVu LGC Sans', Geneva, sans-serif";
				}
				else
				{
					return fontName;
				}
			}
		}

		
		/// <summary>
		/// Encodes the whole font file without subsetting.
		/// </summary>
		private string fontToBase64(string file)
		{
			unchecked
			{
				com.belrabex.system.Storage fontStorage;
				com.belrabex.std.Bytes fontData;
				com.belrabex.system.Base64 base64;
				fontStorage = com.belrabex.system.Storage.newResourceStorage(file);
				fontData = com.belrabex.std.Bytes.ofData(fontStorage.readBinary());
				base64 = new com.belrabex.system.Base64();
				fontData = base64.encodeBytes(fontData);
				return fontData.ToString();
			}
		}
		/// <summary>
		/// Builds the rule from a data URL of the whole file when not embedding, appending to any
		/// existing rule for the name. When embedding, it stores an empty placeholder instead.
		/// </summary>
		private void addCustomFontBase64(string font, string file, bool bold, bool italic)
		{
			unchecked
			{
				string r;
				r = "";
				if (!this.embedFonts)
				{
					r = "@font-face{font-family:\'" + font + "\';src:url(data:font/truetype;charset=utf-8;base64," + this.fontToBase64(file) + ")format(\'truetype\');font-weight:" + ((bold?"bold":"normal")) + ";font-style:" + ((italic?"italic":"normal")) + ";}";
					if (this.customFonts.exists(font))
					{
						r = this.customFonts.get(font) + r;
					}
				}
				this.customFonts.set(font, r);
			}
		}

		
		public virtual string getIdentifier()
		{
			unchecked
			{
				return "svg";
			}
		}

		
		/// <summary>
		/// Root element that receives every drawn element. getSVG returns it.
		/// </summary>
		private com.belrabex.std.Xml svg;
		
		private com.belrabex.std.Hash<string> customFonts;
		
		/// <summary>
		/// Used as a set. Only the keys matter, and getSVG iterates them to write rules.
		/// </summary>
		private com.belrabex.std.Hash<string> usedCustomFonts;
		
		private bool listOuputFonts;
		
		private bool embedFonts;
		
		private string backgroundColor;
		
		private bool includeStyle;
		
		/// <summary>
		/// Accumulated translation, including the initial 0.5, added to every drawn coordinate.
		/// </summary>
		private double x;
		
		private double y;
		
		private string currentFontFamily;
		
		/// <summary>
		/// Percentage applied to the font size when computing currentTotalFontSize.
		/// </summary>
		private double currentP;
		
		private double currentZoom;
		
		private int currentFontSize;
		
		private bool currentBold;
		
		private bool currentItalic;
		
		private int currentColor;
		
		private int strokeWidth;
		
		/// <summary>
		/// Pixel size written on text and used to scale metrics.
		/// </summary>
		private int currentTotalFontSize;
		
		private com.belrabex.util.graphics.ClientGraphicsContext graphics;
		
		/// <summary>
		/// Maps requested font names to the installed alternatives found by setAlternativeFont.
		/// </summary>
		private com.belrabex.std.Hash<string> fontMap;
		
		/// <summary>
		/// Maps fonts to comma-separated family lists for text output.
		/// </summary>
		private com.belrabex.std.Hash<string> outputFont;
		
		/// <summary>
		/// Per-font list of character codes to keep when subsetting.
		/// </summary>
		private com.belrabex.std.Hash<com.belrabex.std.ArrayInt> characterCodes;
		
		/// <summary>
		/// Watermark RGB in the low 24 bits. -1 disables the watermark.
		/// </summary>
		private int watermarkColor;
		
		/// <summary>
		/// Divisor in getMetrics; it matches the size set on the wrapped context in the
		/// constructor.
		/// </summary>
		private static readonly int BASE_FONT_SIZE = com.belrabex.util.graphics.UtilsClientGraphicsContext.BASE_FONT_SIZE;
		
		private string mathml;
	}
}
