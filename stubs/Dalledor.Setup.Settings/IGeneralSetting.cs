// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Setup.Settings), written
// from this library's calls: one named setting that an editor shows and the stores keep.
using System;
using Dalledor.Storage;
using Dalledor.Systems.Config;

namespace Dalledor.Setup.Settings
{
    public interface IGeneralSetting
    {
        string Name { get; }

        Type ValueType { get; }

        object Value { get; set; }

        bool IsVisible { get; }

        void SetDefault();

        void SaveToConfig(Configuration config, string section);

        void LoadFromConfig(Configuration config, string section);

        void SaveToConfig(PropertyBag propertyBag);

        void LoadFromConfig(PropertyBag propertyBag);

        void SaveToConfig(IObjectStorageWriter writer, SerializationFlags flags);

        void LoadFromConfig(IObjectStorageReader reader);
    }
}
