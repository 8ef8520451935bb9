/*
 * Tests the test-running framework by running a list of leaf tests through TestList and then using
 * its helpers directly. The run tests load the "framework" list from the data folder and register
 * Check under the "check" tag. Each Check records its id in a shared Parameters object, then
 * compares its expected text with its computed text after ${name} expansion. Reports go to a
 * random temp folder that Dispose removes. The other tests call Assertions, XmlComparer,
 * JSonComparer and Unserializer directly, with no list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.belrabex.std;
using com.belrabex.util.test;
using com.belrabex.util.xml;
using Xunit;

namespace CaldaRa.Tests
{
	public class TestFrameworkTest : IDisposable
	{
		/** The caller's configuration manager: ${name} expands to a parameter; remembers the leaf tests run. */
		public class Parameters : ConfigurationManager
		{
			/// <summary>
			/// Map from parameter name to value; getParameter returns null for a name that was
			/// never set.
			/// </summary>
			public Dictionary<string, string> values = new Dictionary<string, string>();
			public string ran = "";

			public void setParameter(string key, string value) { values[key] = value; }

			public string getParameter(string key) { return values.ContainsKey(key) ? values[key] : null; }

			/// <summary>
			/// Replaces each known ${key} in turn and leaves unknown placeholders untouched; with
			/// values {x: "hi"}, "${x}!" becomes "hi!".
			/// </summary>
			public string expand(string value)
			{
				foreach (KeyValuePair<string, string> p in values)
					value = value.Replace("${" + p.Key + "}", p.Value);
				return value;
			}
		}

		/** The caller's leaf test, written in a test list as &lt;check id="" expected="" computed=""/>. */
		public class Check : Test
		{
			private string id;
			private string expected;
			private string computed;

			public string getId() { return id; }
			public void setId(string id) { this.id = id; }
			public void setExpected(string expected) { this.expected = expected; }
			public void setComputed(string computed) { this.computed = computed; }

			public void test(Assertions ass)
			{
				// The cast requires the list's configuration manager to be a Parameters, which
				// run() arranges; any other manager throws InvalidCastException here.
				Parameters cm = (Parameters)ass.getConfigurationManager();
				// Appending before the assertion records every check that runs, passing or
				// failing, so a run of both reads "pass;fail;".
				cm.ran += id + ";";
				ass.testAssert(expected == cm.expand(computed), "expected " + expected + ", got " + cm.expand(computed));
			}
		}

		/** The caller's objects for the Unserializer: a list of items with a title and a note. */
		public class Item
		{
			public string name;
			public string text;
			public void setName(string name) { this.name = name; }
			public void setValue(string text) { this.text = text; }
		}

		public class Shelf
		{
			public string title;
			public string note;
			public List<Item> items = new List<Item>();
			public void setTitle(string title) { this.title = title; }
			/// <summary>
			/// Takes object because the Unserializer passes in the child it built; anything other
			/// than an Item throws on the cast.
			/// </summary>
			public void addItem(object item) { items.Add((Item)item); }
			public void addNote(string note) { this.note = note; }
		}

		/// <summary>
		/// A fresh random path for each test instance; it is not created here, so Dispose deletes
		/// it only if the run wrote to it.
		/// </summary>
		private string output = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// The test lists are read from data/testlist next to the test binaries.
		/// </summary>
		private string lists = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "testlist");

		public void Dispose()
		{
			if (Directory.Exists(output))
				Directory.Delete(output, true);
		}

		/// <summary>
		/// Configures the list fully (tag class, configuration manager, output folder, only-failed
		/// flag) before it loads and executes, then returns it so callers can read failed and the
		/// HTML report.
		/// </summary>
		private TestList run(Parameters cm, bool onlyFailed)
		{
			TestList list = new TestList();
			list.addClass("check", typeof(Check));
			list.setConfigurationManager(cm);
			list.setOutputFolder(output);
			list.setOnlyFailed(onlyFailed);
			list.loadTestList("framework", lists);
			list.execute();
			return list;
		}

		[Fact]
		public void testListRunsTheListAndWritesTheReports()
		{
			Parameters cm = new Parameters();
			TestList list = run(cm, false);
			// The list holds one passing and one failing check, so the run is marked failed, and
			// both ids appear in execution order.
			Assert.True(list.failed);
			Assert.Equal("pass;fail;", cm.ran);
			string html = File.ReadAllText(Path.Combine(output, "framework.html"));
			Assert.Contains("<b>cases.xml</b> <font color='red'>failed</font> 1/2", html);
			Assert.Contains("expected bye, got hello", html);
			Assert.Equal(html, list.getHtmlReport());
			Assert.Equal("<test-results><test-result id=\"cases.xml\">"
				+ "<test-result id=\"pass\"><ntests>1</ntests><nerrors>0</nerrors><status>ok</status></test-result>"
				+ "<test-result id=\"fail\"><ntests>1</ntests><nerrors>1</nerrors><status>failed</status></test-result>"
				+ "<ntests>2</ntests><nerrors>1</nerrors><status>failed</status></test-result></test-results>",
				File.ReadAllText(Path.Combine(output, "framework.xml")));
		}

		[Fact]
		public void onlyFailedRerunsOnlyTheFailure()
		{
			// The first run leaves its results in this instance's output folder; the second, with
			// onlyFailed, runs just "fail" and still counts as failed.
			run(new Parameters(), false);
			Parameters cm = new Parameters();
			TestList list = run(cm, true);
			Assert.Equal("fail;", cm.ran);
			Assert.True(list.failed);
		}

		[Fact]
		public void assertionsCountErrorsAndCompareXml()
		{
			Assertions ass = new Assertions();
			ass.setId("x");
			ass.setBaseDir(null);
			ass.testAssert(true, "fine");
			ass.testAssert(false, "a<b");
			ass.testAssertXML("<a><b/></a>", "<a>\n <b/>\n</a>", "left", "right", "same");
			ass.testAssertXML("<a><b/></a>", "<a><c/></a>", "left", "right", "other");
			// Each testAssert and testAssertXML counts once, giving 4. The whitespace-only XML
			// difference passes, so only "a<b" and "other" are errors. Messages are prefixed with
			// the id, and markup in them is escaped.
			Assert.Equal(4, ass.n);
			Assert.Equal(2, ass.errors);
			Assert.Equal("For id=x. <pre>a&lt;b</pre>", ass.messages[0]);
			Assert.StartsWith("For id=x. other<br/><pre>", ass.messages[1]);
		}

		[Fact]
		public void xmlComparerComparesEqualDifferentAndDifferentRoots()
		{
			XmlComparer c = new XmlComparer();
			// Whitespace between elements is ignored; a differing attribute makes compare false,
			// and detail shows the left value in green and the right one in red.
			Assert.True(c.compare(WXmlUtils.parseXML("<a x='1'><b>t</b></a>"), WXmlUtils.parseXML("<a x='1'> <b>t</b> </a>")));
			Assert.False(c.compare(WXmlUtils.parseXML("<a x='1'><b/></a>"), WXmlUtils.parseXML("<a x='2'><b/></a>")));
			Assert.Contains("<font color='green'> x=\"1\"</font><font color='red'> x=\"2\"</font>", c.detail("l", "r"));
			// When the root names differ, getXml holds the two roots prefixed left_ and right_,
			// for documents and elements alike.
			Assert.False(c.compare(WXmlUtils.parseXML("<a/>"), WXmlUtils.parseXML("<b/>")));
			Assert.Equal("<left_a /><right_b />", c.getXml().ToString());
			Assert.False(c.compare(WXmlUtils.getDocumentElement(WXmlUtils.parseXML("<a/>")), WXmlUtils.getDocumentElement(WXmlUtils.parseXML("<b/>"))));
			Assert.Equal("<left_a /><right_b />", c.getXml().ToString());
		}

		[Fact]
		public void jsonComparerMarksTheDifferences()
		{
			JSonComparer c = new JSonComparer();
			// Key order does not matter. The differences view marks left-only values in green and
			// right-only values in red, as the missing "c" and the changed array item show.
			Assert.True(c.compare("{\"a\":[1,2],\"b\":\"x\"}", "{\"b\":\"x\",\"a\":[1,2]}"));
			Assert.False(c.compare("{\"a\":[1,2],\"b\":\"x\"}", "{\"a\":[1,3],\"c\":true}"));
			Assert.Equal("<html><body>{<br />&nbsp;&nbsp;a:[1,<font color='green'>2</font><font color='red'>3</font>],<br />&nbsp;&nbsp;"
				+ "b:<font color='green'>'x'</font>,<br />&nbsp;&nbsp;c:<font color='red'>true</font><br />}</body></html>", c.getDifferences());
			Assert.True(c.compare("{\"a\":null,\"b\":[null,1]}", "{\"a\":null,\"b\":[null,1]}"));
			Assert.False(c.compare("{\"a\":null}", "{\"a\":1}"));
			Assert.Contains("a:<font color='green'>null</font><font color='red'>1</font>", c.getDifferences());
		}

		[Fact]
		public void unserializerBuildsObjectsFromXml()
		{
			// Tag names map to types. Attributes go to setX, registered child tags become objects
			// passed to addX, the unregistered note passes its inner markup to addNote, and text
			// goes to setValue, so an empty item leaves text null.
			Hash<System.Type> classes = new Hash<System.Type>();
			classes.set("shelf", typeof(Shelf));
			classes.set("item", typeof(Item));
			Shelf s = (Shelf)new com.belrabex.util.test.Unserializer(classes).unserialize(WXmlUtils.parseXML(
				"<shelf title='books'><item name='one'>first</item><note>a <i>b</i></note><item name='two'/></shelf>"));
			Assert.Equal("books", s.title);
			Assert.Equal("a <i>b</i>", s.note);
			Assert.Equal(2, s.items.Count);
			Assert.Equal("one", s.items[0].name);
			Assert.Equal("first", s.items[0].text);
			Assert.Null(s.items[1].text);
		}
	}
}
