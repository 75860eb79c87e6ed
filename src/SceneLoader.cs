using UnityEngine;

/// <summary>
/// シーン読み込み.
/// Create makes a loader object; the scene is loaded on its first frame, so the caller's own
/// frame finishes first. While one waits, a later Create gives it back: the first change asked for wins.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	public enum LoadType
	{
		Change,	// 今のシーンを破棄して切り替える
	}

	private static SceneLoader waiting;

	private string sceneName;
	private LoadType loadType;

	public static SceneLoader Create(string sceneName, LoadType loadType)
	{
		if (waiting != null)
		{
			return waiting;
		}
		SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
		waiting = loader;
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
