using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace SolmeVik.Update
{
	/// <summary>
	/// Static helpers for marshalling work onto a control's UI thread and for running delegates in
	/// the background; completion goes through an AsyncCallback and the matching End method.
	/// </summary>
	public class AsyncUtils
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeIfRequired(Control control, Action action) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static T InvokeIfRequired<T>(Control control, Func<T> func) { return default(T); }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunAsync(VoidDelegate voidDelegate) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunAsync(VoidDelegate voidDelegate, AsyncCallback asyncCallBack) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void EndAsync(IAsyncResult result) { }

		/// <summary>
		/// Returns the delegate it schedules, so the caller can pass it to EndWait.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static VoidDelegate Wait(VoidDelegate callback, int waitDuration) { return default(VoidDelegate); }

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void EndWait(IAsyncResult result) { }
	}
}
