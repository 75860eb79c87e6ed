/*
 * Shows the backlog text over a background image that loads asynchronously. Start hides the object
 * until the texture arrives, then the load callback shows it again, scales the texture and raises
 * isFinishedLoadTexture. On the next Update that flag makes the label visible and, when the text
 * is taller than the scroll view's clip height, scrolls to the end. SetLogText sets the font size,
 * the text and the label height, hides the label until that reveal, and registers the close
 * callback.
 */
using UnityEngine;
using ScenarioEngine;

namespace Obnedor {
public class BackLogPopup : MonoBehaviour {

		/** bool テクスチャロード終了*/
    private bool isFinishedLoadTexture = false;
	/** ウィンドウ*/
	private UIWindow window;
	/** ログテキスト*/
		[SerializeField]
		private UILabel LogText ;
	void Start () {

		//初期化
		this.window = GetComponent<UIWindow> ();

        // Kept inactive so the window never appears before its background texture is applied.
        gameObject.SetActive(false);

        // 画像をロード
        ResourceManager.LoadTextureQueue("com/g-game-backlog.png", delegate(Texture texture) {
            gameObject.SetActive(true);
            var uiTexture = GetComponentInChildren<UITexture>();
            uiTexture.mainTexture = texture;
            uiTexture.MakePixelPerfect();
            ActorUtility.ScaleTexture(uiTexture);

            isFinishedLoadTexture = true;
        });		


	}

	/** 更新*/
	void Update () {
		//テクスチャロード完了
		if ( this.isFinishedLoadTexture )
		{
			// Cleared at once so the reveal and scroll run only once per texture load.
			this.isFinishedLoadTexture = false;

            UIPanel scrollViewPanel = GetComponentInChildren<UIPanel>();
            Vector4 clipRange = scrollViewPanel.clipRange;

            this.LogText.alpha = 1.0f;

            // clipRange.w is the clip height; text that fits needs no scrolling, so the scroll bar
            // is left where it is.
            if (LogText.height <= clipRange.w) {
                return;
            }
            this.isFinishedLoadTexture = false;
            UIScrollBar scrollBar = GetComponentInChildren<UIScrollBar>();
            // Setting the scroll bar to 1 moves the view to the end, so the latest log lines are
            // shown.
            scrollBar.value = 1.0f;
        }

        
    }

	/** OKボタン押下*/
	public void OnOK()
	{
		this.LogText.text = string.Empty ;
		this.window.Close();
	}

	/** ログ内容をセット*/
	public void SetLogText( string Text ,int fontSize, System.Action<GameObject> callback )
	{
		string text = Text;
		//改行コード数
		int NewLineCodeCnt = 0;
		int i;
		for( i=0; i<text.Length; i++)
		{	
			if(text.Substring(i,1).CompareTo("\n") == 0)
			{
				NewLineCodeCnt += 1;
			}
			
		}
		this.LogText.fontSize = fontSize;
		//ログテキスト設定
		this.LogText.text = Text;

		// Height is the newline count times the font size; for example, 4 newlines at font size 20
		// give 80, and text with no newline gets height 0.
		this.LogText.height = (NewLineCodeCnt) * this.LogText.fontSize;
        //透明
        LogText.alpha = 0.0f;

        global::NGUITools.AddWidgetCollider(LogText.transform.parent.gameObject);

        // The caller's callback runs when the window finishes closing, with the window's
        // GameObject as its argument.
        GetComponent<UIWindow>().onCloseFinish += callback;
    }


}//End class
}//End namespace
