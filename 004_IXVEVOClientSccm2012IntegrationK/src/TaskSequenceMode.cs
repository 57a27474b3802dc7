namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// What the import does with a task sequence. The settings page and the workers name the
    /// same choice differently; those names are aliases of one value.
    /// </summary>
    public enum TaskSequenceMode
    {
        /// <summary>No task sequence: the packages are only distributed.</summary>
        None = 0,
        NoTaskSequence = None,
        Simple = None,
        DownloadOnly = None,
        /// <summary>The steps go into a new task sequence.</summary>
        AddToNew,
        NewTaskSeqContent = AddToNew,
        /// <summary>The steps are added to an existing task sequence.</summary>
        AddToExisting,
        ExistingForUpdate = AddToExisting
    }
}
