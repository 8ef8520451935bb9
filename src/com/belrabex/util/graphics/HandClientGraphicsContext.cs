/*
 * Collects polylines as handwriting strokes instead of painting them. drawPolyline shifts each
 * point by the offset that beginTranslate and endTranslate accumulate, stores the points as a
 * stroke and clears the cached JSON. getStrokes joins strokes whose ends touch, encodes them and
 * caches the text until the next polyline. setStyle holds the size figures that getMetrics scales,
 * and most other drawing calls throw an error.
 */
using System;
using System.Runtime.CompilerServices;
namespace com.belrabex.util.graphics
{
	public class HandClientGraphicsContext : ClientGraphicsContext
	{
		public HandClientGraphicsContext()
		{
			unchecked
			{
				// The total font size starts equal to the base size of 16, since proportion is 100
				// and zoom is 1.
				this.strokes = new com.belrabex.std.Array<com.belrabex.std.Array<int[]>>();
				result = null;
				this.strokeDrawn = false;
				this.x = 0;
				this.y = 0;
				this.currentFontSize = 16;
				this.currentP = 100.0;
				this.currentZoom = 1.0;
				this.currentTotalFontSize = this.currentFontSize;
				this.strokeOpen = false;
			}
		}
		
		/// <summary>
		/// Returns the cached JSON if no polyline has been added since the last call; otherwise it
		/// joins strokes end to start in place, then encodes each stroke as an array of its [x, y]
		/// points.
		/// </summary>
		public string getStrokes()
		{
			unchecked
			{
				if (this.result != null)
				{
					return result;
				}
				int i = 0;
				while (i < strokes.Length)
				{
					com.belrabex.std.Array<int[]> stroke = strokes[i];
					int[] last = com.belrabex.util.type.Arrays.lastElement<int[]>(stroke);
					int j = 0;
					while (j < strokes.Length)
					{
						if (i == j)
						{
							j++;
						}
						else
						{
							com.belrabex.std.Array<int[]> stroke2 = strokes[j];
							int[] first2 = com.belrabex.util.type.Arrays.firstElement<int[]>(stroke2);
							// Joins when stroke i's last point lies within STROKE_JOIN_TOLERANCE
							// of stroke j's first point. For example, an end at (10,10) and a
							// start at (11,9) match, so the end point is popped and stroke j is
							// appended, keeping the shared point once.
							if (this.samePoint(last[0], last[1], first2[0], first2[1]))
							{
								stroke.pop();
								// The joined stroke is kept in the lower slot and the higher one
								// is spliced out, so i moves to j when j was lower; scanning then
								// resumes after i with the new last point.
								if (i > j)
								{
									strokes[j] = stroke.concat(stroke2);
									strokes.splice(i, 1);
									i = j;
								}
								else
								{
									strokes[i] = stroke.concat(stroke2);
									strokes.splice(j, 1);
								}
								stroke = strokes[i];
								last = com.belrabex.util.type.Arrays.lastElement<int[]>(stroke);
								j = i + 1;
							}
							else
							{
								j++;
							}
						}
					}
					i++;
				}
				com.belrabex.std.Array<object> json = new com.belrabex.std.Array<object>();
				i = 0;
				while (i < strokes.Length)
				{
					com.belrabex.std.Array<object> points = new com.belrabex.std.Array<object>();
					int k = 0;
					while (k < strokes[i].Length)
					{
						points.push(strokes[i][k]);
						k++;
					}
					json.push(points);
					i++;
				}
				this.result = com.belrabex.util.json.JSon.encode(json);
				return result;
			}
		}
		
		public void beginTranslate(int x, int y, int width, int height)
		{
			unchecked
			{
				// Offsets add up across nested calls; endTranslate must receive the same x and y
				// to restore them.
				this.x += x;
				this.y += y;
			}
		}
		
		public void drawText(int id, string fontName, string t, int x, int y, int b)
		{
			throw new com.belrabex.std.Error(HandClientGraphicsContext.NOT_IMPLEMENTED);
		}
		
		public void drawHorizontalLine(int id, int x, int y, int w)
		{
			throw new com.belrabex.std.Error(HandClientGraphicsContext.NOT_IMPLEMENTED);
		}
		
		public void drawVerticalLine(int id, int x, int y, int h)
		{
			throw new com.belrabex.std.Error(HandClientGraphicsContext.NOT_IMPLEMENTED);
		}
		
		public void drawHorizontalLineWithType(int id, int x, int y, int w, string type)
		{
		}
		
		public void drawVerticalLineWithType(int id, int x, int y, int h, string type)
		{
		}
		
		public void drawLine(int x1, int y1, int x2, int y2)
		{
			throw new com.belrabex.std.Error(HandClientGraphicsContext.NOT_IMPLEMENTED);
		}
		
		public void endTranslate(int x, int y, int width, int height)
		{
			unchecked
			{
				this.x -= x;
				this.y -= y;
			}
		}
		
