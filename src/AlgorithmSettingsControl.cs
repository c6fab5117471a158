/*
 * Settings editor built on SettingsSetupControl that binds a settings bundle to an optional live
 * algorithm instance. The factories either find settings through the algorithm's attribute,
 * returning null when there are none, or pair given settings with an algorithm after matching
 * their types, or take settings alone. When an algorithm is attached, refreshing the control reads
 * its current values into the settings, and applying writes the edited values back into it.
 */
using Dalledor;
using Verify = Dalledor.Verify;
using Dalledor.Setup;

namespace Recar2.Algorithms
{
    public class AlgorithmSettingsControl : SettingsSetupControl
    {
        public static AlgorithmSettingsControl TryCreate(object algorithm, VideoChannelMode mode)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));

            var settings = AlgorithmSettingsHelper.TryGetSettingsFor(algorithm, mode);
            // A null result means the algorithm declares no settings type, or that none of that
            // type's constructors produced a settings object.
            return settings != null ? new AlgorithmSettingsControl(algorithm, settings) : null;
        }

        public static AlgorithmSettingsControl Create(object algorithm, IAlgorithmSettings algorithmSettings)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
            Verify.Argument.IsNotNull(algorithmSettings, nameof(algorithmSettings));
            // This compares against the runtime type, so settings declared for a base class are
            // refused for a derived algorithm instance.
            Verify.Argument.IsFalse(algorithmSettings.AlgorithmType != algorithm.GetType(), nameof(algorithmSettings),
                "Параметры не предназначены для данного алгоритма.");

            return new AlgorithmSettingsControl(algorithm, algorithmSettings);
        }

        public static AlgorithmSettingsControl Create(IAlgorithmSettings algorithmSettings)
        {
            Verify.Argument.IsNotNull(algorithmSettings, nameof(algorithmSettings));
            // With no algorithm attached, refresh and apply act only on the settings objects and
            // never call Fetch or Apply.
            return new AlgorithmSettingsControl(null, algorithmSettings);
        }

        private AlgorithmSettingsControl(object algorithm, IAlgorithmSettings algorithmSettings)
            : base(algorithmSettings.Settings)
        {
            _algorithm = algorithm;
            _algorithmSettings = algorithmSettings;
        }

        private readonly object _algorithm;
        private readonly IAlgorithmSettings _algorithmSettings;

        private object Algorithm => _algorithm;
        private IAlgorithmSettings AlgorithmSettings => _algorithmSettings;

        protected override void InternalUpdateControl()
        {
            base.InternalUpdateControl();
            if (Algorithm != null)
            {
                // This runs after the base refresh has finished.
                AlgorithmSettings.Fetch(Algorithm);
            }
        }

        protected override bool InternalApply()
        {
            base.InternalApply();
            if (Algorithm != null)
            {
                AlgorithmSettings.Apply(Algorithm);
            }
            return true;
        }
    }
}
