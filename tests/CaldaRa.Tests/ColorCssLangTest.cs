/*
 * Tests for CSS helpers, Color conversions, Translator and the Words-backed translator container,
 * each checked by exact output. Each test builds its input inline. Several tests join results with
 * "|" so that one assertion checks many values. The container tests also pin which language a
 * request falls back to and where failures surface.
 */
using com.belrabex.std;
using com.belrabex.util.css;
using com.belrabex.util.graphics;
using com.belrabex.util.lang;
using Xunit;

namespace CaldaRa.Tests
{
	public class ColorCssLangTest
	{
		[Fact]
		public void cssUtilsConvertsColoursPixelsAndCssHashes()
		{
			// colorToInt trims surrounding spaces and expands the three-digit form by doubling
			// each digit: #abc becomes aa bb cc, so 0xaabbcc.
			Assert.Equal(0xaabbcc, CSSUtils.colorToInt(" #abc "));
			Assert.Equal(0xffebcd, CSSUtils.colorToInt("blanchedalmond"));
			Assert.Equal(0xffe4c4, CSSUtils.colorToInt("bisque"));
			// An unknown name gives 0, the same value black would give.
			Assert.Equal(0, CSSUtils.colorToInt("nosuchcolour"));
			Assert.Equal("blanchedalmond", CSSUtils.colorToName("#ffebcd"));
			// intToColor writes six uppercase hex digits after a "#".
			Assert.Equal("#FF8000", CSSUtils.intToColor(0xff8000));
			// Traced: "12px" gives 12, "10pt" gives 13 (10 × 96 / 72 = 13.3), a bare "7" gives 7,
			// "50%" gives 50, and "50" without "%" gives 0.
			Assert.Equal("12|13|7|50|0", CSSUtils.pixelsToInt("12px") + "|" + CSSUtils.pixelsToInt("10pt") + "|" + CSSUtils.pixelsToInt("7")
					+ "|" + CSSUtils.percentageToFloat("50%") + "|" + CSSUtils.percentageToFloat("50"));
			// The segment "broken" has no colon and is dropped. The quotes around the family are
			// stripped, and hyphenated keys are stored in camelCase.
			Hash<string> css = CSSUtils.cssToHash("font-family: 'Times New Roman'; background-color: red; broken");
			Assert.Equal("Times New Roman", css.get("fontFamily"));
			// hashToCss restores hyphenated keys and joins pairs with ";" without spaces. It
			// re-quotes the value that contains spaces and writes background-color first, not in
			// input order.
			Assert.Equal("background-color:red;font-family:'Times New Roman'", CSSUtils.hashToCss(css));
		}

		[Fact]
		public void pixelsToIntReadsTheLeadingIntegerAsHaxeDoes()
		{
			// Only a leading integer with px is read. The sign is kept, reading stops at the dot
			// ("12.5px" gives 12), and "em", letters or an empty string give 0.
			Assert.Equal("-7|12|0|0|0", CSSUtils.pixelsToInt("-7px") + "|" + CSSUtils.pixelsToInt("12.5px") + "|" + CSSUtils.pixelsToInt("12em")
					+ "|" + CSSUtils.pixelsToInt("abc") + "|" + CSSUtils.pixelsToInt(""));
		}

		[Fact]
		public void colorConvertsTextIntAndCss()
		{
			Color c = Color.fromText("black");
			// setInt replaces the colour built from "black", and toText returns the name of the
			// new value.
			c.setInt(0xff0000);
			Assert.Equal("red", c.toText());
			Assert.Equal("#000000", Color.fromText("black").toCSSHex());
			// The alpha in {r,g,b,a} is a 0–1 fraction, and 0.5 is written as 7F after RGB. With
			// alpha 1 only six digits are written.
			Assert.Equal("#FF00007F", Color.fromText("{255,0,0,0.5}").toCSSHex());
			Assert.Equal("#FF0000", Color.fromText("{255,0,0,1}").toCSSHex());
			Assert.Equal("{0,128,255}", Color.fromText("#0080FF").toKernelRGB());
			// #RRGGBBAA text is reordered to ARGB: 00ff00 with alpha 80 gives 0x8000ff00, which
			// needs an unchecked cast because it exceeds int.MaxValue.
			Assert.Equal(unchecked((int) 0x8000ff00), Color.fromText("#00ff0080").toIntARGB());
			// fromIntARGB takes the top byte as alpha, which toCSSHex writes last.
			Assert.Equal("#10203040", Color.fromIntARGB(0x40102030).toCSSHex());
			// The dark colour 0x102030 gets white as its opposite.
			Assert.Equal("white", Color.fromInt(0x102030).getBlackOrWhiteOpposite().toText());
			Assert.False(Color.isValidTextColor("#12"));
			Error e = Assert.Throws<Error>(() => Color.fromText("nonsense"));
			Assert.Equal("Unrecognized color string: nonsense", e.Message);
			// The message appends the input unchanged, even when the input is empty.
			Assert.Equal("Unrecognized color string: ", Assert.Throws<Error>(() => Color.fromText("")).Message);
		}

