/*
 * Defines a file-type enumeration and a plain key/value string pair.
 */
namespace IXVEVO.Client.Common
{
	public enum SoftPaqFileType
	{
		ExeFile=0,
		CvaFile =1,
		HtmlFile=2
	}

	public struct SigFileItem
	{
		public string Key;
		public string Value;
	}
}
