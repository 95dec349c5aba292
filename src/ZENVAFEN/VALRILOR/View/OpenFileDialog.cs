using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Asks for a file to open with the system's open file dialog.
    /// </summary>
    public class OpenFileDialog : IOpenFileDialog
    {
        public bool? Show(string filter, string fileName, out string newFileName)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog { Filter = filter, FileName = fileName };
            bool? dialogResult = openFileDialog.ShowDialog();
            newFileName = openFileDialog.FileName;
            return dialogResult;
        }
    }
}
