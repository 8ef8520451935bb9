/*
 * Declares a transformer of MathML Xml nodes, with regular and token elements handled separately,
 * each given a prefix.
 */
namespace com.belrabex.util.mathml
{
	public interface DiffTransformerInterface
	{
		com.belrabex.std.Xml transformRegularElement(com.belrabex.std.Xml node, string mathmlPrefix);
		com.belrabex.std.Xml transformTokenElement(com.belrabex.std.Xml node, string mathmlPrefix);
	}
}
