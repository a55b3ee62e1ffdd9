using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows.Forms;
using System.Collections.Generic;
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
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateProcessForm(string version, string systemName, string downloadPath) { }
        
        public string Version { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string SystemName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string DownloadPath { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string FtpPath { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnShown(EventArgs e) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void RunUpdate() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private BasicHttpBinding CreateBinding() { return null; }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFiles(string path, List<string> downloadFiles, List<string> deleteFiles) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplySystemUpdate(string systemName) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFileEntries(List<CopyFileInfo> fileEntries, List<CopyFileInfo> deleteFileEntries) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, EventArgs e) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Form_MouseDown(object sender, MouseEventArgs e) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Form_MouseMove(object sender, MouseEventArgs e) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private void Form_MouseUp(object sender, MouseEventArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) { }

        #region Windows Form Designer generated code

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent() { }

        #endregion
    }

	public struct ParentProcessUtilities
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process GetParentProcess()
		{
			return null;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process GetParentProcess(int id)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static Process GetParentProcess(IntPtr handle)
		{
			return null;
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
