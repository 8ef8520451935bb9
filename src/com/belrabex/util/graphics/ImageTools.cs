/*
 * Loads, saves, compares and subtracts images through the ImageBuilderInterface given to the
 * constructor, using the builder's first listed format for both loading and saving files.
 */
using System.Runtime.CompilerServices;
using com.belrabex.util.sys;
namespace com.belrabex.util.graphics
{
	public class ImageTools
	{
		
		public ImageTools(ImageBuilderInterface ibi)
		{
			unchecked
			{
				this.ibi = ibi;
			}
		}
		
		public ImageInterface loadFromFile(string file)
		{
			com.belrabex.std.Bytes content = Store.newStore(file).readBinary();
			return ibi.load(content, ibi.getFormats()[0]);
		}
		
		public void saveToFile(ImageInterface img, string file)
		{
			com.belrabex.std.Bytes content = img.save(ibi.getFormats()[0]);
			Store.newStore(file).writeBinary(content);
		}
		
		public bool compare(ImageInterface img1, ImageInterface img2)
		{
			unchecked
			{
				int width = img1.getWidth();
				int height = img1.getHeight();
				// Images of different sizes are never equal; otherwise the first differing pixel
				// ends the scan.
				if (img2.getWidth() != width)
					return false;
				if (img2.getHeight() != height)
					return false;
				
				for (int i = 0; i < width; i++)
					for (int j = 0; j < height; j++)
						if (img1.getRGB(i, j) != img2.getRGB(i, j))
							return false;
				return true;
			}
		}
		
		public ImageInterface difference(ImageInterface img1, ImageInterface img2)
		{
			unchecked
			{
				int width = img1.getWidth();
				int height = img1.getHeight();
				// When the sizes differ, the method returns null rather than an image.
				if (img2.getWidth() != width)
					return null;
				if (img2.getHeight() != height)
					return null;
				ImageInterface diff = ibi.newImage(width, height);
				
				for (int i = 0; i < width; i++)
					for (int j = 0; j < height; j++)
					{
						// channel by channel: a channel of img2 larger than img1's borrows from no other channel
						int p1 = img1.getRGB(i, j), p2 = img2.getRGB(i, j), d = 0;
						for (int k = 0; k < 32; k += 8)
							d |= (((p1 >> k) - (p2 >> k)) & 0xff) << k;
						diff.setRGB(i, j, d);
					}
				
				return diff;
			}
		}
		
		public ImageBuilderInterface getImageBuilderInterface()
		{
			return ibi;
		}
		
		private ImageBuilderInterface ibi;
	}
}
