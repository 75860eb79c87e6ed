using UnityEngine;

namespace Obnedor {
    /// <summary>
    /// 縦方向だけの拡大縮小で開閉する（0.25 秒）
    /// </summary>
    public class UIWindowAnimationScaleVertical : UIWindowAnimationScaleHorizontal {
        protected override Vector3 StartScale { get { return new Vector3(1.0f, 0.01f, 1.0f); } }
    }
}
