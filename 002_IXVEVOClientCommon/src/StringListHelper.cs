/*
 * Joins a list of strings into one string.
 */
using System.Collections.Generic;
using System.Text;

namespace IXVEVO.Client.Common
{
	public class StringListHelper
	{

		/// <summary>
		/// The delimiter follows every item, including the last: ["a","b"] gives "a\r\nb\r\n".
		/// </summary>
		public static string GetAllStrings(List<string> list, string delimiter = "\r\n")
		{
			StringBuilder temp = new StringBuilder();
			foreach (string line in list)
			{
				temp.Append(line);
				temp.Append(delimiter);
			}
			return temp.ToString();
		}

	}
}
