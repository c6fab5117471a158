// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Setup.Settings), written
// from this library's calls: a named setting of one value type with a default.
using System;
using System.Globalization;
using Dalledor.Storage;
using Dalledor.Systems.Config;

namespace Dalledor.Setup.Settings
{
    /// <summary>
    /// A named value of type T with a default. Every store keeps it under its name; a store that
    /// lacks the name leaves the current value as it is.
    /// </summary>
    public class GeneralSetting<T> : IGeneralSetting
    {
        public GeneralSetting(string name, T defaultValue, bool isVisible = true)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A setting needs a name.", nameof(name));
            Name = name;
            DefaultValue = defaultValue;
            Value = defaultValue;
            IsVisible = isVisible;
        }

        public string Name { get; }

        public Type ValueType => typeof(T);

        public T DefaultValue { get; }

        public T Value { get; set; }

        /// <summary>
        /// Takes a value of T or one convertible to it, such as the decimal of a numeric editor.
        /// </summary>
        object IGeneralSetting.Value
        {
            get => Value;
            set => Value = ConvertValue(value);
        }

        public bool IsVisible { get; }

        public void SetDefault()
        {
            Value = DefaultValue;
        }

        public void SaveToConfig(Configuration config, string section)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));
            config.SetValue(section, Name, Value);
        }

        public void LoadFromConfig(Configuration config, string section)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));
            if (config.TryGetValue(section, Name, out var value))
                Value = ConvertValue(value);
        }

        public void SaveToConfig(PropertyBag propertyBag)
        {
            if (propertyBag == null) throw new ArgumentNullException(nameof(propertyBag));
            propertyBag.SetValue(Name, Value);
        }

        public void LoadFromConfig(PropertyBag propertyBag)
        {
            if (propertyBag == null) throw new ArgumentNullException(nameof(propertyBag));
            if (propertyBag.TryGetValue(Name, out var value))
                Value = ConvertValue(value);
        }

        /// <summary>
        /// Writes the value as a parameter; a hidden setting is written only with
        /// <see cref="SerializationFlags.IgnoreVisibility" />.
        /// </summary>
        public void SaveToConfig(IObjectStorageWriter writer, SerializationFlags flags)
        {
            if (writer == null) throw new ArgumentNullException(nameof(writer));
            if (!IsVisible && (flags & SerializationFlags.IgnoreVisibility) == 0)
                return;
            writer.WriteParameter(Name, Value);
        }

        public void LoadFromConfig(IObjectStorageReader reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            Value = reader.TryReadParameter(Name, Value);
        }

        private static T ConvertValue(object value)
        {
            if (value is T typed)
                return typed;
            if (value == null)
                return default;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
            {
                return value is string text
                    ? (T)Enum.Parse(type, text)
                    : (T)Enum.ToObject(type, value);
            }
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
