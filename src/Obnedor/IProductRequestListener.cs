/*
 * Callbacks for a product request: success, failure, null response, invalid or missing id, and
 * finished, each with a message.
 */
namespace Obnedor
{
	public interface IProductRequestListener
	{
		void OnProductRequestSuccess(string message);

		void OnProductRequestFailed(string message);

		void OnProductRequestResponceNull(string message);

		void OnProductRequestInvalid(string message);

		void OnProductRequestNotId(string message);

		void OnProductRequestFinished(string message);
	}
}
