/*
 * Holds a color as a three-element red, green, blue int array plus an alpha from 0 to 255. It
 * converts that color to and from named literals, "#" hex strings, brace-delimited number lists
 * and packed integers. A static name table is filled lazily by init, which the constructor calls.
 * Each factory starts from opaque black and then applies one setter. Text output uses a table name
 * when the color is opaque and matches an entry, and otherwise falls back to hex or brace form.
 */
using com.belrabex.std;
using com.belrabex.system;

namespace com.belrabex.util.graphics
{
	public class Color
	{
		/// <summary>
		/// Maps names to RGB triples and is shared by all instances; it stays null until init first
		/// runs.
		/// </summary>
		static com.belrabex.std.Hash<int[]> literals;
		
		/// <summary>
		/// setRGB stores the caller's array itself, so later edits to that array change this color,
		/// while the getters hand out copies.
		/// </summary>
		int[] rgb;
		
		/// <summary>
		/// 255 is the default; only at 255 does toColorName match a name and toCSSHex use six
		/// digits.
		/// </summary>
		int alpha;
		
		/// <summary>
		/// Fills the table once; later calls see it non-null and return at once.
		/// </summary>
		static void init()
		{
			if ((com.belrabex.util.graphics.Color.literals == null))
			{
				com.belrabex.util.graphics.Color.literals = new com.belrabex.std.Hash<int[]>();
				com.belrabex.util.graphics.Color.literals.@set("white", new int[]{255, 255, 255});
				com.belrabex.util.graphics.Color.literals.@set("black", new int[]{0, 0, 0});
				com.belrabex.util.graphics.Color.literals.@set("red", new int[]{255, 0, 0});
				com.belrabex.util.graphics.Color.literals.@set("green", new int[]{0, 255, 0});
				com.belrabex.util.graphics.Color.literals.@set("blue", new int[]{0, 0, 255});
				com.belrabex.util.graphics.Color.literals.@set("cyan", new int[]{0, 255, 255});
				com.belrabex.util.graphics.Color.literals.@set("magenta", new int[]{255, 0, 255});
				com.belrabex.util.graphics.Color.literals.@set("yellow", new int[]{255, 255, 0});
				com.belrabex.util.graphics.Color.literals.@set("brown", new int[]{180, 60, 0});
				com.belrabex.util.graphics.Color.literals.@set("orange", new int[]{255, 200, 0});
				com.belrabex.util.graphics.Color.literals.@set("pink", new int[]{255, 192, 203});
				com.belrabex.util.graphics.Color.literals.@set("grey", new int[]{128, 128, 128});
				com.belrabex.util.graphics.Color.literals.@set("light_grey", new int[]{192, 192, 192});
				com.belrabex.util.graphics.Color.literals.@set("dark_grey", new int[]{64, 64, 64});
			}
		}
		
		
		public Color()
		{
			com.belrabex.util.graphics.Color.init();
			this.rgb = (new int[]{0, 0, 0});
			this.alpha = 255;
		}
		
		
		public static com.belrabex.util.graphics.Color fromText(string text)
		{
			com.belrabex.util.graphics.Color c = new com.belrabex.util.graphics.Color();
			c.setText(text);
			return c;
		}
		
		
		public static com.belrabex.util.graphics.Color fromRGB(int[] rgb)
		{
			com.belrabex.util.graphics.Color c = new com.belrabex.util.graphics.Color();
			c.setRGB(rgb);
			return c;
		}
		
		
		public static com.belrabex.util.graphics.Color fromARGB(int[] argb)
		{
			com.belrabex.util.graphics.Color c = new com.belrabex.util.graphics.Color();
			c.setARGB(argb);
			return c;
		}
		
		
		/// <summary>
		/// Alpha stays at the constructor's 255, and only the low 24 bits of the argument are read.
		/// </summary>
		public static com.belrabex.util.graphics.Color fromInt(int rgb)
		{
			com.belrabex.util.graphics.Color c = new com.belrabex.util.graphics.Color();
			c.setInt(rgb);
			return c;
		}
		
		
		public static com.belrabex.util.graphics.Color fromIntARGB(int argb)
		{
			com.belrabex.util.graphics.Color c = new com.belrabex.util.graphics.Color();
			c.setIntARGB(argb);
			return c;
		}
		
		
		public int[] getRGB()
		{
			return (new int[]{this.rgb[0], this.rgb[1], this.rgb[2]});
		}
		
		
		public int[] getARGB()
		{
			return (new int[]{this.rgb[0], this.rgb[1], this.rgb[2], this.alpha});
		}
		
		
		/// <summary>
		/// Uses two hex digits per component, with alpha appended as a fourth pair only when it is
		/// not 255.
		/// </summary>
		public string toCSSHex()
		{
			if ((this.alpha == 255))
				return ("#" + com.belrabex.std.StringTools.hex(this.rgb[0], 2) + com.belrabex.std.StringTools.hex(this.rgb[1], 2) + com.belrabex.std.StringTools.hex(this.rgb[2], 2));
			return ("#" + com.belrabex.std.StringTools.hex(this.rgb[0], 2) + com.belrabex.std.StringTools.hex(this.rgb[1], 2) + com.belrabex.std.StringTools.hex(this.rgb[2], 2) + com.belrabex.std.StringTools.hex(this.alpha, 2));
		}
		
		
		/// <summary>
		/// The brace form carries no alpha, so a translucent color loses its alpha here.
		/// </summary>
		public string toKernelRGB()
		{
			string name = this.toColorName();
			if ((name != null))
				return name;
			return ("{" + this.rgb[0] + "," + this.rgb[1] + "," + this.rgb[2] + "}");
		}
		
		
		/// <summary>
		/// Scans the table linearly and returns the first key whose triple equals this color
		/// exactly.
		/// </summary>
		public string toColorName()
		{
			if ((this.alpha != 255))
				return null;
			com.belrabex.std.Iterator<string> keys = com.belrabex.util.graphics.Color.literals.keys();
			while (keys.hasNext())
			{
				string keyi = keys.next();
				int[] rgbi = com.belrabex.util.graphics.Color.literals.@get(keyi);
				if (((((this.rgb[0] == rgbi[0])) && ((this.rgb[1] == rgbi[1])))) && ((this.rgb[2] == rgbi[2])))
				{
					return keyi;
				}
			}
			
			return null;
		}
		
		
		public int toInt()
		{
			// Masking keeps each component in its own byte; for example, {180,60,0} packs to
			// 0xB43C00, which is 11811840.
			return (((this.rgb[0] & 255) << 16) | ((this.rgb[1] & 255) << 8) | (this.rgb[2] & 255));
		}
		
		
		public int toIntARGB()
		{
			// Alpha fills the top byte, so any alpha of 128 or more gives a negative int.
			return (((this.alpha & 255) << 24) | (this.toInt() & 16777215));
		}
		
		
		public string toText()
		{
			string name = this.toColorName();
			if ((name != null))
				return name;
			return this.toCSSHex();
		}
		
		
		public void setRGB(int[] rgb)
		{
			this.rgb = rgb;
			this.alpha = 255;
		}
		
		
		public void setARGB(int[] argb)
		{
			this.rgb = (new int[]{argb[0], argb[1], argb[2]});
			this.alpha = argb[3];
		}
		
		
		public void setAlpha(double d)
		{
			// Scales a 0–1 fraction and truncates, so 0.5 becomes 127; a value that truncates
			// outside 0–255 throws.
			int i = ((int) ((d * 255d)));
			if (((i >= 0) && (i <= 255)))
				this.alpha = i;
			else
				throw new com.belrabex.std.Error((("Invalid alpha value: ") + d));
		}
		
		
		/// <summary>
		/// Checks only the shape of the text: any "#" string of length 7 or 9, or any string
		/// starting with "{", passes without its digits being checked. An empty string is false.
		/// </summary>
		public static bool isValidTextColor(string text)
		{
			com.belrabex.util.graphics.Color.init();
			if (com.belrabex.util.graphics.Color.literals.exists(text))
			{
				return true;
			}
			else
			{
				{
					if ((text.Length == 0)) return false;
					int char_ = (int) text[0];
					if ((((char_ == '#')) && (((text.Length == 7) || (text.Length == 9)))))
					{
						return true;
					}
					else
					{
						int char_1 = (int) text[0];
						if ((char_1 == '{'))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
			}
		}
		
		
		public void setText(string text)
		{
			if (com.belrabex.util.graphics.Color.literals.exists(text))
			{
				// Clone keeps later edits to this color from altering the shared table entry.
				this.rgb = (int[]) com.belrabex.util.graphics.Color.literals.@get(text).Clone();
				this.alpha = 255;
			}
			else
			{
				if (((text.Length == 7) || (text.Length == 9)) && (((int) text[0]) == ((int) '#')))
				{
					this.rgb = (new int[]{0, 0, 0});
					this.rgb[0] = com.belrabex.std.Std.parseInt((("0x" + text.Substring(1, 2))));
					this.rgb[1] = com.belrabex.std.Std.parseInt((("0x" + text.Substring(3, 2))));
					this.rgb[2] = com.belrabex.std.Std.parseInt((("0x" + text.Substring(5, 2))));
					if ((text.Length == 9))
						this.alpha = com.belrabex.std.Std.parseInt((("0x" + text.Substring(7, 2))));
					else
						this.alpha = 255;
				}
				else
				{
					// Digits and dots build up a number, and any other character ends it. The
					// first three numbers become red, green and blue; a fourth goes to setAlpha as
					// a fraction. For example, "{255, 0, 0, 0.5}" gives red with alpha 127. When
					// only three numbers are given, alpha keeps its previous value.
					if ((text.Length > 0) && ((((int) text[0])) == ((int) '{')))
					{
						int i;
						int j = 0;
						this.rgb = (new int[]{0, 0, 0});
						com.belrabex.std.StringBuf sb = new com.belrabex.std.StringBuf();
						// A number must be followed by some other character to be stored, which
						// the closing "}" supplies.
						for (i = 1; ((i < text.Length) && j < 4); i++)
						{
							string ci = text.Substring(i, 1);
							if (com.belrabex.system.TypeTools.isInteger(ci) || ci == ".")
							{
								sb.@add(ci);
							}
							else
							{
								if ((sb.ToString().Length > 0))
								{
									{
										if ((j < 3))
											this.rgb[j++] = com.belrabex.std.Std.parseInt(sb.ToString());
										else
											this.setAlpha(com.belrabex.std.Std.parseFloat(sb.ToString()));
									}
									sb = new com.belrabex.std.StringBuf();
								}
							}
						}
						
					}
					else
					{
						throw new com.belrabex.std.Error((("Unrecognized color string: ") + text));
					}
				}
			}
		}
		
		/// <summary>
		/// Writes into the existing array in place and leaves alpha unchanged.
		/// </summary>
		public void setInt(int rgb)
		{
			this.rgb[0] = ((rgb >> 16) & 255);
			this.rgb[1] = ((rgb >> 8) & 255);
			this.rgb[2] = rgb & 255;
		}
		
		
		public void setIntARGB(int argb)
		{
			// Alpha comes from the top byte, then setInt fills the color from the low 24 bits.
			this.alpha = ((argb >> 24) & 255);
			this.setInt(argb);
		}
		
		
		public bool isEqualTo(com.belrabex.util.graphics.Color b)
		{
			if (b == null)
			{
				return false;
			}
			
			// Compares components and alpha directly, so two colors are equal whatever text built
			// them.
			return ((this.rgb[0] == b.rgb[0]) && (this.rgb[1] == b.rgb[1]) && (this.rgb[2] == b.rgb[2]) && (this.alpha == b.alpha));
		}
		
		
		public int getBrightness()
		{
			// Weights the components as luma and truncates; pure red gives 0.299 × 255 = 76.
			return ((int) ((0.299 * ((double) this.rgb[0])) + (0.587 * ((double) this.rgb[1])) + (0.114 * ((double) this.rgb[2]))));
		}
		
		
		public com.belrabex.util.graphics.Color getBlackOrWhiteOpposite()
		{
			// Below 128 returns white (0xFFFFFF), otherwise black; red at 76 therefore gets white.
			if ((this.getBrightness() < 128))
			{
				return com.belrabex.util.graphics.Color.fromInt(16777215);
			}
			else
			{
				return com.belrabex.util.graphics.Color.fromInt(0);
			}
		}
	}
}
