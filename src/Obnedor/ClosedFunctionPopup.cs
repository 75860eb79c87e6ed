/*
 * Fills a locked-feature explanation popup. SetText picks a title by message type, then picks one
 * of two body texts. The set depends on whether the option manager reports bStoppedByGameMain, the
 * in-battle case according to the file's comments. Both sets say the same thing, that the feature
 * must be unlocked in the Crystal Room, and differ only in their NGUI [rrggbb] colour tags.
 */
using UnityEngine;

namespace Obnedor{
public class ClosedFunctionPopup : MonoBehaviour {

	[SerializeField]
	private UILabel text ;
	[SerializeField]
	private UILabel title ;

    /// <summary>
    /// SaveSlot is 0 and the other members follow in order as 1 and 2; because
    /// ClosedFunctionCollider serializes this enum as MessID, reordering the members would change
    /// what existing colliders show.
    /// </summary>
    public enum MessageTypeID
    {
        SaveSlot = 0,
        BackLog,     //登録済み
        ChapterJump,   //登録済み

    }


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//テキストセット
    public void SetText(MessageTypeID type){
        CommonManager commonManager = CommonManager.GetInstance();
		// The MenuMusicplayer option manager carries the flag that chooses between the two colour
		// schemes.
		MenuMusicplayer optionmgr = commonManager.GetOptionManager<MenuMusicplayer>();

        switch (type)
        {
            case MessageTypeID.SaveSlot:
                title.text = "セーブ・ロードを使用するには？";
                break;

            case MessageTypeID.BackLog:
                title.text = "バックログ（読み戻し）とは？";
                break;
            case MessageTypeID.ChapterJump:
                title.text = "章ジャンプとは？";
                break;
        }


        //バトル中
        if (optionmgr.bStoppedByGameMain) {
            switch (type)
            {
                case MessageTypeID.SaveSlot:
                    text.text ="[ffffff]セーブ・ロード機能とは\n\n好きなシーンをセーブすると\n\n[00ffff]何度も同じ場所から\n\n読み返す事ができます。\n\n[ffffff]この機能を使用するには\n\n[ff0000]クリスタルルーム[ffffff]にて\n\n[ff0000]解放する必要があります。";
                    break;
                    
                case MessageTypeID.BackLog:
                    text.text = "[ffffff]バックログ機能とは\n\n直前まで読んでいたお話を\n\n[00ffff]再度読み返すことができます。\n\n[ffffff]この機能を使用するには\n\n[ff0000]クリスタルルーム[ffffff]にて\n\n[ff0000]解放する必要があります。";
                    break;
                    
                case MessageTypeID.ChapterJump:
                    text.text = "[ffffff]章ジャンプ機能とは\n\n一度読んだチャプターごとに\n\n[00ffff]スキップする事ができます。"
                        + "\n\n\n[ffffff]この機能を使用するには\n\n[ff0000]クリスタルルーム[ffffff]にて\n\n[ff0000]解放する必要があります。";
                    break;
	        }



        }//メニュー時
        else
        {
            switch (type)
            {
                case MessageTypeID.SaveSlot:
					text.text ="[321400]セーブ・ロード機能とは\n\n好きなシーンをセーブすると\n\n[0000ff]何度も同じ場所から\n\n読み返す事ができます。\n\n[321400]この機能を使用するには\n\n[ff0000]クリスタルルーム[321400]にて\n\n[ff0000]解放する必要があります。";
                    break;
                    
                case MessageTypeID.BackLog:
					text.text = "[321400]バックログ機能とは\n\n直前まで読んでいたお話を\n\n[0000ff]再度読み返すことができます。\n\n[321400]この機能を使用するには\n\n[ff0000]クリスタルルーム[321400]にて\n\n[ff0000]解放する必要があります。";
                    break;
                    
                case MessageTypeID.ChapterJump:
					text.text = "[321400]章ジャンプ機能とは\n\n一度読んだチャプターごとに\n\n[0000ff]スキップする事ができます。"
                        + "\n\n\n[321400]この機能を使用するには\n\n[ff0000]クリスタルルーム[321400]にて\n\n[ff0000]解放する必要があります。";
                    break;


            }
        }


	}




	}//End class
}//End namespace
