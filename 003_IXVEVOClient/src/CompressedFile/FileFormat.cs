namespace IXVEVO.Client.CompressedFile
{
    /// <summary>
    /// The kinds of compressed file that CompressedFileAccess opens, decided by the file name.
    /// </summary>
    public enum FileFormat
    {
        Unknown,
        SoftPaq,
        Zip,
        Cab
    }
}
