using SolroRix.Properties;
using System;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Tests
{
    static class StandInSettings
    {
        /// <summary>
        /// Mono's settings provider reads the config of the entry assembly, and the runner's AppDomain
        /// has none, so the settings that stubs/with-standins.sh put in Tests.dll.config are set here,
        /// before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void Load()
        {
            ClientSettingsSection section = (ClientSettingsSection)ConfigurationManager.GetSection("applicationSettings/SolroRix.Properties.Settings");
            foreach (SettingElement setting in section.Settings)
            {
                Settings.Default[setting.Name] = Convert.ChangeType(setting.Value.ValueXml.InnerText, Settings.Default.Properties[setting.Name].PropertyType);
            }
        }
    }
}
