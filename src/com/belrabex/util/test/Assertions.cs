using System;
using com.belrabex.std;
using Type = com.belrabex.std.Type;
namespace com.belrabex.util.test {
	/// <summary>Collects all assertions while runing a test.</summary>
	public class Assertions {
		/// <summary>
		/// Defaults: files go under "./." and every test runs, because a null assertsToRun means no
		/// level-1 filter.
		/// </summary>
		public Assertions(){    	messages = new Array<string>();
			output = ".";
			basePath = ".";
			onlyFailed = false;
			assertsToRun = null;
			
		}
		
		
		
		
		
		/// <summary>The number of assertions tested.</summary>
		public int n;
		/// <summary>The number of assertions that failed.</summary>
		public int errors;
		/// <summary>The messages of the assertions that failed.</summary>
		public Array<string> messages;
		/// <summary>The test ID.</summary>
		public string id;
		/// <summary>The output directory for images
		/// @see com.belrabex.util.test.Assertions#basePath
		///  .</summary>
		public string output;
		/// <summary>The base path for images generated.</summary>
		/// <remarks>The images will be saved in the directory
		/// {basePath}/{output}/{id}
		/// and referenced in the HTML file as
		/// {output}/{id}.</remarks>
		public string basePath;
		/// <summary>
		/// Static, so every Assertions instance shares one file counter and each getFile call in
		/// the process gets a new number.
		/// </summary>
		private static int counter = 0;
		/// <summary>
		/// Set by getFile. saveFile and saveImage return relativeFile right after calling getFile,
		/// so nothing may call getFile in between.
		/// </summary>
		private string fullFile;
		private string relativeFile;
		private string EXPECTED = "Expected";
		private string COMPUTED_NOW = "Computed now";
		private string DIFFERENCES = "Differences";

		public void setOutputDir(string output) {
			this.output = output;
		}

		public void setBaseDir(string basePath) {
			this.basePath = basePath;
		}

		public void setId(string id) {
			this.id = id;
		}
		/// <summary>Makes an assertion.</summary>
		/// <param name="b">True if the assertion is true, false otherwise.</param>
		/// <param name="message">A message explaining the assertion.</param>
		public void testAssert(bool b, string message) {
			// Every assert method counts itself in n first and counts in errors only on failure.
			n++;
			if (!b) {
				errors++;
				// The message is HTML-escaped so it shows as plain text inside the pre block of
				// the report.
				messages.push("For id=" + id + ". <pre>" + com.belrabex.util.xml.WXmlUtils.htmlEscape(message) + "</pre>");
			}
		}

		public void testAssertEps(string str1, string str2, string message) {
			n++;
			if (!str1.Equals(str2)) {
				errors++;
				// With a null basePath nothing is written to disk and only the message is
				// recorded.
				if(basePath != null) {
					// str1 is saved first and linked as Expected, and str2 is linked as Computed
					// now; swapping the calls swaps the labels.
					string path1 = saveFile(str1, ".eps");
					string path2 = saveFile(str2, ".eps");
					messages.push("For id=" + id + ". " + message + " <a href='" + path1 + "'>" + EXPECTED + "</a> <a href='" + path2 + "'>" + COMPUTED_NOW + "</a>");
				}
				else {
					messages.push("For id=" + id + ". " + message + "<br/>");
				}
			}
		}
		
		public void testAssertPdf(string str1, string str2, string message) {
			n++;
			if (!str1.Equals(str2)) {
				errors++;
				if(basePath != null) {
					string path1 = saveFile(str1, ".pdf");
					string path2 = saveFile(str2, ".pdf");
					messages.push("For id=" + id + ". " + message + " <a href='" + path1 + "'>" + EXPECTED + "</a> <a href='" + path2 + "'>" + COMPUTED_NOW + "</a>");
				}
				else {
					messages.push("For id=" + id + ". " + message + "<br/>");
				}
			}
		}

		/// <summary>Makes an assertion on 2 XML documents.</summary>
		/// <remarks>This method can generate an HTML file in case that basePath is not null providing link to the XML documents
		/// in order to make visual differences between both XML documents.</remarks>
		/// <param name="str1">It contains the XML to compare with str2 .</param>
		/// <param name="str2">It contains the XML to compare with str1 .</param>
		/// <param name="first">Name assigned to the XML in str1 .</param>
		/// <param name="second">Name assigned to the XML in str2 .</param>
		/// <param name="message">A message explaining the test.</param>

