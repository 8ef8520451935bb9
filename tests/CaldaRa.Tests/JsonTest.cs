/*
 * Checks the JSon codec end to end. It covers decoding of strings, numbers, keywords, nested
 * arrays and objects, encoding back to text, comparison with a tolerance, the typed getters,
 * hexadecimal integers and parse error messages. It also checks the JsonAPIResponse builder.
 * Expected outputs are exact strings, so key order and number formatting are part of what is
 * checked.
 */
using com.belrabex.std;
using com.belrabex.util.json;
using Xunit;

namespace CaldaRa.Tests
{
	public class JsonTest
	{
		[Fact]
		public void decodeAndEncodeRoundTripNestedValues()
		{
			string text = "{\"s\":\"a\\\"b\\\\c\\n\\td\\u00e9€𝑥\",\"n\":-42,\"x\":2.5,\"e\":1.5e-3,\"ok\":true,\"no\":false,\"list\":[1,[\"ü\",{}],[],{\"k\":0x1F}]}";
			object o = JSon.decode(text);
			string back = JSon.encode(o);
			Assert.Equal("{\"s\":\"a\\\"b\\\\c\\n\\tdé€𝑥\",\"n\":-42,\"x\":2.5,\"e\":0.0015,\"ok\":true,\"no\":false,\"list\":[1,[\"ü\",{}],[],{\"k\":31}]}", back);
			// compare takes a tolerance for floating values, and null does not match a number.
			Assert.True(JSon.compare(o, JSon.decode(back), 1e-9));
			Assert.False(JSon.compare(JSon.decode("[null]"), JSon.decode("[1]"), 1e-9));
			Hash<object> h = JSon.getHash(o);
			Assert.Equal("a\"b\\c\n\tdé€𝑥", JSon.getString(h.get("s")));
			Assert.Equal(-42, JSon.getInt(h.get("n")));
			Assert.Equal(0.0015, JSon.getFloat(h.get("e")));
			Assert.True(JSon.getBoolean(h.get("ok")));
			Array<object> list = JSon.getArray(h.get("list"));
			Assert.Equal("ü", JSon.getString(JSon.getArray(list[1])[0]));
			Assert.Equal(31, JSon.getInt(JSon.getHash(list[3]).get("k")));
			Assert.Equal("{\"a\":null,\"b\":[1,null]}", JSon.encode(JSon.decode("{\"a\":null,\"b\":[1,null]}")));
		}

		[Fact]
		public void decodeRefusesMalformedInput()
		{
			// The thrown Error carries the parser's message; after a value, it names both allowed
			// characters.
			Assert.Equal("Expected ',' or ']'.", Assert.Throws<Error>(() => JSon.decode("[1 2]")).Message);
		}

		[Fact]
		public void decodeReadsKeywordsExponentsHexAndSurrogateEscapesAsWholeDocuments()
		{
			Assert.Equal(StdBoolean.TRUE, JSon.decode("true"));
			Assert.Equal(StdBoolean.FALSE, JSon.decode("false"));
			Assert.Null(JSon.decode("null"));
			Assert.Equal(6.02e23, JSon.decode("6.02E+23"));
			Assert.Equal(250.0, JSon.decode("2.5e+2"));
			Assert.Equal(1e21, JSon.decode(JSon.encode(1e21)));
			Assert.Equal(254, JSon.decode(JSon.encode(new JSonIntegerFormat(254, JSonIntegerFormat.HEXADECIMAL))));
			Assert.Equal("\U0001D465", JSon.decode("\"\\ud835\\udc65\""));
			Assert.Equal("a/b\bc\fd", JSon.decode("\"a\\/b\\bc\\fd\""));
			// 1700000000000 is beyond the 32-bit range, so it decodes as a long; getFloat still
			// converts it to a double.
			Assert.Equal(1700000000000L, JSon.decode("1700000000000"));
			Assert.Equal(1700000000000.0, JSon.getFloat(JSon.decode("1700000000000")));
			// A string with no closing quote fails with "End of string".
			Assert.Equal("End of string", Assert.Throws<Error>(() => JSon.decode("[\"ab")).Message);
		}

		[Fact]
		public void integerFormatWritesHexadecimal()
		{
			Hash<object> h = new Hash<object>();
			h.set("c", new JSonIntegerFormat(255, JSonIntegerFormat.HEXADECIMAL));
			h.set("m", new JSonIntegerFormat(-1, JSonIntegerFormat.HEXADECIMAL));
			// -1 prints as 0xFFFFFFFF, its 32-bit two's complement, and 255 prints as 0xFF.
			// Decoding 0xFF gives 255 again.
			Assert.Equal("{\"c\":0xFF,\"m\":0xFFFFFFFF}", JSon.encode(h));
			Assert.Equal(255, JSon.getInt(JSon.getHash(JSon.decode(JSon.encode(h))).get("c")));
		}

		[Fact]
		public void apiResponseWritesOkWarningAndErrorAnswers()
		{
			JsonAPIResponse r = new JsonAPIResponse();
			r.addResult("a", "1");
			Assert.Equal("{\"result\":{\"a\":\"1\"},\"status\":\"ok\"}", r.getResponse());
			r.addWarning("slow");
			r.setStatus(JsonAPIResponse.STATUS_WARNING);
			// Warnings and errors come before result, and status comes last.
			Assert.Equal("{\"warnings\":[\"slow\"],\"result\":{\"a\":\"1\"},\"status\":\"warning\"}", r.getResponse());
			r.addError("bad \"input\"");
			r.setStatus(JsonAPIResponse.STATUS_ERROR);
			// Once errors are added and the status is error, the result is dropped from the
			// response and getResult gives null.
			Assert.Equal("{\"errors\":[\"bad \\\"input\\\"\"],\"status\":\"error\"}", r.getResponse());
			Assert.Null(r.getResult());
		}
	}
}
