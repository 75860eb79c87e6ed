/*
 * Drives the in-game scenario scene: it seeds the scenario engine from stored save data, starts it
 * once resources are in place, and relays engine events such as save updates, external script
 * commands and load failures back into the app's data and scenes. Start initializes the engine,
 * and its callback picks a resource location and calls StartEngine, which registers plugins that
 * watch script jumps and episode links. Menu, backlog and exit buttons share the isPopup flag so
 * only one of them opens at a time, and they all act only while the actor is waiting for a touch.
 * Episode-link popups share linkOption and linkCharacters, which HookEpisodeLink fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ScenarioEngine;
using static ScenarioEngine.Parser;

namespace Obnedor
{
	/// <summary>
	/// Scene controller that bridges the scenario engine's actor with popups, resource downloads
	/// and the persisted game data; OnAwake stops the menu music and OnDestroy restarts it.
	/// </summary>
	public class GameMainManager : SceneBase
	{
		/// <summary>
		/// 追加エピソードのために必要なクリスタル数
		/// </summary>
		private const int EPISODE_CRYSTAL = 5;
		
		#region serialized members
		[SerializeField]
		UISprite G_MenuDepth;
		[SerializeField]
		ScenarioEngine.Layer NowLoading;
		[SerializeField]
		ScenarioEngine.ScenarioEngine scenarioEngine;
		[SerializeField]
		UILabel ForceDLtext;
		[SerializeField]
		UILabel Threadtext;
		[SerializeField]
		UILabel TextSkipToggle;
		[SerializeField]
		UIPanel panel;
		#endregion
		
		#region private members
		GameObject LayerBase;
		MenuMusicplayer MMP;
		/// <summary>
		/// Starts true so the first non-skipping frame in Update counts as a change out of skip
		/// mode, which hides the loading layer and the indicator shown in Start.
		/// </summary>
		private bool bLastSkip = true;
		/// <summary>
		/// Stays true once the forced server-access popup has been shown, so Update asks for it at
		/// most once.
		/// </summary>
		private bool isForcePopup;
		private BackDL bdl;
		/// <summary>
		/// Toggled by ReadButtonOn/ReadButtonOff; while set, Update dispatches a no-move flick on
		/// every frame in which the actor waits for a touch.
		/// </summary>
		private bool isReadButtonOn;
		private bool isDispatch;
		#endregion

		#region properties
		/// <summary>
		/// Shared guard for the backlog, game menu and exit popups; each sets it when opening and
		/// clears it from its close callback.
		/// </summary>
		public bool isPopup;
		public ScenarioEngine.Setting.DataLocation forceDataLocation;
		#endregion
		
		protected override void OnAwake()
		{
			MMP = commonManager.GetOptionManager<MenuMusicplayer>();
			MMP.Stop();
			bdl = commonManager.GetOptionManager<BackDL>();
		}
		
		private void SetResourceFolder(ScenarioEngine.Setting.DataLocation location)
		{
			SetResourceFolder(location, null);
		}

		/// <summary>
		/// Writes the global data location first, then reinitializes the resource manager; the
		/// callback runs only after that reinitialization reports completion.
		/// </summary>
		private void SetResourceFolder(ScenarioEngine.Setting.DataLocation location, Action callback)
		{
			ScenarioEngine.Setting.location = location;
			ScenarioEngine.ResourceManager.Initialize(() =>
			{
				ScenarioEngine.Debugger.Log("re initialize resource manager. location is", location);
				if(callback != null) callback();
			});
		}
		
		public IEnumerator RestoreData()
		{
			var pp = RestorePopup.Create(gameObject);
			// Polls once per frame until the restore popup reports it is finished, then destroys
			// it.
			while(!pp.isFinish())
			{
				yield return null;
			}
			pp.DestroyObject();
		}
		
		/// <summary>
		/// Converts the app's root and autosave data into the engine's save structures before
		/// initializing, so the engine resumes from the stored chapter, paragraph, page and flags.
		/// </summary>
		IEnumerator Start()
		{
			var system = dataManager.gameRootData;
			var autosave = dataManager.autoSaveData;
			var systemSaveData = new ScenarioEngine.SaveData.System();
			systemSaveData.chapter = system.TopChapter;
			systemSaveData.paragraph = system.TopParagraph;
			systemSaveData.flags = system.Flags;
			var autosaveSaveData = new ScenarioEngine.SaveData.Autosave();
			autosaveSaveData.chapter = autosave.Chapter;
			autosaveSaveData.paragraph = autosave.SubChapter;
			autosaveSaveData.script = autosave.Filename;
			autosaveSaveData.title = autosave.LastText;
			autosaveSaveData.page = autosave.Page;
			// The stored autosave carries no timestamp into the engine, so time starts at zero.
			autosaveSaveData.time = 0;
			autosaveSaveData.flags = autosave.Flags;

			var data = new ScenarioEngine.SaveData.All(systemSaveData, autosaveSaveData);

			Debugger.Log("location", Setting.location);

			//シナリオエンジンの初期化完了後に「エンジンスタート」部を実行
			scenarioEngine.Initialize("default", data, () => {
				int numOfLine = dataManager.systemSaveData.FontNumOfLine;
				float interval = dataManager.systemSaveData.FontInterval;
				// A stored line count of zero or less, or a negative interval, counts as unset;
				// the engine defaults are then used and written back into the system save data.
				if (numOfLine <= 0 || interval < 0f)
				{
					numOfLine = Setting.text.numOfLine;
					interval = Setting.text.interval;
					dataManager.systemSaveData.SetFontNumOfLine(numOfLine);
					dataManager.systemSaveData.SetFontInterval(interval);
				}
				SetTextSetting(numOfLine, interval);
					
				// A build already reading downloaded data starts at once; otherwise it switches to
				// downloaded data if the minimum set or chapter 1 exists, and without either it
				// returns to the title scene.
				if (Setting.location == Setting.DataLocation.PhoneDownload)
				{
					StartEngine();
				}
				else
				{
					// パッケージ版で、ダウンロード済みの場合、ダウンロードした物を見るように変更する
					if (BackDL.haveMinimunDataSet() || BackDL.hasChapter(1))
					{
						Debugger.Log("scenario start from download resources");
						SetResourceFolder(ScenarioEngine.Setting.DataLocation.PhoneDownload, () => {
							StartEngine();
						});
					}
					else
					{
						SceneChange("Title");
					}
				}
			});
			Indicator.Show(30);
			
			//フェードイン開始
			yield return StartCoroutine(FadeIn());

			//データ復旧の判断はここにいれる（２週目）
			yield return StartCoroutine(RestoreData());
		}

		/// <summary>
		/// History is loaded before the delayed start and assigned to the actor after StartEngine
		/// runs; a null load becomes an empty list so the backlog can always iterate it.
		/// </summary>
		private void StartEngine()
		{
			// ロードしてきたヒストリデータをシナリオエンジンにセットする
			var historyItems = dataManager.historyData.Load();
			if (historyItems == null) historyItems = new List<ScenarioEngine.History.Item>();

			Utility.Delay(() => {
				scenarioEngine.StartEngine();
				scenarioEngine.actor.history.items = historyItems;

				// ダウンロード開始の判断はここに入れる（１周目）
				scenarioEngine.actor.RegisterPrePlugin("NextScript", (option) => {
					string def = option["def"];
					// Takes the text from index 2 up to the first slash as the chapter, e.g.
					// "ab07/file" gives "07"; a def without a slash at index 2 or later makes
					// Substring throw.
					string scriptFilename = def.Substring(2, def.IndexOf("/") - 2);

					int chapter = ObnedorTools.ToInt(scriptFilename);
					// Only a jump into a chapter other than the autosave's current one triggers
					// the download check.
					if (chapter != dataManager.autoSaveData.Chapter)
					{
						ToWaitResourceDownload(chapter);
					}
				}, false);
				
				// エピソード系
				scenarioEngine.actor.RegisterPostPlugin("EpisodeLink", HookEpisodeLink);

				// バックログボタン
				if (dataManager.limiterItems.ReadBack) {
					Flicker.Register(Flicker.Direction.Up, () => {
						BackLogButton();
					});
				}
			});
		}
		
		//--------------------------------------
		// エピソード系
		//--------------------------------------
		private Dictionary<string, string> linkOption;
		/// <summary>
		/// linkOption and linkCharacters hold the most recent episode link; ToEpisode,
		/// GetEpisodeSubTitle and the collider helpers read them, so HookEpisodeLink must have run
		/// first.
		/// </summary>
		private List<Character> linkCharacters;

		/// <summary>
		/// Runs after each EpisodeLink command; in skip mode it returns at once and keeps the
		/// previous link state.
		/// </summary>
		private void HookEpisodeLink(Dictionary<string, string> option)
		{
			if (scenarioEngine.actor.isSkip) return;

			linkOption = option;

			int linkLength = option["def"].Length;
			var characters = LayerManager.GetCurrentTextLayer<TextLayer>().characters;
			// The link text is the last characters printed, so it takes as many trailing
			// characters as def has: with 20 characters and a 5-character def it skips 15 and
			// takes 5.
			linkCharacters = characters.Skip(characters.Count - linkLength).Take(linkLength).ToList();

			// 追加エピソードが開かれているならオンタップで開けるように
			if (ScenarioEngine.Plugin.EpisodeLink.IsOpen(option)) {
				AddColliderToLinkCharacters("TouchOpenLink");
			}

			// 点滅演出
			var targetAlpha = linkCharacters[0].backgroundSprite.alpha;
			foreach (Character ch in linkCharacters)
			{
				ch.backgroundSprite.alpha = 0f;
			}

			Utility.Delay(1f, () => {
				foreach (Character ch in linkCharacters)
				{
					TweenAlpha ta = UITweener.Begin<TweenAlpha>(ch.backgroundSprite.gameObject, 0.7f);
					ta.to = targetAlpha;
					ta.from = 0f;
					ta.style = UITweener.Style.PingPong;
				}
			});

			// リンクのキャラクターの点滅演出を消す＆タッチ処理を消す
			scenarioEngine.actor.RegisterPrePlugin("PageClear", (o) => {
				// Runs at the next page clear, taking away the tap targets from the link
				// characters.
				RemoveColliderFromLinkCharacters();
			});
		}

		// エピソードを開くポップアップ
		private void TouchOpenLink()
		{
			// シナリオを止める
			scenarioEngine.actor.StopAnalyze();

			// When all episodes are already unlocked, confirming jumps with a save and no crystal
			// change; otherwise the popup offers to unlock with crystals.
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<EpisodePopup>("Prefabs/Popup/EpisodePopup", commonManager.popupRoot);
			popup.transform.localPosition += new Vector3(0, -100f, 0);
			if (dataManager.limiterItems.OpenAllEpisode) {
				popup.SetTexts("～ Episode LINK! ～", GetEpisodeSubTitle(), "追加エピソードへジャンプします。\nよろしいですか？\n\n[FF0000]※オートセーブデータは上書きされます[-]");
				popup.SetButtonLeft("決定", () => {
					ToEpisode(true, 0);
				}, UIWindow.AnimationType.NoAnimation);
			} else {
				popup.SetTexts("～ Episode LINK! ～", "[FF99D9]＜追加エピソード機能の解放＞[-]", "追加エピソード機能を解放するには、クリスタルが[FFB000]＜５個＞[-]必要です。\n\n＊機能解放は全ての追加エピソードに対して有効です\n＊シナリオを読み進めるには、別途、羽根が必要になります\n\nクリスタルを使って、追加エピソード機能を解放しますか？");
				popup.SetButtonLeft("決定", () => {
					// Fewer than EPISODE_CRYSTAL crystals shows the shortage popup; otherwise the
					// unlock popup, whose OK spends them.
					if (dataManager.limiterItems.CrystalNum < EPISODE_CRYSTAL) {
						ShowEpisodeCrystalLack();
					} else {
						ShowEpisodeFuncOpen();
					}
				}, UIWindow.AnimationType.NoAnimation);
			}
			popup.SetButtonRight("キャンセル", () => {
				scenarioEngine.actor.StartAnalyze();
			});
		}

		//初めて見たリンクを開くポップアップ
		private void FirstTouchOpenLink()
		{
			// Reached through the "EpisodeLink" external command; skipping suppresses it entirely
			// and the scenario is not stopped.
			if (scenarioEngine.actor.isSkip) return;

			// シナリオを止める
			scenarioEngine.actor.StopAnalyze();
			
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<EpisodePopup>("Prefabs/Popup/EpisodePopup", commonManager.popupRoot);
			popup.transform.localPosition += new Vector3(0, -100f, 0);
			popup.SetTexts("～ Episode LINK! ～", GetEpisodeSubTitle(), "追加エピソードへジャンプします。\nよろしいですか？\n\n（２回目以降は、[E7B400]光っている文字をタッチ[-]するか、[E7B400]フローチャート[-]からジャンプすることでエピソードへ進めます）\n\n[FF0000]※オートセーブデータは上書きされます[-]");
			popup.SetButtonLeft("決定", () => {
				if (dataManager.limiterItems.OpenAllEpisode) {
					ToEpisode(true, 0);
				} else {
					EpisodeFuncNonOpen();
				}
			}, UIWindow.AnimationType.NoAnimation);
			popup.SetButtonRight("キャンセル", () => {
					scenarioEngine.actor.StartAnalyze();
					// After cancelling, a link that is not yet open still gets tap targets, so the
					// player can reopen this popup by touching the link text.
					if (!ScenarioEngine.Plugin.EpisodeLink.IsOpen("EpisodeLink")) {
						AddColliderToLinkCharacters("TouchOpenLink");
					}
			});
		}

		/// <summary>
		/// Same unlock prompt as the locked branch of TouchOpenLink, reached from the first-touch
		/// popup when episodes are not yet unlocked.
		/// </summary>
		private void EpisodeFuncNonOpen()
		{
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<EpisodePopup>("Prefabs/Popup/EpisodePopup", commonManager.popupRoot);
			popup.transform.localPosition += new Vector3(0, -100f, 0);
			popup.SetTexts("～ Episode LINK! ～", "[FF99D9]＜追加エピソード機能の解放＞[-]", "追加エピソード機能を解放するには、クリスタルが[FFB000]＜５個＞[-]必要です。\n\n＊機能解放は全ての追加エピソードに対して有効です\n＊シナリオを読み進めるには、別途、羽根が必要になります\n\nクリスタルを使って、追加エピソード機能を解放しますか？");
			popup.SetButtonLeft("決定", () => {
				if (dataManager.limiterItems.CrystalNum < EPISODE_CRYSTAL) {
					ShowEpisodeCrystalLack();
				} else {
					ShowEpisodeFuncOpen();
				}
			}, UIWindow.AnimationType.NoAnimation);
			popup.SetButtonRight("キャンセル", () => {
				scenarioEngine.actor.StartAnalyze();
				if (!ScenarioEngine.Plugin.EpisodeLink.IsOpen("EpisodeLink")) {
					AddColliderToLinkCharacters("TouchOpenLink");
				}
			});
		}

		private void ShowEpisodeFuncOpen()
		{
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<EpisodePopup>("Prefabs/Popup/EpisodePopup2", commonManager.popupRoot);
			string crystalMessage = string.Empty;
			popup.transform.localPosition += new Vector3(0, -100f, 0);
			// The remaining count is computed before anything is spent; with 8 crystals it shows
			// 3, and the deduction happens only when OK calls ToEpisode with -EPISODE_CRYSTAL.
			crystalMessage = string.Format("＜追加エピソード機能＞を\n解放しました\n\n使ったクリスタル：[FF0000]５[-]個\n残りクリスタル：[0000ff]{0}[-]個\n\n\nエピソードへ進みます", dataManager.limiterItems.CrystalNum - EPISODE_CRYSTAL);
			popup.SetTexts("～ Episode LINK! ～", string.Empty, crystalMessage);
			popup.SetMessagePivot(UIWidget.Pivot.Center);
			popup.SetButtonLeft("ＯＫ", () => {
				ToEpisode(true, -EPISODE_CRYSTAL);
			});
		}

		// 実際のジャンプ処理
		private void ToEpisode(bool save, int addCrystal)
		{
			// All three keys must be present in the link option, or the indexer throws before any
			// data changes.
			string title = linkOption["title"];
			string file = linkOption["file"];
			string id = linkOption["id"];

			var episodeIndex = ObnedorTools.ToInt(id);
			var chapter = ObnedorTools.ToInt(file.Substring(2, file.IndexOf("/") - 2));

			if (save)
			{
				// セーブして、セーブデータを更新した上でシナリオをジャンプする
				ScenarioEngine.Plugin.EpisodeLink.SetFlag(id);
				// addCrystal is 0 for an already unlocked jump and -EPISODE_CRYSTAL when
				// unlocking, so crystals are charged only on that path.
				dataManager.limiterItems.AddCrystalNum(addCrystal);
				dataManager.limiterItems.SetEpisode(episodeIndex);
				dataManager.CreateEpisodeQueue(episodeIndex);
			}

			CheckChapterLoad(chapter);

			// With the chapter on disk, a NextScript command for the target file is queued right
			// after the current token; otherwise the autosave is moved to the episode and the
			// download scene takes over.
			if (BackDL.hasChapter(chapter)) {
				// すでにデータがあるなら、データDLなしでNextscriptを実行して移動
				var param = new Dictionary<string, string>();
				param["def"] = file;
				var nextScriptToken = new Token(TokenType.Command, "NextScript", param);
				var tokens = new List<Token>(){nextScriptToken};
				scenarioEngine.actor.InsertTokensNext(tokens);
				scenarioEngine.actor.StartAnalyze();	// NextScript処理を抜けるために
				scenarioEngine.actor.StartAnalyze();	// NextScript処理を抜けるために
			} else {
				// オートセーブを差し替える
				var autosave = ScenarioEngine.SaveData.autosave;
				var time = new System.DateTime(autosave.time).ToString("yyyy/MM/dd HH:mm");
				// Points the autosave at paragraph 1, page 0 of the episode file, keeping the
				// current flags and reusing the engine autosave's time.
				dataManager.autoSaveData.setSavePosition(chapter, 1, file, 0, title, time, dataManager.autoSaveData.Flags);

				// DataDLへ
				DataManager.GetDataManager().nextSceneParam["SceneFrom"] = "GameMain";
				EnterChapterLoad(chapter);
				// Without the minimum data set, the version being loaded is recorded as the first
				// downloaded version before leaving for DataDL.
				if (!BackDL.haveMinimunDataSet()) {
					bdl.SaveLoadingVersionAsFirstDownloadversion();
				}
				SceneChange("DataDL");
			}
		}

		private void ShowEpisodeCrystalLack()
		{
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<EpisodePopup>("Prefabs/Popup/EpisodePopup2", commonManager.popupRoot);
			string crystalMessage = string.Empty;
			popup.transform.localPosition += new Vector3(0, -100f, 0);
			crystalMessage = string.Format("必要クリスタルが足りません。\n\nこのエピソードを開くには、クリスタルが[FFB000]＜５個＞[-]必要です。\n\n現在お持ちのクリスタル：[FF0000]＜{0}＞個[-]", dataManager.limiterItems.CrystalNum);
			popup.SetTexts("～ Episode LINK! ～", "[FF99D9]＜追加エピソード機能の解放＞[-]", crystalMessage);
			popup.SetButtonLeft("ＯＫ", () => {
				scenarioEngine.actor.StartAnalyze();
			});
		}
		
		/// <summary>
		/// Characters that already carry a BoxCollider are skipped, so repeated calls do not stack
		/// colliders or message components.
		/// </summary>
		private void AddColliderToLinkCharacters(string message)
		{
			foreach (var ch in linkCharacters) {
				BoxCollider boxCollider = ch.GetComponent<BoxCollider>();

				// もともと当たり判定があればなにもしない
				if (boxCollider) continue;

				// 当たり判定を作る
				boxCollider = ch.gameObject.AddComponent<BoxCollider>();
				// The tap area is three times the character cell in each direction, e.g. a 20 by
				// 30 cell gives 60 by 90.
				boxCollider.size = new Vector3(ch.cellWidth * 3f, ch.cellHeight * 3f, boxCollider.size.x);
				UIButtonMessage uiButtonMessage = ch.gameObject.AddComponent<UIButtonMessage>();
				uiButtonMessage.target = gameObject;
				uiButtonMessage.functionName = message;
				uiButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
			}
		}

		/// <summary>
		/// Destroys the collider and the button-message component on each link character, ending
		/// the tap handling set up by AddColliderToLinkCharacters.
		/// </summary>
		private void RemoveColliderFromLinkCharacters()
		{
			foreach (var ch in linkCharacters) {
				Destroy(ch.gameObject.GetComponent<BoxCollider>());
				Destroy(ch.gameObject.GetComponent<UIButtonMessage>());
			}
		}

		private string GetEpisodeSubTitle()
		{
			return "[FF99D9]＜" + linkOption["title"] + "＞[-]";
		}
		
		/// <summary>
		/// Starts a background download once the reader has gone past a fixed point in chapter 1,
		/// unless the minimum data set already exists or a download is in progress.
		/// </summary>
		private void CheckAndStartResourceDownload(int chapter, int paragraph, string filename, int page)
		{
			//リソースが最低限ダウンロードされていれば何もしない
			if (BackDL.haveMinimunDataSet()) return;

			var status = bdl.Status;

			//ダウンロード中なら何もしない
			if (status == BackDL.STATUS.Loading) return;

			// Any chapter above 1 or paragraph 2 and up qualifies; in paragraph 1 the three
			// characters after the first hyphen of the script name decide, e.g. "s-107" qualifies,
			// "s-106" only from page 29, and "s-105" never.
			bool isDownloadDecision = false;
			if (chapter > 1)
			{
				isDownloadDecision = true;
			}
			else if (paragraph >= 2)
			{
				isDownloadDecision = true;
			}
			else if (paragraph == 1)
			{
				if (string.IsNullOrEmpty(filename)) return;

				var scriptChapter = ObnedorTools.ToInt(filename.Substring(filename.IndexOf("-") + 1, 3));
				if (scriptChapter > 106)
				{
					isDownloadDecision = true;
				}
				else if (scriptChapter == 106)
				{
					if (page >= 29)
					{
						isDownloadDecision = true;
					}
				}
			}

			if (isDownloadDecision)
			{
				// Only an idle, failed or finished downloader is restarted; other statuses leave
				// it as is.
				if (status == BackDL.STATUS.ErrorEnd || status == BackDL.STATUS.Non || status == BackDL.STATUS.Success)
				{
					bdl.StartDownload(Aspect.isOverFULLHDbyWidth(), false, 6);
				}
			}
		}

		#region update method
		/// <summary>
		/// Does nothing until the engine has started; the menu depth follows the front cover layer,
		/// e.g. a z of -50 gives depth 51 so the menu stays above it.
		/// </summary>
		void Update()
		{
			if(scenarioEngine.hasStarted == false) return;
			
			if(LayerBase == null)
			{
				this.LayerBase = LayerManager.GetLayer("FrontCover");
			}
			
			if (LayerBase != null) {
				G_MenuDepth.depth = -(int)LayerBase.transform.localPosition.z + 1;
			}

			ScenarioEngine.Actor actor = scenarioEngine.actor;

			if(actor.isSkip == false)
			{
				// Fires only on the frame skip mode ends, because bLastSkip holds the previous
				// frame's value.
				if(bLastSkip == true)
				{
					NowLoading.Deactivate();
					Indicator.Stop();
				}

				// Desktop editors and players are excluded; elsewhere, while the actor waits for a
				// touch and no popup is open, the forced server-access popup is requested.
				if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer && !isForcePopup && actor.isStopUntilTouch && !isPopup) {
					isPopup = true;
					isForcePopup = NetworkPopup.ShowForceServerAccess();
					// If no popup was shown, isPopup is released at once; if one was shown,
					// isPopup stays set and the menu buttons keep returning early until something
					// clears it.
					if(isForcePopup == false) isPopup = false;
				}

				if(isReadButtonOn && actor.isStopUntilTouch) {
					Flicker.Dispatch(Flicker.Direction.NoMove);
				}
			}

			if (scenarioEngine.hasStarted) {
				// Recorded at the end of each frame so the next frame can detect the
				// skip-to-normal change.
				bLastSkip = actor.isSkip;
			}
		}
		#endregion
		
		/// <summary>
		/// Acts only while the actor waits for a touch and no other popup is open; the scenario is
		/// stopped while the log is shown and resumed by the close callback.
		/// </summary>
		public void BackLogButton()
		{
			//全リソースを解放（シーン移動するのとさほど変わらない、選択肢含むシーンからの復帰などあるので念のため）
			Resources.UnloadUnusedAssets();

			ScenarioEngine.Actor actor = scenarioEngine.actor;
			if(actor.isStopUntilTouch == false) return;
			if(isPopup == true) return;
			
			isPopup = true;
			
			ScenarioEngine.History history = scenarioEngine.history;
			//履歴を開いた所の処理
			actor.OnStartHistory();

			var backlogObject = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/BackLogPopup", scenarioEngine.transform.parent.gameObject);
			var backlogPopup = backlogObject.GetComponent<BackLogPopup>();

			string backlogString = string.Empty;
			// Each entry is "name:" (when a name exists) plus text and a blank line, with a dashed
			// separator between entries but not after the last, e.g. two entries give
			// "A:\nhello\n\n----------\n\nworld\n\n".
			for(int i = 0; i < history.items.Count; i++)
			{
				ScenarioEngine.History.Item item = history.items[i];
				if(!string.IsNullOrEmpty(item.name))
				{
					backlogString += item.name + ":\n";
				}
				backlogString += item.text +"\n\n";
				if(i != history.items.Count - 1)
				{
					backlogString += "----------\n\n";
				}
			}
			
			// シナリオ実行停止
			actor.StopAnalyze();
			
			// UI表示開始
			var panel = backlogObject.transform.GetComponentInChildren<UIPanel>();
			var range = panel.clipRange;
			panel.clipRange = range;

			//１行分の高さがclipping.w(width)の10％増しになったので(numOfLine+1).
			int numOfTextCountInRow
					= Mathf.FloorToInt(range.z / (ScenarioEngine.Setting.text.numOfLine + 1));
			// With a clip width of 600 and 5 lines per page this gives floor(600 / 6) = 100.
			backlogPopup.SetLogText(backlogString, numOfTextCountInRow, (windowGameObject) => {
				isPopup = false;
				actor.StartAnalyze();
				actor.OnEndHistory();
			});
		}
		
		public void G_MenuButton()
		{
			ScenarioEngine.Debugger.Log("touch menu button");

			//全リソースを解放（シーン移動するのとさほど変わらない、選択肢含むシーンからの復帰などあるので念のため）
			Resources.UnloadUnusedAssets();

			ScenarioEngine.Actor actor = scenarioEngine.actor;
			if(actor.isStopUntilTouch == false) return;
			if(isPopup) return;
			
			isPopup = true;

			// Save data is written before the menu opens, so choices made from it start from
			// current progress.
			dataManager.WriteSaveData();
			
			var gameMenuObject = ObnedorTools.CreateFromResourcePrefabInParent("Prefabs/Popup/GameMenuPopup", commonManager.popupRoot);
			var gameMenuPopup = gameMenuObject.GetComponent<GameMenuPopup>();
			gameMenuPopup.setGameMainObject(gameObject);
			gameMenuPopup.SetCancelCallback(() => {
				isPopup = false;
			});
		}
		
		/// <summary>
		/// Also writes save data first; OK moves to the top menu scene and cancel only releases
		/// isPopup.
		/// </summary>
		public void G_ExitButton()
		{
			ScenarioEngine.Debugger.Log("touch menu button");

			//全リソースを解放（シーン移動するのとさほど変わらない、選択肢含むシーンからの復帰などあるので念のため）
			Resources.UnloadUnusedAssets();

			ScenarioEngine.Actor actor = scenarioEngine.actor;
			if(actor.isStopUntilTouch == false) return;
			if(isPopup) return;

			isPopup = true;

			// セーブ
			dataManager.WriteSaveData();

			// ポップアップ
			var popup = TwoButtonPopup.CreateLeft();
			popup.SetTexts("終了", "\n\n\nゲーム終了時の処理を行うため\nメインメニューに戻ります。\n\n＊メインメニューに戻ってから\nアプリを終了してください。");
			popup.SetButtonLeft("ＯＫ", () => {
				SceneChange("TopMenu", FadeType.Normal);
			});
			popup.SetButtonRight("キャンセル", () => {
					isPopup = false;
			});
		}

		public void ReadButtonOn()
		{
			isReadButtonOn = true;
		}
		
		public void ReadButtonOff()
		{
			isReadButtonOn = false;
		}

		/// <summary>
		/// Fades out and reloads the GameMain scene.
		/// </summary>
		public IEnumerator OnReload()
		{
			yield return StartCoroutine(FadeOut(FadeType.Normal_Now, "GameMain"));
		}

		#region destroy method
		/// <summary>
		/// Stops background downloads, writes save data, resumes the menu music stopped in OnAwake
		/// and clears the resource pool.
		/// </summary>
		void OnDestroy()
		{
			bdl.Stop(false);
			dataManager.WriteSaveData();
			MMP.Play();
			
			ScenarioEngine.ResourcePoolManager.Clear();
			Indicator.Stop();
		}
		#endregion
		
		//--------------------------------------
		// 生成時に登録するイベント
		//--------------------------------------
		public void OnScenarioEngineException(object option)
		{
			// Any engine exception leads to a popup whose OK returns to the title scene.
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<TwoButtonPopup>("Prefabs/Popup/TwoButtonPopup", commonManager.popupRoot);
			popup.SetTexts("内部エラー発生", "一度タイトル画面へお戻り下さい。");
			popup.SetButtonLeft("OK", () =>{
				ObnedorTools.FindObject<SceneBase>().SceneChange("Title");
			});
		}
		
		/// <summary>
		/// Mirrors the engine's system and autosave data into the app's stored data, saves history,
		/// then checks whether the new position warrants a download.
		/// </summary>
		public void OnSaveDataUpdate()
		{
			var system = ScenarioEngine.SaveData.system;
			dataManager.gameRootData.SetTopChapter(system.chapter, system.paragraph);
			dataManager.gameRootData.Flags = system.flags;

			var autosave = ScenarioEngine.SaveData.autosave;
			// The engine's autosave time is treated as ticks and formatted as "yyyy/MM/dd HH:mm";
			// a time of zero formats as 0001/01/01 00:00.
			var time = new System.DateTime(autosave.time).ToString("yyyy/MM/dd HH:mm");

			dataManager.autoSaveData.setSavePosition(autosave.chapter, autosave.paragraph, autosave.script, autosave.page, autosave.title, time, autosave.flags);
			dataManager.historyData.Save(scenarioEngine.history.items);
			
			ScenarioEngine.Debugger.Log("on save data update", ScenarioEngine.SaveData.jsonString);
			CheckAndStartResourceDownload(autosave.chapter, autosave.paragraph, autosave.script, autosave.page);
		}

		//--------------------------------------
		// スクリプトのコマンド拡張
		//--------------------------------------
		public void OnExternalCommand(object commandName)
		{
			// The argument must be a non-null string, since Equals is called on the cast result.
			string def = commandName as string;
			ScenarioEngine.Debugger.Log("external command name is", def);

			// トップメニューへ
			if(def.Equals("title")) {
				// タイトルに戻る
				ToTitle(true);

			} else if (def.Equals("titleWithoutSave")) {
				ToTitle(false);

			} else if (def.Equals("waitResourceDownload")) {
				// 表示したシーンまでのリソースがダウンロードされていなかったら画面遷移する
				ToWaitResourceDownload();

			} else if (def.Equals("firstReview")) {
				// 初回レビュー
				ToStoreReview("ドロシーたちの旅はまだまだ続く…", "ナイトメアプロジェクト「オズの国の歩き方」、お楽しみいただけていますか？\n\nよろしければ、ぜひ、ここまでのレビューをお願いします！", def);

			} else if (def.Equals("clearReview")) {
				// クリアレビュー
				ToStoreReview("THANK YOU FOR PLAYING!!", "ナイトメアプロジェクト「オズの国の歩き方」は、お楽しみいただけたでしょうか？\n\nよろしければ、ぜひ、クリア後のレビューをお寄せください！", def);

			} else if (def.Equals("waveAnimation1")) {
				ShowWaveAnimation1();

			} else if (def.Equals("waveAnimation2")) {
				ShowWaveAnimation2();

			} else if (def.Equals("CompAllReadKey")) {
				dataManager.SetCompleteAllScenarioRead();

			} else if (def.Equals("EpisodeLink")) {
				FirstTouchOpenLink();

			} else {
				ScenarioEngine.Debugger.Log("undefined external command! ignore this command.");
			}
		}
		
		//波表示演出（波を終了する演出も再生する）
		private void ShowWaveAnimation1()
		{
			ShowWaveAnimation("Prefabs/Display/Wave");
		}

		private void ShowWaveAnimation2()
		{
			ShowWaveAnimation("Prefabs/Display/Wave2");
		}

		private void ShowWaveAnimation(string resourcePath)
		{
			// Wave effects are not shown while skipping; otherwise the prefab at resourcePath is
			// created under the serialized panel.
			if (scenarioEngine.actor.isSkip) return;

			var wave = ObnedorTools.CreateFromResourcePrefabInParent<Wave>(resourcePath, panel.gameObject);
			wave.StartAnimation(null);
		}
		
		
		/// <summary>
		/// isClear replaces the autosave with fresh initialized data before the title scene; false
		/// keeps the current autosave.
		/// </summary>
		private void ToTitle(bool isClear)
		{
			//シナリオ停止後に、終了時処理を入れる
			scenarioEngine.actor.StopAnalyze();
			scenarioEngine.actor.StopAnalyze();

			var sounds = scenarioEngine.actor.GetSounds();
			foreach (var s in sounds) {
				// Fades every sound the actor holds from its volume to zero over one second.
				TweenVolume.Begin(s.gameObject, 1.0f, 0f);
			}
			
			if (isClear) {
				// 新規データ上書き
				var data = DataManager.GetDataManager();
				data.autoSaveData = new ContinueData();
				data.autoSaveData.initParameters();
				data.WriteSaveData();
			}

			ObnedorTools.FindObject<SceneBase>().SceneChange("Title");
		}
		
		private void ToWaitResourceDownload(int nextChapter = -1)
		{
			var chapter = DataManager.GetDataManager().autoSaveData.Chapter;
			var paragraph = DataManager.GetDataManager().autoSaveData.SubChapter;

			// A negative nextChapter, the default, means the chapter to load is derived from the
			// autosave chapter and paragraph.
			if (nextChapter < 0) {
				nextChapter = GameRootData.NextLoadChapter(chapter, paragraph);
			}
			// Missing either the minimum data set or the next chapter sends play to the DataDL
			// scene with the chapter as a parameter; with both present play continues from
			// downloaded data.
			bool isMinimum = BackDL.haveMinimunDataSet();
			bool hasNext = BackDL.hasChapter(nextChapter);

			CheckChapterLoad(nextChapter);

			//ダウンロードされていなければ遷移
			if (!isMinimum || !hasNext) {
				Debugger.Log("to data load");
				scenarioEngine.actor.StopAnalyze();
				DataManager.GetDataManager().AddNextSceneParam("SceneFrom", "GameMain");
				DataManager.GetDataManager().AddNextSceneParam("donwloadChapter", nextChapter);
				EnterChapterLoad(nextChapter);
				SceneChange("DataDL");
			} else {
				// データ更新し、ゲームに復帰
				Debugger.Log("tcontinue scenario");
				ContinueWithDownloadResource();
			}
		}
		
		/// <summary>
		/// Does nothing when already reading downloaded data; otherwise pauses the actor, switches
		/// location and resumes once the resource manager has reinitialized.
		/// </summary>
		private void ContinueWithDownloadResource()
		{
			if (ScenarioEngine.Setting.location == Setting.DataLocation.PhoneDownload) {
				return;
			}
			
			scenarioEngine.actor.StopAnalyze();
			SetResourceFolder(ScenarioEngine.Setting.DataLocation.PhoneDownload, () => {
				scenarioEngine.actor.StartAnalyze();
			});
		}
		
		// ストアへ誘導
		private void ToStoreReview(string title, string text, string flagName)
		{
			if (scenarioEngine.actor.isSkip) return;

			// The flag key is "_review_" plus the command name; once it exists the prompt never
			// appears again, and skipping also suppresses it.
			flagName = "_review_" + flagName;
			if (ScenarioEngine.SaveData.system.flags.ContainsKey(flagName)) {
				return;
			}

			scenarioEngine.actor.StopAnalyze();
			var popup = ObnedorTools.CreateFromResourcePrefabInParent<ReviewPopup>("Prefabs/Popup/ReviewPopup", commonManager.popupRoot);
			popup.title = title;
			popup.message = text;
			popup.reviewCallback = () => {
				ScenarioEngine.SaveData.system.flags.Add(flagName, "1");
				ScenarioEngine.SaveData.Save();
				OpenStoreReview();
				Utility.Delay(0.8f, () => {
					scenarioEngine.actor.StartAnalyze();
				});
			};
			// Choosing later sets no flag, so the same command prompts again next time; every
			// choice resumes the scenario after 0.8 seconds.
			popup.laterReviewCallback = () => {
				Utility.Delay(0.8f, () => {
					scenarioEngine.actor.StartAnalyze();
				});
			};
			// Declining stores the flag and saves, just like reviewing, but does not open the
			// store page.
			popup.noReviewCallback = () => {
				ScenarioEngine.SaveData.system.flags.Add(flagName, "1");
				ScenarioEngine.SaveData.Save();
				Utility.Delay(0.8f, () => {
					scenarioEngine.actor.StartAnalyze();
				});
			};
		}
		
		// ストアへ誘導
		private void OpenStoreReview()
		{
			string url = string.Empty;
			url = "market://details?id=com.example.novelapp";
			Application.OpenURL(url);
		}
		
		public void SkipTextOn()
		{
			if (!scenarioEngine.hasStarted) return;
			
			scenarioEngine.actor.isForceTextSkip = true;
			// If the actor is waiting for a touch when skip is turned on, a downward flick is
			// dispatched at that moment.
			if(scenarioEngine.actor.isStopUntilTouch) Flicker.Dispatch(Flicker.Direction.Down);
			TextSkipToggle.text = "SKIP\nON";
		}
		
		public void SkipTextOff()
		{
			if (!scenarioEngine.hasStarted) return;
			
			scenarioEngine.actor.isForceTextSkip = false;
			TextSkipToggle.text = "SKIP\nOFF";
		}
		
		public void ToggleSkipText()
		{
			if (!scenarioEngine.hasStarted) return;
			
			if (scenarioEngine.actor.isForceTextSkip) {
				SkipTextOff();
			} else {
				SkipTextOn();
			}
		}
		
		public void ForceDL()
		{
		}
		
		public void IncThread()
		{
		}
		
		/// <summary>
		/// Both helpers log analytics events named with the chapter number, e.g. chapter 3 gives
		/// "CheckResourceDownload3", and logging happens only when an app ID is configured.
		/// </summary>
		private static void CheckChapterLoad(int chapter)
		{
			SetFlurryEvent("CheckResourceDownload" + chapter);
		}
		
		private static void EnterChapterLoad(int chapter)
		{
			SetFlurryEvent("EnterResourceDownload" + chapter);
		}

		private static void SetFlurryEvent(string eventName)
		{
			if(!string.IsNullOrEmpty(FlurrySettings.CurrentFlurryAppID))
			{
				UniLibInternal.FlurryWrapper.LogEvent (eventName);
			}
		}

		/// <summary>
		/// Reinitializes the engine text layout for the line count, then writes the interval into
		/// the engine's text settings.
		/// </summary>
		private void SetTextSetting (int line, float interval)
		{
			Debugger.Log ("num of line", line);
			Debugger.Log ("interval", interval);
			ScenarioEngine.Setting.InitializeTextSetting(line);
			ScenarioEngine.Setting.text.interval = interval;
		}
		
		// ターゲットにしているのを定義したイベントなどで使うため
		public void OnTextureLoadFailure(object result)
		{
			object[] array = result as object[];
			// Expects an array whose first element is the error and whose second is a file path;
			// anything else is ignored.
			if(array != null && array.Length >= 2)
			{
				//　テクスチャのロードでも起こる
				DeviceConsole.Log(array[0]);
				string path = array[1].ToString();
				DeviceConsole.Log("Delete:" + path);
				//　消える場合もあるようだ
				
				try
				{
					// The file is deleted only if it exists, and any exception from the delete is
					// caught and logged.
					if(System.IO.File.Exists(path))System.IO.File.Delete(path);
				}
				catch
				{
					DeviceConsole.Log("Delete failure");
				}
			}
		}
		
		/// <summary>
		/// Stops the scenario and, on OK, sends the autosave chapter to the DataReDL scene so that
		/// chapter can be fetched again.
		/// </summary>
		public void OnTextLoadFailure(object result)
		{
			DeviceConsole.Log(result);
			
			//　失敗したら処理を停止する（テキストはスクリプト部の記述）
			scenarioEngine.actor.StopAnalyze();
			
			var popup = TwoButtonPopup.Create();
			popup.SetTexts("エラー", "ゲームデータに\n破損が見つかりました。\n\nゲームデータを\n再ダウンロードします。");
			popup.SetButtonLeft("OK", () =>{
				dataManager.AddNextSceneParam("SceneFrom", "GameMain");
				dataManager.AddNextSceneParam("ReDLChapter", ScenarioEngine.SaveData.autosave.chapter);
				SceneChange("DataReDL");
			});
		}
	}
}
