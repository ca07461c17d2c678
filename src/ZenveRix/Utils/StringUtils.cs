/*
 * Converts native narrow and wide standard strings into managed strings, and finds a file path
 * that does not yet exist by adding a counter to the name.
 */
using std;
using System.IO;

namespace ZenveRix.Utils
{
	internal class StringUtils
	{
		public static unsafe string ToCliString(std.NarrowStdString* inputString)
		{
			return new string(Module1.GetNarrowStringData((std.NarrowStringBuffer*)inputString));
		}

		public static unsafe string ToCliString(std.WideStdString* inputString)
		{
			return new string(Module1.GetWideStringData((std.WideStringBuffer*)inputString));
		}

		public static string GetUniqueFilename(string inputFilename)
		{
			string retVal = inputFilename;

			int n = 1;

			if (System.IO.File.Exists(inputFilename))
			{
				// Each pass builds name(n).ext in the same directory, so report.txt becomes
				// report(1).txt, then report(2).txt while that one exists.
				do
				{
					string appendedFileName = string.Format(@"{0}({1}){2}"
															, System.IO.Path.GetFileNameWithoutExtension(inputFilename)
															, n
															, System.IO.Path.GetExtension(inputFilename));

					retVal = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(inputFilename), appendedFileName);

					n++;
				} while (System.IO.File.Exists(retVal));

			}

			// A path that does not already exist is returned unchanged.
			return retVal;
		}

		public StringUtils()
		{
		}
	}
}
