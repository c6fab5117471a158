using Dalledor;
using Verify = Dalledor.Verify;
using Dalledor.Reflection;
using System;
using System.Linq;
using System.Reflection;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Finds and builds the settings bundle declared for an algorithm through
    /// AlgorithmSettingsAttribute. It reads the attribute from the algorithm's runtime type, offers
    /// the algorithm instance and the video channel mode as candidate constructor arguments, and
    /// tries the matching public constructors in order from the most matched arguments to the
    /// fewest. The first constructor that yields IAlgorithmSettings has its settings filled from
    /// the algorithm and is returned; otherwise the result is null.
    /// </summary>
    public static class AlgorithmSettingsHelper
    {
        private static Type GetSettingsType(Type algorithmType)
        {
            var attr = Attribute.GetCustomAttribute(
                algorithmType,
                typeof(AlgorithmSettingsAttribute), true)
                as AlgorithmSettingsAttribute;

            // This is null when the type carries no attribute, which makes TryGetSettingsFor
            // return null.
            return attr?.SettingsType;
        }

        public static IAlgorithmSettings TryGetSettingsFor(object algorithm, VideoChannelMode mode)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));

            var settingsType = GetSettingsType(algorithm.GetType());

            if (settingsType != null)
            {
                var parameters = new IParameterValue[]
                {
                    ParameterValue.Create(algorithm),
                    ParameterValue.Create(mode)
                };

                var matchedConstructors = ParameterValueMatcher.FindInvokableConstructors(
                    settingsType, parameters, BindingFlags.Public | BindingFlags.Instance)
                    .OrderByDescending(c => c.ParameterValuesCount);

                foreach (var matchedConstructor in matchedConstructors)
                {
                    // A constructor whose result is not IAlgorithmSettings is skipped and the next
                    // candidate is tried.
                    var settings = matchedConstructor.Invoke() as IAlgorithmSettings;
                    if (settings != null)
                    {
                        // The new settings start from the algorithm's current values rather than
                        // from the defaults set in the constructor.
                        settings.Fetch(algorithm);
                        return settings;
                    }
                }
            }

            return null;
        }
    }
}
