/*
 * Checks the MathML tools. These are the compact text form (CompactEncode and CompactDecode), the
 * HTML pretty printer, the classification and annotation helpers, the entity resolver, and
 * MathMLComparator with its optional DiffHighlighter. Decoded output holds characters in place of
 * named entities, so the expected strings are built by replacing each entity with its code point.
 * Most tests start from FRACTION, whose compact form is \Fx2.
 */
using System.Reflection;
using com.belrabex.std;
using com.belrabex.util.mathml;
using com.belrabex.util.xml;
using Xunit;

namespace CaldaRa.Tests
{
	public class MathMLTest
	{
		private const string FRACTION = "<math><mfrac><mi>x</mi><mn>2</mn></mfrac></math>";

		[Fact]
		public void compactFormDecodesBeforeAnyEncoderExists()
		{
			// Resets CompactCommon's private static initialized flag through reflection. The
			// decode below then runs with the shared state not yet set up, which shows that
			// decoding sets it up by itself.
			typeof(CompactCommon).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			Assert.Equal(FRACTION, new CompactDecode().compactDecode("\\Fx2").ToString());
			Assert.Equal("\\Fx2", new CompactEncode().encode(FRACTION));
			string power = "<math><msup><mi>&alpha;</mi><mn>2</mn></msup><mo>+</mo><mi>y</mi></math>";
			// The round trip turns &alpha; into the character α, which is why the expected string
			// is rewritten.
			Assert.Equal(power.Replace("&alpha;", "\u03B1"), new CompactDecode().compactDecode(new CompactEncode().encode(power)).ToString());
			// Unclosed markup makes encoding throw the XML parser's exception.
			Assert.Throws<System.Xml.XmlException>(() => new CompactEncode().encode("<math><mi>x</mi>"));
		}

		[Fact]
		public void aLetterAboveTheBasicPlaneIsEncodedDecodedAndPrinted()
		{
			string mml = "<math><mi>&Iopf;</mi><mo>+</mo><mi>x</mi></math>";
			string compact = new CompactEncode().encode(mml);
			Assert.Equal("\\I{\U0001D540}+x", compact);
			Assert.Equal(mml.Replace("&Iopf;", "\U0001D540"), new CompactDecode().compactDecode(compact).ToString());
			// The pretty printer keeps that character whole between the tag spans.
			Assert.Contains("&lt;mi></span>\U0001D540<span", new PrettyMathml().toHtml(mml));
		}

		[Fact]
		public void compactFormRoundTripsInvisibleOperators()
		{
			string invisible = "<math><mn>2</mn><mo>&InvisibleTimes;</mo><mi>sin</mi><mo>&ApplyFunction;</mo><mi>x</mi></math>";
			string decoded = new CompactDecode().compactDecode(new CompactEncode().encode(invisible)).ToString();
			// Invisible times and apply function come back as the characters U+2062 and U+2061.
			Assert.Equal(invisible.Replace("&InvisibleTimes;", "\u2062").Replace("&ApplyFunction;", "\u2061"), decoded);
		}

		[Fact]
		public void prettyPrintEndsWithTheLastElement()
		{
			string html = new PrettyMathml().toHtml(FRACTION);
			// Every line ends with <br /> except the last, so the output ends with the closing
			// math tag span.
			Assert.StartsWith("<span class='tag'>&lt;math></span><br />", html);
			Assert.EndsWith("<span class='tag'>&lt;/mfrac></span><br /><span class='tag'>&lt;/math></span>", html);
			string narrow = new PrettyMathml().toNarrowHtml(FRACTION);
			// The narrow form puts a leaf element's opening tag, its text and its closing tag on
			// one line.
			Assert.Contains("&lt;mi></span>x<span class='tag'>&lt;/mi></span><br />", narrow);
			Assert.EndsWith("&lt;/math></span>", narrow);
		}

		[Fact]
		public void prettyPrintKeepsNoStateBetweenCalls()
		{
			string x = "<math><mi>x</mi></math>";
			PrettyMathml pretty = new PrettyMathml();
			pretty.toHtml(x);
			// Comparing a reused printer with fresh ones shows that an earlier call leaves nothing
			// behind that changes later output.
			Assert.Equal(new PrettyMathml().toHtml(x), pretty.toHtml(x));
			Assert.Equal(new PrettyMathml().toNarrowHtml(FRACTION), pretty.toNarrowHtml(FRACTION));
		}

