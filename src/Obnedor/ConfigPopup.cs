/*
 * Config popup for sound and text display. Awake reads the saved sound flag, line count and
 * interval, falls back to the Setting defaults when either stored value is negative, and maps them
 * onto the two sliders. Start begins a preview loop that types a sample sentence into textLayer,
 * waits, and repeats. Slider callbacks only update the current values; the loop applies them after
 * each finished pass. OnClose saves both values and raises isClosing, which stops the loop.
 */
using UnityEngine;
using System.Collections.Generic;
using ScenarioEngine;

namespace Obnedor{
	//コンフィグポップアップ
	public class ConfigPopup : MonoBehaviour
	{

		[SerializeField]
		private GameObject SoundStateON ;
		[SerializeField]
		private GameObject SoundStateOFF ;

		[SerializeField]
		private UISlider FontSizeSlider ;
		[SerializeField]
		private UISlider FontIntervalSlider ;
		[SerializeField]
		private	ContinuousTextLayer textLayer ;
		protected CommonManager commonManager;
		protected DataManager dataManager;
		private bool isClosing = false;
		protected int currentTextLayerNumOfLine = 0;
		protected float currentTextLayerInterval = 0;
		private Setting.Text currentTextLayerSetting = null;
		private string viewTextLayerString = "ようこそ、世界へ。旅はまだまだ続きます。";
	    private int textLayerWidth = 502;
		private int textLayerHeight;
		private int textLayerDepth;
		protected Color textLayerColor = new Color(0,0,0,1.0f);
		private int lengthNumOfLine;
		private float lengthInterval;

		protected virtual void Awake(){
			this.SoundStateON.SetActive( false );
			this.SoundStateOFF.SetActive( false );

			this.commonManager = CommonManager.GetInstance();
			this.dataManager = this.commonManager.GetOptionManager<DataManager>();

			if(this.dataManager.systemSaveData.Sound==true) {
				this.SoundStateON.SetActive( true );
			}
			else {
				this.SoundStateOFF.SetActive( true );
			}


			this.currentTextLayerNumOfLine = dataManager.systemSaveData.FontNumOfLine;
			this.currentTextLayerInterval = dataManager.systemSaveData.FontInterval;

			Setting.Initialize();

			// A negative stored value means no choice has been saved yet, so the engine default is
			// used.
			if ( this.currentTextLayerNumOfLine < 0 ) {
				this.currentTextLayerNumOfLine = Setting.text.numOfLine;
			}
			if ( this.currentTextLayerInterval < 0 ) {
				this.currentTextLayerInterval = Setting.text.interval;
			}

		    UIWidget textLayerWidget = textLayer.transform.parent.GetComponent<UIWidget>();
			this.textLayerHeight = textLayerWidget.height;
			this.textLayerDepth = textLayerWidget.depth + 1;
            // The text layer's z is set to the negative of a depth one above its parent widget's
            // depth.
            textLayer.z = this.textLayerDepth * -1;

		    // Sliders cover a 10-step line-count range starting at 15, that is 15 to 25 lines, and
		    // an interval range of 0 to 0.1.
		    this.lengthNumOfLine = 10;
		    this.lengthInterval = 0.1f;

			// Value is (10 - (lines - 15)) / 10: 15 lines gives 1.0, 20 gives 0.5 and 25 gives 0,
			// so fewer lines sits further to the right.
			this.FontSizeSlider.value = (float)(lengthNumOfLine - (this.currentTextLayerNumOfLine-15)) / (float)lengthNumOfLine;
			// Inverted mapping: interval 0 gives 1.0, 0.05 gives 0.5 and 0.1 gives 0.
			this.FontIntervalSlider.value = 1.0f - ( this.currentTextLayerInterval / lengthInterval );

			SetTextSetting( this.currentTextLayerNumOfLine, this.currentTextLayerInterval );

		}

		// Use this for initialization
		protected virtual void Start ()
		{
			ResetTextLayer ();
	    }