		public void testAssertXML(string str1, string str2, string first, string second, string message) {
			n++;
			XmlComparer xmlComparer = new XmlComparer();
			com.belrabex.std.Xml xml1 = com.belrabex.util.xml.WXmlUtils.parseXML(str1);
			com.belrabex.std.Xml xml2 = com.belrabex.util.xml.WXmlUtils.parseXML(str2);
			if (!xmlComparer.compare(xml1, xml2)) {
				errors++;
				string comp = xmlComparer.detail(first, second);
				if(basePath != null) {
					// The comparison page is saved before the two XML files, so it gets the lowest
					// of the three counter numbers.
					string file = saveFile(wrapHtml(comp), ".html");
					string path1 = saveFile(str1, ".xml");
					string path2 = saveFile(str2, ".xml");
					messages.push("For id=" + id + ". " + message +
						" <a href='" + file + "'>Comparison</a>" +
						" <a href='" + path1 + "'>" + EXPECTED + "</a>" +
						" <a href='" + path2 + "'>" + COMPUTED_NOW + "</a>");
				}
				else {
					// Without a basePath the comparison detail is put inline in the report.
					messages.push("For id=" + id + ". " + message + "<br/><pre>" + comp + "</pre><br/>");
				}
			}
		}



		/// <summary>
		/// Returns true when the documents differ (the assertion failed) and false when they match.
		/// </summary>
		public bool testAssertXMLvisual(string str1, string str2, string first, string second, string imgPath, string recognitionResult, string groundtruth, string message) {
			n++;
			XmlComparer xmlComparer = new XmlComparer();
			com.belrabex.std.Xml xml1 = com.belrabex.util.xml.WXmlUtils.parseXML(str1);
			com.belrabex.std.Xml xml2 = com.belrabex.util.xml.WXmlUtils.parseXML(str2);
			if (!xmlComparer.compare(xml1, xml2)) {
				errors++;
				string comp = xmlComparer.detail(first, second);

				if(basePath != null) {
					string file = saveFile(wrapHtml(comp), ".html");
					string path1 = saveFile(str1, ".xml");
					string path2 = saveFile(str2, ".xml");

					string comp2 = "<p>" + message + "</p><img src=\"" + imgPath + "\">";
					// Both MathML strings are URL-encoded because they travel in the query string
					// of an image URL that the report loads when viewed.
					comp2 += "<br><p>Recognition:  <img src=\"http://render.example/demo/editor/render.png?zoom=2.0&centerbaseline=false&mml=" + com.belrabex.std.StringTools.urlEncode(recognitionResult) + "\"></p>";
					comp2 += "<br><p>Ground-truth: <img src=\"http://render.example/demo/editor/render.png?zoom=2.0&centerbaseline=false&mml=" + com.belrabex.std.StringTools.urlEncode(groundtruth) + "\"></p>";
					string file2 = saveFile(wrapHtml(comp2), ".html");

					messages.push("For id=" + id + ". " + message +
						" <a href='" + file + "'>Comparison</a>" +
						" <a href='" + path1 + "'>" + EXPECTED + "</a>" +
						" <a href='" + path2 + "'>" + COMPUTED_NOW + "</a>" +
						" <a href='" + file2 + "'>VisualInfo</a>");
				}
				else {
					messages.push("For id=" + id + ". " + message + "<br/><pre>" + comp + "</pre><br/>");
				}
				return true;
			}

			return false;
		}

		private string wrapHtml(string html) {
			// The charset is declared so the saved page is read as UTF-8.
			return "<html><head><META http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"></head><body>" + html + "</body></html>";
		}

		private string saveFile(string str, string ext) {
			// Called for its side effects: it creates the directory and sets fullFile and
			// relativeFile, which the next lines use.
			getFile(ext);
			com.belrabex.util.sys.Store store = com.belrabex.util.sys.Store.newStore(fullFile);
			store.write(str);
			return relativeFile;
		}

