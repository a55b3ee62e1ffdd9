/*
 * Exercises the launcher's helper classes against the live FTP server and service that the shared
 * Servers fixture starts over one temporary folder, and tests the registry, threading and process
 * helpers on their own. The FTP tests write into servers.Root because that folder is the FTP root.
 * The service test goes through the WCF client at the same ServiceUrl the fixture gave the
 * service. The form test puts its form on a thread of its own via Servers.Show and reaches it only
 * through the helper under test.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SolmeVik.Update;
using SolmeVik.Update.ServiceReference1;
using Xunit;

namespace UpdateLauncher.Tests
{
    [Collection("Servers")]
    public class HelperTests
    {
        private readonly Servers servers;

        public HelperTests(Servers servers)
        {
            this.servers = servers;
        }

        [Fact]
        public void FtpUploadedFileIsListedAndDownloadsWithTheSameBytes()
        {
            string local = Path.Combine(Servers.Temp(), "sent.bin");
            File.WriteAllBytes(local, new byte[] { 1, 2, 3 });
            // Made straight on disk: Root is the FTP root, so this is the remote folder
            // "Uploaded".
            Directory.CreateDirectory(Path.Combine(servers.Root, "Uploaded"));

            // 226 is FTP's reply for a finished transfer, so the status Upload returns must begin
            // with it.
            Assert.StartsWith("226", FtpUtils.Upload("Uploaded", local));
            Assert.Equal(new[] { "sent.bin" }, FtpUtils.GetFileList("Uploaded"));
            FtpUtils.DownloadFile("Uploaded", "sent.bin", local + ".back");
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(local + ".back"));
            // A folder that does not exist on the server is expected to give null, not an empty
            // list.
            Assert.Null(FtpUtils.GetFileList("NoSuchFolder"));
        }

        [Fact]
        public void FtpConnectionIsValidOnlyWithTheRightPassword()
        {
            string url = "ftp://" + FtpUtils.FTPServer + ":" + FtpUtils.FTPport;
            Assert.True(FtpUtils.IsValidConnection(url, FtpUtils.FTPUser, FtpUtils.FTPPassword));
            Assert.False(FtpUtils.IsValidConnection(url, FtpUtils.FTPUser, "wrong"));
        }

        [Fact]
        public void ServiceReturnsAnUploadedFile()
        {
            using (var client = new FileUploaderClient(new BasicHttpBinding(), new EndpointAddress(ConfigurationManager.AppSettings["ServiceUrl"])))
            {
                // The service joins its root, "Sent/1.0" and the name, creating the folders, so
                // the file lands at Root/Sent/1.0/sent.bin, exactly where
                // DownloadUpdateFile("Sent", "1.0", "sent.bin") reads it back.
                client.UploadFile(new byte[] { 4, 5, 6 }, "sent.bin", "Sent/1.0");
                Assert.Equal(new byte[] { 4, 5, 6 }, client.DownloadUpdateFile("Sent", "1.0", "sent.bin"));
            }
        }

        [Fact]
        public void RegistryValueReadsBackAndAbsentOnesGiveTheDefault()
        {
            RegistryUtils.SetRegistryKeyValue(RegistryHive.CurrentUser, "Tests", "Written", "value");
            Assert.Equal("value", RegistryUtils.GetRegistryKeyValue(RegistryHive.CurrentUser, "Tests", "Written", "default"));
            // A missing value in an existing key and a missing key must both fall back to the
            // default argument.
            Assert.Equal("default", RegistryUtils.GetRegistryKeyValue(RegistryHive.CurrentUser, "Tests", "Absent", "default"));
            Assert.Equal("default", RegistryUtils.GetRegistryKeyValue(RegistryHive.CurrentUser, "NoSuchKey", "Written", "default"));
        }

        [Fact]
        public void RunAsyncRunsOffTheCallersThreadAndEndAsyncHandsOnItsException()
        {
            // Starts as the caller's id, so the assertion below fails unless the action really
            // ran, and ran on another thread.
            int worker = Thread.CurrentThread.ManagedThreadId;
            var ended = new BlockingCollection<IAsyncResult>();
            AsyncUtils.RunAsync(() => { worker = Thread.CurrentThread.ManagedThreadId; throw new TimeoutException(); }, ended.Add);

            // Take blocks until RunAsync's callback hands over the result, so the action has
            // finished before the checks.
            IAsyncResult result = ended.Take();
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, worker);
            // The action's exception is kept with the result and rethrown by EndAsync, not lost on
            // the worker.
            Assert.Throws<TimeoutException>(() => AsyncUtils.EndAsync(result));
        }

        [Fact]
        public void WaitReturnsAtOnceAndCallsBackAfterThePause()
        {
            var called = new ManualResetEvent(false);
            var watch = Stopwatch.StartNew();
            AsyncUtils.Wait(() => called.Set(), 500);
            // Wait must not block its caller: at most 400 ms may pass before it returns, though
            // the callback is due after 500.
            Assert.InRange(watch.ElapsedMilliseconds, 0, 400);
            Assert.True(called.WaitOne(5000));
            Assert.InRange(watch.ElapsedMilliseconds, 500, 5000);
        }

        [Fact]
        public void InvokeIfRequiredRunsOnTheControlsThreadAndReturnsTheValue()
        {
            var form = new Form();
            var thread = Servers.Show(form);
            // Called from the test thread, so InvokeIfRequired must run the lambda on the form's
            // thread and return its value.
            Assert.Equal(thread.ManagedThreadId, AsyncUtils.InvokeIfRequired(form, () => Thread.CurrentThread.ManagedThreadId));
            AsyncUtils.InvokeIfRequired(form, form.Close);
            // Closing ends ShowDialog, so the form's thread finishes.
            Assert.True(thread.Join(10000));
        }

        [Fact]
        public void ParentProcessIsTheOneThatStartedThisProcess()
        {
            // Reads the PPid line of Linux's /proc/self/status; Substring(5) drops the "PPid:"
            // prefix.
            string parent = File.ReadAllLines("/proc/self/status").First(line => line.StartsWith("PPid:")).Substring(5).Trim();
            Assert.Equal(int.Parse(parent), ParentProcessUtilities.GetParentProcess().Id);
        }
    }
}
