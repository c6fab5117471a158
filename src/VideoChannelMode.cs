/*
 * Three channel modes numbered 0 to 2: SlowSpeed, FastSpeed and Tablet.
 */
namespace Recar2.Algorithms
{
    public enum VideoChannelMode
    {
        SlowSpeed = 0,
        FastSpeed = 1,
        Tablet = 2,
    }
}
