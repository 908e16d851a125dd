/*
 * Returns the index-th line of text, counting from one and treating \r\n and \n alike; for
 * "a\r\nb", index 2 gives "b" and index 3 gives an empty string.
 */
using System;

namespace Messenger.Core
{
	public class Utils
	{
		public Utils()
		{
		}

		public static string GetLine(string text, int index)
		{
			string[] asLines = text.Replace("\r", "").Split('\n');

			if (asLines.Length < index)
			{
				return string.Empty;
			}

			return asLines[index - 1];
		}
	}
}
