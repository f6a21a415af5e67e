/*
 * Reads a flag by its first character in either case: n, f or 0 mean false, and anything else
 * means true.
 */
namespace Library.Net
{
	internal class Converter
	{
		public static bool StringToBoolean(string value)
		{
			switch (value.ToLower().Substring(0, 1))
			{
				case "n":
				case "f":
				case "0":
					return false;
				default:
					return true;
			}
		}
	}
}
