/*
 * Shows the present-history screen. Start fades the scene in, runs EtcFunctions.ObjectIn on
 * MoveRoot, then fetches the history from the server while an indicator is shown, and writes the
 * result into History. If save data holds a pocket-wing refill time, it goes first as a header.
 * bButtonOK blocks Back, Return and Option until the slide-in has finished. Option records
 * MoveRoot's child count, and Update hides TextView while the count differs from that value and
 * shows it again once the count matches.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
		public class PresentHistoryManager : Obnedor.SceneBase
		{

				[SerializeField] private GameObject MoveRoot;
				[SerializeField] private UILabel History;
				[SerializeField] private GameObject TextView;

				private bool bButtonOK = false;
				private int iChildrenCount = 0;

				private DataManager dataManager = null;

				protected override void OnAwake ()
				{
						// Places MoveRoot at x=720 before the first frame; Start then runs
						// EtcFunctions.ObjectIn on it.
						MoveRoot.transform.localPosition = new Vector3 (720.0f, 0.0f, 0.0f);
						dataManager = DataManager.GetDataManager ();
				}

				// Use this for initialization
				IEnumerator Start ()
				{
						string GainDate = string.Empty;

						// シーンフェードイン演出
						yield return StartCoroutine (FadeIn ());
						NetworkPopup.ShowForceServerAccess ();
            
						// 押せません
						yield return StartCoroutine (EtcFunctions.ObjectIn (MoveRoot));
            
						// 押せます
						bButtonOK = true;
            
						Indicator.Show (30);

						APICallPresentHistory api = base.gameObject.AddComponent<APICallPresentHistory> ();
						yield return StartCoroutine (api.Call ());
            
						Indicator.Stop ();
            
						// Error sends the user to Splash after OK. A response type that is neither
						// Error nor NoError leaves History untouched.
						if (api.responseType == APICallPresentHistory.ResponseType.Error) {
								TwoButtonPopup TW = TwoButtonPopup.Create ();
								TW.SetTexts ("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
								TW.SetButtonLeft ("ＯＫ", () => SceneChange ("Splash", FadeType.Now_Now));
						} else if (api.responseType == APICallPresentHistory.ResponseType.NoError) {
								if (dataManager.systemSaveData.GainWingDate.Length > 0) {
										string sW00 = dataManager.systemSaveData.GainWingDate;
										// GainWingDate is cut at fixed offsets: characters 0-3,
										// 4-5, 6-7, 8-9 and 10-11 become "[YYYY/MM/DD hh:mm]". A
										// non-empty value shorter than 12 characters makes
										// Substring throw.
										GainDate += "[" + sW00.Substring (0, 4) + "/" + sW00.Substring (4, 2) + "/" + sW00.Substring (6, 2) + " ";
										GainDate += sW00.Substring (8, 2) + ":" + sW00.Substring (10, 2) + "]\n";
										GainDate += "ポケットの羽根が補充されました\n−−−−−−−−−−−−−−−−\n\n"; 
								}
								
								// The sum is zero only when there is no refill header and the
								// server message is empty; then a placeholder line is shown
								// instead.
								if(GainDate.Length + api.GetMessage.Length <= 0)
								{
										GainDate = "No Data\n";
								}
								
								History.text = GainDate + api.GetMessage;

								// The collider is added only after the text is assigned, so it is
								// built for the filled label's parent.
								NGUITools.AddWidgetCollider (History.transform.parent.gameObject);
								
								dataManager.systemSaveData.SetPresentHistoryCount (api.GetCount);
						}
				}

				void Update ()
				{
						// Zero means Option has not recorded a count, so nothing is toggled. If
						// Option ran while MoveRoot had no children, the recorded count is also
						// zero and TextView is never hidden.
						if (iChildrenCount > 0) {
								if (iChildrenCount == MoveRoot.transform.childCount) {
										TextView.SetActive (true);
										iChildrenCount = 0;
								} else {
										TextView.SetActive (false);
								}
						}
				}

				public IEnumerator Back ()
				{
						// The same two guards appear in Return and Option: input is ignored before
						// the slide-in ends, and while DataManager refuses touches.
						if (bButtonOK == false) {
								// 押下、待機中
								yield break;
						}
						if (dataManager.canDoAfterTouch () == false) {
								// fadeout中や通信中は戻るを受け付けない
								yield break;
						}

						// MoveRoot slides out before the scene change. Back goes to Present,
						// whereas Return goes to TopMenu.
						yield return StartCoroutine (EtcFunctions.ObjectOut (MoveRoot));

						SceneChange ("Present", FadeType.Now_Now);
				}

				public IEnumerator Return ()
				{
						if (bButtonOK == false) {
								// 押下、待機中
								yield break;
						}
						if (dataManager.canDoAfterTouch () == false) {
								// fadeout中や通信中は戻るを受け付けない
								yield break;
						}

						yield return StartCoroutine (EtcFunctions.ObjectOut (MoveRoot));

						SceneChange ("TopMenu", FadeType.Now_Now);
				}

				public void Option ()
				{
						if (bButtonOK == false) {
								// 押下、待機中
								return;
						}
						if (dataManager.canDoAfterTouch () == false) {
								// fadeout中や通信中は戻るを受け付けない
								return;
						}

						// The count is taken before the popup is created under MoveRoot, so Update
						// compares against the count without it.
						iChildrenCount = MoveRoot.transform.childCount;
						OptionPopup.Create (MoveRoot);
				}
		}
}
