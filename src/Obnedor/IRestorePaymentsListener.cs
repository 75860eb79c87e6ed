/*
 * Callbacks for a restore: prepare request, post request, failure and finish.
 */
namespace Obnedor
{
	public interface IRestorePaymentsListener
	{
		void OnRestorePrepareRequest(string message);

		void OnRestorePostRequest(string message);

		void OnRestoreFailed(string message);

		void OnRestoreFinished(string message);
	}
}
