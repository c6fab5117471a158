/*
 * Class-level marker that names the settings type belonging to an algorithm class; only one is
 * allowed per class, it does not carry over to derived classes, and a null type is rejected at
 * construction.
 */
using Dalledor;
using Verify = Dalledor.Verify;
using System;

namespace Recar2.Algorithms
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class AlgorithmSettingsAttribute : Attribute
    {
        private readonly Type _settingsType;

        public AlgorithmSettingsAttribute(Type settingsType)
        {
            Verify.Argument.IsNotNull(settingsType, nameof(settingsType));
            _settingsType = settingsType;
        }

        public Type SettingsType => _settingsType;
    }
}
