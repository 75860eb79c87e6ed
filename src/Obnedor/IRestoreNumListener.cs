/*
 * Callbacks reporting a restore count, or an exception while getting it.
 */
namespace Obnedor
{
	public interface IRestoreNumListener
	{
		void onRestoreNum(string message);

		void onRestorePaymentNumException(string message);
	}
}
