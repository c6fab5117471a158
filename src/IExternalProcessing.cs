/*
 * Exposes one settable flag, IsSuspendProcessing, on any implementing object.
 */
namespace Recar2.Algorithms
{
    public interface IExternalProcessing
    {
        bool IsSuspendProcessing { get; set; }
    }
}
