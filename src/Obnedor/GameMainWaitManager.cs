/*
 * Waits in a loading scene while BackDL downloads, shows progress, and leaves when the download
 * ends. OnAwake restarts the download, and its callback sets isBackDLStarted, which gates Update.
 * Each frame, Update first acts on flags set in earlier frames (finish, full storage, error). Only
 * then does it compute progress and read BackDL's status to set those flags, so every outcome
 * takes effect one frame after it is seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obnedor
{
	public class GameMainWaitManager : SceneBase
    {
		[SerializeField]
        NowLoadingPopup nowLoadingPopup;

		BackDL bdl;

		int initialDownloadCount;
		int totalDownloadCount;
		bool isStart = false;
		bool isLoadingFinish = false;
		bool isBackDLStarted;
		bool isCapacityFull;
		bool isError;
		bool isPopup;

        protected override void OnAwake() 
		{
			bdl = commonManager.GetOptionManager<BackDL>();

			bdl.StopAndStartDownload(Aspect.isOverFULLHDbyWidth(), false, 6, () => {isBackDLStarted = true;});

			nowLoadingPopup.SetCompleteRate(0);
        }

        IEnumerator Start() 
		{
			DeviceConsole.Log("in GameWait");
			// フェード開始のコルーチンを呼ぶ
			yield return StartCoroutine(FadeIn());

			if(bdl.Status == BackDL.STATUS.Loading)
			{
				DeviceConsole.Log("Loading");
			}
			else if(bdl.Status == BackDL.STATUS.Success)
			{
				DeviceConsole.Log("Load Success");
			}
			else if(bdl.Status == BackDL.STATUS.ErrorEnd)
			{
				DeviceConsole.Log("Load Error End");
			}
        }

        void Update()
		{
			if(!isBackDLStarted)
				return;

			if(isLoadingFinish)
			{
				SceneChange("TopMenu", FadeType.Normal);
				return;
			}
			
			if(isCapacityFull)
			{
				PopupFullCapacityError();
				return;
			}
			
			if(isError)
			{
				PopupDownloadError();
				return;
			}
				

			float rate = 0.0f;
			if(bdl.totalDownloadCount > 0)
			{
				// The first frame with queued downloads saves the counters as a baseline. Example:
				// eternalCount 10 with 40 queued gives a start of 10 and a total of 50, so at
				// eternalCount 30 the rate is (30-10)/(50-10) = 0.5.
				if(isStart == false)
				{
					isStart = true;
					initialDownloadCount = bdl.eternalCount;
					totalDownloadCount = bdl.eternalCount + bdl.totalDownloadCount;
				}
				else
				{
					rate = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount - initialDownloadCount);
				}
			}
			else
			{
				// Once the queue empties after starting, the same formula keeps measuring from the
				// saved baseline.
				if(isStart == true)
				{
					rate = (float)(bdl.eternalCount - initialDownloadCount) / (float)(totalDownloadCount - initialDownloadCount);
				}
			}

			nowLoadingPopup.SetCompleteRate(rate);

			switch(bdl.Status)
			{
				case BackDL.STATUS.ErrorEnd:
					// An ErrorEnd status while BackDL is still loading counts as an error;
					// otherwise it ends like a success.
					if(bdl.IsLoading())
					{
						isError = true;
						
					}else{
						isLoadingFinish = true;
						nowLoadingPopup.SetCompleteRate(1.0f);
					}
					break;
				case BackDL.STATUS.FullCapacity:
					isCapacityFull = true;
					break;
				case BackDL.STATUS.Loading:
					break;
				case BackDL.STATUS.Success:
					isLoadingFinish = true;
					nowLoadingPopup.SetCompleteRate(1.0f);
					break;
				case BackDL.STATUS.Non:
					break;
			}
        }

		void PopupFullCapacityError()
		{
			// Update reaches this every frame, and isPopup stops popups from stacking up. Nothing
			// here clears it, because the popup's button leaves the scene.
			if(isPopup)
				return;
			isPopup = true;

			TwoButtonPopup tbp = TwoButtonPopup.Create();
			tbp.SetTexts("エラー", "端末の容量が一杯のためデータを保存できません。空き容量を確認の上もう一度お試し下さい。");
			tbp.SetButtonLeft("戻る", OnPopupOK);
        }
        
		void PopupDownloadError()
		{
			if(isPopup)
				return;
			isPopup = true;

			TwoButtonPopup tbp = TwoButtonPopup.Create();
			tbp.SetTexts("エラー", "通信エラーが発生しました\n通信が安定した状態にして\nもう一度お試しください");
			tbp.SetButtonLeft("戻る", OnPopupOK);
		}	
		
		// ボタン：戻る
		public void OnPopupOK()
		{
            SceneChange("Title", FadeType.Normal);
		}
    }
}
