namespace IXVEVO.Client.Sccm2012.IntegrationKit
{
    /// <summary>
    /// ITabPageNavigationNotifier interface declaration
    /// </summary>
    public interface ITabPageNavigationNotifier
    {
        /// <summary>
        /// Method for handling pre-validation on tab page change.
        /// </summary>
        /// <param name="currentTabPageIndex">The index of the pre-validation tab page.</param>
        /// <returns>PreInitialise indicator.</returns>
        bool PreInitialise(int currentTabPageIndex);

        /// <summary>
        /// Method for handling post-validation on tab page change.
        /// </summary>
        /// <param name="tabPageIndex">The index of the post-validation tab page.</param>
        /// <returns>PostValidate indicator.</returns>
        bool PostValidate(int tabPageIndex, string message);

        /// <summary>
        /// Method for handling pre-save validation on OK button click.
        /// </summary>
        /// <returns>PreSavePolicyCheck indicator.</returns>
        bool PreSavePolicyCheck(out string errorMessage);
    }
}
