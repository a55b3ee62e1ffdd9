/*
 * Starts an update window from command-line arguments and provides the resource, settings and
 * web-service client types around it. Main needs at least two arguments and passes the first two,
 * plus an optional third, to UpdateProcessForm, then shows that form modally. Resources and
 * Settings each keep one shared static instance: a resource manager built on first use, and a
 * synchronized settings object built once. IFileUploader is a web-service contract for uploading a
 * file and for downloading a named update file, and FileUploaderClient implements it by forwarding
 * every call to the channel that ClientBase opens from a configuration name or from a binding and
 * address.
 */
using System;
using System.Windows.Forms;

namespace UpdateLauncher
{
    internal static class Program
    {
        /// <summary>
        /// Main is the process entry point. STAThread puts the thread in a single-threaded
        /// apartment, which Windows Forms dialogs need.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [STAThread]
        private static void Main(string[] args)
        {
            // This has to run before any window is created. If a form already exists, Windows
            // Forms throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            // With a null array or fewer than two arguments, Main returns at once, so no window is
            // shown and the process ends.
            if (args == null || args.Length < 2) return;
            // The third argument is optional. For the arguments "a b" the form gets "a", "b" and
            // an empty string. For "a b c" it gets "a", "b" and "c". Any arguments after the third
            // are ignored.
            var form = new SolmeVik.Update.UpdateProcessForm(args[0], args[1], args.Length > 2 ? args[2] : string.Empty);
            // ShowDialog runs its own modal message loop and blocks until the form closes. Main
            // then returns, which ends the process.
            form.ShowDialog();
        }
    }
}

namespace SolmeVik.Update.Properties
{
    /// <summary>
    /// Strongly typed access to the images embedded in this assembly's resources.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal Resources() { }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManagerInstance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The manager is built on the first access to this property and reused on every
                // later call.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new System.Resources.ResourceManager("SolmeVik.Update.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        /// <summary>
        /// While this is null, as it is until something sets it, GetObject looks up resources for
        /// the current UI culture of the thread.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return resourceCulture; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { resourceCulture = value; } }
        /// <summary>
        /// GetObject returns null when no resource has this name, so the method then returns null.
        /// A resource of another type makes the cast throw InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetIconBitmap() { return (System.Drawing.Bitmap)ResourceManagerInstance.GetObject("Icon", resourceCulture); }
        /// <summary>
        /// Same lookup as GetIconBitmap, but for the resource named "Image".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Drawing.Bitmap GetImageBitmap() { return (System.Drawing.Bitmap)ResourceManagerInstance.GetObject("Image", resourceCulture); }
    }
}

namespace SolmeVik.Update.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.7.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Set once by the static constructor and returned by Default on every access.
        /// </summary>
        private static Settings defaultInstance;
        public static Settings Default { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return defaultInstance; } }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Settings() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Settings()
        {
            // Synchronized wraps the settings object so that reads and writes from several threads
            // are serialized.
            defaultInstance = (Settings)global::System.Configuration.SettingsBase.Synchronized(new Settings());
        }
    }
}

namespace SolmeVik.Update.ServiceReference1
{
    /// <summary>
    /// Each operation appears in a blocking form and in a Task form. Both forms share the same
    /// Action, so they are the same message on the wire.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "ServiceReference1.IFileUploader")]
    public interface IFileUploader
    {
        /// <summary>
        /// Sends the file contents as one byte array together with a file name and a directory
        /// name, and returns the service's string reply.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IFileUploader/UploadFile", ReplyAction = "http://tempuri.org/IFileUploader/UploadFileResponse")]
        string UploadFile(byte[] f, string fileName, string dirName);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IFileUploader/UploadFile", ReplyAction = "http://tempuri.org/IFileUploader/UploadFileResponse")]
        System.Threading.Tasks.Task<string> UploadFileAsync(byte[] f, string fileName, string dirName);
        /// <summary>
        /// Asks for one file by system name, version and file name, and receives its whole content
        /// as a single byte array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IFileUploader/DownloadUpdateFile", ReplyAction = "http://tempuri.org/IFileUploader/DownloadUpdateFileResponse")]
        byte[] DownloadUpdateFile(string systemName, string version, string fileName);
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IFileUploader/DownloadUpdateFile", ReplyAction = "http://tempuri.org/IFileUploader/DownloadUpdateFileResponse")]
        System.Threading.Tasks.Task<byte[]> DownloadUpdateFileAsync(string systemName, string version, string fileName);
    }

    /// <summary>
    /// Each method calls the matching operation on base.Channel. ClientBase creates that channel
    /// from whichever constructor was used.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FileUploaderClient : System.ServiceModel.ClientBase<IFileUploader>, IFileUploader
    {
        /// <summary>
        /// With no arguments, ClientBase reads the endpoint for this contract from the application
        /// configuration file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileUploaderClient() { }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileUploaderClient(string endpointConfigurationName) : base(endpointConfigurationName) { }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileUploaderClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) { }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileUploaderClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) { }
        /// <summary>
        /// This constructor needs no configuration file, because the binding and the address are
        /// given in code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileUploaderClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string UploadFile(byte[] f, string fileName, string dirName) { return base.Channel.UploadFile(f, fileName, dirName); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task<string> UploadFileAsync(byte[] f, string fileName, string dirName) { return base.Channel.UploadFileAsync(f, fileName, dirName); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] DownloadUpdateFile(string systemName, string version, string fileName) { return base.Channel.DownloadUpdateFile(systemName, version, fileName); }
        /// <summary>
        /// The returned Task finishes when the reply arrives. Any fault from the service shows up
        /// when the Task is awaited.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task<byte[]> DownloadUpdateFileAsync(string systemName, string version, string fileName) { return base.Channel.DownloadUpdateFileAsync(systemName, version, fileName); }
    }
}
