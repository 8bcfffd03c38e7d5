/*
 * Declares a progress delegate and a provider with two OnLongOpInProgress overloads, one returning
 * a cancel flag.
 */
namespace C1.Util
{
	public delegate void LongOpInProgressHandler( object sender, LongOpInProgressArgs e );

	public interface IOnLongOpInProgressProvider
	{
		void OnLongOpInProgress( out bool cancel );
		void OnLongOpInProgress(  );
	}
}
