/*
 * Builds a scrollable list of episode slots, then shows it with an intro sequence. Start first
 * runs PutSlots, which fetches flow chart info for chapters 1 through 8 and then the "EV" set,
 * stacking each slot downward by the height SetParameter returns. When OpenChapterStart is false,
 * all slot colliders are disabled and a NoEpisodePopup wired to Back is shown after MoveRoot
 * slides in. bButtonOK gates the Back, Return and Option handlers until that sequence ends, and
 * each handler also requires dataManager.canDoAfterTouch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor;
using Obnedor.MiniJSON;

namespace Obnedor{
	public class EpisodeJumpManager : SceneBase {

		[SerializeField]
		GameObject MoveRoot;
		[SerializeField]
		Transform ScrollParent;
		[SerializeField]
		GameObject EPsample;
		[SerializeField]
		GameObject OptionPanel;

		DataManager dataManager;

		private bool bButtonOK = false;
	
		protected override void OnAwake(){
			dataManager = DataManager.GetDataManager();
			
			// MoveRoot starts offset 720 units along x; Start later runs EtcFunctions.ObjectIn on
			// it.
			MoveRoot.transform.localPosition = new Vector3(720, 0, 0);
		}

		// Use this for initialization
		IEnumerator Start () {
		
			yield return StartCoroutine(PutSlots());
			// The colliders disabled here include those of every slot PutSlots just created, so
			// slots must be placed first.
			if(dataManager.limiterItems.OpenChapterStart == false){
				Collider[] colliders = ScrollParent.GetComponentsInChildren<Collider>();
				foreach(Collider c in colliders){
					c.enabled = false;
				}
			}
			yield return StartCoroutine(FadeIn());
			NetworkPopup.ShowForceServerAccess();
			yield return StartCoroutine(EtcFunctions.ObjectIn(MoveRoot));
			
			if(dataManager.limiterItems.OpenChapterStart == false){
				GameObject go = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/NoEpisodePopup", commonManager.popupRoot);
				NoEpisodePopup pop = go.GetComponent<NoEpisodePopup>();
				pop.setCallback("Back", this.gameObject);
			}
			// Set only after the popup check, so presses during the fade or slide-in are ignored.
			bButtonOK = true;
		
		
		}
	
		IEnumerator PutSlots(){
			// Running vertical cursor: each slot is placed at y, then y drops by what SetParameter
			// returns, so a slot of height h at 204 puts the next at 204 - h.
			int y = 204;
			
			int iChap = 1;
			while(iChap  <= 8){
				yield return StartCoroutine(dataManager.getFlowChartInfo(iChap.ToString()));
				if(string.IsNullOrEmpty(dataManager.FlowChartInfo) == false){
					var jsonDic = Json.Deserialize(dataManager.FlowChartInfo) as Dictionary<string, object>;
					//block
					var chapter = ObnedorTools.ToSimpleDictionary(jsonDic["chapter"]);
					
					foreach(var chapInfo in chapter.Values){
						var parts = ObnedorTools.ToSimpleDictionary(chapInfo);
						
						if(parts.ContainsKey("right")){
							// Only entries whose "right" value is not the literal text "null" get
							// a slot; that value is a key into the top-level JSON holding the
							// slot's data.
							if(parts["right"].ToString().CompareTo("null") != 0){
								
								GameObject makeObj = InstantiateGameObject(EPsample);
								EpisodeSlot makeObjS = makeObj.GetComponent<EpisodeSlot>();
								
								y -= makeObjS.SetParameter(jsonDic[parts["right"].ToString()], y);
								
							}
						}
					}
				}
				iChap++;
			}
			
			// This fetch overwrites dataManager.FlowChartInfo; every top-level value becomes a
			// slot, with no chapter or "right" filtering.
			yield return StartCoroutine(dataManager.getFlowChartInfo("EV"));
			
			if(string.IsNullOrEmpty(dataManager.FlowChartInfo) == false){
				var jsonDic = Json.Deserialize(dataManager.FlowChartInfo) as Dictionary<string, object>;
				foreach(var chapInfo in jsonDic.Values){
					GameObject makeObj = InstantiateGameObject(EPsample);
					EpisodeSlot makeObjS = makeObj.GetComponent<EpisodeSlot>();
					
					y -= makeObjS.SetParameter(chapInfo, y);
				}
			
			}
		}
		
		GameObject InstantiateGameObject(GameObject Sample){
			GameObject makeobj = (GameObject)Object.Instantiate(Sample);
			// Parenting under ScrollParent and resetting scale to one keeps the instance inside
			// the scroll area at sample size.
			makeobj.transform.parent = ScrollParent;
			makeobj.transform.localScale = Vector3.one;
			return makeobj;
		}
		
		
		// Update is called once per frame
		void Update () {
			
		}

		public IEnumerator Back(){
			if(bButtonOK == false){
				yield break;
			}
			// Both guards must pass before the exit animation; Back returns to ChapterJump, while
			// Return below goes to TopMenu.
			if(dataManager.canDoAfterTouch() == false){
				yield break;
			}
			
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange("ChapterJump", FadeType.Now_Now);
		}
		
		public IEnumerator Return(){
			if(bButtonOK == false){
				yield break;
			}
			if(dataManager.canDoAfterTouch() == false){
				yield break;
			}
			
			yield return StartCoroutine(EtcFunctions.ObjectOut(MoveRoot));
			SceneChange("TopMenu", FadeType.Now_Now);
		}
		
		public void Option(){
			if(bButtonOK == false){
				return;
			}
			if(dataManager.canDoAfterTouch() == false){
				return;
			}
			
			OptionPopup.Create(OptionPanel);
		}
		
		
	}
}
