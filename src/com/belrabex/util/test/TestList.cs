/*
 * Loads test definitions from the XML files in a folder, runs them, and reports the results as
 * HTML and XML. Each file is turned into an object by an Unserializer built from the tag-to-type
 * map. The object is then filed either as a configuration or as a test. executeFiltered first runs
 * every configuration once and pairs each test with a TestResult at the same index. It then
 * reloads earlier counts from the XML report and runs each test with a fresh Assertions, rewriting
 * the XML report after every test. The name given to setName, extended by system properties, is
 * the base name of both report files.
 */
using System; 
using com.belrabex.std;
using com.belrabex.system;
using com.belrabex.util.sys;
using com.belrabex.util.xml;

namespace com.belrabex.util.test {
public class TestList {
	/// <summary>
	/// Maps an XML tag to the type the unserializer instantiates for it; the constructor registers
	/// the five default tags and addClass registers more.
	/// </summary>
	public Hash<System.Type> classes = new Hash<System.Type>();
	/// <summary>
	/// Runnable tests, kept index-aligned with results: results[i] belongs to tests[i].
	/// </summary>
	public Array<Test> tests;
	public Array<TestResult> results;
	/// <summary>
	/// Objects whose file unserialized to a TestConfiguration; loadConfigs runs them before any
	/// test.
	/// </summary>
	public Array<Test> configs;
	public string name;
	/// <summary>
	/// Folder for the HTML and XML reports; null skips writing both report files.
	/// </summary>
	public string output = "results"; 	

	public string htmlReport;
	
	/// <summary>
	/// Set by executeFiltered when any test threw or recorded errors; raiseExceptionOnError turns
	/// it into an exception.
	/// </summary>
	public bool failed;
	/// <summary>
	/// Tags whose child elements become setter calls instead of nested objects; null until the
	/// first addParametrizableElement call.
	/// </summary>
	private Array<string> parametrizableElements;

	/// <summary>
	/// Handed to every Assertions and to each Unserializer, which passes it to setContext on the
	/// objects it creates.
	/// </summary>
	public Object context;
	public ConfigurationManager cm;
	/// <summary>
	/// When set, executeFiltered runs only the test with this id; setDebugTest sets it only if the
	/// debug system property is "true".
	/// </summary>
	public string debugTest;
	/// <summary>
	/// The list name plus optional property-driven suffixes, used as the base file name of both
	/// reports.
	/// </summary>
	public string qualifiedName;
	/// <summary>
	/// True once configurations have run, so executeFiltered does not run them again; resetTests
	/// clears it.
	/// </summary>
	public bool boolLoadCofigs = false;
	public bool onlyFailed = false;

	public  TestList() {
		parametrizableElements = null;
		this.addClass("test", typeof(TestFile));
		this.addClass("configuration", typeof(TestConfiguration));
		this.addClass("macro", typeof(TestMacro));
		this.addClass("param", typeof(TestParam));		
		this.addClass("sequence", typeof(TestSequence));
		// resetTests creates the three lists, so the constructor relies on it to leave none of
		// them null.
		this.resetTests();
	}
	
	public void resetTests() 
	{
		tests = new Array<Test>();
		results = new Array<TestResult>();
		configs = new Array<Test>();
		boolLoadCofigs = false;
	}
	
	/**
	 * Adds an element to a list of elements that will be parsed
	 * as a parametrizable element. That means that this element
	 * can have children that are used as parameters for the 
	 * children's class construct method. 
	 * 
	 * For instance, a &lt;test> element is normally parsed as:
	 * element = new TestFile();
	 * for each child:
	 *    element.addTest(parsedChild); 
	 *    
	 * If &lt;test> element is marked as an "parametrizableElement"
	 * the element will be parsed as follow for each child:
	 *    element.setName(child.name.getValue())
	 *    element.setData(child.getValue())
	 *    
	 * The user mark all elements that should be parametrizable 
	 * by means of this method. 
	 * 
	 * @param elementTag
	 */
	public void addParametrizableElement(string elementTag)
	{
		// Lazy creation keeps the field null while no tag is registered, which createUnserializer
		// checks for.
		if (parametrizableElements == null)
		{
			parametrizableElements = new Array<string>();
		}
		parametrizableElements.push(elementTag);
	}

