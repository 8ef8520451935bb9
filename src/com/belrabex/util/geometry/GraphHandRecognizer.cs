/*
 * Declares the one-method contract for recognizing geometry handwriting with a caller-supplied
 * context.
 */
namespace com.belrabex.util.geometry
{
	public interface GraphHandRecognizer
	{
		void recognize(GeometryHandwriting handwriting, object context);
	}
}
