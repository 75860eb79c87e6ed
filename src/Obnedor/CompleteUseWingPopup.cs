/*
 * Confirms that a pocket wing was used. Start sets the message and shows the remaining pocket wing
 * count followed by 枚. OK closes the window with a scale animation and calls
 * UseWingOperation.CompleteUseWing, which requires InitParameter first. OnWingTweenStart enables
 * the Pattern10Animation and calls its Awake and Start directly to restart it.
 */
using UnityEngine;

namespace Obnedor{
public class CompleteUseWingPopup : MonoBehaviour {

	private DataManager dataManager;
	[SerializeField]
	private UILabel pocketNum;
	private UseWingOperation UWO;
	private UIWindow window;
	[SerializeField]
	private Pattern10Animation P10A;
	[SerializeField]
	private UILabel mess;
	void Awake()
	{
		this.window = GetComponent<UIWindow>();
		this.dataManager = DataManager.GetDataManager();
	}
	// Use this for initialization
	void Start () {
        this.mess.text = "ポケットの羽根を使いました";
        // The count is read once in Start, so it shows the value left after the wing was spent.
        this.pocketNum.text = this.dataManager.limiterItems.WingNum.ToString()+"枚";
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InitParameter(UseWingOperation uwo)
	{
		this.UWO = uwo;
	}

	public void OnOK()
	{
		this.window.Close(UIWindow.AnimationType.Scale);
		this.UWO.CompleteUseWing();
	}

	public void OnWingTweenStart()
	{
		this.P10A.enabled = true;
		this.P10A.Awake ();
		this.P10A.Start ();

	}

	public void OnWingTweenFinish()
	{

	}
}
}
