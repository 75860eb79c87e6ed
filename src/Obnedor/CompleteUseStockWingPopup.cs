/*
 * Confirms that a stocked wing was used. Start shows the remaining stock count followed by 枚. OK
 * closes the window with a scale animation and calls UseWingOperation.CompleteUseStockWing, so
 * InitParameter must come first. OnWingTweenStart enables the Pattern10Animation and calls its
 * Awake and Start directly to restart it.
 */
using UnityEngine;


namespace Obnedor
{
	public class CompleteUseStockWingPopup : MonoBehaviour
	{
	
		private DataManager dataManager;
		[SerializeField]
		private UILabel stockNum;
		private UseWingOperation UWO;
		private UIWindow window;
		[SerializeField]
		private Pattern10Animation P10A;
		void Awake ()
		{
				this.window = GetComponent<UIWindow> ();
				this.dataManager = DataManager.GetDataManager ();
		}
		// Use this for initialization
		void Start ()
		{
				// The count is read once in Start, so later stock changes do not update this
				// label.
				this.stockNum.text = this.dataManager.limiterItems.StockWingNum.ToString ()+"枚";
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void InitParameter (UseWingOperation uwo)
		{
				this.UWO = uwo;
		}

		public void OnOK ()
		{
				this.window.Close (UIWindow.AnimationType.Scale);
				this.UWO.CompleteUseStockWing ();
		}

		public void OnWingTweenStart ()
		{
				// Awake and Start are called by hand because enabling a component does not run
				// Awake again for an object that is already active.
				this.P10A.enabled = true;
				this.P10A.Awake ();
				this.P10A.Start ();
		
		}

		public void OnWingTweenFinish ()
		{
		
		}
	}
}
