using System.Runtime.InteropServices;

namespace Lib01
{
	/// <summary>
	/// Receives the messages and the progress of a long operation. Call returns 0 when the user
	/// wants the operation to stop, and 1 to go on.
	/// </summary>
	[ComVisible(false)]
	public interface ILog
	{
		int Call(int p_nType, int p_nValue, string p_sText);
		void SetMode(int p_nMode);
	}

	/// <summary>
	/// Message types of ILog.Call, and the mode that keeps errors out of a dialog box.
	/// </summary>
	[ComVisible(false)]
	public class Fb
	{
		public const int ERROR = 0;
		public const int WARNING = 1;
		public const int INFO = 2;
		public const int PROGRESS = 3;
		public const int HIDE_DIALOG = 4;
	}
}
