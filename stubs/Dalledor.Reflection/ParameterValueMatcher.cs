// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Reflection), written
// from this library's calls: finds the constructors that the given values can call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dalledor.Reflection
{
    public interface IParameterValue
    {
        /// <summary>
        /// The value's own type, or the declared one for null.
        /// </summary>
        Type Type { get; }

        object Value { get; }
    }

    public static class ParameterValue
    {
        public static IParameterValue Create<T>(T value) => new Holder(value?.GetType() ?? typeof(T), value);

        private sealed class Holder : IParameterValue
        {
            public Holder(Type type, object value)
            {
                Type = type;
                Value = value;
            }

            public Type Type { get; }

            public object Value { get; }
        }
    }

    public interface IInvokableConstructor
    {
        ConstructorInfo Constructor { get; }

        /// <summary>
        /// How many of the given values the constructor takes.
        /// </summary>
        int ParameterValuesCount { get; }

        object Invoke();
    }

    public static class ParameterValueMatcher
    {
        /// <summary>
        /// The constructors whose every parameter takes one of the values, each value used once and
        /// matched by assignable type in any order.
        /// </summary>
        public static IEnumerable<IInvokableConstructor> FindInvokableConstructors(Type type, IParameterValue[] parameterValues, BindingFlags bindingFlags)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (parameterValues == null) throw new ArgumentNullException(nameof(parameterValues));

            foreach (var constructor in type.GetConstructors(bindingFlags))
            {
                var parameters = constructor.GetParameters();
                var arguments = new IParameterValue[parameters.Length];
                if (Match(parameters, 0, parameterValues, new bool[parameterValues.Length], arguments))
                    yield return new InvokableConstructor(constructor, arguments.Select(a => a.Value).ToArray());
            }
        }

        private static bool Match(ParameterInfo[] parameters, int index, IParameterValue[] values, bool[] used, IParameterValue[] arguments)
        {
            if (index == parameters.Length)
                return true;
            for (int i = 0; i < values.Length; i++)
            {
                if (used[i] || !parameters[index].ParameterType.IsAssignableFrom(values[i].Type))
                    continue;
                used[i] = true;
                arguments[index] = values[i];
                if (Match(parameters, index + 1, values, used, arguments))
                    return true;
                used[i] = false;
            }
            return false;
        }

        private sealed class InvokableConstructor : IInvokableConstructor
        {
            private readonly object[] _arguments;

            public InvokableConstructor(ConstructorInfo constructor, object[] arguments)
            {
                Constructor = constructor;
                _arguments = arguments;
            }

            public ConstructorInfo Constructor { get; }

            public int ParameterValuesCount => _arguments.Length;

            public object Invoke() => Constructor.Invoke(_arguments);
        }
    }
}
