/*
 * Byte-backed direction enum in which 0 means Undefined, with Up and Down.
 */
namespace Recar2.Algorithms
{
    public enum MovementDirection : byte
    {
        Undefined = 0,
        Up = 1,
        Down = 2,
    }
}
