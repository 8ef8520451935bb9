using System;
using System.IO;
using com.belrabex.system;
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
		public void failsWithoutAClassOrWithAnUnknownOne()
		{
			Assert.Equal("Missing argument for main start class.", Assert.Throws<Exception>(() => Starter.Main(new string[0])).Message);
			Assert.Equal("Missing class no.Such", Assert.Throws<Exception>(() => Starter.Main(new string[] { "no.Such" })).Message);
		}
	}
}
