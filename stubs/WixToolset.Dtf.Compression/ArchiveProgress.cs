// Stand-in for WixToolset.Dtf.Compression's ArchiveProgressEventArgs and ArchiveProgressType
// (the WiX DTF compression library, not served by a package registry): only the members the kit reads.
using System;

namespace WixToolset.Dtf.Compression
{
  public enum ArchiveProgressType
  {
    StartFile,
    PartialFile,
    FinishFile,
    StartArchive,
    PartialArchive,
    FinishArchive
  }

  public class ArchiveProgressEventArgs : EventArgs
  {
    public ArchiveProgressEventArgs(ArchiveProgressType progressType, string currentFileName, long currentArchiveBytesProcessed, long currentArchiveTotalBytes)
    {
      ProgressType = progressType;
      CurrentFileName = currentFileName;
      CurrentArchiveBytesProcessed = currentArchiveBytesProcessed;
      CurrentArchiveTotalBytes = currentArchiveTotalBytes;
    }

    public ArchiveProgressType ProgressType { get; }
    public string CurrentFileName { get; }
    public long CurrentArchiveBytesProcessed { get; }
    public long CurrentArchiveTotalBytes { get; }
  }
}
