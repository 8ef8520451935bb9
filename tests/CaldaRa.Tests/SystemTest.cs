/*
 * Checks the system helpers: IniFile reading and writing, PropertiesTools, Utf8, Base64, Md5Tools,
 * Calendar, FileLock and Storage. xUnit creates a new instance for each test, so each test gets
 * its own temporary folder from the field initializer, and Dispose deletes it with its contents.
 * The Calendar test starts a child process with its own time zone. That process reruns this
 * class's static main through the Starter, and the test reads back what it prints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.belrabex.std;
using com.belrabex.system;
using com.belrabex.util.sys;
using com.belrabex.util.type;
using Xunit;

namespace CaldaRa.Tests
{
	public class SystemTest : IDisposable
	{
		private string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "caldara-" + Guid.NewGuid().ToString("N"))).FullName;

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private static string dataFile(string name)
		{
			// Test data is looked up beside the test binaries, under data/system.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "system", name);
		}

		[Fact]
		public void iniFileSkipsCommentsUnquotesAndUnescapes()
		{
			Hash<string> p = IniFile.newIniFileFromFilename(dataFile("settings.ini")).getProperties();
			Assert.Equal("Hand service", p.get("name"));
			Assert.Equal("C:\\caldara\\bin", p.get("path"));
			Assert.Equal("line1\nline2\tend", p.get("greeting"));
			Assert.Equal(3, Arrays.fromIterator(p.keys()).Length);
			// A missing file gives empty properties instead of an exception.
			Assert.False(IniFile.newIniFileFromFilename(dataFile("missing.ini")).getProperties().keys().hasNext());
		}

		[Fact]
		public void propertiesToStringSortsEscapesAndReadsBack()
		{
			Hash<string> h = new Hash<string>();
			h.set("b", "x\\y\tz");
			h.set("a", "1\r\n2");
			string text = IniFile.propertiesToString(h);
			// Keys come out sorted, a before b, one per line. Backslash, tab, CR and LF are
			// escaped, so reading the text back restores the original values.
			Assert.Equal("a=1\\r\\n2\nb=x\\\\y\\tz\n", text);
			Hash<string> back = IniFile.newIniFileFromString(text).getProperties();
			Assert.Equal("1\r\n2", back.get("a"));
			Assert.Equal("x\\y\tz", back.get("b"));
			Error e = Assert.Throws<Error>(() => IniFile.newIniFileFromString("; header\na=1\nbroken"));
			Assert.Contains("line 3 no equal sign", e.Message);
		}

		[Fact]
		public void propertiesToolsConvertsBetweenDictionaryAndHash()
		{
			Dictionary<string, string> props = PropertiesTools.newProperties();
			PropertiesTools.setProperty(props, "k", "v");
			Assert.Equal("v", PropertiesTools.getProperty(props, "k", "d"));
			Assert.Equal("d", PropertiesTools.getProperty(props, "none", "d"));
			Assert.Null(PropertiesTools.getProperty(props, "none"));
			Hash<string> h = PropertiesTools.fromProperties(props);
			h.set("k2", "v2");
			// fromProperties copies the entries, so adding to the Hash leaves the dictionary
			// unchanged.
			Assert.False(props.ContainsKey("k2"));
			Dictionary<string, string> back = PropertiesTools.toProperties(h);
			Assert.Equal("v", back["k"]);
			Assert.Equal("v2", back["k2"]);
		}

		[Fact]
		public void utf8CountsACharacterAboveTheBasicPlaneAsOne()
		{
			string s = "a" + Utf8.uchr(0x1D400) + "b";
			// Lengths and positions count code points: a, U+1D400 and b make 3, though the string
			// holds 4 UTF-16 units.
			Assert.Equal(3, Utf8.getLength(s));
			Assert.Equal(0x1D400, Utf8.charCodeAt(s, 1));
			Assert.Equal(Utf8.uchr(0x1D400) + "b", Utf8.sub(s, 1, 2));
			Iterator<int> it = Utf8.getIterator(s);
			Assert.Equal('a', it.next());
			Assert.Equal(0x1D400, it.next());
			Assert.Equal('b', it.next());
			Assert.False(it.hasNext());
			byte[] bytes = Utf8.toBytes(s);
			// In UTF-8 that is 1 byte for a, 4 for U+1D400 and 1 for b.
			Assert.Equal(6, bytes.Length);
			Assert.Equal(s, Utf8.fromBytes(bytes));
		}

		[Fact]
		public void base64EncodesWithPaddingAndDecodes()
		{
			Base64 b = new Base64();
			Assert.Equal("Zm9vYg==", b.encodeBytes(Bytes.ofString("foob")).toString());
			Assert.Equal("foob", b.decodeBytes(Bytes.ofString("Zm9vYg==")).toString());
			// Input without its padding is refused with FormatException.
			Assert.Throws<FormatException>(() => b.decodeBytes(Bytes.ofString("Zm9vYg")));
		}

		[Fact]
		public void md5ToolsGivesLowerCaseHex()
		{
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Tools.encodeString("abc"));
			// These are the standard MD5 digests of "abc" and of zero bytes.
			Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Md5Tools.encodeBytes(Bytes.alloc(0)));
		}

		[Fact]
		public void calendarAddsDaysOnTheLocalClock()
		{
			// The local zone is read once per process: the days are added by the Starter in a mono process on Madrid's clock
			ProcessStartInfo info = new ProcessStartInfo("mono", "CaldaRa.exe \"CaldaRa.Tests.SystemTest, CaldaRa.Tests\"");
			// The child runs CaldaRa.exe with the assembly-qualified name of this class, so the
			// Starter calls main below. TZ sets the child's zone, and UseShellExecute must be off
			// for its output to be redirected.
			info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
			info.EnvironmentVariables["TZ"] = "Europe/Madrid";
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			Process mono = Process.Start(info);
			// The output is read to the end before WaitForExit, so a full pipe cannot block the
			// child.
			string output = mono.StandardOutput.ReadToEnd();
			mono.WaitForExit();
			// The expected output is the zone id, then 0 for the epoch plus no days, then 47 hours
			// for two days across the clock change, one hour short of 48.
			Assert.Equal("Europe/Madrid|0|47", output);
		}

		// Run by calendarAddsDaysOnTheLocalClock: no day from the epoch; the hours from noon on 30 March 2024 (the clock moves on 31 March) to noon two days later.
		public static void main(string[] args)
		{
			Calendar c = new Calendar(0);
			c.addDays(0);
			// The start is a fixed millisecond time. Subtracting it and dividing by 3 600 000
			// turns the span into hours.
			Calendar spring = new Calendar(1711796400000.0);
			spring.addDays(2);
			Console.Write(TimeZoneInfo.Local.Id + "|" + c.getTimeInMillis() + "|" + (spring.getTimeInMillis() - 1711796400000.0) / 3600000);
		}

		[Fact]
		public void fileLockIsExclusiveUntilReleased()
		{
			string file = Path.Combine(folder, "data.txt");
			FileLock l = FileLock.getLock(file, 10, 100);
			Assert.True(File.Exists(file + ".lock"));
			// While the lock file exists, a second getLock fails with Error.
			Assert.Throws<Error>(() => FileLock.getLock(file, 10, 50));
			l.release();
			Assert.False(File.Exists(file + ".lock"));
			// After release, the lock can be taken again at once.
			FileLock.getLock(file, 10, 0).release();
		}

		[Fact]
		public void storageWritesAppendsReadsAndLists()
		{
			Storage sub = Storage.newStorage(Path.Combine(folder, "sub"));
			Assert.False(sub.exists());
			sub.mkdirs();
			Assert.True(sub.isDirectory());
			Storage f = Storage.newStorage(Path.Combine(folder, "a.txt"));
			f.write("one");
			f.append(" two");
			Assert.Equal("one two", f.read());
			// list gives bare names, not paths, in the order shown.
			Assert.Equal(new string[] { "a.txt", "sub" }, Storage.newStorage(folder).list());
		}
	}
}