	public void loadTestList(string name, string folder) {
		this.loadTestListFiltered(name, folder, null);
	}
	
	public void loadTestListFiltered(string name, string folder, Array<string> testsToLoad) 
	{                                       
		this.setName(name);

		// A null listing is treated as an unreadable folder and stops loading with an error.
		Store th = Store.newStore(folder);
		string[] all = th.list();
		
		if (all == null) 
		{
			throw new Error("Couldn't open directory '" + folder + "' (searched from " + Store.getCurrentPath() + ") for test loading!");
		}
		
		// A null or empty filter loads every .xml file in the folder.
		bool loadAll = (testsToLoad == null || testsToLoad.isEmpty());
		int loaded = 0;
		
		for (int i = 0; i < all.Length; i++) 
		{
			if (!StringTools.EndsWith(all[i], ".xml"))
			{
				continue;
			}
			
			// Filter entries are matched against the file name without its extension, so
			// "login.xml" is compared as "login".
			string testName = all[i].Substring(0, all[i].Length - 4);
			if (loadAll || testsToLoad.contains(testName))
			{
				this.loadTestImpl(th, all[i]);
				loaded++;
			}
		}

		// A count mismatch means some requested names had no matching file; asking for ["a","b"]
		// when only a.xml exists loads 1 of 2 and prints the warning.
		if (!loadAll && loaded != testsToLoad.Length)
		{
			Console.WriteLine("Warning: expected " + testsToLoad.Length + " test files but could only load " + loaded +"!");
		}
		else 
		{
			Console.WriteLine("Loaded " + loaded + " test files.");			
		}
	}
	

	public void addClass(string tag, System.Type cls) {
		classes.set(tag, cls);
	}

	public void setDebugTest (string name) {
		string t = PropertiesTools.getSystemProperty("com.belrabex.util.test.debug");
		if (t != null && t.Equals("true")) debugTest = name;
	}

	/// <summary>
	/// Runs each configuration once, with its own Assertions writing under output; any exception is
	/// rethrown as a generic error, which stops the remaining configurations.
	/// </summary>
	public void loadConfigs() {
		// Set before the loop, so a configuration that throws is not run again by a later
		// executeFiltered.
		boolLoadCofigs = true;
		for (int i = 0; i < configs.Length; i++) {
			Test conf = configs[i];
			Assertions ass = new Assertions();
			ass.setBaseDir(output);

			ass.setContext(context);
			ass.setConfigurationManager(cm);
			try {
				conf.test(ass);
			} catch (Exception) {
			    throw new Error("Test error");
			}
		}
	}

	/**
	 * This method executes all available tests.
	 */
	public void execute()
	{
		executeFiltered(null);
	}
	
