/*
 * Shared char markers for undefined and unrecognized symbols, plus an FPS value.
 */
namespace Recar2.Algorithms
{
    public static class CommonConstants
    {
        public const char UndefinedSymbol = '?';
        public const char UnrecognizedSymbol = '#';
        public const int FPS = 25;
    }
}
