/*
 * Checks that Starter.Main runs the static main of the class named by its first argument and fails
 * cleanly otherwise. It also checks sign and size cases of LargeInteger.
 */
using System;
using System.IO;
using com.belrabex.system;
using com.belrabex.util.math;
using Xunit;

namespace CaldaRa.Tests
{
	public class StarterTest
	{
		[Fact]
		public void runsTheStaticMainOfTheNamedClass()
		{
			StringWriter output = new StringWriter();
			TextWriter previous = Console.Out;
			// Console output is captured and then restored in finally, so a failing Main still
			// leaves later tests writing to the real console.
			Console.SetOut(output);
			try
			{
				Starter.Main(new string[] { "com.belrabex.util.math.LargeInteger" });
			}
			finally
			{
				Console.SetOut(previous);
			}
			Assert.Contains("Testing several operations", output.ToString());
		}

		[Fact]
		public void largeIntegerKeepsTheSign()
		{
			Assert.Equal(-1, LargeInteger.newLargeInteger(-5).CompareTo(LargeInteger.newLargeInteger(3)));
			Assert.Equal(-1, LargeInteger.newLargeInteger(-5).CompareTo(LargeInteger.newLargeInteger(-3)));
			Assert.Equal(-24, LargeInteger.newLargeInteger(-24).intValue());
			// 4294967296 is 2^32, just past the 32-bit range, so longValue has to carry it.
			Assert.Equal(4294967296.0, LargeInteger.newLargeInteger2("4294967296").longValue());
			Assert.Equal(-1099511627781.0, LargeInteger.newLargeInteger2("-1099511627781").longValue());
			// (-24)^7 = -4586471424. An odd power keeps the minus sign, and the result needs more
			// than 32 bits; the value must compare equal after a round trip through its string.
			LargeInteger power = LargeInteger.newLargeInteger(-24).power(LargeInteger.newLargeInteger(7));
			Assert.Equal(0, LargeInteger.newLargeInteger2(power.ToString()).CompareTo(power));
		}

		[Fact]
		public void failsWithoutAClassOrWithAnUnknownOne()
		{
			// No argument and an unknown class name each throw a plain Exception with these
			// messages.
			Assert.Equal("Missing argument for main start class.", Assert.Throws<Exception>(() => Starter.Main(new string[0])).Message);
			Assert.Equal("Missing class no.Such", Assert.Throws<Exception>(() => Starter.Main(new string[] { "no.Such" })).Message);
		}
	}
}