	/**
	 * This method executes the tests that are
	 * included in the array "assertsToRun". 
	 * If assertsToRun is null, it executes them all. 
	 * 
	 *</p> For instance, if you call this method with
	 * assertsToRun = ["1","5","6"], it will only execute
	 * the assertions 1, 5 and 6 in each TestFile.
	 *</p> If you want to execute each test indepently, you
	 * should use one assert per TestFile.
	 * 
	 * @param assertsToRun
	 */
	public void executeFiltered(Array<string> assertsToRun)
	{
		int total = 0;
		int totalTests = 0;
		double totalTime = 0;
		if (!boolLoadCofigs) {
			this.loadConfigs();
		}
		Test file;

		// Extends results until there is one entry per test, keeping existing entries so that
		// tests added later get fresh ones at the matching index.
		while (this.tests.Length > results.Length) {
			file = this.tests[results.Length];
			results.push(new TestResult(file));
		}
		// Overwrites counts and statuses in results with those saved in the previous XML report,
		// if that file exists.
		this.readXMLResult();
		StringBuf b = new StringBuf();

		b.add("<html><head><META http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"></head><style type=\"text/css\">pre { background-color: rgb(246, 248, 250); padding-left: 16px; margin-left: 32px; border-left: 4px ridge rgb(170, 50, 220, .6); }</style><body>");
		// Reset for this run and set again below by any failing test.
		failed = false;

		for (int i = 0; i < this.tests.Length; i++) {
			file = this.tests[i];
			TestResult result = results[i];
			string id = file.getId();
			// With debugTest set, every other test is skipped and keeps its previous result.
			if (debugTest != null && !debugTest.Equals(id)) continue;

			Assertions ass = new Assertions();	
			ass.setOutputDir(id);		
			ass.setBaseDir(output);	
			ass.setContext(context);
			ass.setConfigurationManager(cm);	
			ass.setId(id);
			ass.setTestList(this);
			ass.setOnlyFailed(isOnlyFailed());
			ass.setAssertsToRun(assertsToRun);
			// When Assertions reports the file as ignored, it gets no HTML line and its stored
			// result is left unchanged.
			if (ass.ignoreTest(id, 0)) {
				Console.WriteLine("Ignoring test file: " + id);										
				continue;
			}
		
			Date d1 = Date.now();
			bool success;

			// An exception marks the test failed and puts its stack trace in both the console and
			// the HTML report; errors counted by Assertions also mark it failed without an
			// exception.
			try {
				file.test(ass);
				success = true;
			} catch(Exception e) {
				b.add(StackTrace.getStackTrace(e));
				Console.WriteLine(StackTrace.getStackTrace(e));
				success = false;
			}

			Date d2 = Date.now();
			// Elapsed time in milliseconds between the two Date readings.
			double diff = d2.getTime() - d1.getTime();
												
			Console.WriteLine("Finished " + file.getId() + " in  " + diff + " ms");	

			totalTime += diff;
			string status;
			if (!success || ass.errors > 0) {
				status = "failed";
				failed = true;
			} else {
				status = "ok";
			}
			result.n = ass.n;
			result.errors = ass.errors;
			result.status = status;

			// Rewritten after every test so that completed results are on disk before the next
			// test starts.
			this.writeXMLReport();

			b.add("<b>" + id + "</b> ");

			if (status.Equals("ok")) {
				b.add("<font color='green'>OK</font>");
			} else {
				b.add("<font color='red'>failed</font>");
			}

			
			total += ass.errors;
			totalTests += ass.n;
			// Shown as errors/n; for example, "2/10" means 2 errors out of 10.
			b.add(" " + ass.errors + "/" + ass.n + " ");

			b.add("<font color='#a0a0a0'> " + diff + " ms</font>");
			b.add("<br>");
			for (int j = 0; j < ass.messages.Length; j++) {
				string message = ass.messages[j];
				b.add("&nbsp;&nbsp;");
				// Empty messages are printed as "Undefined error" so each message still gets a
				// visible line.
				if (message.Length > 0)
					b.add(message);
				else
					b.add("Undefined error");
				b.add("<br/>");
			}
		}
		b.add("<br/>");
		b.add(total + " errors of " + totalTests + " tests");
		b.add("<br/>");
		b.add("<font color='#a0a0a0'>Total time: " + totalTime + "ms.</font>");
		b.add("</body></html>");
		htmlReport = b.ToString();

		// The HTML report is kept in htmlReport either way; with an output folder it is also
		// written there as qualifiedName.html, after the folder is created.
		if (output != null) {
			Store f = Store.newStore(output);
			f.mkdirs();
			Console.WriteLine("Output file: " + output + "/" + qualifiedName + ".html");
			Store f2 = Store.newStoreWithParent(f, qualifiedName + ".html");
			f2.write(htmlReport);
		}
	}

