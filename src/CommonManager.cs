using System;
using UnityEngine;
using Obnedor;

/// <summary>
/// 全シーン共通マネージャ.
/// GetInstance makes it on the first call from its prefab, which carries the option managers and
/// the default error handler after this component; it is kept across scene loads, with the popup
/// UI root (popup root and fade veil) beneath it.
/// </summary>
public class CommonManager : MonoBehaviour
{
	private const string PrefabPath = "Prefabs/CommonManager";
	private const string PopupUIRootPath = "GamePopupUIRoot";

	private static CommonManager instance = null;

	/// <summary>
	/// ポップアップの親（PopupRoot を持つオブジェクト）
	/// </summary>
	public GameObject popupRoot { get; private set; }

	/// <summary>
	/// シーン切り替えのフェード
	/// </summary>
	public FadeVeilBase fadeVeil { get; private set; }

	public static CommonManager GetInstance()
	{
		if (instance == null)
		{
			GameObject go = Instantiate(Resources.Load(PrefabPath) as GameObject);
			go.name = "CommonManager";
		}
		return instance;
	}

	/// <summary>
	/// Runs before the Awake of the managers after it on the prefab, which call GetInstance.
	/// </summary>
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);

		// The text layers advance by 1 / targetFrameRate, so the frame rate is the scenario
		// engine's fps.
		if (!ScenarioEngine.Setting.isInitialized)
		{
			ScenarioEngine.Setting.Initialize();
		}
		Application.targetFrameRate = ScenarioEngine.Setting.fps;

		GameObject uiRoot = Instantiate(Resources.Load(PopupUIRootPath) as GameObject);
		uiRoot.transform.parent = transform;
		popupRoot = uiRoot.GetComponentInChildren<PopupRoot>().gameObject;
		fadeVeil = uiRoot.GetComponentInChildren<FadeVeilBase>();
	}

	/// <summary>
	/// このオブジェクトのマネージャを返す（無ければ追加する）
	/// </summary>
	public T GetOptionManager<T>() where T : Component
	{
		T manager = GetComponent<T>();
		if (manager == null)
		{
			manager = gameObject.AddComponent<T>();
		}
		return manager;
	}

	public void FadeIn()
	{
		fadeVeil.FadeIn();
	}

	public void FadeOut(FadeType type)
	{
		fadeVeil.FadeOut(type);
	}

	/// <summary>
	/// 端末が通信できる状態か
	/// </summary>
	public static bool IsNetworkConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static bool TryConnect()
	{
		return TryConnect(null);
	}

	/// <summary>
	/// Online gives true. Offline shows the connection error popup and gives false; its OK
	/// button runs onClose, which may be null.
	/// </summary>
	public static bool TryConnect(Action onClose)
	{
		if (IsNetworkConnection())
		{
			return true;
		}

		TwoButtonPopup popup = TwoButtonPopup.Create();
		popup.SetTexts("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
		popup.SetButtonLeft("ＯＫ", () => {
			if (onClose != null) onClose();
		});
		return false;
	}
}
