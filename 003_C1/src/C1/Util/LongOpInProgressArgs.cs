/*
 * Event arguments carrying one settable flag, CancelIfPossible, which starts false.
 */
using System;

namespace C1.Util
{
	public class LongOpInProgressArgs : EventArgs
	{
		public bool CancelIfPossible = false;
	}
}
