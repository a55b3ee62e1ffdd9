/*
 * Starts pyftpdlib and FileUploaderService.exe as child processes, both serving the same fresh
 * temporary Root, once for all test classes in the "Servers" collection, and kills both on
 * dispose. The FTP port is chosen at run time and written into the static FtpUtils.FTPport, so
 * every later FtpUtils call reaches this server. That shared static state is why the assembly
 * turns off parallel tests. The rest are helpers for temporary folders, child processes and
 * driving forms from the test thread.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SolmeVik.Update;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UpdateLauncher.Tests
{
    [CollectionDefinition("Servers")]
    public class ServersCollection : ICollectionFixture<Servers>
    {
    }

    /// <summary>Debian's pyftpdlib and the update service's stand-in, serving one temporary folder.</summary>
    public sealed class Servers : IDisposable
    {
        public readonly string Root = Temp();
        private readonly Process ftp, service;

        public Servers()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so
            // pyftpdlib can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            FtpUtils.FTPport = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // pyftpdlib flags: -i address, -p port, -u user, -P password, -d served folder, -w
            // allow writes, which the upload tests need.
            ftp = Start("/usr/bin/python3", string.Format("-m pyftpdlib -i {0} -p {1} -u {2} -P {3} -d {4} -w", FtpUtils.FTPServer, FtpUtils.FTPport, FtpUtils.FTPUser, FtpUtils.FTPPassword, Root));
            service = Start("mono", string.Format("FileUploaderService.exe {0} {1}", ConfigurationManager.AppSettings["ServiceUrl"], Root));
            // Blocks until the service prints its line after host.Open, so it is listening before
            // any test runs.
            service.StandardOutput.ReadLine();
            // Polls up to 100 times at 100 ms, about ten seconds, until an FTP login succeeds;
            // after that the constructor goes on regardless.
            for (int i = 0; i < 100 && !FtpUtils.IsValidConnection("ftp://" + FtpUtils.FTPServer + ":" + FtpUtils.FTPport, FtpUtils.FTPUser, FtpUtils.FTPPassword); i++)
                Thread.Sleep(100);
        }

        public void Dispose()
        {
            ftp.Kill();
            service.Kill();
        }

        public static string Temp()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        public static Process Start(string file, string arguments)
        {
            // UseShellExecute must be false for RedirectStandardOutput; the working directory is
            // the test output folder, so relative names like FileUploaderService.exe resolve
            // there.
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
        }

        /// <summary>Shows the form as Main does, on a thread of its own; the thread ends when the form closes.</summary>
        public static Thread Show(Form form)
        {
            var shown = new ManualResetEvent(false);
            form.Shown += (sender, e) => shown.Set();
            var thread = new Thread(() => form.ShowDialog());
            // WinForms needs an STA thread; ShowDialog runs its message loop there until the form
            // closes.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waiting for Shown means the handle exists before callers use Invoke; after 10 s the
            // thread is returned anyway.
            shown.WaitOne(10000);
            return thread;
        }

        /// <summary>Raises an event of the control as a user would, through its protected On... method on its UI thread.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.Invoke(new Action(() => typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e })));
        }

        public static T Field<T>(object owner, string name)
        {
            // Looks up a private instance field declared on the object's own runtime type, such as
            // a designer control like lblStatus.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }
}
