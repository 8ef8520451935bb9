/*
 * Declares a key-value configuration store with expansion, and an identified test run against
 * Assertions.
 */
namespace com.belrabex.util.test
{
	public interface ConfigurationManager
	{
		void setParameter(string key, string value);
		string getParameter(string key);
		string expand(string value);
	}

	public interface Test
	{
		string getId();
		void setId(string id);
		void test(Assertions ass);
	}
}
