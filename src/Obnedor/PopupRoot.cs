/*
 * Shows one popup at a time under a root that survives scene loads. Each frame, Update tracks the
 * child on show as activePopup and moves extra popups out to PopupSaveArea, then brings them back
 * one by one when the root empties. Error-tagged windows win: while one is present, every
 * non-error child is moved out. The veil fades to half alpha while popups show and back to zero
 * after the last one leaves, unless isVeilActive is off, and shatter is enabled over the same
 * span. beforePopupCount holds last frame's child count, so the reordering runs only on frames
 * where children were added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Obnedor
{
    public class PopupRoot : MonoBehaviour
    {
        public const int PopupRootCameraDepth = 70;

        [SerializeField]
        private bool _isVeilActive = true;

        public bool isVeilActive
        {
            get { return _isVeilActive; }
            set
            {
                // The veil is switched only when the value really changes.
                if (_isVeilActive != value)
                {
                    _isVeilActive = value;
                    veil.SetActive(value);
                }
            }
        }

        private const float FadeTime = 0.15f;

        [SerializeField]
        private GameObject veil = null;
        [SerializeField]
        private GameObject shatter = null;

        private bool isPop = false;

        public bool hasChild
        {
            get
            {
                if (transform.childCount <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        private Transform _activePopup;
        private Transform activePopup
        {
            get { return _activePopup; }
            set
            {
                _activePopup = value;

                // Popups that carry a FadeVeilBase handle the veil fade themselves; every other
                // popup gets the default fade to half alpha.
                if (_activePopup != null)
                {
                    // Veil の フェード制御 を上書きするために、例外も
                    // FadeVeilBase を持たないものはここでフェード
                    if (_activePopup.GetComponent<FadeVeilBase>() == null)
                    {
                        TweenAlpha.Begin(veil, FadeTime, 0.5f).delay = 0.001f;
                    }
                }
            }
        }

        [SerializeField]
        private int beforePopupCount = 0;

        [SerializeField]
        private Camera popupCamera;

        [SerializeField]
        private UIRoot myRoot;


        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // A fixed depth of 70 makes this camera draw after any camera with a lower depth.
            popupCamera.depth = PopupRootCameraDepth;
        }

        // Use this for initialization
        void Start()
        {
            shatter.SetActive(false);            
        }

        void Update()
        {
            // Find から検索
            GameObject drop_down_list = GameObject.Find("Drop-down List");
            // A drop-down list found by name is reparented under the active popup, so it moves
            // with that popup when the popup is moved out or destroyed.
            if (drop_down_list)
            {
                if (activePopup != null)
                {
                    Transform trans = drop_down_list.transform;
                    trans.parent = activePopup.transform;
                }
            }

            // Covers an active popup that was destroyed or moved away: the first child takes its
            // place, or null if the root is empty.
            if ( NGUITools.IsChild( transform, activePopup ) == false )
            {
                if (transform.childCount > 0)
                    activePopup = transform.GetChild(0);
                else
                    activePopup = null;
            }

            if( isPop )
            {
                // 表示されているアクティブ ポップアップ が無い時は
                if( transform.childCount <= 0 )
                {
                    // A true result is taken to mean that a saved popup came back as a child, so
                    // it is shown next and the veil stays up.
                    if( PopupSaveArea.ComeBack( gameObject ) == false )
                    {
                        activePopup = null;
                        shatter.SetActive( false );
                        isPop = false;

                        if (isVeilActive)
                        {
                            veil.SetActive(true);
                            TweenAlpha.Begin(veil, FadeTime, 0);
                        }
                    }
                    else
                    {
                        activePopup = transform.GetChild(0);
                        RefreshPanels();
                    }
                }
            }
            else if (transform.childCount>0)
            {
                shatter.SetActive(true);
                isPop = true;
                activePopup = transform.GetChild(0);
                
                if (isVeilActive)
                {
                    veil.SetActive(true);
                    TweenAlpha.Begin(veil, FadeTime, 0.5f);
                }
            }

            // Runs only when the child count grew since last frame, for example from 1 to 2; on
            // frames where the count held or fell, the else branch runs instead.
            if( beforePopupCount < transform.childCount )
            {
                if (transform.childCount > 1 && activePopup!=null)
                {
                
                    List<Transform> child_list = new List<Transform>();
                    int error_count = 0;

                    for (int i = 0; i < transform.childCount; i++)
                    {
                        Transform before = transform.GetChild(i);

                        if (before.tag == "ErrorWindow")
                        {
                            error_count++;
                        }

                        child_list.Add(before);
                    }

                    // With no errors, the popup that was on show is moved out and the first other
                    // child becomes active; with children [A (active), B], A is saved and B is
                    // shown.
                    if (error_count <= 0)
                    {
                        PopupSaveArea.EvacuateObject(activePopup.gameObject, myRoot.transform.localScale);
                        RefreshPanels();

                        // 移動
                        foreach (Transform before in child_list)
                        {
                            if (activePopup != before)
                            {
                                activePopup = before;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With children [A (active, normal), E1, E2], A is moved out, E1 becomes
                        // active because the active popup is not an error, and E2 is then moved
                        // out because E1 is.
                        foreach (Transform before in child_list)
                        {
                            if (before.tag == "ErrorWindow")
                            {
                                if (activePopup.tag != "ErrorWindow")
                                {
                                    activePopup = before;
                                }
                                else if (activePopup != before)
                                {
                                    PopupSaveArea.EvacuateObject(before.gameObject, myRoot.transform.localScale);
                                }
                            }
                            else
                            {
                                PopupSaveArea.EvacuateObject(before.gameObject, myRoot.transform.localScale);
                            }
                        }

                        RefreshPanels();

                        if (error_count > 1)
                        {
                            Debug.Log("Multi Error!");
                        }
                    }
                }
            }
            else
            {
                // 例外で
                if (activePopup != null && activePopup.tag == "ErrorWindow" && transform.childCount > 0)
                {
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        Transform before = transform.GetChild(i);

                        if (before.tag != "ErrorWindow")
                        {
                            PopupSaveArea.EvacuateObject(before.gameObject, myRoot.transform.localScale);
                        }
                    }

                    RefreshPanels();
                }
            }

            // Stored for the comparison on the next frame.
            beforePopupCount = transform.childCount;
        }

        /// <summary>
        /// Draws every saved popup back under this root until ComeBack returns false, then destroys
        /// all children, so both the saved popups and the one on show are gone.
        /// </summary>
        public void ClearPopup()
        {
            // 下ごしらえ をリセット
            while (PopupSaveArea.ComeBack( gameObject ))
            {

            }

            // 本番 をリセット
            ObnedorTools.DestroyChildren( gameObject );
            
        }

        private void RefreshPanels()
        {
            // Called after children are moved in or out so that NGUI rebuilds the root panel and
            // every child panel.
            gameObject.GetComponent<UIPanel>().Refresh();

            UIPanel[] children = GetComponentsInChildren<UIPanel>();
            if( children != null && children.Length > 0 )
            {
                foreach( UIPanel panel in children )
                {
                    panel.Refresh();
                }
            }
        }

        public bool isPopupActive()
        {
            // True from the frame the first child appears until the root empties with nothing left
            // to bring back.
            return isPop;
        }



    }
}