		public int[] getMetrics(string fontName, string str)
		{
			unchecked
			{
				// All three values scale from the total font size; at 16 they are round(31.04)=31,
				// 80 and round(66.56)=67.
				return new int[]{(int) System.Math.Round((double) currentTotalFontSize * 1.94), (int) System.Math.Round((double) currentTotalFontSize * 5.0), (int) System.Math.Round((double) currentTotalFontSize * 4.16)};
			}
		}
		
		public void setStyle(BoxStyleInterface s, BoxStyleInterface c)
		{
			unchecked
			{
				// Only settings whose flag is set in c replace the stored value; the others
				// persist from earlier calls.
				if (c.isFlagMask(BoxStyle.PROPORTIONAL_SIZE_FLAG))
				{
					currentP = c.getP();
				}
				if (c.isFlagMask(BoxStyle.PIXELS_SIZE_FLAG))
				{
					this.currentFontSize = c.getFontSize();
				}
				if (c.isFlagMask(BoxStyle.ZOOM_FLAG))
				{
					currentZoom = c.getZoom();
				}
				// The product is truncated, not rounded: size 16, zoom 1.5 and proportion 75 give
				// 18.
				this.currentTotalFontSize = (int) (currentFontSize * currentZoom * currentP / 100.0);
			}
		}
		
		public bool canDisplay(string fontName, int c)
		{
			unchecked
			{
				// The two bracket fonts and the horizontal font accept only the codes in their
				// tables; any other font name accepts every code.
				if (fontName.Equals("brackets") || fontName.Equals("brack_sm"))
				{
					return com.belrabex.util.type.Arrays.containsInt(HANDWRITTEN_BRACKETS, c);
				}
				if (fontName.Equals("horizontal"))
				{
					return com.belrabex.util.type.Arrays.containsInt(HANDWRITTEN_HORIZONTAL, c);
				}
				return true;
			}
		}
		
		public string[] getFonts()
		{
			return new string[]{"rootFont", "drawFont", "horizontal", "brack_sm", "brackets"};
		}
		
		public void drawPolyline(int x0, int y0, int[] px, int[] py, int length)
		{
			unchecked
			{
				// An empty polyline adds no stroke and keeps the cached JSON; px and py must hold
				// at least length entries.
				if (length == 0)
				{
					return ;
				}
				com.belrabex.std.Array<int[]> r = new com.belrabex.std.Array<int[]>();
				int i = 0;
				while (i < length)
				{
					int[] coords = new int[2];
					// Each point is stored absolute: the running translation plus the polyline
					// origin plus its own offset.
					coords[0] = x + x0 + px[i];
					coords[1] = y + y0 + py[i];
					r.push(coords);
					i++;
				}
				strokes.push(r);
				result = null;
			}
		}
		
		private bool samePoint(int x1, int y1, int x2, int y2)
		{
			unchecked
			{
				// The comparison is inclusive on both axes, so points up to STROKE_JOIN_TOLERANCE
				// apart in x and in y count as the same point.
				return x1 - STROKE_JOIN_TOLERANCE <= x2 && x1 + STROKE_JOIN_TOLERANCE >= x2 && y1 - STROKE_JOIN_TOLERANCE <= y2 && y1 + STROKE_JOIN_TOLERANCE >= y2;
			}
		}
		
		public int getLineWidth()
		{
			return 1;
		}
		
		public void drawArc(int x, int y, int width, int height, int startAngle, int arcAngle)
		{
			throw new com.belrabex.std.Error(HandClientGraphicsContext.NOT_IMPLEMENTED);
		}
		
		public void fillRect(int x, int y, int width, int height)
		{
			throw new com.belrabex.std.Error(HandClientGraphicsContext.NOT_IMPLEMENTED);
		}
		
		public bool fontExists(string fontFamily)
		{
			return true;
		}
		
		public bool selects(string selector)
		{
			return false;
		}
		
		public string getIdentifier()
		{
			return "hand";
		}

		#region Class Fields

		private com.belrabex.std.Array<com.belrabex.std.Array<int[]>> strokes;
		
		private string result;
		
		private bool strokeDrawn;
		
		private int x;
		
		private int y;
		
		private int currentFontSize;
		
		private int currentTotalFontSize;
		
		private double currentP;
		
		private double currentZoom;
		
		private bool strokeOpen;
		
		private static int[] HANDWRITTEN_BRACKETS = new int[]{0x239B, 0x239C, 0x239D, 0x239E, 0x239F, 0x23A0, 0x23A1, 0x23A2, 0x23A3, 0x23A4, 0x23A5, 0x23A6, 0x23A7, 0x23AA, 0x23A9, 0x23A8, 0x23AB, 0x23AE, 0x23AD, 0x23AC, 0xF402, 0xF403};
		
		private static int[] HANDWRITTEN_HORIZONTAL = new int[]{0xF20B, 0xF20C, 0x23AF, 0xF200, 0xF201, 0xF306, 0xF307, 0xF20F, 0xF210, 0xF211, 0xF212, 0xF213, 0xF214, 0xF215, 0xF216, 0xF217};
		
		private static readonly int STROKE_JOIN_TOLERANCE = 1;
		
		private static readonly string NOT_IMPLEMENTED = "This method should never be called. Check if <math> has the \"wrs_handwritten\" class.";
		#endregion
	}
}
