using System.Collections;
using Lib01;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Olifant.Tests
{
	/// <summary>
	/// A log that keeps the messages and never stops or asks, for the readers and writers.
	/// </summary>
	public class TestLog : ILog
	{
		public ArrayList m_aMessages = new ArrayList();
		public int m_nProgress = 1; // What a progress call answers: 0 stops the operation

		public int Call(int p_nType, int p_nValue, string p_sText)
		{
			if ( p_nType != Fb.PROGRESS ) m_aMessages.Add(p_nType + ":" + p_sText);
			return ( p_nType == Fb.PROGRESS ) ? m_nProgress : 1;
		}

		public void SetMode(int p_nMode)
		{
		}

		public string All()
		{
			return string.Join("\n", (string[])m_aMessages.ToArray(typeof(string)));
		}
	}
}