		/// <summary>Tests if 2 images are equal.</summary>
		/// <remarks>The images echo, BelrabexPlugins-util must be in the classpath.</remarks>
		/// <param name="ibi">An image builder interface, i.e. an instance of Images .</param>
		/// <param name="file1">The name of the file contanining the first image, this can be relative (see
		/// WCharts#setProperty()  ) or absolute.</param>
		/// <param name="file2">The name of the file contanining the second image, this can be relative or
		/// absolute.</param>
		/// <param name="message">The assertion description.</param>
		public void testAssertImages(com.belrabex.util.graphics.ImageBuilderInterface ibi, string file1, string file2, string message) {
			n++;
			// Only the builder's first format is used, both for saved copies and for choosing how
			// images are shown.
			string format = ibi.getFormats()[0];
			com.belrabex.util.graphics.ImageTools it = new com.belrabex.util.graphics.ImageTools(ibi);
			bool create;
			string prop = com.belrabex.system.PropertiesTools.getSystemProperty("com.belrabex.util.test.assertions.images.create");
			// Create mode is on only when the property is exactly "true".
			create = prop != null && prop.Equals("true");
			com.belrabex.util.sys.Store expected = com.belrabex.util.sys.Store.newStore(file2);
			com.belrabex.util.sys.Store computedNow = com.belrabex.util.sys.Store.newStore(file1);
			// imgComputedNow is loaded from file2 and imgExpected from file1; each is null when
			// its file does not exist.
			com.belrabex.util.graphics.ImageInterface imgComputedNow = expected.exists() ? it.loadFromFile(file2) : null;
			com.belrabex.util.graphics.ImageInterface imgExpected = computedNow.exists() ? it.loadFromFile(file1) : null;
			// A missing file2 is always an error, even in create mode; a copy of file1 is linked
			// when it exists.
			if (!expected.exists()) {
				errors++;
				string o = "Missing file " + file2;
				if (imgExpected != null) {
					string path = saveImage(it, imgExpected);
					o += " " + htmlImage(format, path, EXPECTED);
				}
				messages.push(o);
				clearSafeImage(imgExpected);
				clearSafeImage(imgComputedNow);
			}
			else if (create) {
				/* This is the method of the testing framework that is executed
				 * when creating the new tests.
				 */
				it.saveToFile(imgComputedNow, file1);
				// Create mode has just written the image from file2 over file1, and counts no
				// error. It is reached only when file2 exists.
				System.Console.WriteLine("Output file: " + file1);
				clearSafeImage(imgExpected);
				clearSafeImage(imgComputedNow);
			}
			else if (!computedNow.exists()) {
				// file2 exists in this branch, so the image loaded from it is linked when it
				// loaded.
				errors++;
				string o = "Missing file " + file1;
				if (imgComputedNow != null) {
					string path = saveImage(it, imgComputedNow);
					o += " " + htmlImage(format, path, COMPUTED_NOW);
				}
				messages.push(o);
				clearSafeImage(imgExpected);
				clearSafeImage(imgComputedNow);
			}
			else {
				/* Here we are in the typical execution of the assertion method.
				 * We compare 2 files and save all the information if it does not match.
				 */
				bool eq = compareImages(it, imgExpected, imgComputedNow);
				if (!eq) {
					errors++;
					// A null difference image is reported as a size mismatch.
					com.belrabex.util.graphics.ImageInterface diff = it.difference(imgExpected, imgComputedNow);
					string differences;
					if (diff != null) {
						string f3 = saveImage(it, diff);
						differences = htmlImage(format, f3, DIFFERENCES);
						clearSafeImage(diff);
					}
					else {
						differences = " different sizes ";
					}
					// Both files are read again and copied into the output directory, so the
					// report links point to copies: file1 as Expected, file2 as Computed now.
					string f1 = saveImageFile(it, file1);
					string f2 = saveImageFile(it, file2);
					messages.push("For id=" + id + ". " + message + differences + " " + htmlImage(format, f1, EXPECTED) + " " + htmlImage(format, f2, COMPUTED_NOW));
				}
				// Both images are released on every path, including when they match.
				clearSafeImage(imgExpected);
				clearSafeImage(imgComputedNow);
			}
		}
		
		private string htmlImage(string format, string name, string title) {
			// PNG is shown inline; any other format is only linked.
			if (format.Equals("png")) {
				return "<img style=\"border:1px solid #d0d0d0\" src='" +
						name + "' title='" + title + "'/>";
			}
			else {
				return "<a title='" + title + "' href='" + name + "'/>file</a>";
			}
		}

