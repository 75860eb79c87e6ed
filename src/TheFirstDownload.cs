/*
 * Startup scene that checks the WRITE_EXTERNAL_STORAGE permission and initialises DataManager. It
 * waits for both save-data upgrades to finish and updates the resource version. Start sets
 * permissionCheck and iChangeScene = 1 only at its end, so Update does nothing until then. Update
 * then loads Splash on its next frame and sets iChangeScene to 2, so the load happens once.
 * Without the permission a popup is shown, and Update never changes scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using Obnedor;

/// <summary>
/// ファイルのダウンロード
/// </summary>

public class TheFirstDownload : MonoBehaviour {

	[SerializeField] private Camera maincam;
	private int iChangeScene;//0:初期化 1:シーン変更指示 2:変更済み

    private bool permissionCheck = false;	//ファイルパー宣チェック用

	// Use this for initialization
	IEnumerator Start () {

            //++ パーミッションチェック
            DeviceConsole.Log( "Permission Check Start" );
            bool granted = CheckPermission.CheckPermissions( new string[]{ "WRITE_EXTERNAL_STORAGE" } );
            if( !granted )
            {
				DeviceConsole.Log( "Permission:false" );
                PermissionErrorPopup.Create();
                yield break;
            }
			DeviceConsole.Log( "Permission:true" );
            //-- パーミッションチェック

			DataManager dataManager = DataManager.GetDataManager();
			//お客様パックがロードされたらこちらの処理に遷移
			dataManager.Init();

			// Waits frame by frame until DataManager no longer needs the save data upgrade, then
			// does the same for limiter items.
			while(dataManager.isNeedSavedataVersionup()){
				yield return null;
			}

			while(dataManager.isNeedSavedataVersionupForLimiterItems()){
				yield return null;
			}
			
			BackDL bdl = CommonManager.GetInstance().GetOptionManager<BackDL>();
			bdl.UpdateResourceVersion();
			

            // Update waits until the upgrades above are done, then loads Splash on the next frame.
            permissionCheck = true;
            iChangeScene = 1;
	}	
	
	// 毎フレーム呼び出し
	void Update () {

        if(!permissionCheck) return;


        if(iChangeScene == 0){
			if(isExistsEXpack() == 0){
				iChangeScene = 1;
			}
		}
		if(iChangeScene == 1){
			//Splashに飛ばすから最初の画面は大した意味を持たない。
			DeviceConsole.Log("scene change to splash");
			Application.LoadLevel("Splash");
			iChangeScene = 2;
		}
	}
	
	/// <summary>
	/// Returns 1 when there is no expansion file path, 2 when the main OBB path is missing, and 0
	/// when both are found.
	/// </summary>
	private int isExistsEXpack(){
		String expPath = GooglePlayDownloader.GetExpansionFilePath();
     	if (expPath == null) {
			DeviceConsole.Log("no strage");
         	return 1;
     	}else{
     		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
     		if (mainPath == null) {
				DeviceConsole.Log("no package: "+expPath);
         		return 2;
     		}
	     	else{
				DeviceConsole.Log("go splash");
	     		return 0;
     		}
     	}
	}
}
