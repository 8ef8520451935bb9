/*
 * Holds a MathML string and a map of string parameters for display, and signals a state change
 * when either is set. The parameter map stays null until setParameters or setParameter provides
 * one.
 */
using System;
namespace com.belrabex.util.ui.component {
	public class FormulaViewer : Component {
		public static readonly string CLASS_FORMULA_VIEWER = "formulaViewer";
		private string mathML;
		private com.belrabex.std.Hash<string> parameters;
		public FormulaViewer() {
			addClass(CLASS_FORMULA_VIEWER);
			mathML = null;
		}
		public com.belrabex.std.Hash<string> getParameters() {
			return parameters;
		}
		public string getMathML() {
			return mathML;
		}
		public void setParameters(com.belrabex.std.Hash<string> parameters) {
			// Replaces the whole map, which may be null, and always signals a state change.
			this.parameters = parameters;
			changeState();
		}
		public void setParameter(string key, string value) {
			// The map is created on the first single-key write.
			if (this.parameters == null) {
				parameters = new com.belrabex.std.Hash<string>();
			}
			parameters.set(key, value);
			changeState();
		}
		public void setMathML(string mathML) {
			// Setting the same string, or null over null, is skipped, so no redundant state change
			// is signalled.
			if ((mathML != null && mathML.Equals(this.mathML)) || (mathML == null && this.mathML == null)) {
				return;
			}
			this.mathML = mathML;
			changeState();
		}
	}
}