	/// <summary>
	/// Reads and unserializes one file; the file name, extension included, becomes the id, e.g.
	/// "login.xml".
	/// </summary>
	private void loadTestImpl(Store parent, string name) {
		Console.WriteLine("Loading " + name + "...");	
		Store t = Store.newStoreWithParent(parent, name);
		string str = t.read();
		Xml x = WXmlUtils.parseXML(str);
		Unserializer u = this.createUnserializer();
		Test test = (Test)u.unserialize(x);

		if (test is TestFile) {
			TestFile tf = (TestFile)test;						
			Console.WriteLine("Number of tests: " + tf.getLength());	
		}

		test.setId(name);
		// Configurations go to configs and are run by loadConfigs; every other type goes to tests.
		if (test is TestConfiguration) {
			this.configs.push(test);
		} else {
			this.tests.push(test);
		}
	}

	public void addTest(Test obj) {
		this.tests.push(obj);
	}

	/// <summary>
	/// Unserializes a test from an XML string rather than a file and returns it without adding it
	/// to tests; its id is set to the list name, and a root that is not a TestFile makes the cast
	/// throw.
	/// </summary>
	public TestFile loadTest(string str) {
		Unserializer u = this.createUnserializer();
		Xml x = WXmlUtils.parseXML(str);
		Test test = (Test)u.unserialize(x);
		test.setId(name);
		return (TestFile)test;
	}
	
	public void raiseExceptionOnError() {
		if (failed) {
			throw new Error("Failed test.");
		}
	}

	public void setContext(Object obj) {
		this.context = obj;
	}

	public void setConfigurationManager (ConfigurationManager cm) {
		this.cm = cm;
	}

	/// <summary>
	/// Builds qualifiedName from three optional system properties in a fixed order: name "suite"
	/// with platform "win", qualifyName "fast" and suffix "b" gives "suite-win.fast-b"; missing or
	/// empty properties are skipped.
	/// </summary>
	public void setName(string name) {
		this.name = name;
		qualifiedName = name;
		string platform = PropertiesTools.getSystemProperty("com.belrabex.util.test.qualifyPlatform");
		if (platform != null && platform.Length > 0) {
			qualifiedName = qualifiedName + "-" + platform;
		}
		string qfname = PropertiesTools.getSystemProperty("com.belrabex.util.test.qualifyName");
		if (qfname != null &&  qfname.Length > 0) {
			qualifiedName = qualifiedName + "." + qfname;
		}			
		string qfsuffix = PropertiesTools.getSystemProperty("com.belrabex.util.test.qualifyNameSuffix");
		if (qfsuffix != null &&  qfsuffix.Length > 0) {
			qualifiedName = qualifiedName + "-" + qfsuffix;
		}	
	}
	
	public Array<Test> getTests () {
        return this.tests;
    }

	/// <summary>
	/// Rebuilds the whole file from all tests and results: one test-result per test, with nested
	/// test-result entries for the inner tests of a TestFile, followed by the test's own counts and
	/// status.
	/// </summary>
	public void writeXMLReport() {
		if (output == null) return;
		Store dirFile = Store.newStore(output);
		dirFile.mkdirs();
		Store file = Store.newStoreWithParent(dirFile, qualifiedName + ".xml");
		file.write("<test-results>");
		for (int i = 0; i < this.tests.Length; i++) {
			Test test = this.tests[i];
			TestResult result = results[i];
			string id = test.getId();
			file.append("<test-result id=\"" + id + "\">");
			if (test is TestFile) {
				TestFile tf = (TestFile)test;
				Array<Test> ttests = tf.getTests();
				Array<TestResult> tresults = tf.getResults();
				// The loop runs over the inner results, so inner tests that have no result are
				// left out.
				for (int j = 0; j < tresults.Length; j++) {
					Test ttest = ttests[j];
					TestResult tresult = tresults[j];
					file.append("<test-result id=\"" + ttest.getId() + "\">");
					file.append("<ntests>" + tresult.n + "</ntests>");
					file.append("<nerrors>" + tresult.errors + "</nerrors>");
					file.append("<status>" + tresult.status + "</status>");
					file.append("</test-result>");
				}
			}
			file.append("<ntests>" + result.n + "</ntests>");
			file.append("<nerrors>" + result.errors + "</nerrors>");
			file.append("<status>" + result.status + "</status>");
			file.append("</test-result>");
		}
		file.append("</test-results>");
	}


