/*
 * Loads and saves image matrices by file name, with separate filter strings for the open and save
 * file dialogs.
 */
using Dalledor.Imaging;

namespace Recar2.Algorithms
{
    public interface IImageMatrixSerializer
    {
        string OpenFileDialogFilter { get; }

        string SaveFileDialogFilter { get; }

        IImageMatrix LoadFromFile(string fileName);

        void SaveToFile(IImageMatrix imageMatrix, string fileName);
    }
}
