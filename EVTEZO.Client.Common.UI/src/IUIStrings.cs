namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Interface strings that UIStrings provides for each language.
    /// </summary>
    interface IUIStrings
    {
        string FOLDERDIAG_TITLE { get; }
        string COMBO_FILTER_ALL_DISPLAYNAME { get; }

    }
}
