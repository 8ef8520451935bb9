/*
 * A button that records a chosen row and column count, alongside the maximums given at
 * construction. A value of -1 in either selected field means nothing has been chosen yet.
 */
namespace com.belrabex.util.ui.component {
	public class MatrixButton : Button {
		public static readonly string CLASS_MATRIX_BUTTON = "matrixButton";
		private int maxColumns;
		private int maxRows;
		private int selectedColumns;
		private int selectedRows;
		/// <summary>
		/// The constructor takes rows first, then columns.
		/// </summary>
		public MatrixButton(int maxRows, int maxColumns) {
			addClass(CLASS_MATRIX_BUTTON);
			this.maxColumns = maxColumns;
			this.maxRows = maxRows;
			selectedColumns = -1;
			selectedRows = -1;
		}
		public int getMaxColumns() {
			return maxColumns;
		}
		public int getMaxRows() {
			return maxRows;
		}
		public int getSelectedColumns() {
			return selectedColumns;
		}
		public int getSelectedRows() {
			return selectedRows;
		}
		/// <summary>
		/// Stores the counts as given, without comparing them to the maximums, and signals a state
		/// change.
		/// </summary>
		public void select(int rows, int columns) {
			selectedColumns = columns;
			selectedRows = rows;
			changeState();
		}
	}
}
