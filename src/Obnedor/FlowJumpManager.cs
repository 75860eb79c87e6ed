/*
 * Lays out one chapter's flow chart as two side-by-side columns in a scroll view and lets only the
 * visible column take input. Start reads the chapter from nextSceneParam["ChapterJump"], going
 * back to the ChapterJump scene if it is absent. SetParameter then fetches that chapter's JSON and
 * instantiates title, left, right, placeholder and line objects, advancing a shared y cursor.
 * leftFlowList and rightFlowList record the buttons of each row so switchPageObject can turn
 * colliders on for one column and off for the other, and Update switches page whenever
 * ScrView.isRight disagrees with showPage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obnedor;
using Obnedor.MiniJSON;

namespace Obnedor{
	public class FlowJumpManager : SceneBase {
	
		//疑似データ
		[SerializeField]
		TextAsset jsonInfo;
	
		[SerializeField]
		Transform ScrollParent;
		[SerializeField]
		FlowObject ButtonL;
		[SerializeField]
		FlowObject ButtonR;
		[SerializeField]
		FlowObject ButtonN;
		[SerializeField]
		FlowObject LineLD;
		[SerializeField]
		FlowObject LineRU;
		[SerializeField]
		FlowObject Title;
		/// <summary>
		/// 1 means the left column is active and 2 the right; switchPageObject keeps it in step
		/// with collider state.
		/// </summary>
		int showPage = 1;
		[SerializeField]
		UIScrollView2 ScrView;
		
		private GameObject[] leftFlowList;
		private GameObject[] rightFlowList;
		
		[SerializeField]
		int StartChapter;
		
		DataManager dataManager;
	
		protected override void OnAwake(){
			dataManager = DataManager.GetDataManager();
		}
		
		public IEnumerator SetParameter(int ChapterID){
			// Layout cursor shared by captions, left buttons and lines; right objects never move
			// it and reuse their left partner's y instead.
			int y = 375;
			int righatObjectCount = 0;
			
			yield return StartCoroutine(dataManager.getFlowChartInfo(ChapterID.ToString()));
			var jsonDic = Json.Deserialize(dataManager.FlowChartInfo) as Dictionary<string, object>;
			//block
			var chapter = ObnedorTools.ToSimpleDictionary(jsonDic["chapter"]);
			
			// Both arrays are sized by the total entry count, but idx only advances on left rows,
			// so trailing slots stay null and the null checks in switchPageObject skip them.
			leftFlowList = new GameObject[chapter.Values.Count];
			rightFlowList = new GameObject[chapter.Values.Count];
			
			int idx = 0;
			foreach(var obj in chapter.Values){
				var parts = ObnedorTools.ToSimpleDictionary(obj);
				if(parts.ContainsKey("caption")){
					//if caption
					GameObject makeObj = InstantiateGameObject(Title.gameObject);
					FlowObject makeObjF = makeObj.GetComponent<FlowObject>();
					y -= makeObjF.SetParameter(jsonDic[parts["caption"].ToString()], y);
				}else if(parts.ContainsKey("left")){
					int	rightY = y;
					//left object
					GameObject makeObj = InstantiateGameObject(ButtonL.gameObject);
					FlowObject makeObjF = makeObj.GetComponent<FlowObject>();	
					y -= makeObjF.SetParameter(jsonDic[parts["left"].ToString()], y);
					leftFlowList[idx] = makeObj;
					
					if(parts.ContainsKey("right")){
						// A right value of the literal "null" still makes a ButtonN placeholder
						// and fills rightFlowList, but does not count toward righatObjectCount.
						if(parts["right"].ToString().CompareTo("null") == 0){
							
							makeObj = InstantiateGameObject(ButtonN.gameObject);
							
						}else{
							//right object
							righatObjectCount++;
							makeObj = InstantiateGameObject(ButtonR.gameObject);
						}
						makeObjF = makeObj.GetComponent<FlowObject>();
						// The return value is ignored, so the right column does not advance y.
						makeObjF.SetParameter(jsonDic[parts["right"].ToString()], rightY);
						rightFlowList[idx] = makeObj;
					}
					idx++;
				}else if(parts.ContainsKey("line")){
					//Line
					GameObject	makeObj;
					// Any line value other than "LD" uses LineRU; the parts dictionary itself is
					// passed rather than a looked-up JSON entry.
					if(parts["line"].ToString().CompareTo("LD") == 0){
						makeObj = InstantiateGameObject(LineLD.gameObject);
					}else{
						makeObj = InstantiateGameObject(LineRU.gameObject);
					}
					FlowObject makeObjF = makeObj.GetComponent<FlowObject>();
					y -= makeObjF.SetParameter(parts, y);
				}
			}
			
			// With no real right-hand entries, horizontal scrolling is turned off so the right
			// column cannot be reached.
			if(righatObjectCount <= 0){
				ScrView.HorizontalOn = false;
			}
			
			// Starts on page 1: left column clickable, right column colliders off.
			switchPageObject(1);
			
		}
		
		void switchPageObject(int to_page){
			bool LFlag, RFlag;
			LFlag = true;
			RFlag = true;
			
			// Page 2 disables the left column; any other value, including 1, disables the right.
			if(to_page == 2){
				LFlag = false;
			}else{
				RFlag = false;
			}
			
			foreach(GameObject fObj in leftFlowList){
				if(fObj == null){
					continue;
				}
				if(LFlag){
					fObj.GetComponent<FlowObject>().CollidersOn();
				}else{
					fObj.GetComponent<FlowObject>().CollidersOff();
				}
			}
			foreach(GameObject fObj in rightFlowList){
				if(fObj == null){
					continue;
				}
				if(RFlag){
					fObj.GetComponent<FlowObject>().CollidersOn();
				}else{
					fObj.GetComponent<FlowObject>().CollidersOff();
				}
			}
			
			showPage = to_page;
		}
		
		GameObject InstantiateGameObject(GameObject Sample){
			GameObject makeobj = (GameObject)Object.Instantiate(Sample);
			makeobj.transform.parent = ScrollParent;
			makeobj.transform.localScale = Vector3.one;
			return makeobj;
		}
		
		// Use this for initialization
		IEnumerator Start () {
			if(dataManager.nextSceneParam.ContainsKey("ChapterJump")){
				Debug.Log("chapter jump found");
				
				// The chapter comes from the previous scene's parameters, replacing the serialized
				// StartChapter value.
				StartChapter = dataManager.nextSceneParam["ChapterJump"].ToInt();
		
			}else{
				Debug.Log("chapter jump not found");
				//ERR
				SceneChange("ChapterJump", FadeType.Now_Now);
				yield break;
			}
			
			Debug.Log("chapter: " + StartChapter);
			
			yield return StartCoroutine(SetParameter(StartChapter));
			//fadeIn
			yield return StartCoroutine(FadeIn());
			
			NetworkPopup.ShowForceServerAccess();
			
		}
		
		void Update(){
			// Only a change of side triggers a switch, so colliders are not toggled every frame.
			if(ScrView.isRight && showPage == 1){
				switchPageObject(2);
			}else if(ScrView.isRight == false && showPage == 2){
				switchPageObject(1);
			}
		}
		
		public void Back(){
			Debug.Log("back push");
			if(dataManager.canDoAfterTouch() == false){
				return;
			}
			SceneChange("ChapterJump", FadeType.Normal);
		}

	}
}
