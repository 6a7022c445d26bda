namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Contract for content panels switched by the left menu.
    /// </summary>
    interface IContentPage
    {
        void ShowPage(string data = "");
        void HidePage();
        /// <summary>
        /// isCrossThread tells the page it may be called from a thread other than the UI thread.
        /// </summary>
        void ResetPage(bool isCrossThread=false);
    }
}
