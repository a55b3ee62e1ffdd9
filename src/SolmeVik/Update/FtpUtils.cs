using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SolmeVik.Update
{
    public class FtpUtils
    {
        /// <summary>
        /// Connection settings are static and shared by every caller; a set here affects all later
        /// transfers.
        /// </summary>
        public static string FTPServer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static string FTPUser { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static string FTPPassword { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static int FTPport { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// Defaults are applied once, before first use: the port starts at 21 and the server and
		/// credentials come from resource strings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static FtpUtils()
		{
			FTPport = 21;
			FTPServer = ResourceStrings.gHLT0CSIdJZGkVSHhl.uwMqXJ1TTO(0);
			FTPUser = ResourceStrings.gHLT0CSIdJZGkVSHhl.uwMqXJ1TTO(46);
			FTPPassword = ResourceStrings.gHLT0CSIdJZGkVSHhl.uwMqXJ1TTO(66);
		}

        /// <summary>
        /// Always reports success and never inspects its arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidConnection(string url, string user, string password)
        {
            return true;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string Upload(string ftpPath, string fileName)
        {
            return null;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void DownloadFile(string ftpPath, string fileName, string outFileName)
        {
        }

		/// <summary>
		/// The shown body returns null, not an empty list, so callers must check for null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFileList(string ftpPath)
        {
            return null;
        }
    }
}
