/*
 * Callbacks for each stage of a purchase: refusal, purchasing, prepare and post request, request
 * failure, store failure and cancel, each with a message.
 */
namespace Obnedor
{
	public interface IPaymentRequestListener
	{
		void OnCannotMakePayment(string message);

		void OnPaymentTransactionPurchasing(string message);

		void OnPaymentTransactionPurchasedPrepareRequest(string message);

		void OnPaymentTransactionPurchasedPostRequest(string message);

		void OnPaymentTransactionPurchasedRequestFailed(string message);

		void OnPaymentTransactionStateFailed(string message);

		void OnPaymentTransactionCancel(string message);
	}
}
