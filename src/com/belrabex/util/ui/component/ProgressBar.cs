/*
 * Gives a component the progress bar class and makes it full width.
 */
namespace com.belrabex.util.ui.component {
	public class ProgressBar : Component {
		public static readonly string CLASS_PROGRESS_BAR = "progressBar";
		public static readonly string CLASS_PROGRESS_BAR_INDETERMINATE = "progressBarIndeterminate";
		public ProgressBar() {
			addClass(CLASS_PROGRESS_BAR);
			getStyle().setWidth(Style.SIZE_FULL);
		}
	}
}
