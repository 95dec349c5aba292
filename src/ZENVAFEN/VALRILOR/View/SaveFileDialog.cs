using ZENVAFEN.Core.Interfaces;

namespace ZENVAFEN.VALRILOR.View
{
    /// <summary>
    /// Asks for a file to save to with the system's save file dialog.
    /// </summary>
    public class SaveFileDialog : ISaveFileDialog
    {
        public bool? Show(string filter, string fileName, out string newFileName)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = filter, FileName = fileName };
            bool? dialogResult = saveFileDialog.ShowDialog();
            newFileName = saveFileDialog.FileName;
            return dialogResult;
        }
    }
}
