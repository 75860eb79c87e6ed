/*
 * Splash scene that first checks Application.persistentDataPath. If the path is available, it
 * fades in, waits five seconds and loads Title. Otherwise it shows an error popup whose OK quits
 * the application. Menu music is stopped on Awake and played again when this object is destroyed.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor {
public class SplashManager : SceneBase {
	// アタッチしたGameObject

	[SerializeField] private GameObject text = null;			// お知らせテキスト
	[SerializeField] private GameObject Scaler = null;			// お知らせScaler
	

	private enum SplashStatus{
		Wait = 0,
		SceneChange = 1,
		SceneChangeEnd = 2,
		CheckSDcardExists = 3,
		SDcardNotExist = 4,
		Downloading = 5,
		Error = 6
	}


	//起動時に確認する致命的なエラー
	private enum FatalErrorStatus{
		Success = 0,
		ApplicationPathNotSet =1,
		Othres = 2
	}
	
	private MenuMusicplayer MMP;

	SplashStatus status;

	protected override void OnAwake() {
		MMP = commonManager.GetOptionManager<MenuMusicplayer>();
		
		MMP.Stop();
		text.SetActive(false);
	}
	
	IEnumerator Start () {
		// On a fatal error the scene stops here, without fading in or loading Title.
		FatalErrorStatus ret = checkFatalError();
		if(ret != FatalErrorStatus.Success){
			string message = "";
			switch(ret){
			case FatalErrorStatus.ApplicationPathNotSet:
				DeviceConsole.Log("persistentDataPath not found");
				message = "ファイルの保存に失敗しました。端末の電源を切って、再起動を行ってください。";
				status = SplashStatus.SDcardNotExist;
				break;
			case FatalErrorStatus.Othres:
			default:
				DeviceConsole.Log("fatal error "+ret);
				message = "致命的なエラーが発生しました";
				status = SplashStatus.Error;
				break;
			}
			
			TwoButtonPopup TW = TwoButtonPopup.Create();
			TW.SetDisplayModeNotGameMain();
			TW.SetTexts("エラー",message);
			TW.SetButtonRight("ＯＫ",
				()=>{Application.Quit();return;}
			);
			yield break;
		}
		
		yield return StartCoroutine(base.FadeIn());
		yield return new WaitForSeconds(5);
		
		DeviceConsole.Log("goto Title");
			SceneLoader.Create("Title", SceneLoader.LoadType.Change);
	}
	

	
	// 毎フレーム呼び出し
	
	void Update () {
	}
	
	void OnDestroy()
	{
		if(MMP != null)MMP.Play();
	}
	
	/// <summary>
	/// Only an empty or null persistentDataPath is treated as fatal; Othres is never returned here.
	/// </summary>
	private FatalErrorStatus checkFatalError(){
		string path =  Application.persistentDataPath;
		if(string.IsNullOrEmpty(path)){
			return FatalErrorStatus.ApplicationPathNotSet;
		}
		
		return FatalErrorStatus.Success;
	}
}
}
