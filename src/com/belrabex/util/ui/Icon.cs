namespace com.belrabex.util.ui
{
	/**
	 * Base class for icons.
	 *
	 */
	public class Icon {

	}
}
