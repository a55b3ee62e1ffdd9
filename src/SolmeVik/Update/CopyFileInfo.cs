/*
 * Describes one update file: the name to fetch from the server, and the folder and file name it is
 * written to or deleted from.
 */
using System.Runtime.CompilerServices;

namespace SolmeVik.Update
{
	public class CopyFileInfo
	{
		public string SourceFileName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string DestFileName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string DestDirectoryName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
	}
}