		[Fact]
		public void translatorTranslatesFromArrayAndHash()
		{
			// Each language is an array of groups of [key, value] pairs, and a "lang" pair names
			// the language. Both of the es groups are read.
			string[][][][] source = {
				new[] { new[] { new[] { "lang", "en" }, new[] { "yes", "yes" } } },
				new[] { new[] { new[] { "lang", "es" }, new[] { "yes", "sí" } }, new[] { new[] { "no", "no" } } }
			};
			Translator es = Translator.newTranslatorFromArray("es", source);
			// Unknown keys come back unchanged, and null gives an empty string.
			Assert.Equal("sí|no|maybe|", es.t("yes") + "|" + es.t("no") + "|" + es.t("maybe") + "|" + es.t(null));
			// A language missing from the array gives an empty translator, not an error.
			Assert.True(Translator.newTranslatorFromArray("fr", source).isEmpty());
			Hash<string> words = new Hash<string>();
			words.set("yes", "oui");
			Assert.Equal("oui", Translator.newTranslatorFromHash("fr", words).t("yes"));
		}

		[Fact]
		public void containerPicksAnAvailableLanguage()
		{
			WordsTranslatorContainer c = WordsTranslatorContainer.newTranslatorContainerFromWords(new Words("caldara", Std.split("ca,en,es,pt_br", ",")), "fr");
			// Requests are trimmed and matched case-insensitively, and "-" matches "_". An
			// unlisted region falls back to its language (es-MX to es), and an unlisted language
			// (de) falls back to en.
			Assert.Equal("es|pt_br|es|en", c.getAvailableLang(" ES") + "|" + c.getAvailableLang("pt-BR") + "|" + c.getAvailableLang("es-MX") + "|" + c.getAvailableLang("de"));
			c = WordsTranslatorContainer.newTranslatorContainerFromWords(new Words("caldara", Std.split("ca,es", ",")), "fr");
			// Without en, de falls back to ca, the first listed language here.
			Assert.Equal("ca", c.getAvailableLang("de"));
			// An empty language list fails when the container is built.
			Error e = Assert.Throws<Error>(() => WordsTranslatorContainer.newTranslatorContainerFromWords(new Words("caldara", new Array<string>()), "en"));
			Assert.Equal("There are no available languages.", e.Message);
		}

		[Fact]
		public void translatorLoadsTheWordsTheCallerEmbeds()
		{
			Words words = new Words("app", Std.split("es,en", ","));
			new Words("en", new Array<string>()); // a resource named like a language does not make that language loaded
			WordsTranslatorContainer c = WordsTranslatorContainer.newTranslatorContainerFromWords(words, "en");
			// es-MX resolves to es and de to en, and each translator holds the words of its
			// resolved language.
			Translator es = c.getTranslator("es-MX"), en = c.getTranslator("de");
			// A key without a translation ("maybe") comes back unchanged.
			Assert.Equal("es:sí|no|Abrir|maybe", es.getLang() + ":" + es.t("yes") + "|" + es.t("no") + "|" + es.t("open") + "|" + es.t("maybe"));
			Assert.Equal("en:yes|Open|maybe", en.getLang() + ":" + en.t("yes") + "|" + en.t("open") + "|" + en.t("maybe"));
		}

		[Fact]
		public void wordsRefuseAMissingLanguage()
		{
			Words words = new Words("nowords", Std.split("es", ","));
			// es is listed, but the "nowords" resource has nothing for it, so loading fails.
			Error e = Assert.Throws<Error>(() => words.loadLanguage("es", Translator.newTranslatorFromHash("es", new Hash<string>())));
			Assert.Equal("Language resource \"es\" not found.", e.Message);
			// Through the container, the same failure appears only when a translator is requested,
			// not when the container is built.
			e = Assert.Throws<Error>(() => WordsTranslatorContainer.newTranslatorContainerFromWords(words, "es").getTranslator("es"));
			Assert.Equal("Language resource \"es\" not found.", e.Message);
			// getTypes needs a loaded language, and the failed loads above leave es unloaded.
			e = Assert.Throws<Error>(() => words.getTypes("es"));
			Assert.Equal("Language \"es\" not loaded.", e.Message);
		}
	}
}
