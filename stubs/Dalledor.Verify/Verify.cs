// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Verify), written from
// this library's calls: argument and state guards that throw what their names promise.
using System;

namespace Dalledor.Verify
{
    public static class Argument
    {
        public static void IsNotNull(object value, string parameterName)
        {
            if (value == null) throw new ArgumentNullException(parameterName);
        }

        public static void IsTrue(bool condition, string parameterName, string message)
        {
            if (!condition) throw new ArgumentException(message, parameterName);
        }

        public static void IsFalse(bool condition, string parameterName, string message)
        {
            if (condition) throw new ArgumentException(message, parameterName);
        }

        public static void IsInRange<T>(T minValue, T value, T maxValue, string parameterName) where T : IComparable<T>
        {
            if (value.CompareTo(minValue) < 0 || value.CompareTo(maxValue) > 0)
                throw new ArgumentOutOfRangeException(parameterName, value, $"Value must lie between {minValue} and {maxValue}.");
        }

        public static void IsNotNegative(double value, string parameterName)
        {
            if (value < 0) throw new ArgumentOutOfRangeException(parameterName, value, "Value must not be negative.");
        }

        public static void IsPositive(int value, string parameterName)
        {
            if (value <= 0) throw new ArgumentOutOfRangeException(parameterName, value, "Value must be positive.");
        }

        public static void IsNeitherNullNorEmpty(string value, string parameterName)
        {
            IsNotNull(value, parameterName);
            if (value.Length == 0) throw new ArgumentException("Value must not be empty.", parameterName);
        }

        public static void IsNeitherNullNorWhitespace(string value, string parameterName)
        {
            IsNotNull(value, parameterName);
            if (string.IsNullOrWhiteSpace(value)) throw new ArgumentException("Value must not be blank.", parameterName);
        }

        public static void IsOfType<T>(object value, string parameterName)
        {
            if (!(value is T)) throw new ArgumentException($"Value must be of type {typeof(T).Name}.", parameterName);
        }

        public static void IsOfExactType<T>(object value, string parameterName)
        {
            if (value == null || value.GetType() != typeof(T))
                throw new ArgumentException($"Value must be exactly of type {typeof(T).Name}.", parameterName);
        }
    }

    public static class State
    {
        public static void IsTrue(bool condition, string message)
        {
            if (!condition) throw new InvalidOperationException(message);
        }

        public static void IsFalse(bool condition, string message)
        {
            if (condition) throw new InvalidOperationException(message);
        }

        public static void IsNotDisposed(object obj, bool isDisposed)
        {
            if (isDisposed) throw new ObjectDisposedException(obj?.GetType().Name);
        }
    }
}
