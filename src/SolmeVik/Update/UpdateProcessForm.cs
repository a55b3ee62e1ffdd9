/*
 * Shows a borderless progress window that replaces an application's files with those of a given
 * version. Once shown, the form starts RunUpdate on a pool thread. The update waits for a parent
 * process named after the system to exit and lists the system/version folder on the FTP server. It
 * then downloads each file by FTP or through the FileUploaderClient service, depending on the
 * registry DownloadType, and deletes the files listed in the Delete subfolder. Each control update
 * goes through InvokeIfRequired because the work runs off the UI thread.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using SolmeVik.Update.ServiceReference1;
using System.Linq.Expressions;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SolmeVik.Update
{
    public class UpdateProcessForm : Form
    {
        private bool dragging;
        private Point dragCursorPoint;
        private IContainer components;
        private Label lblTitle;
        private Label lblMessage;
        private ProgressBar progressBar;
        private Label lblStatus;
        private Panel pnlHeader;
        private PictureBox picLogo;
        private Label lblHeader;
        private PictureBox picClose;
        private Panel pnlBody;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpdateProcessForm()
        {
            InitializeComponent();
        }

		/// <summary>
		/// FtpPath is fixed here as system/version, for example App/1.2; the parameterless
		/// constructor leaves it null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateProcessForm(string version, string systemName, string downloadPath) : this()
        {
            Version = version;
            SystemName = systemName;
            DownloadPath = downloadPath;
            FtpPath = systemName + "/" + version;
            lblTitle.Text = "Updating " + systemName;
            lblMessage.Text = "Version " + version;
        }
        
        public string Version { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string SystemName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string DownloadPath { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string FtpPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Starting the work in OnShown lets the window appear before the downloads begin.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            AsyncUtils.RunAsync(RunUpdate);
        }

		/// <summary>
		/// On success the form closes itself 1.5 seconds later. On any exception only the message
		/// is shown, and the window stays open for the user to close.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void RunUpdate()
        {
            try
            {
                ApplySystemUpdate(SystemName);
                AsyncUtils.InvokeIfRequired(this, () => lblStatus.Text = "The update is complete.");
                AsyncUtils.Wait(() => AsyncUtils.InvokeIfRequired(this, Close), 1500);
            }
            catch (Exception ex)
            {
                AsyncUtils.InvokeIfRequired(this, () => lblStatus.Text = ex.Message);
            }
        }

		/// <summary>
		/// Each whole file arrives as one byte array in one message, so both limits are raised to
		/// int.MaxValue; the binding's default limits would reject larger files.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private BasicHttpBinding CreateBinding()
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFiles(string path, List<string> downloadFiles, List<string> deleteFiles)
        {
            Func<string, CopyFileInfo> entry = name => new CopyFileInfo { SourceFileName = name, DestDirectoryName = path, DestFileName = name };
            ProcessFileEntries(downloadFiles.Select(entry).ToList(), deleteFiles.Select(entry).ToList());
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplySystemUpdate(string systemName)
        {
            // Waiting for a parent process whose name matches systemName keeps that application's
            // files from being locked while they are replaced.
            Process parent = ParentProcessUtilities.GetParentProcess();
            if (parent != null && parent.ProcessName == systemName)
                parent.WaitForExit();
            List<string> downloadFiles = FtpUtils.GetFileList(FtpPath);
            if (downloadFiles == null)
                throw new Exception(string.Format("No update to version {0} of {1} was found.", Version, systemName));
            // The version folder's listing also names the Delete subfolder, which is removed so it
            // is not downloaded as a file; a missing Delete folder means there is nothing to
            // delete.
            List<string> deleteFiles = FtpUtils.GetFileList(FtpPath + "/Delete") ?? new List<string>();
            downloadFiles.Remove("Delete");
            ProcessFiles(string.IsNullOrEmpty(DownloadPath) ? Application.StartupPath : DownloadPath, downloadFiles, deleteFiles);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFileEntries(List<CopyFileInfo> fileEntries, List<CopyFileInfo> deleteFileEntries)
        {
            // Each download and each delete advances the bar by its Step of 1, so the maximum is
            // the sum of both counts: 5 downloads and 2 deletes give 7.
            AsyncUtils.InvokeIfRequired(this, () => progressBar.Maximum = fileEntries.Count + deleteFileEntries.Count);
            foreach (CopyFileInfo entry in fileEntries)
            {
                AsyncUtils.InvokeIfRequired(this, () => lblStatus.Text = entry.SourceFileName);
                string destination = Path.Combine(entry.DestDirectoryName, entry.DestFileName);
                // Creates the destination folder, including any folder part of the file name,
                // before writing; existing folders are left as they are.
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                // Any DownloadType other than FTP selects the web service at the ServiceUrl app
                // setting, with a new client for each file.
                if (RegistryUtils.DownloadType == "FTP")
                    FtpUtils.DownloadFile(FtpPath, entry.SourceFileName, destination);
                else
                    using (var client = new FileUploaderClient(CreateBinding(), new EndpointAddress(ConfigurationManager.AppSettings["ServiceUrl"])))
                        File.WriteAllBytes(destination, client.DownloadUpdateFile(SystemName, Version, entry.SourceFileName));
                AsyncUtils.InvokeIfRequired(this, progressBar.PerformStep);
            }
            foreach (CopyFileInfo entry in deleteFileEntries)
            {
                AsyncUtils.InvokeIfRequired(this, () => lblStatus.Text = entry.DestFileName);
                // File.Delete does not throw when the file is already gone.
                File.Delete(Path.Combine(entry.DestDirectoryName, entry.DestFileName));
                AsyncUtils.InvokeIfRequired(this, progressBar.PerformStep);
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            dragging = true;
            dragCursorPoint = e.Location;
        }

		/// <summary>
		/// Moves the form by how far the cursor has moved from where it was pressed: pressed at X
		/// 10 and now at X 25 shifts the form 15 pixels right.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragging)
                Location = new Point(Left + e.X - dragCursorPoint.X, Top + e.Y - dragCursorPoint.Y);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Form_MouseUp(object sender, MouseEventArgs e)
        {
            dragging = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out the header panel, whose label and panel stand in for the missing title bar and
        /// carry the drag handlers. Below it sits a body with the title, version, progress bar and
        /// status text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.pnlHeader = new Panel();
            this.picLogo = new PictureBox();
            this.lblHeader = new Label();
            this.picClose = new PictureBox();
            this.pnlBody = new Panel();
            this.lblTitle = new Label();
            this.lblMessage = new Label();
            this.progressBar = new ProgressBar();
            this.lblStatus = new Label();
            // pnlHeader
            this.pnlHeader.BackColor = Color.SteelBlue;
            this.pnlHeader.Controls.AddRange(new Control[] { this.picLogo, this.lblHeader, this.picClose });
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(420, 32);
            this.pnlHeader.MouseDown += this.Form_MouseDown;
            this.pnlHeader.MouseMove += this.Form_MouseMove;
            this.pnlHeader.MouseUp += this.Form_MouseUp;
            // picLogo
            this.picLogo.Bounds = new Rectangle(6, 4, 24, 24);
            this.picLogo.Image = Properties.Resources.GetIconBitmap();
            this.picLogo.Name = "picLogo";
            // lblHeader
            this.lblHeader.Bounds = new Rectangle(36, 0, 350, 32);
            this.lblHeader.ForeColor = Color.White;
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Text = "Update";
            this.lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            this.lblHeader.MouseDown += this.Form_MouseDown;
            this.lblHeader.MouseMove += this.Form_MouseMove;
            this.lblHeader.MouseUp += this.Form_MouseUp;
            // picClose
            this.picClose.Bounds = new Rectangle(392, 8, 16, 16);
            this.picClose.Cursor = Cursors.Hand;
            this.picClose.Image = Properties.Resources.GetImageBitmap();
            this.picClose.Name = "picClose";
            this.picClose.Click += this.btnClose_Click;
            // pnlBody
            this.pnlBody.Controls.AddRange(new Control[] { this.lblTitle, this.lblMessage, this.progressBar, this.lblStatus });
            this.pnlBody.Dock = DockStyle.Fill;
            this.pnlBody.Name = "pnlBody";
            // lblTitle
            this.lblTitle.Bounds = new Rectangle(12, 10, 396, 20);
            this.lblTitle.Font = new Font(this.Font, FontStyle.Bold);
            this.lblTitle.Name = "lblTitle";
            // lblMessage
            this.lblMessage.Bounds = new Rectangle(12, 34, 396, 20);
            this.lblMessage.Name = "lblMessage";
            // progressBar
            this.progressBar.Bounds = new Rectangle(12, 60, 396, 20);
            this.progressBar.Name = "progressBar";
            this.progressBar.Step = 1;
            // lblStatus
            this.lblStatus.Bounds = new Rectangle(12, 86, 396, 40);
            this.lblStatus.Name = "lblStatus";
            // UpdateProcessForm
            this.ClientSize = new Size(420, 164);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "UpdateProcessForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Update";
        }

        #endregion
    }

	/// <summary>
	/// Mirrors the native basic process information layout so that NtQueryInformationProcess can
	/// fill it; the field order and IntPtr sizes must match the native structure.
	/// </summary>
	public struct ParentProcessUtilities
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process GetParentProcess()
		{
			return GetParentProcess(Process.GetCurrentProcess().Handle);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process GetParentProcess(int id)
		{
			return GetParentProcess(Process.GetProcessById(id).Handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static Process GetParentProcess(IntPtr handle)
		{
			ParentProcessUtilities info = new ParentProcessUtilities();
			int length;
			// Information class 0 requests basic information, in which
			// InheritedFromUniqueProcessId is the parent's process ID; a nonzero status is raised
			// as a Win32Exception.
			int status = NtQueryInformationProcess(handle, 0, ref info, Marshal.SizeOf(info), out length);
			if (status != 0)
				throw new Win32Exception(status);
			// GetProcessById throws ArgumentException when the parent has already exited, and that
			// case is returned as null.
			try
			{
				return Process.GetProcessById(info.InheritedFromUniqueProcessId.ToInt32());
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

        [DllImport("ntdll.dll", EntryPoint = "NtQueryInformationProcess")]
		private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass, ref ParentProcessUtilities processInformation, int processInformationLength, out int returnLength);
		internal IntPtr ExitStatus;
		internal IntPtr PebBaseAddress;
		internal IntPtr AffinityMask;
		internal IntPtr BasePriority;
		internal IntPtr UniqueProcessId;
		internal IntPtr InheritedFromUniqueProcessId;
	}
}