	/// <summary>
	/// A missing file leaves results as they are; a file that fails to read or parse is reported on
	/// the console and otherwise ignored.
	/// </summary>
	public void readXMLResult() {
		string test = output + "/" + qualifiedName + ".xml";
		Store file = Store.newStore(test);
		if (!file.exists()) {
			return;
		}
		try {
			string str = file.read();
			Xml xml = Xml.parse(str);
			Xml testResults = xml.firstElement();
			// The root starts at level -1 so that it matches nothing itself; its children at level
			// 0 map to tests, and their children at level 1 map to the inner tests of a TestFile.
			this.readXml(testResults, -1);
		} catch (Exception e) {
			Console.WriteLine("Error opening: " + test);
			Console.WriteLine(StackTrace.getStackTrace(e));
		}
	}

	/// <summary>
	/// Recursively walks test-result and test-results elements, copying ntests, nerrors and status
	/// into the matching TestResult; any other element and its subtree is skipped.
	/// </summary>
	private void readXml(Xml elem, int level) {
		string id = elem.get("id");
		if (elem.nodeName.Equals("test-result") || elem.nodeName.Equals("test-results")) {
			TestResult result = getTestFrom(id, level);
			if (result != null) {
				result.n = Std.parseInt(this.readXmlText(elem, "ntests"));				
				result.errors = Std.parseInt(this.readXmlText(elem, "nerrors"));
				result.status = this.readXmlText(elem, "status");
			}
			Iterator<Xml> elements = elem.elements();
			while (elements.hasNext()) {
				Xml elem2 = elements.next();
				this.readXml(elem2, level + 1);
			}
		}
	}

	/// <summary>
	/// Returns the content of the first element with the given tag among the element's children, or
	/// null when there is none.
	/// </summary>
	private string readXmlText(Xml elem, string name) {

		Array<Xml> children = WXmlUtils.getElementsByTagName(elem.iterator(), name);
		if (children == null || children.Length == 0) return null;
		else return WXmlUtils.getElementContent(children[0]);
	}

	/// <summary>
	/// Finds the stored result for an id at one nesting level: level 0 compares top-level test ids,
	/// level 1 searches the inner tests of each test as a TestFile, and other levels or an empty id
	/// give null. The first match wins, so with duplicate ids only the first is updated.
	/// </summary>
	public TestResult getTestFrom(string id, int level) {
		if (id == null || id.Length == 0) return null;
		else if (level > 1) return null;
		else {
			for (int i = 0; i < this.tests.Length; i++) {
				Test test = this.tests[i];
				string tid = test.getId();
				if (level == 0 && tid != null && id.Equals(tid)) return results[i];
				else if (level == 1) {
					TestFile f = (TestFile)test;
					Array<Test> tests2 = f.getTests();
					Array<TestResult> results2 = f.getResults();
					for (int j = 0; j < tests2.Length; j++) {
						Test test2 = tests2[j];
						string id2 = test2.getId();
						if (id2 != null && id.Equals(id2)) return results2[j];
					}
				}
			}
			return null;
		}
	}
	
	public bool isOnlyFailed(){
		return onlyFailed;
	}
	
	public void setOnlyFailed(bool onlyFailed){
		this.onlyFailed = onlyFailed;
	}
	
	
	/**
	 * Sets the destination folder for test results.
	 */
	public void setOutputFolder(string output)
	{
		this.output = output;
	}
	
	public string getHtmlReport()
	{
		return htmlReport;
	}
	
	/// <summary>
	/// Each call builds a new unserializer from the current tag map, context and parametrizable
	/// tags, so settings changed before loading take effect.
	/// </summary>
	private Unserializer createUnserializer()
	{
		Unserializer u = new Unserializer(classes);
		u.setContext(context);
		if (parametrizableElements != null)
		{
			Iterator<string> i = parametrizableElements.iterator();
			while (i.hasNext())
			{
				u.addParametrizedElement(i.next());
			}
		}
		return u;
	}
}
}
