namespace IXVEVO.Client.Common
{
	//*********************************************************************		
	//
	//		StringHelper Class
	//			A StringHelper class for string handling routines.
	//
	//*********************************************************************
	public class StringHelper
	{
		#region Public Methods

		/// <summary>
		/// Counts the number of times a given pattern occur in a string 
		/// </summary>
		/// <param name="str">The given string</param>
		/// <param name="strToFind">The pattern to find</param>
		/// <returns>The number of times the pattern occur in the string</returns>
		public static int CountOccurrence(string str, string strToFind)
		{
			int ctr = 0;
			int pos = -1;
			int offset = 0;

			// An empty strToFind matches at every position, so it returns the length of str.
			if (str.Length == 0) { return ctr; }

			do
			{
				pos = str.IndexOf(strToFind, offset);
				if (pos >= 0)
				{
					// Moves one character past the start of each match, so overlapping matches
					// count: "aa" in "aaa" gives 2.
					offset = pos + 1;
					ctr++;
				}
				// loop if we found the pattern, and are still within the string
			} while ((pos >= 0) && (offset < str.Length));

			return ctr;
		}

		public static int CountConsecutiveCharOccurrenceAtPos(string str, char charToFind, int pos)
		{
			int ctr = 0;
			if (str.Length == 0) { return ctr; }
			// A negative pos makes ToCharArray throw.
			if (pos >= str.Length) { return ctr; }

			char[] stringArray;
			// Counts only the run that starts exactly at pos: for "xxay" with 'x' at 0 the result
			// is 2, and at 2 it is 0.
			stringArray = str.ToCharArray(pos, str.Length - pos);

			for (int i = 0; i < stringArray.Length; i++)
			{
				if (0 != charToFind.CompareTo(stringArray[i])) { break; }
				ctr++;
			}

			return ctr;
		}
		#endregion
	}
}
