/*
 * Offers to unlock a bonus feature in exchange for crystals. setInfoText stores the bonus ID and
 * cost, shows the title and info, and shows either the confirm controls or the not-enough notice.
 * OnOK spends the crystals, then unlocks by ID: 0 to 4 open the save slot with that index, 5
 * unlocks the backlog, and 6 unlocks chapter jump. Each unlock also queues a matching item-consume
 * action, and the window then closes. The window is fetched in Start.
 */
using UnityEngine;

namespace Obnedor{
	public class CrystalBonusPopup : MonoBehaviour
	{

		private UIWindow window;
		[SerializeField]
		private UILabel Title;
		[SerializeField]
		private UILabel Info;

		[SerializeField]
		private UILabel HaveNum;
		[SerializeField]
		private UILabel NeedNum;
		[SerializeField]
		private GameObject Question;
		[SerializeField]
		private GameObject Notice;
		[SerializeField]
		private GameObject OK;
		[SerializeField]
		private GameObject Cancel;
		[SerializeField]
		private GameObject Return;
		/// <summary>
		/// Stays -1 until setInfoText is called; OnOK with that value reaches the default branch.
		/// </summary>
		private int BonusID = -1;

		private int NeedCrystal;
		private DataManager dataManager;
		void Awake ()
		{

				this.dataManager = DataManager.GetDataManager ();
		}

		// Use this for initialization
		void Start ()
		{
				this.window = GetComponent<UIWindow> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void OnOK ()
		{
				//クリスタル消費
				this.dataManager.limiterItems.AddCrystalNum (- this.NeedCrystal);
				//解放処理
				switch (this.BonusID) {
				// IDs 0 to 4 all pass the same ID to OpenSaveSlot and differ only in the queued
				// type, where ID 0 maps to saveslot_1 and so on up to ID 4 and saveslot_5.
				case 0:
						this.dataManager.limiterItems.OpenSaveSlot (this.BonusID);
						
						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_1);
						
						
						break;
				case 1:
						this.dataManager.limiterItems.OpenSaveSlot (this.BonusID);
						
						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_2);
						
						break;
				case 2:
						this.dataManager.limiterItems.OpenSaveSlot (this.BonusID);
						
						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_3);
						
						break;
				case 3:
						this.dataManager.limiterItems.OpenSaveSlot (this.BonusID);
						
						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_4);
						
						break;
				case 4:
						this.dataManager.limiterItems.OpenSaveSlot (this.BonusID);
						
						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_saveslot_5);
						
						break;
				case 5:
						this.dataManager.limiterItems.SetReadBack ();

						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_backlog);

						break;
				case 6:


						this.dataManager.limiterItems.SetChapterStart ();

						//行動キューを追加
						this.dataManager.CreateQueue(ItemConsumeQueue.QueueType.use_crystal_chapter_jump);

						break;
				default:
						

						break;
				}

				this.window.Close ();
		}

		public void OnCancel ()
		{
				this.window.Close ();
		}

		public void OnReturn ()
		{
				this.window.Close ();
		}

		public void setInfoText (int iID, string title, string info, int need)
		{
				this.BonusID = iID;
				this.NeedCrystal = need;
				this.Title.text = title;
				// An '@' in the info text marks a line break.
				info = info.Replace ("@", "\n");
				this.Info.text = info;
				int have = this.dataManager.limiterItems.CrystalNum;
				this.HaveNum.text = have.ToString ();
				this.NeedNum.text = need.ToString ();
				// Having exactly the required amount counts as enough; for example, have 10 and
				// need 10 shows Question, OK and Cancel.
				if (have >= need) {
						this.Question.SetActive (true);
						this.OK.SetActive (true);
						this.Cancel.SetActive (true);
						this.Notice.SetActive (false);
						this.Return.SetActive (false);

				} else {
						this.Question.SetActive (false);
						this.OK.SetActive (false);
						this.Cancel.SetActive (false);
						this.Notice.SetActive (true);
						this.Return.SetActive (true);
				
				}


		
		}
}
}
