using System;
using System.Runtime.InteropServices;

namespace App.Ui
{
	/// <summary>
	/// Calls the Win32 API GlobalMemoryStatus to get information on
	/// current memory usage.
	/// </summary>
	public class SystemMemory
	{
		[DllImport("kernel32")]
		private static extern void GlobalMemoryStatus(ref ValuePairs lpBuff);

		public  static Int64 GetAvailableMemory()
		{
			ValuePairs mStatus=new ValuePairs();
			// The struct is filled in place by the Win32 call; only ValueB2 is returned, widened
			// to Int64.
			GlobalMemoryStatus( ref mStatus );
			return (Int64)(mStatus.ValueB2);
		}
	}
}
