using System;
using com.belrabex.std;

namespace com.belrabex.util.test {
	/// <summary>This function defines a test section.</summary>
	/// <remarks>A test section is between tags &lt;test id="" test &lt;/test &gt;. It can contain other
	/// static elements of XML type or the elements TestEqualXML, TestEqualStore or TestEqualImages.</remarks>
	public class TestConfiguration : Test {
		public TestConfiguration() {
			parameters = new Array<TestParam>();
			macros = new Array<TestMacro>();
		}
		
		private Array<TestParam> parameters;
		private Array<TestMacro> macros;
		public void addParam(object o) {
			parameters.push((TestParam)o);
		}
		public void addMacro(object o) {
			macros.push((TestMacro)o);
		}

		/// <summary>
		/// This section has no id of its own; setId ignores its argument.
		/// </summary>
		public string getId() {
			return null;
		}

		public void setId(string id) {
		}

		/// <summary>
		/// Adds no assertion. It needs a ConfigurationManager set on ass and pushes every parameter
		/// to it in order.
		/// </summary>
		public void test(Assertions ass) {
			for(int i = 0; i < parameters.Length; i++) {
				TestParam param = parameters[i];
				ass.getConfigurationManager().setParameter(param.getName(), param.getValue());
			}
		}
	}
}
