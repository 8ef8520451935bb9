/*
 * A panel that is hidden from the start and holds the bytes of a chosen file together with a
 * file-type filter. Each time it is shown, the previous content is cleared.
 */
namespace com.belrabex.util.ui.component {
	public class OpenFileDialog : Panel {
		public static readonly string CLASS_OPEN_FILE_DIALOG = "openFileDialog";
		private string acceptFilter;
		private com.belrabex.std.Bytes fileContent;
		public OpenFileDialog(string acceptFilter) {
			setVisible(false);
			addClass(CLASS_OPEN_FILE_DIALOG);
			this.acceptFilter = acceptFilter;
			this.fileContent = null;
		}
		public com.belrabex.std.Bytes getFileContent() {
			return fileContent;
		}
		public void setFileContent(com.belrabex.std.Bytes content) {
			fileContent = content;
			// Storing content signals a state change, whereas changing the filter does not.
			changeState();
		}
		public void setAcceptFilter(string acceptFilter) {
			this.acceptFilter = acceptFilter;
		}
		public string getAcceptFilter() {
			return acceptFilter;
		}
		public override Component setVisible(bool visible) {
			// Showing the dialog discards old content, so getFileContent returns null until new
			// content is set. Hiding keeps the content.
			if (visible) {
				fileContent = null;
			}
			return base.setVisible(visible);
		}
	}
}
