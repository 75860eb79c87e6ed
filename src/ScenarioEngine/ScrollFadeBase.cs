/*
 * Drives a two-layer scroll. The TweenPosition moves this object, and each frame Layer1 follows
 * its position while Layer2 stays offset by Delta. On the first call to OnFinish, the stored image
 * goes onto Layer1's first child, Layer1 jumps to Layer2's place and the finish callback runs. On
 * the next Update, OnFinish runs again and destroys the parent object. InitParameter must be
 * called before the first Update, since UpdatePosition uses both layers.
 */
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// スクロールの処理
    /// </summary>
    public class ScrollFadeBase : MonoBehaviour
    {
        [SerializeField]
        private TweenPosition TP;

        #region 二層

        // レイヤー
        private GameObject Layer1;
        private GameObject Layer2;

        // 差分
        private Vector3 Delta;

        // 画像
        private Texture Image;

        #endregion 二層
        /// <summary>
        /// 0 while scrolling and 1 after the first OnFinish; any value above 0 makes Update call
        /// OnFinish, which destroys the parent.
        /// </summary>
        private int destroyCounter;     // 破壊のカウンター

        // 演出の終わりにする処理
        private System.Action onFinish = null;

        #region Monobehaviour
        void Awake()
        {
            // Disabled so the object stays still until InitParameter supplies from, to and
            // duration.
            TP.enabled = false;
        }

        void Start()
        {
        }

        void Update()
        {
            if (destroyCounter == 0)
            {
                UpdatePosition();
            }
            else
            {
                OnFinish();         // 終了処理
            }
        }
        #endregion Monobehaviour

        #region private

        /// <summary>
        /// Update関数で関数で実行
        /// </summary>
        private void UpdatePosition()
        {
            // Layer2 always sits Delta away from Layer1; for example, Layer1 at (0, -100, 0) and
            // Delta (0, 960, 0) put Layer2 at (0, 860, 0).
            var pos = transform.localPosition;

            // 比較用のレイヤー
            Layer1.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);

            // 移動先のレイヤー
            Layer2.transform.localPosition = Layer1.transform.localPosition + Delta;
        }
        #endregion private

        #region public

        /// <summary>
        /// TriggerBitmap.csからの初期化
        /// </summary>
        public void InitParameter(GameObject l1, GameObject l2, Vector3 dlt, Vector3 start, Vector3 end, float duration,
                Texture img, System.Action onFinish)
        {
            this.onFinish = onFinish;

            Layer1 = l1;
            Layer2 = l2;
            Delta = dlt;
            Image = img;

            // スクロールを始める
            TP.delay = 0.01f;
            TP.from = start;
            TP.to = end;
            TP.duration = duration;
            // With ignoreTimeScale off, the scroll follows Time.timeScale.
            TP.ignoreTimeScale = false;
            TP.enabled = true;
        }

        /// <summary>
        /// スクロール終わり時実行関数
        /// </summary>
        public void OnFinish()
        {
            if (destroyCounter == 0)
            {
                // One last sync so both layers match the tween's final position before the swap.
                UpdatePosition();

                // 移動先のレイヤーの画像を、移動させる
                var lay = Layer1.transform.GetChild(0).GetComponent<UITexture>();
                lay.mainTexture = Image;
                lay.material = new Material(lay.shader);        // シェーダを強制的に更新最新にする

                // Layer1 takes Layer2's place, so with the image moved onto it the view matches
                // what Layer2 showed.
                Layer1.transform.localPosition = ObnedorTools.copyVector3(Layer2.transform.localPosition);

                // あれば呼ぶ
                if (onFinish != null) onFinish();
                // Cleared so the callback fires only once.
                onFinish = null;
            }
            else
            {
                // Destroying the parent removes this component with it.
                Destroy(transform.parent.gameObject);
            }
            // Counting up makes the next Update take the destroy branch.
            destroyCounter++;
        }

        #endregion public
    }
}
