// Stands in for TortazaPInvokeLib's kernel32.dll wrappers in the class form the core calls
// (TortazaPInvokeLib.PInvoke.Kernel32/Enums), as managed code: the stay-awake state is only kept; a named
// event is an event of this process, kept by name.
using System;
using System.Collections;
using System.Threading;

namespace TortazaPInvokeLib
{
	public static class PInvoke
	{
		public static class Kernel32
		{
			static Hashtable s_events = new Hashtable();

			static Enums.EXECUTION_STATE s_state = Enums.EXECUTION_STATE.ES_CONTINUOUS;

			/// <summary>Keeps a continuous state and gives back the one before, as Windows does.</summary>
			public static Enums.EXECUTION_STATE SetThreadExecutionState(Enums.EXECUTION_STATE state)
			{
				Enums.EXECUTION_STATE previous = s_state;
				if ((state & Enums.EXECUTION_STATE.ES_CONTINUOUS) != 0)
					s_state = state;
				return previous;
			}

			public static uint GetCurrentProcessId()
			{
				return Tortaza.PInvoke.Kernel32.GetCurrentProcessId();
			}

			public static IntPtr CreateEvent(IntPtr eventAttributes, bool manualReset, bool initialState, string name)
			{
				lock (s_events)
				{
					EventWaitHandle handle = (EventWaitHandle)s_events[name];
					if (handle == null)
						s_events[name] = handle = new EventWaitHandle(initialState, manualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset);
					return handle.SafeWaitHandle.DangerousGetHandle();
				}
			}
		}

		public static class Enums
		{
			[Flags]
			public enum EXECUTION_STATE : uint
			{
				ES_SYSTEM_REQUIRED = 0x00000001,
				ES_CONTINUOUS = 0x80000000
			}
		}
	}
}
