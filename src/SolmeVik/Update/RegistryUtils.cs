/*
 * Reads and writes string values under SOFTWARE, then CompanyName, then the given key in a chosen
 * registry hive. DownloadType is cached from the local machine hive when the class is first used.
 */
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace SolmeVik.Update
{
    public class RegistryUtils
	{
		public const string CONST_ROOT_KEY = "SOFTWARE";
        public static string CompanyName = ResourceStrings.gHLT0CSIdJZGkVSHhl.uwMqXJ1TTO(194);
        public static string DownloadType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The CompanyName field initializer runs before this body, so the lookup path is complete;
        /// a missing key or value leaves DownloadType empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static RegistryUtils()
        {
            RegistryUtils.DownloadType = RegistryUtils.GetRegistryKeyValue(RegistryHive.LocalMachine, ResourceStrings.gHLT0CSIdJZGkVSHhl.uwMqXJ1TTO(218), ResourceStrings.gHLT0CSIdJZGkVSHhl.uwMqXJ1TTO(234), "");
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRegistryKeyValue(RegistryHive pRegistryHive, string pKeyName, string pValueName, string pDefaultValue)
        {
            // A missing subkey returns the default, and a stored value of another type is
            // converted to its string form.
            using (var key = RegistryKey.OpenBaseKey(pRegistryHive, RegistryView.Default).OpenSubKey(CONST_ROOT_KEY + "\\" + CompanyName + "\\" + pKeyName))
                return key == null ? pDefaultValue : System.Convert.ToString(key.GetValue(pValueName, pDefaultValue));
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetRegistryKeyValue(RegistryHive pRegistryHive, string pKeyName, string pValueName, string pValue)
        {
            // CreateSubKey opens the key or creates it, so the path need not exist beforehand; the
            // value is stored as a string.
            using (var key = RegistryKey.OpenBaseKey(pRegistryHive, RegistryView.Default).CreateSubKey(CONST_ROOT_KEY + "\\" + CompanyName + "\\" + pKeyName))
                key.SetValue(pValueName, pValue);
        }
	}
}
