// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Localization), written
// from this library's calls. Strings are looked up by key ("Scope.Name") in the tables that
// Locales.LoadFromAssembly read from an assembly's embedded "Strings.en.txt" resources, one
// "key=value" per line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dalledor.Localization
{
    /// <summary>
    /// A key prefix: <c>scope + "Name"</c> gives the key "Scope.Name".
    /// </summary>
    public sealed class LocalizationScope
    {
        public LocalizationScope(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public static string operator +(LocalizationScope scope, string name) => scope.Name + "." + name;

        public override string ToString() => Name;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct)]
    public sealed class LocalizationScopeAttribute : Attribute
    {
        public LocalizationScopeAttribute(string scope)
        {
            Scope = new LocalizationScope(scope);
        }

        public LocalizationScope Scope { get; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class StringIdAttribute : Attribute
    {
        public StringIdAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// The string of this id in the given scope, or the id itself when there is none.
        /// </summary>
        public string GetString(LocalizationScope scope) => Locale.Current.GetString(scope + Id, Id);
    }

    public interface IStringSource
    {
        string Value { get; }
    }

    /// <summary>
    /// A string looked up anew on every read, so it follows tables loaded later.
    /// </summary>
    public sealed class LocalizedString : IStringSource
    {
        public LocalizedString(string key, string defaultValue)
        {
            Key = key;
            DefaultValue = defaultValue;
        }

        public string Key { get; }

        public string DefaultValue { get; }

        public string Value => Locale.Current.GetString(Key, DefaultValue);

        public override string ToString() => Value;
    }

    public sealed class Locale
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>(StringComparer.Ordinal);

        private Locale(CultureInfo culture)
        {
            Culture = culture;
        }

        public static Locale Current { get; } = new Locale(CultureInfo.GetCultureInfo("en"));

        public CultureInfo Culture { get; }

        /// <summary>
        /// The string of the key, or the key itself when the tables have none.
        /// </summary>
        public string GetString(string key) => GetString(key, key);

        public string GetString(string key, string defaultValue)
        {
            lock (_strings)
            {
                return key != null && _strings.TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        internal void Add(string key, string value)
        {
            lock (_strings)
            {
                _strings[key] = value;
            }
        }
    }

    public static class Locales
    {
        public static void LoadFromAssembly(Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));

            string suffix = "Strings." + Locale.Current.Culture.TwoLetterISOLanguageName + ".txt";
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(suffix, StringComparison.Ordinal)))
            {
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int separator = line.IndexOf('=');
                        if (line.TrimStart().StartsWith("#", StringComparison.Ordinal) || separator <= 0)
                            continue;
                        Locale.Current.Add(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
                    }
                }
            }
        }
    }
}
