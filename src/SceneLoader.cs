using UnityEngine;

/// <summary>
/// シーン読み込み.
/// Create makes a loader object; the scene is loaded on its first frame, so the caller's own
/// frame finishes first.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public enum LoadType
	{
		Change,	// 今のシーンを破棄して切り替える
	}

	private string sceneName;
	private LoadType loadType;

	public static SceneLoader Create(string sceneName, LoadType loadType)
	{
		SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
		loader.sceneName = sceneName;
		loader.loadType = loadType;
		return loader;
	}

	void Start()
	{
		if (loadType == LoadType.Change)
		{
			Application.LoadLevel(sceneName);
		}
	}
}
