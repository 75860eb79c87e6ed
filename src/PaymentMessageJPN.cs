/// <summary>
/// Japanese user-facing text for purchase and restore dialogs: titles, button labels, and messages
/// for success, network failure, unsold items, cancellation, failed or partial delivery, restore
/// results and Google Play errors. Line breaks are written into the strings as \n, so editing the
/// wording also changes how the dialogs wrap. Error texts 4 to 8 show their own suffix number as
/// ERR:n. messOnRestoreFailed and messRestoreInfoFailed hold identical text but are separate
/// constants, so changing one leaves the other as it is. Because these are const, their values are
/// copied into calling code at compile time, so callers must be recompiled after an edit.
/// </summary>
public static class PaymentMessageJPN
{
	public const string messNotice = "お知らせ";

	public const string messWarning = "注意";

	public const string messOK = "ＯＫ";

	public const string messYES = "はい";

	public const string messBuySuccess = "購入完了";

	public const string messNetworkConnectionError = "通信エラーが発生しました\n通信できる状態か\n確認してください。";

	public const string messPaymentProduct = "このアイテムは\n販売していません";

	public const string messOnCannotMakePayment = "購入手続きが\nできませんでした";

	public const string messOnPaymentTransactionPurchasedRequestFailed = "購入は正常に完了しましたが、\nお渡しできなかったアイテム\n（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、\nゲーム、いずれかに\n移動してください。\n自動で情報の復元をします。";

	public const string messOnPaymentTransactionCancel = "購入手続きが\nキャンセルされました";

	public const string messOnPaymentTransactionPurchasedPostRequest = "購入手続きが\n完了しました";

	public const string messOnPaymentTransactionStateFailed = "購入手続きに\n失敗しました";

	public const string messOnStartBillingItemAlreadyOwnerd = "このアイテムは購入済みです\nオプションの購入履歴の\n復元を行ってください。";

	public const string messOnRestored = "購入情報の復元を\n自動で行いました。\n所持アイテム（羽根など）の\n情報は正常です。";

	public const string messOnRestoreFailed = "購入情報の復元を自動で行いましたが、正常に終了しませんでした。\nお渡しできていない購入済み\nアイテム（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、ゲーム、いずれかに移動してください。\n自動で情報の復元をします。";

	public const string messNeedRestore = "正常にお渡しできなかった購入済みアイテム（羽根など）があります。\n購入情報の復元を行います。";

	public const string messNotNeedRestore = "お渡ししていない\nアイテムはありません。";

	public const string messRestoreInfoFailed = "購入情報の復元を自動で行いましたが、正常に終了しませんでした。\nお渡しできていない購入済み\nアイテム（羽根など）があります。\n通信状態を確認の上、\nメインメニュー、ショップ、ゲーム、いずれかに移動してください。\n自動で情報の復元をします。";

	public const string messMaruKakkoHiraku = "（";

	public const string messMaruKakkoTojiru = "）";

	public const string messExceptionErrorMessage0 = "成功";

	public const string messExceptionErrorMessage1 = "処理がキャンセルされました。";

	public const string messExceptionErrorMessage3 = "googlePlayのバージョンが\n古いため、\n処理が行えませんでした。\ngooglePlayのバージョンを\n新しくして、\nもう一度お試しください。";

	public const string messExceptionErrorMessage4 = "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:4）";

	public const string messExceptionErrorMessage5 = "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:5）";

	public const string messExceptionErrorMessage6 = "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:6）";

	public const string messExceptionErrorMessage7 = "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:7）";

	public const string messExceptionErrorMessage8 = "googlePlayの購入処理で\nエラーが発生しました。\n（ERR:8）";
}
