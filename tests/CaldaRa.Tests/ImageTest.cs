/*
 * Checks two image helpers. ImageForTest creates, saves, reads and compares bitmaps on disk.
 * ImageTools compares and subtracts images through an ImageInterface that the caller supplies.
 * Here ArrayImage keeps its pixels as ARGB ints in a flat row-major array, and ArrayImageBuilder
 * hands new ones to ImageTools. The members these tests don't use throw NotSupportedException.
 */
using System;
using Color = System.Drawing.Color;
using System.IO;
using com.belrabex.std;
using com.belrabex.system;
using com.belrabex.util.graphics;
using Xunit;

namespace CaldaRa.Tests
{
	public class ImageTest
	{
		// The caller's part of ImageTools: images as arrays of ARGB ints.
		private class ArrayImage : ImageInterface
		{
			public int w, h;
			public int[] pixels;

			public ArrayImage(int w, int h)
			{
				this.w = w;
				this.h = h;
				pixels = new int[w * h];
			}

			public int getWidth() { return w; }
			public int getHeight() { return h; }
			/// <summary>
			/// The index is row-major: (x, y) = (1, 0) in a 2×2 image is index 1.
			/// </summary>
			public int getRGB(int x, int y) { return pixels[y * w + x]; }
			public void setRGB(int x, int y, int rgb) { pixels[y * w + x] = rgb; }
			public void clearWithColor(int color) { for (int i = 0; i < pixels.Length; i++) pixels[i] = color; }
			public bool isBackground(int x, int y) { throw new NotSupportedException(); }
			public ClientGraphicsContext getClientGraphics() { throw new NotSupportedException(); }
			public ClientGraphicsContext2D getClientGraphics2D() { throw new NotSupportedException(); }
			public void destroy() {}
			public ImageInterface subImage(int x, int y, int w, int h) { throw new NotSupportedException(); }
			public Bytes save(string format) { throw new NotSupportedException(); }
		}

		private class ArrayImageBuilder : ImageBuilderInterface
		{
			public ImageInterface newImage(int w, int h) { return new ArrayImage(w, h); }
			public ImageInterface load(Bytes b, string format) { throw new NotSupportedException(); }
			public string[] getFormats() { return new string[] { "raw" }; }
		}

		[Fact]
		public void imageForTestSavesReadsAndCompares()
		{
			// A fresh GUID-named folder keeps runs apart. The whole folder is deleted once b has
			// read the file.
			string file = Path.Combine(Path.GetTempPath(), "caldara-" + Guid.NewGuid().ToString("N"), "white.png");
			ImageForTest a = new ImageForTest();
			a.create(4, 3);
			a.bi.SetPixel(3, 2, Color.Red);
			a.save(file);
			ImageForTest b = new ImageForTest();
			b.read(file);
			Directory.Delete(Path.GetDirectoryName(file), true);
			Assert.Equal("Image: 4,3", b.ToString());
			Assert.True(a.compareImage(b));
			// For matching images, difference yields an image whose pixel (3,2) is white. Once one
			// pixel differs, compareImage is false and difference gives null, as the next asserts
			// show.
			Assert.Equal(Color.White.ToArgb(), a.difference(b).bi.GetPixel(3, 2).ToArgb());
			b.bi.SetPixel(3, 2, Color.White);
			Assert.False(a.compareImage(b));
			Assert.Null(a.difference(b));
			ImageForTest small = new ImageForTest();
			small.create(4, 2);
			// A size mismatch alone makes compareImage false.
			Assert.False(a.compareImage(small));
		}

		[Fact]
		public void imageToolsComparesAndSubtractsPixels()
		{
			ImageTools tools = new ImageTools(new ArrayImageBuilder());
			ArrayImage a = new ArrayImage(2, 2);
			ArrayImage b = new ArrayImage(2, 2);
			a.clearWithColor(0x00ff00);
			b.clearWithColor(0x00ff00);
			Assert.True(tools.compare(a, b));
			b.setRGB(1, 0, 0x00f000);
			Assert.False(tools.compare(a, b));
			ArrayImage diff = (ArrayImage)tools.difference(a, b);
			// Subtraction works per pixel: index 1 is 0x00ff00 - 0x00f000 = 0x000f00, and equal
			// pixels give 0.
			Assert.Equal(new int[] { 0, 0x000f00, 0, 0 }, diff.pixels);
			Assert.False(tools.compare(a, new ArrayImage(2, 1)));
			// difference gives null when the widths differ, just as compare gives false when the
			// heights differ.
			Assert.Null(tools.difference(a, new ArrayImage(1, 2)));
		}
	}
}
