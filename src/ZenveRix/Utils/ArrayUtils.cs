/*
 * Declares an internal class with only an empty default constructor.
 */
namespace ZenveRix.Utils
{
	internal class ArrayUtils
	{
		public ArrayUtils()
		{
		}
	}
}