		[Fact]
		public void mathMLKindsAnnotationsAndEntities()
		{
			Assert.True(MathMLUtils.isPresentationMathML(FRACTION));
			Assert.False(MathMLUtils.isContentMathML(FRACTION));
			Assert.True(MathMLUtils.isContentMathML("<math><apply><plus/><ci>x</ci><cn>1</cn></apply></math>"));
			string annotated = "<math><semantics><mi>x</mi><annotation encoding=\"application/json\">[[1,2]]</annotation></semantics></math>";
			Assert.Equal("<math><mi>x</mi></math>", MathMLUtils.removeStrokesAnnotation(annotated));
			// A semantics element with no annotation makes removeStrokesAnnotation throw Error.
			Assert.Throws<Error>(() => MathMLUtils.removeStrokesAnnotation("<math><semantics><mi>x</mi></math>"));
			Assert.Equal(0x3B1, new MathMLEntityResolver().resolveEntity("alpha"));
			// An unknown entity name gives -1 instead of an exception.
			Assert.Equal(-1, new MathMLEntityResolver().resolveEntity("nosuch"));
		}

		[Fact]
		public void comparatorComparesDiffsAndHighlights()
		{
			MathMLComparator comparator = new MathMLComparator();
			// Whitespace between elements is ignored. Malformed input compares false instead of
			// throwing.
			Assert.True(comparator.compare(FRACTION, "<math><mfrac> <mi>x</mi> <mn>2</mn></mfrac></math>"));
			Assert.False(comparator.compare(FRACTION, "<math><mfrac><mi>y</mi><mn>2</mn></mfrac></math>"));
			Assert.False(comparator.compare("<math><mi>x</mi>", FRACTION));
			string before = "<math><mi>x</mi><mo>+</mo><mn>1</mn></math>";
			string after = "<math><mi>x</mi><mo>-</mo><mn>1</mn><mn>3</mn></math>";
			// A changed token keeps its element, and its old and new text are wrapped in deleted
			// and added. An extra element is wrapped whole in added.
			Assert.Equal("<math><mi>x</mi><mo><deleted>+</deleted><added>-</added></mo><mn>1</mn><added><mn>3</mn></added></math>", comparator.diff(before, after));
			// When the roots differ, the diff is a changed element holding both of them.
			Assert.Equal("<changed><deleted><mi>a</mi></deleted><added><mn>1</mn></added></changed>", comparator.diff("<mi>a</mi>", "<mn>1</mn>"));
			comparator.setDiffTransformer(new DiffHighlighter());
			string highlighted = comparator.diff(before, after);
			// The default highlighter colours deleted parts #F0D6D6 and added parts #D5EACD.
			Assert.Contains("<mstyle mathbackground=\"#F0D6D6\"><mo>+</mo></mstyle><mstyle mathbackground=\"#D5EACD\"><mo>-</mo></mstyle>", highlighted);
			Assert.Contains("<mstyle mathbackground=\"#D5EACD\"><mn>3</mn></mstyle>", highlighted);
			// A deleted mglyph inside mtext splits the text into an mrow of two mtext elements,
			// and only the deleted one is highlighted.
			Assert.Contains("<mrow><mstyle mathbackground=\"#F0D6D6\"><mtext><mglyph /></mtext></mstyle><mtext>b</mtext></mrow>",
				comparator.diff("<math><mtext><mglyph/>b</mtext></math>", "<math><mtext>b</mtext></math>"));
		}

		[Fact]
		public void comparatorReadsEscapedTextAndTheXmlDeclaration()
		{
			MathMLComparator comparator = new MathMLComparator();
			// Escaped text stays escaped in the diff output.
			Assert.Equal("<math><mo>&lt;</mo><mtext>a &amp; b</mtext><mn><deleted>1</deleted><added>2</added></mn></math>",
				comparator.diff("<math><mo>&lt;</mo><mtext>a &amp; b</mtext><mn>1</mn></math>", "<math><mo>&lt;</mo><mtext>a &amp; b</mtext><mn>2</mn></math>"));
			string declared = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + FRACTION;
			Assert.True(comparator.compare(declared, declared));
			Assert.True(comparator.compare(declared, FRACTION));
			// compare ignores the XML declaration, and diff leaves it out of its output.
			Assert.Equal(FRACTION, comparator.diff(declared, declared));
		}

		[Fact]
		public void highlightColoursKeepTheirLeadingZeros()
		{
			MathMLComparator comparator = new MathMLComparator();
			DiffHighlighter highlighter = new DiffHighlighter();
			// As the asserts show, setColors takes the added colour first and the deleted colour
			// second. Colours are written as six hex digits, so 0x0000FF becomes #0000FF.
			highlighter.setColors(0x0000FF, 0x00FF00);
			comparator.setDiffTransformer(highlighter);
			string highlighted = comparator.diff("<math><mi>x</mi><mo>+</mo></math>", "<math><mi>x</mi><mo>-</mo><mn>3</mn></math>");
			Assert.Contains("<mstyle mathbackground=\"#00FF00\"><mo>+</mo></mstyle><mstyle mathbackground=\"#0000FF\"><mo>-</mo></mstyle>", highlighted);
			Assert.Contains("<mstyle mathbackground=\"#0000FF\"><mn>3</mn></mstyle>", highlighted);
		}
	}
}
