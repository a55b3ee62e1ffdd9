/*
 * Runs the launcher end to end: first the executable without arguments, then UpdateProcessForm
 * against files placed under Root/<system>/<version>, which the shared fixture's FTP server and
 * service both serve. Each form runs on its own thread via Servers.Show. Its private controls are
 * reached by reflection and are read or driven only on the form's thread, through Invoke.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolmeVik.Update;
using Xunit;

namespace UpdateLauncher.Tests
{
    [Collection("Servers")]
    public class UpdateTests
    {
        private readonly Servers servers;

        public UpdateTests(Servers servers)
        {
            this.servers = servers;
        }

        [Fact]
        public void LauncherWithTooFewArgumentsEndsAtOnce()
        {
            var launcher = Servers.Start("mono", "UpdateLauncher.exe");
            Assert.True(launcher.WaitForExit(20000));
            Assert.Equal(0, launcher.ExitCode);
        }

        [Theory]
        [InlineData("FTP")]
        [InlineData("Service")]
        public void UpdateFetchesTheVersionsFilesRemovesDroppedOnesAndCloses(string downloadType)
        {
            // The version folder is named after the download type, and that same string is passed
            // as the form's version, so the two cases fetch Root/Demo/FTP and Root/Demo/Service.
            string version = Path.Combine(servers.Root, "Demo", downloadType);
            Directory.CreateDirectory(Path.Combine(version, "Delete"));
            // 100000 bytes, more than WCF's default 65536-byte message limit, which the service's
            // binding raises to int.MaxValue.
            byte[] large = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(version, "large.bin"), large);
            File.WriteAllText(Path.Combine(version, "small.txt"), "small");
            // Files listed under the version's Delete folder are the ones the update is expected
            // to remove from the install folder, as the old.txt check below asserts.
            File.WriteAllText(Path.Combine(version, "Delete", "old.txt"), "");
            string install = Servers.Temp();
            File.WriteAllText(Path.Combine(install, "old.txt"), "old");
            // Static, so it selects the transport for the form created next.
            RegistryUtils.DownloadType = downloadType;

            // The form closes itself when the update finishes, which ends its thread within the 60
            // s join.
            Assert.True(Servers.Show(new UpdateProcessForm(downloadType, "Demo", install)).Join(60000));

            Assert.Equal(large, File.ReadAllBytes(Path.Combine(install, "large.bin")));
            Assert.Equal("small", File.ReadAllText(Path.Combine(install, "small.txt")));
            Assert.False(File.Exists(Path.Combine(install, "old.txt")));
        }

        [Fact]
        public void UpdateOfAMissingVersionReportsItAndStaysOpen()
        {
            string install = Servers.Temp();
            File.WriteAllText(Path.Combine(install, "old.txt"), "old");
            var form = new UpdateProcessForm("9.9", "Demo", install);
            var thread = Servers.Show(form);
            Label status = Servers.Field<Label>(form, "lblStatus");
            // Polls for up to about ten seconds until the status label is set, reading it on the
            // form's thread.
            for (int i = 0; i < 100 && (string)form.Invoke(new Func<string>(() => status.Text)) == ""; i++)
                System.Threading.Thread.Sleep(100);

            // Still running after 2.5 s means the form stayed open after the error.
            Assert.False(thread.Join(2500));
            string text = (string)form.Invoke(new Func<string>(() => status.Text));
            Assert.Contains("Demo", text);
            Assert.Contains("9.9", text);
            // Nothing was fetched or removed.
            Assert.Equal(new[] { "old.txt" }, Directory.GetFiles(install).Select(Path.GetFileName));
            form.Invoke(new Action(form.Close));
            thread.Join();
        }

        [Fact]
        public void HeaderDragsTheWindowAndClosePictureClosesIt()
        {
            var form = new UpdateProcessForm("9.9", "Demo", Servers.Temp());
            var thread = Servers.Show(form);
            Control header = Servers.Field<Control>(form, "lblHeader");
            Action<string, int, int> mouse = (name, x, y) => Servers.Raise(header, name, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            var start = form.Location;

            // Down at (10,10) and a move to (30,25) drag the window by (20,15); once the button is
            // up, the move to (80,80) must not move it, so the form ends at start plus (20,15).
            mouse("OnMouseDown", 10, 10);
            mouse("OnMouseMove", 30, 25);
            mouse("OnMouseUp", 30, 25);
            mouse("OnMouseMove", 80, 80);

            Assert.Equal(new System.Drawing.Point(start.X + 20, start.Y + 15), form.Location);
            Servers.Raise(Servers.Field<Control>(form, "picClose"), "OnClick", EventArgs.Empty);
            Assert.True(thread.Join(10000));
        }
    }
}
