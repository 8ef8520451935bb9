using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using com.belrabex.std;

namespace com.belrabex.system
{
    /// <summary>
    /// Bitmap helpers for comparing and clipping rendered images in tests.
    /// </summary>
    public class ImageForTest
    {
        public System.Drawing.Bitmap bi = null;

        public ImageForTest() 
        {
        }
        public ImageForTest(System.Drawing.Bitmap bi) 
        {
            this.bi = bi;
        }
	
		public void create(int w, int h) 
        {
			// The fill makes untouched pixels opaque white rather than transparent.
			bi = new Bitmap(w, h, PixelFormat.Format32bppArgb); 
			using (Graphics g = System.Drawing.Graphics.FromImage(bi))
			using (SolidBrush brush = new SolidBrush(Color.White))
				g.FillRectangle(brush, 0, 0, w, h);
		}

		/**	Saves an image.
		 *
		 * @param name	Complete name for the image.
		 */
		public void save(string name)
		{
			try
			{
				FileInfo file = new FileInfo(name);
				if (!file.Directory.Exists) file.Directory.Create();
				bi.Save(name, ImageFormat.Png);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void read(string name)
		{
			try
			{
				using (FileStream fileIn = new FileStream(name, FileMode.Open))
				{
					// the bitmap may read its stream as long as it lives: it gets a copy that stays open
					MemoryStream data = new MemoryStream();
					fileIn.CopyTo(data);
					bi = new Bitmap(data, true);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		
		public bool compareImage(ImageForTest img) 
        {
		    int _width = this.bi.Width;
		    int _height = this.bi.Height;
		
		    if (img.bi.Width != _width) return false;
		    if (img.bi.Height != _height) return false;
	
		    for(int i = 0; i < _width; i++)
		    {			
			    for(int j = 0; j < _height; j++)
			    {
				    // ToArgb compares colour and alpha together as one 32-bit value.
				    if (bi.GetPixel(i, j).ToArgb() != img.bi.GetPixel(i, j).ToArgb())
				    {	   
						return false;
					}	
			    }
		    }
		    return true;
	    }	
	


	/**	Returns a blank image of the same size if both images are equal, null otherwise.
	 * 
	* @param img Image to compare to.
	* @return A blank image if the images are equal; otherwise, null.
	*/
	public ImageForTest difference(ImageForTest img)
	{
		int _width = this.bi.Width;
		int _height = this.bi.Height;
		
		ImageForTest difference = new ImageForTest();
		difference.create(_width, _height);
		
		if (img.bi.Width != _width) return null;
		if (img.bi.Height != _height) return null;
		
		for(int i = 0; i < _width; i++)
		{			
			for(int j = 0; j<_height; j++)
			{
				if (bi.GetPixel(i, j).ToArgb() != img.bi.GetPixel(i, j).ToArgb())
				{	   
					return null;
				}	
			}
		}
		return difference;
	}

        public BufferedGraphicsContext getGraphics()
        {
            return null;
        }
		/**
         * Bounds the image in the vertical axis taking into account the supplied baseline
         * Returns an array with:	
         * first value: lenght of overflow in the upper part with respect to baseline
         * second value: length of overflow in the lower part with respect to the baseline
         * @param image
         * @param baseline Given baseline
         * @return Array with the length of the overflow with respect to the baseline
         */
		private int[] clipVertical(Bitmap image, int baseline)
		{
			int x, y2, y;
			int w = image.Width;
			int h = image.Height;
			bool found;
			// The top-left pixel is taken as the background colour.
			int backColor = image.GetPixel(0, 0).ToArgb();
			// clip the image from the top
			found = false;
			// The search from the top stops 3 rows short of the baseline.
			for (y2 = 0; ! found && y2 < baseline - 3; y2++) 
			{
				for (x = 0; ! found && x < w; x++) 
				{
					if (image.GetPixel(x, y2).ToArgb() != backColor)
					{
						found = true;
					}
				}	
			}
			// y2 is now the number of blank rows above the content; if none is found it is
			// baseline - 4, or -1 when baseline is below 3.
			y2--;
			// clip the image from the bottom
			found = false;
			for (y = 0; ! found && y < h - baseline; y++) 
			{
				for (x = 0; ! found && x < w; x++) 
				{
					if (image.GetPixel(x, h - y - 1).ToArgb() != backColor)
						found = true;
				}
			}
			// In the same way, y counts the blank rows at the bottom within h - baseline rows; if
			// none is found it is h - baseline - 1, or -1.
			y--;
			return new int[] {y2, y};
		}
		
		/**
         * Bounds the image in the horizontal axis, looking for the first
         * non background column from the left and from the right within
         * the given number of extra dots.
         * @param image
         * @param extra
         * @return Array with the left and right margins
         */
		private int[] clipHorizontal(Bitmap image, int extra)
		{
			int backColor = image.GetPixel(0, 0).ToArgb();
			int x, y;
			int extra1 = extra;
			int extra2 = extra;
			bool found1 = false, found2 = false;
			int h = image.Height;
			int w = image.Width;
			// clip the image from left
			for (x = 0; x < extra && (!found1 || !found2); x++) 
			{
				for (y = 0; y < h && (!found1 || !found2); y++) 
				{
					// Both edges are scanned in one pass, with x counting columns in from either
					// side; a side with no content within extra keeps extra.
					if (!found1 && image.GetPixel(x, y).ToArgb() != backColor) 
					{
						extra1 = x;
						found1 = true;
					}
					if (!found2 && image.GetPixel(w - x - 1, y).ToArgb() != backColor) 
					{
						extra2 = x;
						found2 = true;
					}
				}
			}
			return new int[] {extra1, extra2};
		}
		
		/**
		* Clips an image.
		*
		* @param extra
		* 		Extra dots to leave.
		*/
		public ImageForTest clipImage(int extra, int baseline, string centerBaseline, int backColor)
		{
			// Forces alpha to 0xFF, so 0x123456 becomes 0xFF123456.
			int c = (backColor) | unchecked((int)0xff000000); // ensure it is opaque color
			Bitmap img = clipImage(bi, extra, baseline, centerBaseline, Color.FromArgb(c));
			return new ImageForTest(img);
		}
		private Bitmap clipImage(Bitmap image, int extra, int baseline, string centerBaseline, Color backColor)
		{
			int[] x = clipHorizontal(image, extra);
			int[] y = clipVertical(image, baseline);
			int w = image.Width;
			int h = image.Height;
			if (centerBaseline != null) 
			{
				int cbVal = -1;
				// A numeric centerBaseline is an offset, "true" means 0, and any other text turns
				// centring off.
				if (Std.isInteger(centerBaseline))
				{
					cbVal = Std.parseInt(centerBaseline);
				}
				else
				{
					cbVal = -1;
				}
				if (String.Compare(centerBaseline, "true", StringComparison.OrdinalIgnoreCase) == 0) 
                    cbVal = 0;

				if (cbVal >= 0) 
				{
					// Example: h=40, baseline=30, y=[5,3], cbVal=0 give bDiff 25, aDiff 7 and m
					// 18, so y[1] becomes -15 and the 50-row result has the baseline at row 25,
					// its middle.
					int bDiff = baseline - y[0];
					int aDiff = image.Height - y[1] - y[0] - bDiff;
					int m = bDiff - aDiff - 2 * cbVal;
					if (m < 0) 
					{
						y[0] += m;
					} 
					else 
					{
						y[1] += -m;
					}
				}
			}

			// Negative margins grow the image, and the fill below supplies the padding.
			int imgWidth = (w - x[0] - x[1]);
			int imgHeight = (h - y[0] - y[1]);
			Bitmap img = new Bitmap(imgWidth, imgHeight, PixelFormat.Format32bppArgb);
			using (Graphics g = System.Drawing.Graphics.FromImage(img))
			using (SolidBrush brush = new SolidBrush(backColor))
			{
				g.FillRectangle(brush, 0, 0, imgWidth, imgHeight);
				// Drawing at minus the margins moves the kept area to the origin.
				g.DrawImage(image, -x[0], -y[0]);
			}
			Color def = Color.FromArgb(0);
			Color back = image.GetPixel(0, 0);
			for (int i = 0; i < imgWidth; i++)
			{
				for (int j = 0; j < imgHeight; j++) 
				{
					Color old_col = img.GetPixel(i, j);
					// Pixels equal to the source's top-left colour become fully transparent; the
					// opaque padding stays unless it equals that colour.
					if (old_col == back) 
					{
						img.SetPixel(i, j, def);
					}
				}
			}
			return img;
		}

		public override string ToString()
		{
			return "Image: " + bi.Width + "," + bi.Height;
		}
    }
}