		protected virtual void Update ()
		{

		}

		public void OnSoundOn()
		{
			this.SoundStateON.SetActive( true );
			this.SoundStateOFF.SetActive( false );
			dataManager.systemSaveData.setSound( true );

		}

		public void OnSoundOff()
		{
			this.SoundStateON.SetActive( false );
			this.SoundStateOFF.SetActive( true );
			dataManager.systemSaveData.setSound( false );
		}

		//フォントサイズの変化
		public void OnFontSizeChange(){
            // Inverse of the Awake mapping with truncation: slider 0.5 gives 15 + (10 - 5) = 20,
            // and 0.37 gives 15 + (10 - 3) = 22.
            this.currentTextLayerNumOfLine = 15 + (lengthNumOfLine - (int)(lengthNumOfLine * FontSizeSlider.value));

		}

		/** フォント間隔 */
		public void OnFontIntervalChange()
		{
			// Slider 1.0 gives interval 0 and slider 0 gives 0.1; for example, 0.25 gives 0.075.
			this.currentTextLayerInterval = 0.0f + ( this.lengthInterval * (1.0f - FontIntervalSlider.value) );

		}

		// NOTE: Popup Callback to Depend on UIWindow
		public virtual void OnClose() {

			// Raised before saving so the preview loop's next ResetTextLayer returns instead of
			// typing into a cleared layer.
			this.isClosing = true;

			Debug.Log("on close to save");
			//数値を保存
			this.dataManager.systemSaveData.SetFontNumOfLine(this.currentTextLayerNumOfLine);
			this.dataManager.systemSaveData.SetFontInterval(this.currentTextLayerInterval);
			this.textLayer.Clear();

		}

		private void ResetTextLayer() {

			if (this.isClosing) {
				return;
			}

			// Captures the setting in force when this pass starts, so the completion callback can
			// detect slider changes made during the pass.
			Setting.Text textConfig = this.currentTextLayerSetting;

			this.textLayer.Initialize( this.textLayerWidth, this.textLayerHeight );

			List<Character> charList = CreateTextList( viewTextLayerString, textConfig );

			this.textLayer.Clear();
			// The per-character interval comes from Setting.text.interval, which SetTextSetting
			// last wrote.
			this.textLayer.AppendLeftContinuously( charList, Setting.text.interval, () => { 
				// If either value changed during the pass, the setting is rebuilt before the next
				// pass, so slider moves show up on the following loop rather than immediately.
				if ( textConfig.numOfLine != this.currentTextLayerNumOfLine || textConfig.interval != this.currentTextLayerInterval ) {
					SetTextSetting( this.currentTextLayerNumOfLine, this.currentTextLayerInterval );
				}
				// NOTE: １度表示した後\nしならく待ち、\n表示を繰り返す
				Utility.DelayUpdate( 0.5f,() => {
					ResetTextLayer();
				});
			});
		}

		private void SetTextSetting( int numOfLine, float interval ) {

			// InitializeTextSetting rebuilds Setting.text for the line count, so the interval must
			// be assigned afterwards or it would be replaced.
			Setting.InitializeTextSetting( numOfLine );

			Setting.text.interval = interval;

			this.currentTextLayerSetting = Setting.text;

		}

		private List<Character> CreateTextList( string str, Setting.Text textConfig ) {

			List<Character> charList = new List<Character>();

			for( int i = 0 ; i < str.Length ; i++ ) {
				// One Character is created per UTF-16 unit of the string, using the config's size
				// and cell dimensions, with no flag set and the fixed textLayerColor.
				ScenarioEngine.Character character = ScenarioEngine.Character.Create( str.Substring(i,1),
                                                                                       textConfig.size,
																					            textConfig.cellWidth,
																					            textConfig.cellHeight,
																                                  false,
																                                  textLayerColor );
				charList.Add( character );
			}

			return charList;

		}

	}//End class
}//End namespace
