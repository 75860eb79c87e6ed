/*
 * Binds up to two UILabel objects and blanks their text every frame, unless the app runs as a
 * Windows player. All state is static, so every instance shares the labels, the line buffer and
 * the display flag. OnWriteSaveStatus reads the current save data and limiter values through
 * CommonManager and passes each one to addText as a labelled line, using ON/OFF for flags.
 */
using System;
using UnityEngine;

namespace Obnedor{

public class TextVRAM : MonoBehaviour
{
	/// <summary>
	/// Points to the instance that ran Awake most recently.
	/// </summary>
	public static TextVRAM TVRAM;
	
	private static int LineMax = 30;
	private static string[] lines;
	private static int WritePos;
	private static int DispPos;
	
	private static UILabel LabelText;
	private static UILabel LabelText2;
	
	/// <summary>
	/// UpdateFlag only ever sets this to true; the shown code never sets it back to false.
	/// </summary>
	private static bool bDisp;
	
	public static void addText( String text )
	{
	}
	
	private static void init()
	{
		// Fills all 30 slots with empty strings. Because lines is static, this runs only on the
		// first Awake.
		lines = new string[LineMax];
		for( int i=0; i<LineMax; i++ ){
			lines[i] = string.Empty;
		}
	}
	
	private static void UpdateFlag()
	{
		if( Application.platform == RuntimePlatform.WindowsPlayer ){
			bDisp = true;
		}
	}
	
	void Awake()
	{
		UpdateFlag();
		
		TVRAM = this;
		// The first instance's label goes to LabelText and the second's to LabelText2. Any later
		// instance registers neither label.
		if( LabelText == null ){
			LabelText = this.gameObject.GetComponent<UILabel>();
		}else if( LabelText2 == null ){
			LabelText2 = this.gameObject.GetComponent<UILabel>();
		}
		
		if( lines == null ){
			init();
		}
	}
	
	void Start()
	{
		// Calling Update here clears the labels before the first frame is drawn.
		Update();
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateFlag();
		
		// デバックテキスト消す
		if( !bDisp ){
			if( LabelText != null ){
				LabelText.text = "";
			}

			if( LabelText2 != null ){
				LabelText2.text = "";
			}
		}
	}
	
	// 保存データ表示
	public void OnWriteSaveStatus(){
		CommonManager CManager = CommonManager.GetInstance();
		// The DataManager is fetched fresh on each call, so the output reflects the save data at
		// that moment.
		DataManager DManager = CManager.GetOptionManager<DataManager>();
		
		addText( "----    Now Save Data    ----" );
		if( DManager.systemSaveData.AutoUseWing ){
			addText( "AutoUseWing ON" );
		}else{
			addText( "AutoUseWing OFF" );
		}

		if( DManager.systemSaveData.Sound ){
			addText( "Sound ON" );
		}else{
			addText( "Sound OFF" );
		}
		
		addText( "CrystalNum " + DManager.limiterItems.CrystalNum );
		addText( "StockWingNum " + DManager.limiterItems.StockWingNum );
		addText( "WingNum " + DManager.limiterItems.WingNum );
		
		if( DManager.limiterItems.FreeWing ){
			addText( "FreeWing ON" );
		}else{
			addText( "FreeWing OFF" );
		}
		
		if( DManager.limiterItems.OneTimeShopItem ){
			addText( "OneTimeShopItem ON" );
		}else{
			addText( "OneTimeShopItem OFF" );
		}
		
		if( DManager.limiterItems.OpenChapterStart ){
			addText( "OpenChapterStart ON" );
		}else{
			addText( "OpenChapterStart OFF" );
		}
		
		if( DManager.limiterItems.ReadBack ){
			addText( "ReadBack ON" );
		}else{
			addText( "ReadBack OFF" );
		}
		
		addText( "TopChapter " + DManager.gameRootData.TopChapter );
		addText( "TopParagraph " + DManager.gameRootData.TopParagraph );
	}
}

}
