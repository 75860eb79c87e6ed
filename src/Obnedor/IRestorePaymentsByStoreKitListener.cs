/*
 * Callbacks for restoring transactions through StoreKit: prepare and post request, failure, finish
 * and completed-restore error, each with a message.
 */
namespace Obnedor
{
	public interface IRestorePaymentsByStoreKitListener
	{
		void OnRestoreTransactionPrepareRequest(string message);

		void OnRestoreTransactionPostRequest(string message);

		void OnRestoreTransactionFailed(string message);

		void OnRestoreTransactionFinished(string message);

		void OnRestoreCompletedTransactionsFailedWithError(string message);
	}
}
