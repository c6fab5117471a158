// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Systems.Config), written
// from this library's calls: in-memory configuration stores.
using System;
using System.Collections.Generic;

namespace Dalledor.Systems.Config
{
    /// <summary>
    /// Named sections of named values, kept in memory.
    /// </summary>
    public class Configuration
    {
        private readonly Dictionary<string, PropertyBag> _sections = new Dictionary<string, PropertyBag>(StringComparer.Ordinal);

        public void SetValue(string section, string name, object value)
        {
            if (!_sections.TryGetValue(section, out var bag))
                _sections.Add(section, bag = new PropertyBag());
            bag.SetValue(name, value);
        }

        public bool TryGetValue(string section, string name, out object value)
        {
            value = null;
            return _sections.TryGetValue(section, out var bag) && bag.TryGetValue(name, out value);
        }
    }

    /// <summary>
    /// Named values, kept in memory.
    /// </summary>
    public class PropertyBag
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string name, object value) => _values[name] = value;

        public bool TryGetValue(string name, out object value) => _values.TryGetValue(name, out value);
    }

    /// <summary>
    /// A value that stores itself in a <see cref="Configuration" />.
    /// </summary>
    public interface IConfigurationValue
    {
        void Save(Configuration config);

        void Load(Configuration config);
    }
}
