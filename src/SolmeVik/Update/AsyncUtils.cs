/*
 * Runs delegates on thread-pool threads through delegate BeginInvoke and moves work back onto a
 * control's UI thread. RunAsync starts work, and EndAsync recovers the original delegate from the
 * AsyncResult to call EndInvoke. Wait delays a callback on a pool thread and ends itself through
 * EndWait.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Threading;

namespace SolmeVik.Update
{
	public delegate void VoidDelegate();

	public class AsyncUtils
	{
		/// <summary>
		/// Control.Invoke is synchronous, so the caller blocks until the action has run on the UI
		/// thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeIfRequired(Control control, Action action)
		{
			if (control.InvokeRequired) control.Invoke(action);
			else action();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static T InvokeIfRequired<T>(Control control, Func<T> func)
		{
			return control.InvokeRequired ? (T)control.Invoke(func) : func();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunAsync(VoidDelegate voidDelegate)
		{
			voidDelegate.BeginInvoke(null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunAsync(VoidDelegate voidDelegate, AsyncCallback asyncCallBack)
		{
			voidDelegate.BeginInvoke(asyncCallBack, null);
		}

		/// <summary>
		/// EndInvoke rethrows any exception the delegate threw; the cast assumes the result came
		/// from a VoidDelegate begun with BeginInvoke.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void EndAsync(IAsyncResult result)
		{
			((VoidDelegate)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static VoidDelegate Wait(VoidDelegate callback, int waitDuration)
		{
			VoidDelegate wait = () => { Thread.Sleep(waitDuration); callback(); };
			wait.BeginInvoke(EndWait, null);
			return wait;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void EndWait(IAsyncResult result)
		{
			EndAsync(result);
		}
	}
}
