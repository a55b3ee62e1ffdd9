// Stand-in for the update service: hosts the IFileUploader operations over BasicHttpBinding at the
// URL of its first argument, over the folder of its second (<root>/<systemName>/<version>/<files>).
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;

namespace FileUploaderService
{
    [ServiceContract]
    public interface IFileUploader
    {
        [OperationContract]
        string UploadFile(byte[] f, string fileName, string dirName);
        [OperationContract]
        byte[] DownloadUpdateFile(string systemName, string version, string fileName);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class FileUploader : IFileUploader
    {
        private readonly string root;

        public FileUploader(string root)
        {
            this.root = root;
        }

        public string UploadFile(byte[] f, string fileName, string dirName)
        {
            string path = Path.Combine(root, dirName, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, f);
            return path;
        }

        public byte[] DownloadUpdateFile(string systemName, string version, string fileName)
        {
            return File.ReadAllBytes(Path.Combine(root, systemName, version, fileName));
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            var host = new ServiceHost(new FileUploader(args[1]), new Uri(args[0]));
            host.AddServiceEndpoint(typeof(IFileUploader), binding, "");
            host.Open();
            Console.WriteLine("Serving " + args[1] + " at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
