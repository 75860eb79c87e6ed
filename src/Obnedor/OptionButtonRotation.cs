/*
 * Moves one option button around a circle of radius 230 when the menu opens, then plays the same
 * path backwards when it closes. Update advances a clock that starts at minus DelayTime and turns
 * it into a rotation iRot. SetPosition places the button at angle StartRot minus iRot and records
 * each frame's position and sprite alpha in PAlist. Once Duration has passed, the caption fades
 * in, the collider is enabled and recording stops. EndMove later hides the caption, waits, and
 * replays PAlist from its last entry, one entry per frame, until isEndMoveFinished reports true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Obnedor
{

    public class OptionButtonRotation : MonoBehaviour
    {
        [SerializeField]
        private int StartRot;
        [SerializeField]
        private int OffsetRot = 45;
        private float fR = 230;
        [SerializeField]
        private float Duration;
        [SerializeField]
        private float DelayTime;
        [SerializeField]
        private int AlphaStartRot;
        [SerializeField]
        private UISprite sprite;
        [SerializeField]
        private GameObject Caption;

        private BoxCollider boxCollider;

        private List<PositionsAlphas> PAlist;
        private float pX;
        private float pY;
        private int iRot;
        private float deltaTime;
        private bool bStartMove;
        private bool bAlphaSet;
        private bool bEndMove;
        private bool bEndMoveGo;
        private int EndMoveListIndex;

        private class PositionsAlphas
        {
            public Vector3 pos;
            public float alpha;
        }

        void Awake()
        {
            PAlist = new List<PositionsAlphas>();
            deltaTime = -DelayTime;
            // Shifting the start by OffsetRot while the sweep covers 360 plus OffsetRot makes the
            // button finish at the inspector's StartRot: with StartRot 90 and OffsetRot 45, the
            // angle runs from 135 down to -270, which points the same way as 90.
            StartRot += OffsetRot;
            iRot = -OffsetRot;
            bStartMove = true;
            bAlphaSet = false;
            bEndMove = false;
            bEndMoveGo = false;
            SetPosition();

            boxCollider = transform.GetComponent<BoxCollider>();
            boxCollider.enabled = false;
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            //  30度ごとに開始タイミングずらし
            //  split position to every 30 degrees(aclock)
            int preRot = iRot;
            if (bStartMove == true)
            {
                deltaTime += Time.deltaTime;
                if (deltaTime < 0)
                {   //  DelayTime用
                    // While the delay runs, the button sits at the shifted StartRot plus
                    // OffsetRot, which is OffsetRot away from where the timed rotation begins;
                    // these frames are recorded too.
                    iRot = -OffsetRot;
                }
                else if (deltaTime >= Duration)
                {   //  移動終了→アルファを付ける（SpawnでDestroy）
                    //	ends position moving->fade-in collider
                    if (bAlphaSet == false)
                    {
                        // The first frame past Duration snaps to the full sweep, so the end
                        // position does not depend on frame timing. The else branch waits for the
                        // 0.1 second caption fade, then forces both alphas to 1 and ends the start
                        // move.
                        iRot = (360 + OffsetRot);
                        bAlphaSet = true;
                        TweenAlpha TA = TweenAlpha.Begin(Caption, 0.1f, 1.0f);
                        TA.ignoreTimeScale = false;
                        boxCollider.enabled = true;
                    }
                    else
                    {
                        if (deltaTime >= (Duration + 0.1f))
                        {
                            sprite.alpha = 1.0f;
                            UISprite spriteC = Caption.GetComponent<UISprite>();
                            spriteC.alpha = 1.0f;
                            bStartMove = false;
                        }
                    }
                }
                else
                {   //  時間をみてローテーションを変える30->400度
                    //	calculate rotation from clock
                    iRot = (int)((360 + OffsetRot) * deltaTime / Duration);
                    // Rotation grows linearly; halfway through a one second Duration, (int)(405 *
                    // 0.5) gives 202. The fade-in starts on the single frame where the angle
                    // StartRot - iRot drops to AlphaStartRot or below, and runs over the time left
                    // so it completes with the movement.
                    if ((iRot > OffsetRot) && ((StartRot - preRot) > AlphaStartRot) && ((StartRot - iRot) <= AlphaStartRot))
                    {   //  フェードインタイミングでアルファをつける
                        //	start fade-in animation
                        TweenAlpha TA = TweenAlpha.Begin(gameObject, Duration - deltaTime, 1.0f);
                        TA.ignoreTimeScale = false;
                        sprite.MarkAsChanged();
                    }
                }

            }
            else
            {
                //	移動終了後も消えるまでポジションは都度動作させる
                //	set position to complete-position of moving 
            }

            SetPosition();
        }

        //度をラジアンへ変換
        //convert degree to radian
        float d2r(int deg)
        {
            // Degrees to radians: 90 gives π/2.
            return ((float)deg) * 2 * Mathf.PI / 360f;
        }

        void SetPosition()
        {
            if (bEndMove == false)
            {
                //	set position to Transform
                pX = fR * Mathf.Cos(d2r(StartRot - iRot));
                pY = fR * Mathf.Sin(d2r(StartRot - iRot));
                transform.localPosition = new Vector3(pX, pY, 0);

                // Every frame of the start move, delay included, appends an entry, so the closing
                // replay lasts as many frames as the opening took, whatever the frame rate.
                if (bStartMove == true)
                {   //  最後のクリア移動用に、ポジションとアルファを保存
                    //	save Transform position and Alpha in strat(opening) moving
                    PositionsAlphas PA = new PositionsAlphas();
                    PA.pos = new Vector3(pX, pY, 0);
                    PA.alpha = sprite.alpha;
                    PAlist.Add(PA);
                }
            }
            else
            {
                //	Alpha中はタイミングを外すので、Rotaionで計算せず、保存しておいた移動ルートを戻りながら設定する
                //	instance of calcurate Rotation, set position and alpha in opened moving reverse.
                if (EndMoveListIndex >= 0)
                {
                    transform.localPosition = PAlist[EndMoveListIndex].pos;
                    sprite.alpha = PAlist[EndMoveListIndex].alpha;
                    EndMoveListIndex--;
                }
            }
        }

        public void EndMove()
        {
            StartCoroutine(EndMoveBody());
        }

        private IEnumerator EndMoveBody()
        {
            bStartMove = false;
            boxCollider.enabled = false;

            // Running alpha tweens are removed first so they do not fight the replayed alpha
            // values.
            TweenAlpha TA;
            TA = gameObject.GetComponent<TweenAlpha>();
            if (TA != null)
            {
                Destroy(TA);
            }
            TA = Caption.GetComponent<TweenAlpha>();
            if (TA != null)
            {
                Destroy(TA);
            }
            UISprite SP = Caption.GetComponent<UISprite>();
            SP.alpha = 0f;
            yield return new WaitForSeconds(0.15f-DelayTime);

            // EndMoveListIndex is 0 before this point, so isEndMoveFinished stays false until the
            // replay has stepped past entry 0.
            bEndMove = true;
            EndMoveListIndex = PAlist.Count - 1;
        }

        public bool isEndMoveFinished()
        {
            if (EndMoveListIndex < 0)
            {
                return true;
            }
            return false;

        }
    }

}
