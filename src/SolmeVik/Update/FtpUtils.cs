/*
 * Wraps FtpWebRequest for the updater. The static constructor fills the shared server, port and
 * credentials, and CreateRequest combines them with a folder path and file name into each request
 * URL. Upload, DownloadFile and GetFileList all go through CreateRequest, so changing the static
 * properties redirects every later call. IsValidConnection uses only the URL and credentials
 * passed to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;

namespace SolmeVik.Update
{
    public class FtpUtils
    {
        public static string FTPServer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static string FTPUser { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static string FTPPassword { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public static int FTPport { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// Runs once before the class is first used; the port defaults to 21, and the other
		/// settings are read from ResourceStrings.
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
        /// True where url answers a listing with these credentials, false on a WebException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidConnection(string url, string user, string password)
        {
            try
            {
                var request = (FtpWebRequest)WebRequest.Create(url);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential(user, password);
                request.GetResponse().Close();
            }
            catch (WebException)
            {
                return false;
            }
            return true;
        }

		/// <summary>
		/// The whole file is read into memory and stored under its bare file name, so local folders
		/// are dropped; the server's status text is returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string Upload(string ftpPath, string fileName)
        {
            var request = CreateRequest(ftpPath, Path.GetFileName(fileName), WebRequestMethods.Ftp.UploadFile);
            byte[] data = File.ReadAllBytes(fileName);
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            using (var response = (FtpWebResponse)request.GetResponse())
                return response.StatusDescription;
        }

		/// <summary>
		/// File.Create overwrites any existing outFileName, and the response stream is copied into
		/// it as it arrives.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void DownloadFile(string ftpPath, string fileName, string outFileName)
        {
            using (var response = CreateRequest(ftpPath, fileName, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (var output = File.Create(outFileName))
                response.GetResponseStream().CopyTo(output);
        }

		/// <summary>
		/// Returns null, not an empty list, where the folder cannot be listed; callers must check for null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFileList(string ftpPath)
        {
            try
            {
                // An empty name leaves a trailing slash, so the URL names the folder itself; blank
                // lines in the listing are skipped, and errors other than WebException still
                // propagate.
                using (var response = CreateRequest(ftpPath, "", WebRequestMethods.Ftp.ListDirectory).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    var names = new List<string>();
                    for (string line; (line = reader.ReadLine()) != null; )
                        if (line.Length > 0) names.Add(line);
                    return names;
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        private static FtpWebRequest CreateRequest(string ftpPath, string name, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(string.Format("ftp://{0}:{1}/{2}/{3}", FTPServer, FTPport, ftpPath, name));
            request.Method = method;
            request.Credentials = new NetworkCredential(FTPUser, FTPPassword);
            return request;
        }
    }
}
