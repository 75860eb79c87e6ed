// Stand-in for the Google Play billing plugin: the callback interfaces that a billing target
// implements. The native side calls these by name on the target object, with one string.
using System;
using UnityEngine;

public interface IAndroidRestoreCallback
{
	void onRestorePrepareRequest(string message);
	void onRestorePostRequest(string message);
	void onRestoreFinished(string message);
	void onRestoreFailed(string message);
	void onRestoreException(string message);
}

public interface IAndroidProductRequestCallback
{
	void onProductRequestNotId(string message);
	void onProductRequestInvalid(string message);
	void onProductRequestInfo(string message);
	void onProductRequestException(string message);
}

public interface IAndroidPaymentProductCallback
{
	void onPaymentTransactionPurchasedRequestFailed(string message);
	void onPaymentTransactionPurchasedPrepareRequest(string message);
	void onPaymentTransactionPurchasedPostRequest(string message);
	void onPaymentTransactionPurchasedFinished(string message);
	void onPaymentTransactionCancel(string message);
}

public interface IAndroidConsumeCallback
{
	void onConsumeSuccess(string message);
	void onConsumeFailed(string message);
	void onConsumeException(string message);
}

public interface IAndroidStartBillingCallback
{
	void onStartBillingSuccess(string message);
	void onStartBillingItemAlreadyOwnerd(string message);
	void onStartBillingException(string message);
}

public interface IAndroidRestoreNumCallback
{
	void onRestoreNum(string message);
	void onRestorePaymentNumException(string message);
}

// The Google-account handover target: it keeps the result delegates; the native side answers
// through the target object's messages.
public interface IAndroidGoogleAuthnationCallback
{
	GameObject getTargetGameObject();
	void setOnAuthnationGoogleAccountByUUIDCallback(Action<string> callback);
	void setOnAuthnationUUIDByGoogleAccountCallback(Action<string> callback);
	void setOnIsRegistedGoogleAccountHandoverCodeCallback(Action<string> callback);
	void setOnUnregistGoogleAccountHandoverCallback(Action<string> callback);
	void setOnPickupGoogleAccountCallback(Action<string> callback);
	void setOnCacnelPickupGoogleAccountCallback(Action callback);
}
