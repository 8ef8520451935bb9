/*
 * Tests for the TrueType/OpenType reader and writer: table parsing, loca, maxp and cmap
 * rebuilding, MATH tables, subsetting, PDF CIDFontType2 and Type 42 output, plus a Type 1 name
 * reader. Fonts come from test files copied beside the assembly and from fixed system paths. Some
 * tests also run Ghostscript ("gs"), so they depend on what is installed on the machine. The
 * helpers read a file into Bytes, build a code list and find a table by tag.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.belrabex.std;
using com.belrabex.util.graphics.ttf;
using com.belrabex.util.graphics.ttf.tables;
using com.belrabex.util.graphics.type1;
using Xunit;

namespace CaldaRa.Tests
{
	public class FontTest
	{
		// made by data/fonts/make_font.py: .notdef, A, B, C (glyphs 0-3), widths 500/600/700/800
		static readonly string own = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data/fonts/CaldaTest.ttf");
		/// <summary>
		/// A fixed system path, so tests that use it need the DejaVu fonts installed.
		/// </summary>
		const string dejaVuSans = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
		// also made by make_font.py: CaldaTest's glyphs with C as wide as B (three long metrics), cvt 10 -20 300 -4000,
		// MATH without extended shapes or horizontal variants
		static readonly string math = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data/fonts/CaldaMath.ttf");

		static Bytes read(string path)
		{
			return Bytes.ofData(File.ReadAllBytes(path));
		}

		/// <summary>
		/// Builds the ArrayInt of character codes in the given order, which is the form the subset
		/// and embed methods take.
		/// </summary>
		static ArrayInt codes(params int[] c)
		{
			ArrayInt a = new ArrayInt();
			foreach (int x in c)
				a.push(x);
			return a;
		}

		/// <summary>
		/// A linear search by four-character tag, where short tags are space-padded as in "cvt ".
		/// It returns the first match, or null when no table has that tag.
		/// </summary>
		static TableTTF table(TrueTypeFont f, string tag)
		{
			for (int i = 0; i < f.getTables().Length; i++)
				if (f.getTables()[i].getStringTag() == tag)
					return f.getTables()[i];
			return null;
		}

		[Fact]
		public void loadReadsTheTables()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.load(read(own));
			Assert.Equal("CaldaTest Regular", f.getName());
			Assert.Equal("Version 1.000", f.getVersion());
			// The codes are followed by 65535, the end marker a format 4 subtable closes with.
			Assert.Equal(new int[] { 65, 66, 67, 65535 }, f.getChars());
			Assert.Equal(4, f.getNChars());
			// Each subtable's format is followed by a space.
			Assert.Equal("4 ", f.getCmapFormat());
			// A value of 1 means 32-bit loca offsets.
			Assert.Equal(1, f.getTableHead().getIndexToLocFormat());
			Assert.Equal(800, f.getTableHhea().getAscent());
			Assert.Equal(-200, f.getTableHhea().getDescent());
			Assert.Equal(4, f.getTableHhea().getNumOfLongHorMetrics());
			Assert.Equal(4, f.getTableMaxp().getNumGlyphs());
			// xMin, yMin, xMax, yMax over all glyphs.
			Assert.Equal(new int[] { 20, -150, 760, 720 }, f.getTableGlyf().getBoundingBox());
		}

		[Fact]
		public void loadSimpleReadsNameAndCmapOfAFontLoadRefuses()
		{
			TrueTypeFont f = new TrueTypeFont();
			// loadSimple reads only what is asserted here, and it succeeds on a font that load
			// rejects (next test).
			f.loadSimple(read(dejaVuSans));
			Assert.Equal("DejaVu Sans", f.getName());
			Assert.Equal("Version 2.37", f.getVersion());
			// Two subtables, of formats 4 and 12.
			Assert.Equal("4 12 ", f.getCmapFormat());
			Assert.Equal(5918, f.getNChars());
		}

		[Fact]
		public void loadRefusesAFontOutsideItsRules()
		{
			Error e = Assert.Throws<Error>(() => new TrueTypeFont().load(read(dejaVuSans)));
			Assert.Equal("Incorrect delta 0", e.Message);
		}

		[Fact]
		public void loadReadsEveryControlValue()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.load(read(math));
			// The negative values show that control values are read as signed 16-bit numbers.
			Assert.Equal("10 -20 300 -4000", ((Array<object>)table(f, "cvt ").serialize().get("controlValues")).join(" "));
		}

		[Fact]
		public void shortLocaHoldsHalfTheOffsets()
		{
			// glyphs of 12 and 8 bytes: offsets 0 12 20, stored as 0 6 10
			TableLoca loca = new TableLoca(0x6c6f6361, 0, 0, 6, Bytes.ofData(new byte[] { 0, 0, 0, 6, 0, 10 }));
			// Format 0 stores each offset halved; reading 3 stored values for 2 glyphs doubles
			// them back.
			loca.readLocaTable(0, 2);
			Assert.Equal(new int[] { 0, 12, 20 }, loca.getOffsets());
			// Rebuilding from glyph lengths 12 and 8 writes the cumulative offsets halved as three
			// 16-bit values: 0, 6, 10.
			loca.reconstructTable(new int[] { 12, 8 }, 0);
			Assert.Equal("00000006000a", loca.getBytes().toHex());
		}

		[Fact]
		public void maxpVersionHalfHoldsOnlyTheGlyphCount()
		{
			// Version 0x00005000 (0.5) stores only numGlyphs after the version, here 5.
			TableMaxp maxp = new TableMaxp(0x6d617870, 0, 0, 6, Bytes.ofData(new byte[] { 0, 0, 0x50, 0, 0, 5 }));
			maxp.readTable();
			Assert.Equal(5, maxp.getNumGlyphs());
		}

		[Fact]
		public void readF2Dot14CountsItsTwoBytes()
		{
			// 0x7000 as F2Dot14: the top two bits 01 give 1, and 0x3000 / 16384 gives 0.75, so
			// 1.75.
			TrueTypeTools t = TrueTypeTools.newReader(Bytes.ofData(new byte[] { 0x70, 0, 0, 7 }));
			Assert.Equal(1.75, t.readF2Dot14());
			// The bytes 0, 7 are left unread, so only 2 bytes count as used.
			Assert.Equal(2, t.getTotalSizeBytesUsed());
		}

		[Fact]
		public void loadOpenTypeReadsTheMathTable()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.loadOpenType(read("/usr/share/fonts/truetype/dejavu/DejaVuMathTeXGyre.ttf"));
			TableTTF math = null;
			for (int i = 0; i < f.getTables().Length; i++)
				if (f.getTables()[i].getStringTag() == "MATH")
					math = f.getTables()[i];
			Hash<object> constants = (Hash<object>)math.serialize().get("MathConstantsTable");
			Hash<object> variants = (Hash<object>)math.serialize().get("MathVariantsTable");
			// Some constants are plain numbers. Others are value records, serialized as hashes
			// with "value".
			Assert.Equal(80, constants.get("scriptPercentScaleDown"));
			Assert.Equal(275, ((Hash<object>)constants.get("axisHeight")).get("value"));
			Assert.Equal(-526, ((Hash<object>)constants.get("radicalKernAfterDegree")).get("value"));
			Assert.Equal(95, variants.get("vertGlyphCount"));
			Assert.Equal(86, variants.get("horizGlyphCount"));
			// One construction table for each vertical and horizontal variant glyph: 95 + 86.
			Assert.Equal(95 + 86, ((Array<object>)variants.get("mathGlyphConstructionTableArray")).Length);
			byte[] bytes = math.getBytes().getData();
			((TableMATH)math).reconstructTable();
			// Rebuilding from the parsed data must give back the original bytes exactly.
			Assert.Equal(bytes, math.getBytes().getData());
		}

		[Fact]
		public void loadOpenTypeReadsAMathTableWithoutExtendedShapesOrHorizontalVariants()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.loadOpenType(read(math));
			Hash<object> info = (Hash<object>)table(f, "MATH").serialize().get("MathGlyphInfoTable");
			Hash<object> variants = (Hash<object>)table(f, "MATH").serialize().get("MathVariantsTable");
			Hash<object> accent = (Hash<object>)info.get("MathTopAccentAttachmentTable");
			Assert.Equal(300, ((Hash<object>)((Array<object>)accent.get("topAccentAttachment"))[0]).get("value"));
			// Without horizontal variants the count is 0, and only the single vertical
			// construction remains.
			Assert.Equal(0, variants.get("horizGlyphCount"));
			Assert.Equal(1, ((Array<object>)variants.get("mathGlyphConstructionTableArray")).Length);
		}

		[Fact]
		public void mathGlyphInfoReadsItalicsWithoutTopAccents()
		{
			// italics correction subtable at 8 (one value, 55, for glyph 3); no top accents, extended shapes or kerns
			MathGlyphInfoTable info = new MathGlyphInfoTable(Bytes.ofData(new byte[] { 0, 8, 0, 0, 0, 0, 0, 0, 0, 8, 0, 1, 0, 55, 0, 0, 0, 1, 0, 1, 0, 3 }));
			// Zero offsets mean absent subtables. The italics subtable at byte 8 holds a coverage
			// offset of 8 (byte 16: format 1, one glyph, 3), a count of 1, and the value 55 with
			// no device table.
			Hash<object> italics = (Hash<object>)info.serialize().get("MathItalicsCorrectionInfoTable");
			Assert.Equal(55, ((Hash<object>)((Array<object>)italics.get("italicsCorrection"))[0]).get("value"));
		}

		[Fact]
		public void subsetFontKeepsTheAskedGlyphs()
		{
			// Codes asked for out of order (67, 65) come back sorted, and .notdef is kept, giving
			// 3 glyphs.
			TrueTypeFont subset = TrueTypeFont.subsetFont(read(own), codes(67, 65));
			TrueTypeFont f = new TrueTypeFont();
			f.load(subset.getBytes());
			Assert.Equal(new int[] { 65, 67, 65535 }, f.getChars());
			Assert.Equal(3, f.getTableMaxp().getNumGlyphs());
			// The subset reports the same box as the whole font.
			Assert.Equal(new int[] { 20, -150, 760, 720 }, f.getTableGlyf().getBoundingBox());
		}

		[Fact]
		public void subsetFontKeepsTheWidthsOfGlyphsPastTheLongMetrics()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.load(TrueTypeFont.subsetFont(read(math), codes(65, 67)).getBytes());
			// .notdef, A and C become three glyphs, each with its own long metric.
			Assert.Equal(3, f.getTableHhea().getNumOfLongHorMetrics());
			// .notdef 500/50, A 600/20, C 700 (the last long width) with its own left side bearing 40, nothing after
			Assert.Equal("01f400320258001402bc0028", table(f, "hmtx").getBytes().toHex());
		}

		[Fact]
		public void embedFontToPDFCIDFontType2GivesWidthBBoxAndCMap()
		{
			PDFCIDFontType2 pdf = TrueTypeFont.embedFontToPDFCIDFontType2(read(own), "CaldaTest", codes(66, 65));
			// Subset fonts in PDF carry a six-letter tag and "+" before the name.
			Assert.Equal("/CCCCCC+CaldaTest", pdf.getBaseFont());
			Assert.Equal("1000", pdf.getDW());
			// The box of B and A differs from the whole font's box asserted in loadReadsTheTables.
			Assert.Equal("[ 20 -10 640 720 ]", pdf.getFontBBox());
			Assert.Equal("/Identity-H", pdf.getEncoding());
			Assert.Equal("/Identity", pdf.getCIDToGIDMap());
			// Length1 is the byte size of the embedded font program.
			Assert.Equal("340", pdf.getLength1FontFile2());
			// sfnt version 1.0, six tables: head hhea hmtx loca glyf maxp
			Assert.StartsWith("000100000006", pdf.getStreamFontFile2());
			// The stream holds two hex characters per byte plus one more character: 340 bytes give
			// 681.
			Assert.Equal(2 * 340 + 1, pdf.getStreamFontFile2().Length);
		}

		[Fact]
		public void subsetFontToType42IsAFontGhostscriptDraws()
		{
			string ps = Path.Combine(Path.GetTempPath(), "CaldaTest42.ps");
			File.WriteAllText(ps, TrueTypeFont.subsetFontToType42(read(own), codes(65, 67), "CaldaTest")
				+ "/CaldaTest findfont 100 scalefont setfont 100 100 moveto (AC) show showpage\n");
			// Ghostscript's bbox device prints the bounding box of what is drawn to standard
			// error.
			ProcessStartInfo info = new ProcessStartInfo("gs", "-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=bbox " + ps);
			info.UseShellExecute = false;
			info.RedirectStandardError = true;
			Process gs = Process.Start(info);
			// Standard error is read to the end before waiting, so a full pipe cannot stall the
			// process.
			string bbox = gs.StandardError.ReadToEnd();
			gs.WaitForExit();
			File.Delete(ps);
			// A (x 20..580) from 100, C (x 40..760, y -150..710) after A's width 600, at 1/10 scale
			Assert.Contains("%%BoundingBox: 102 85 236 172", bbox);
		}

		[Fact]
		public void convertCustomFontsToType42WritesTheNineFonts()
		{
			Directory.CreateDirectory("resources-editor/fonts");
			// The fonts are written under resources-editor/fonts relative to the working
			// directory, so the folder is created first and deleted afterwards.
			TrueTypeFont.convertCustomFontsToType42();
			// The files are read before the directory is deleted.
			string[] t42 = Directory.GetFiles("resources-editor/fonts", "*.t42").Select(File.ReadAllText).ToArray();
			Directory.Delete("resources-editor", true);
			Assert.Equal(9, t42.Length);
			Assert.All(t42, f => Assert.StartsWith("%!PS-TrueTypeFont", f));
		}

		[Fact]
		public void type1FormatReadsNameAndVersion()
		{
			Type1Format t = new Type1Format();
			t.load(read("/usr/share/fonts/type1/urw-base35/NimbusRoman-Regular.t1"));
			Assert.Equal("Nimbus Roman Regular", t.getName());
			Assert.Equal("1.00", t.getVersion());
		}

		[Fact]
		public void reconstructModePDFWritesAMacAndAWindowsMapOfEachCharacter()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.load(read(own));
			TableCmap cmap = f.getTableCmap();
			// The codes 65535, 65 and 66 map to glyphs 3, 2 and 1.
			cmap.reconstructModePDF(codes(65535, 65, 66), new int[] { 3, 2, 1 });
			byte[] b = cmap.getBytes().getData();
			// records (1,0) -> format 0 at 20 and (3,0) -> format 4 at 282, whose 4 segments and 3 glyph ids take 54 bytes
			Assert.Equal(new byte[] { 0, 2, 0, 1, 0, 0, 0, 0, 0, 20, 0, 3, 0, 0, 0, 0, 1, 26 }, b.Skip(2).Take(18).ToArray());
			// The format 0 table at 20 has a 6-byte header and then one byte per code, so code 65
			// sits at 20 + 6 + 65. It holds glyph 2, and code 66 holds glyph 1.
			Assert.Equal(new byte[] { 2, 1 }, b.Skip(20 + 6 + 65).Take(2).ToArray());
			// 282 is 20 + 6 + 256, the start of the format 4 table.
			Assert.Equal(282 + 54, b.Length);
			TableCmap back = new TableCmap(cmap.getTag(), 0, 0, b.Length, cmap.getBytes());
			back.readTable();
			Assert.Equal(2, back.getGlyphIndex(65));
			Assert.Equal(1, back.getGlyphIndex(66));
			// The Windows map also answers 0xF066, giving the glyph of code 66.
			Assert.Equal(1, back.getGlyphIndex(0xF066));
		}

		[Fact]
		public void reconstructModePDFLeavesTheFormat4AndNoFormat12()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.loadSimple(read(dejaVuSans));
			f.getTableCmap().reconstructModePDF(codes(65, 66), new int[] { 1, 2 });
			// The rebuilt map gives 0xF066 besides 65, 66 and the end marker, and no format 12
			// codes.
			Assert.Equal(new int[] { 0xF066, 65, 66, 65535 }, f.getChars());
		}

		[Fact]
		public void reconstructTableWithASupplementaryCharacterKeepsEachCharactersGlyph()
		{
			TrueTypeFont f = new TrueTypeFont();
			f.load(read(own));
			TableCmap cmap = f.getTableCmap();
			// With a code above 0xFFFF the rebuild writes two subtables, and the BMP codes keep
			// glyphs 1 and 2.
			cmap.reconstructTable(codes(0x1D400, 65, 66), new int[] { 3, 1, 2 });
			TableCmap back = new TableCmap(cmap.getTag(), 0, 0, cmap.getLen(), cmap.getBytes());
			back.readTable();
			Assert.Equal(2, back.serialize().get("numberSubtables"));
			Assert.Equal(1, back.getGlyphIndex(65));
			Assert.Equal(2, back.getGlyphIndex(66));
		}

		[Fact]
		public void cmapReadsAFormat4SubtableOf32KBOrMore()
		{
			// one record; a segment 0x20.. mapped through 16380 glyph ids, and 0xFFFF: len 32792
			int n = 16380;
			TrueTypeTools t = TrueTypeTools.newWriter();
			// In order: version 0, one record (3, 1, offset 12), then format 4, length, language
			// 0, segCountX2 4, searchRange 4, entrySelector 1, rangeShift 0. These are followed by
			// the end codes, a pad, the start codes, the deltas 0 and 1, and the range offsets 4
			// and 0. The first range offset of 4 skips two slots to reach the glyph id array.
			foreach (int v in new int[] { 0, 1, 3, 1, 0, 12, 4, 32 + 2 * n, 0, 4, 4, 1, 0, 0x20 + n - 1, 0xFFFF, 0, 0x20, 0xFFFF, 0, 1, 4, 0 })
				t.writeUInt16(v);
			for (int i = 0; i < n; i++)
				t.writeUInt16(i % 7 + 1);
			TableCmap cmap = new TableCmap(0, 0, 0, 12 + 32 + 2 * n, Bytes.ofData(t.getBytes()));
			cmap.readTable();
			// The segment's last code is at index 16379, and 16379 % 7 + 1 = 7.
			Assert.Equal((n - 1) % 7 + 1, cmap.getGlyphIndex(0x20 + n - 1));
		}
	}
}
