/*
 * Source of an image matrix, with events named for IsVideo changes, matrix updates and matrix
 * changes, plus a settable IsActive switch.
 */
using System;
using Dalledor.Imaging;

namespace Recar2.Algorithms
{
    public interface IImageSource
    {
        event EventHandler IsVideoChanged;

        event EventHandler ImageMatrixUpdated;

        event EventHandler ImageMatrixChanged;

        bool IsVideo { get; }

        bool IsActive { get; set; }

        IImageMatrix ImageMatrix { get; }
    }
}
