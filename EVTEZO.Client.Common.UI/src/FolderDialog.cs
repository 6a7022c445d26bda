using System;
using System.Windows.Forms;

namespace EVTEZO.Client.Common.UI
{
    /// <summary>
    /// Folder picker with the product's title; SelectedPath holds the choice after OK.
    /// </summary>
    class FolderDialog : IDisposable
    {
        private readonly FolderBrowserDialog _dialog;

        public FolderDialog()
        {
            _dialog = new FolderBrowserDialog
            {
                Description = UIStrings.Instance.FOLDERDIAG_TITLE,
                ShowNewFolderButton = false
            };
        }

        public string SelectedPath => _dialog.SelectedPath;

        public DialogResult ShowDialog(IWin32Window owner)
        {
            return _dialog.ShowDialog(owner);
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }
    }
}
