/*
 * Base for settings bundles tied to algorithm class T. The constructor asks the subclass for its
 * settings for a video channel mode, drops null entries, freezes the list as read-only, and resets
 * every setting to its default. Apply pushes setting values into an algorithm instance and Fetch
 * reads them back, both through subclass hooks. The untyped interface members check that the
 * object is exactly T. The Save and Load pairs walk the same settings list against a
 * configuration, a property bag or object storage.
 */
using Dalledor;
using Verify = Dalledor.Verify;
using Dalledor.Setup.Settings;
using Dalledor.Storage;
using Dalledor.Systems.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Recar2.Algorithms
{
    public abstract class AlgorithmSettingsBase<T> : IAlgorithmSettings, IConfigurationValue where T : class
    {
        protected AlgorithmSettingsBase(VideoChannelMode mode)
        {
            VideoChannelMode = mode;
            // CreateSettings and SetDefaults run inside this constructor, before any derived
            // constructor body, so neither may rely on state that a derived constructor assigns.
            Settings = Array.AsReadOnly(CreateSettings(mode).Where(s => s != null).ToArray());
            SetDefaults();
        }

        protected VideoChannelMode VideoChannelMode { get; }

        protected abstract IEnumerable<IGeneralSetting> CreateSettings(VideoChannelMode mode);
        protected abstract void ApplyCore(T algorithm);
        protected abstract void FetchCore(T algorithm);

        public virtual string AlgorithmName => typeof(T).Name;

        public Type AlgorithmType => typeof(T);

        public IReadOnlyList<IGeneralSetting> Settings { get; }

        void IAlgorithmSettings.Apply(object algorithm)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
            // The exact-type check comes before the cast below, so an object of a different type
            // fails here with an argument error instead of an invalid cast.
            Verify.Argument.IsOfExactType<T>(algorithm, nameof(algorithm));

            ApplyCore((T)algorithm);
        }

        void IAlgorithmSettings.Fetch(object algorithm)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
            Verify.Argument.IsOfExactType<T>(algorithm, nameof(algorithm));

            FetchCore((T)algorithm);
        }

        /// <summary>
        /// The typed overloads check only for null, because the compiler already constrains the
        /// argument to T.
        /// </summary>
        public void Fetch(T algorithm)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
            FetchCore(algorithm);
        }

        public void Apply(T algorithm)
        {
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
            ApplyCore(algorithm);
        }

        public virtual void SetDefaults()
        {
            foreach (var setting in Settings)
            {
                setting.SetDefault();
            }
        }

        public void Save(Configuration config)
        {
            Verify.Argument.IsNotNull(config, nameof(config));

            foreach (var setting in Settings)
            {
                // Values are grouped under typeof(T).Name rather than the overridable
                // AlgorithmName, so overriding AlgorithmName does not change where a setting is
                // stored.
                setting.SaveToConfig(config, typeof(T).Name);
            }
        }

        public void Load(Configuration config)
        {
            Verify.Argument.IsNotNull(config, nameof(config));

            foreach (var setting in Settings)
            {
                setting.LoadFromConfig(config, typeof(T).Name);
            }
        }

        public void SaveState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, nameof(propertyBag));

            foreach (var setting in Settings)
            {
                // Unlike the Configuration overloads, the property-bag path passes no type-name
                // grouping to each setting.
                setting.SaveToConfig(propertyBag);
            }
        }


        public void LoadState(PropertyBag propertyBag)
        {
            Verify.Argument.IsNotNull(propertyBag, nameof(propertyBag));

            foreach (var setting in Settings)
            {
                setting.LoadFromConfig(propertyBag);
            }
        }

        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            foreach (var setting in Settings)
            {
                setting.SaveToConfig(writer, SerializationFlags.IgnoreVisibility);
            }
        }

        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            foreach (var setting in Settings)
            {
                setting.LoadFromConfig(reader);
            }
        }
    }
}
