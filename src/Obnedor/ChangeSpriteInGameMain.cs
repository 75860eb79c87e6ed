/*
 * Chooses once, at Start, whether this object shows in the main-game look or the other look,
 * taking the answer from forceDisplayMode or else from MenuMusicplayer.bStoppedByGameMain. It then
 * either hides the object or, in the main-game look, moves it and recolours its NGUI sprite and
 * label.
 */
using UnityEngine;

/*
    クラス定義
*/
namespace Obnedor
{
    public class ChangeSpriteInGameMain : MonoBehaviour
    {
        /*
            フィールド
        */
        [SerializeField]
        bool DisplayAtNotGameMain = true;
        [SerializeField]
        bool DisplayAtGameMain = true;
        [SerializeField]
        Vector3 AddPos;
        [SerializeField]
        string spriteName;
        [SerializeField]
        Color objectColor;
        MenuMusicplayer MMP;
        CommonManager commonManager;

        //  強制描画モード
        public ForceDisplayMode forceDisplayMode;
        /// <summary>
        /// None means Start decides automatically from the music player state.
        /// </summary>
        public enum ForceDisplayMode
        {
            None,       //  強制描画を行わない
            GameMain,   //  GameMainと判定させる
            NotGameMain,//  GameMain以外と判定させる
        }


        /*
            メッセージ
        */
        void Awake()
        {
        }
        void Start()
        {
            // GameMainと同じ音楽かどうかで表示を変える
            commonManager = CommonManager.GetInstance();

            UISprite uiSprite = GetComponent<UISprite>();
            UILabel lavel = GetComponent<UILabel>();


            ForceDisplayMode setMode;

            // 描画モードが未指定なら
            if (forceDisplayMode == ForceDisplayMode.None)
            {
                // 自動判定
                MMP = commonManager.GetOptionManager<MenuMusicplayer>();
                // The automatic check treats the game as in the main game when the menu music was
                // stopped by the main game.
                if (MMP.bStoppedByGameMain)
                {
                    setMode = ForceDisplayMode.GameMain;
                }
                else
                {
                    setMode = ForceDisplayMode.NotGameMain;
                }
            }
            else
            {
                setMode = forceDisplayMode;
            }


            if (setMode == ForceDisplayMode.GameMain)
            {
                if (DisplayAtGameMain == false)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {

                    // AddPos is added to the current position once, since Start runs once per
                    // component.
                    this.transform.localPosition += AddPos;

                    // The sprite swap needs both a UISprite and a non-empty spriteName, and the
                    // colour goes with it; a UILabel gets objectColor on its own.
                    if (uiSprite != null && spriteName.Length > 0)
                    {
                        uiSprite.spriteName = spriteName;
                        uiSprite.color = objectColor;
                    }
                    if (lavel != null)
                    {
                        lavel.color = objectColor;
                    }
                }
            }
            else
            {
                // The other look is never restyled; the object is only hidden when
                // DisplayAtNotGameMain is false.
                if (DisplayAtNotGameMain == false)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
        void Update()
        {

        }
    }
}
