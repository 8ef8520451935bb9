/*
 * Checks the runtime containers and helpers: Hash, Array, Iterator, Xml with XmlIterator,
 * big-endian Bytes output and input, Std parsing, SortedHash, StringTools.urlEncode and BaseCode.
 */
using com.belrabex.std;
using com.belrabex.util.type;
using Xunit;

namespace CaldaRa.Tests
{
	public class RuntimeTest
	{
		[Fact]
		public void hashGivesDefaultForAMissingKey()
		{
			Hash<string> h = new Hash<string>();
			h.set("a", "1");
			Assert.Null(h.get("b"));
			Assert.True(h.remove("a"));
			Assert.False(h.exists("a"));
			// A missing key gives the value type's default: null for strings and 0 for int.
			Assert.Equal(0, new Hash<int>().get("x"));
		}

		[Fact]
		public void arraySpliceReturnsTheRemovedAndInsertShifts()
		{
			Array<string> a = Std.split("a,b,c,d", ",");
			// splice(1, 2) removes and returns b and c, leaving a,d; insert(1, "x") then shifts d
			// one place right.
			Assert.Equal("b,c", a.splice(1, 2).join(","));
			a.insert(1, "x");
			Assert.Equal("a,x,d", a.join(","));
			Assert.Equal("d", a.peek());
			Assert.True(a.remove("x"));
			Assert.Equal("a,d", a.join(","));
		}

		[Fact]
		public void iteratorHasNextCanBeAskedTwice()
		{
			Iterator<string> it = Std.split("a,b", ",").iterator();
			Assert.True(it.hasNext());
			Assert.True(it.hasNext());
			Assert.Equal("a", it.next());
			Assert.Equal("b", it.next());
			Assert.False(it.hasNext());
		}

		[Fact]
		public void xmlRemovesChildrenThroughTheNodeAndItsIterator()
		{
			Xml a = Xml.parse("<a><b/><c/><d/></a>").firstElement();
			// A node that is not among the children is not removed, and the call gives false.
			Assert.False(a.removeChild(a.createElement("e")));
			XmlIterator it = new XmlIterator(a);
			while (it.hasNext())
				if (it.next().nodeName == "c")
					it.remove();
			Assert.Equal("<a><b /><d /></a>", a.toString());
		}

		[Fact]
		public void bytesAreReadAndWrittenBigEndian()
		{
			BytesOutput o = new BytesOutput();
			// Only the low 16 bits are written, so -2 becomes fffe; readInt16 sign-extends it back
			// to -2.
			o.writeUInt16(-2);
			o.writeInt32(0x01020304);
			Bytes b = o.getBytes();
			Assert.Equal("fffe01020304", b.toHex());
			BytesInput i = new BytesInput(b);
			Assert.Equal(-2, i.readInt16());
			Assert.Equal(0x01020304, i.readInt32());
			// Reading past the last byte throws Error.
			Assert.Throws<Error>(() => i.readByte());
		}

		[Fact]
		public void stdParsesHexAndCodePointsAboveTheBasicPlane()
		{
			Assert.Equal(255, Std.parseInt("0xFF"));
			Assert.Equal(-12, Std.parseInt("-12"));
			// U+1D400 needs a surrogate pair, so the string has two UTF-16 units.
			Assert.Equal(2, Std.fromCharCode(0x1D400).Length);
			Assert.False(Std.@is(null, typeof(string)));
		}

		[Fact]
		public void sortedHashKeepsInsertionOrderAndPushDropsTheOldest()
		{
			SortedHash<int> h = new SortedHash<int>();
			h.set("b", 1);
			h.set("a", 2);
			h.push("c", 3, 3);
			// Pushing an existing key moves it to the end: b,a,c becomes a,c,b.
			h.push("b", 4, 3);
			Assert.Equal("a,c,b", h.getSortedKeys().join(","));
			// With a limit of 3, a fourth key drops the oldest one, a.
			h.push("d", 5, 3);
			Assert.Equal("c,b,d", h.getSortedKeys().join(","));
			Assert.False(h.exists("a"));
		}

		[Fact]
		public void urlEncodeEscapesAUriComponent()
		{
			// Unlike the form encoding that callURL posts, a space becomes %20 here, and '/', '?',
			// '#', '+' and '%' are escaped too.
			Assert.Equal("a%20b%26c%3Dd%2F%C3%A9%3F%23%2B%25", StringTools.urlEncode("a b&c=d/é?#+%"));
		}

		[Fact]
		public void baseCodeDecodesPaddedBase64()
		{
			BaseCode code = new BaseCode(Bytes.ofString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/"));
			Assert.Equal("Zm9v", code.encodeBytes(Bytes.ofString("foo")).toString());
			// The '=' padding is consumed, so "Zm8=" decodes to two bytes.
			Assert.Equal("fo", code.decodeBytes(Bytes.ofString("Zm8=")).toString());
		}
	}
}
