// Stand-in for the missing Dalledor framework assembly (namespace Dalledor.Setup), written from this
// library's calls: a setup page that edits a list of settings.
using System.Collections.Generic;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup
{
    public class SettingsSetupControl : CommonSetupControl
    {
        public SettingsSetupControl(IReadOnlyList<IGeneralSetting> settings)
        {
            Settings = settings;
        }

        protected IReadOnlyList<IGeneralSetting> Settings { get; }
    }
}
