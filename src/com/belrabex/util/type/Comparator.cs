/*
 * Declares a generic two-argument comparison that returns an int.
 */
namespace com.belrabex.util.type
{
	public interface Comparator<T>
	{
		int compare(T a, T b);
	}
}