		private string saveImage(com.belrabex.util.graphics.ImageTools it, com.belrabex.util.graphics.ImageInterface img) {
			it.saveToFile(img, getFile("." + it.getImageBuilderInterface().getFormats()[0]));
			return relativeFile;
		}

		private string saveImageFile(com.belrabex.util.graphics.ImageTools it, string name) {
			com.belrabex.util.graphics.ImageInterface img = it.loadFromFile(name);
			string res = saveImage(it, img);
			clearSafeImage(img);
			return res;
		}

		public string getFile(string ext) {
			// Example: basePath ".", output "out", id "t1", counter 3, ext ".png" gives fullFile
			// "./out/t1/3.png" and relativeFile "out/t1/3.png".
			string str = basePath + "/" + output + "/" + id;
			com.belrabex.util.sys.Store d = com.belrabex.util.sys.Store.newStore(str);
			d.mkdirs();
			this.fullFile = basePath + "/" + output + "/" + id + "/" + counter + ext;
			this.relativeFile = output + "/" + id + "/" + counter + ext;
			counter++;
			return fullFile;
		}


		/// <summary>
		/// Counts an error without counting an assertion in n.
		/// </summary>
		public void addError(string s) {
			errors++;
			messages.push(s);
		}

		public void testCount() {
			n++;
		}

		/// <summary>Returns the last file used or created by the assertions.</summary>
		/// <remarks>Returns the last file used or created by the assertions. This is useful when some process needs to check some images. In this case the testAssertImages is not used so this method is used instead in order to get the name of the last file used or created to be able to test it with the test method available in class Process.</remarks>
		/// <returns>The relative name of the last used or created file.</returns>
		public string getRelativeFile() {
			return relativeFile;
		}

		private bool compareImages(com.belrabex.util.graphics.ImageTools it, com.belrabex.util.graphics.ImageInterface img1, com.belrabex.util.graphics.ImageInterface img2) {
			string format = it.getImageBuilderInterface().getFormats()[0];
			// PNG uses the image comparison; other formats compare their encoded bytes, so any
			// difference in encoding counts as a mismatch.
			if (format.Equals("png")) {
				return it.compare(img1, img2);
			}
			else {
				byte[] b1 = img1.save(format).getData();
				byte[] b2 = img2.save(format).getData();
				if (b1.Length != b2.Length) {
					return false;
				}
				for (int i = 0; i < b1.Length; i++) {
					if (b1[i] != b2[i]) {
						return false;
					}
				}
				return true;
			}
		}

		private void clearSafeImage(com.belrabex.util.graphics.ImageInterface img) {
			if (img != null)
				img.destroy();
		}

		private object context;

		public object getContext() {
			return context;
		}

		public void setContext(object context) {
			this.context = context;
		}

		private ConfigurationManager cm;

		public ConfigurationManager getConfigurationManager() {
			return cm;
		}

		public void setConfigurationManager(ConfigurationManager cm) {
			this.cm = cm;
		}

		private TestList testList;
		private Array<string> assertsToRun;

		public TestList getTestList() {
			return testList;
		}

		public void setTestList(TestList testList) {
			this.testList = testList;
		}

		public void setAssertsToRun(Array<string> asserts) {
			this.assertsToRun = asserts;
		}

		public bool ignoreTest(string id, int level) {
			// The assertsToRun filter applies only at level 1.
			if (level == 1 && assertsToRun != null && !assertsToRun.contains(id))
				return true;
			// With onlyFailed, a test is skipped only if its recorded status is "ok"; a test with
			// no record or no status still runs.
			if (!isOnlyFailed())
				return false;
			if (testList != null) {
				TestResult tr = testList.getTestFrom(id, level);
				if (tr != null && tr.status != null) {
					return tr.status.Equals("ok");
				}
			}
			return false;
		}
		private bool onlyFailed;

		public bool isOnlyFailed() {
			return onlyFailed;
		}

		public void setOnlyFailed(bool onlyFailed) {
			this.onlyFailed = onlyFailed;
		}


		public void addAttachment(string title, string file) {
			// Drops everything up to the first "/"; with no "/", IndexOf gives -1 and the whole
			// string is kept. Example: "out/t1/3.png" becomes "t1/3.png".
			file = file.Substring(file.IndexOf("/") + 1);
			messages.push("<a href=\"" + file + "\">" + title + "</a>");
		}

	}
}
