// Stand-in for the obfuscator's hidden-string table: nothing is decoded; each id is read from
// appSettings (src/UpdateLauncher/App.config), which holds values of our own for this machine.
using System.Configuration;

namespace ResourceStrings
{
    internal static class gHLT0CSIdJZGkVSHhl
    {
        internal static string uwMqXJ1TTO(int id)
        {
            return ConfigurationManager.AppSettings[id.ToString()];
        }
    }
}
