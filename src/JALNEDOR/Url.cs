using System;

namespace JALNEDOR
{
	/// <summary>
	/// The library's endpoints, on the game's server address.
	/// </summary>
	public static class Url
	{
		public static string User(string action) { return URL.AWSMain + "/User/" + action; }
		public static string FeedBack(string action) { return URL.AWSMain + "/FeedBack/" + action; }
		public static string Purchase(string action) { return URL.AWSMain + "/Purchase/" + action; }
		public static string General(string action) { return URL.AWSMain + "/General/" + action; }
	}

	public static class StringExtensions
	{
		/// <summary>
		/// Compares dotted version numbers part by part: 1 when this one is newer, -1 when older, 0
		/// when equal. A missing part counts as 0, so "1.2" equals "1.2.0".
		/// </summary>
		public static int CompareVersion(this string version, string other)
		{
			string[] a = version.Split('.');
			string[] b = other.Split('.');
			for (int i = 0, imax = Math.Max(a.Length, b.Length); i < imax; i++)
			{
				int x = 0, y = 0;
				if (i < a.Length) int.TryParse(a[i], out x);
				if (i < b.Length) int.TryParse(b[i], out y);
				if (x != y)
				{
					return x > y ? 1 : -1;
				}
			}
			return 0;
		}
	}
}
