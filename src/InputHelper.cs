/*
 * Reports an Android back press, read as Escape, for this frame, and returns false while a popup
 * is active unless checkPopup is false.
 */
using UnityEngine;
using Obnedor;

public sealed class InputHelper {

    static PopupRoot _popupRoot = null;
    static PopupRoot popupRoot {
        get {
            // Unity's null check also treats a destroyed PopupRoot as null, so the PopupRoot is
            // fetched again.
            if (_popupRoot == null) {
                _popupRoot = CommonManager.GetInstance().popupRoot.GetComponent<PopupRoot>();
            }
            return _popupRoot;
        }
    }

    /// <summary>
    /// AndroidのBACKボタン押下判定（対応KeyがESCAPEのため、ESCAPEを判定）
    /// </summary>
    /// <param name="checkPopup">ポップアップだと無視（Default:true）</param>
    public static bool IsBackKey(bool checkPopup = true) {

        if (checkPopup && popupRoot.isPopupActive()) {
            return false;
        }
        return Input.GetKeyDown(KeyCode.Escape);
    }
}
