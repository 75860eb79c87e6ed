using UnityEngine;

namespace Obnedor{
public class DataSaveCompletePopup : MonoBehaviour {

	private SceneBase sceneBase;
	private DataManager dataManager;
	void Awake()
	{
	}
	// Use this for initialization
	void Start () {
		this.sceneBase = ObnedorTools.FindObject<SceneBase>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnOK()
	{
        // Returns to the game scene, whatever slot was saved.
        this.sceneBase.SceneChange("GameMain", FadeType.Now_Now);
	}
}
}
