/*
 * Base class for scene behaviours. Awake fetches the CommonManager before calling the OnAwake
 * hook, so subclasses override OnAwake instead of Awake. FadeIn and FadeOut are coroutines that
 * wait for the fade veil's finish events. SceneChange fades out and then asks SceneLoader to
 * change to the next scene.
 */
using UnityEngine;
using System.Collections;

namespace Obnedor
{
public abstract class SceneBase : MonoBehaviour
{
    /// <summary>
    /// データ統括マネージャ.
    /// </summary>
    private CommonManager _commonManager;

    /// <summary>
    /// Gets the common manager.
    /// </summary>
    /// <value>The common manager.</value>
    protected CommonManager commonManager
    {
        get { return _commonManager; }
        private set { _commonManager = value; }
    }

    /// <summary>
    /// データ管理マネージャー.
    /// </summary>
    private DataManager _dataManager = null;

    /// <summary>
    /// Gets the data manager.
    /// </summary>
    /// <value>The data manager.</value>
    protected DataManager dataManager
    {
        get
        {
            // Looked up on first access and cached from then on.
            if( _dataManager == null )
            {
                _dataManager = DataManager.GetDataManager();
            }

            return _dataManager;
        }
    }

	// Use this for initialization
    void Awake()
    {
        InitializeScene();
        OnAwake();
    }

    protected virtual void OnAwake(){}

    /// <summary>
    /// Scene の初期化
    /// </summary>
    private void InitializeScene()
    {
        commonManager = CommonManager.GetInstance();
        // A downloaded file that can't be read is reported to this scene's listeners, if it has any.
        LoadTexture loadTexture = commonManager.GetOptionManager<LoadTexture>();
        loadTexture.SetTextListener(GetComponent<ScenarioEngine.LoadTextListener>());
        loadTexture.SetTextureListener(GetComponent<ScenarioEngine.LoadTextureListener>());
    }

    protected IEnumerator FadeIn()
    {
        // With no fade veil the coroutine ends at once and no fade runs.
        if ( commonManager.fadeVeil != null )
        {
            bool isFadeFinish = false;
            // The handler only sets this call's local flag, which the loop below waits on.
            commonManager.fadeVeil.onFadeInFinished+= delegate(){
                isFadeFinish = true;
            };

            commonManager.FadeIn();
            
            while (!isFadeFinish)
            {
                yield return null;
            }
        }
    }
    
    protected IEnumerator FadeOut( FadeType type , string next_scene )
    {
        bool isFadeFinish = false;

        // Waits for the veil's fade-out finished event and only then creates the SceneLoader, so
        // the new scene loads behind a fully faded screen.
        commonManager.FadeOut(type);

        commonManager.fadeVeil.onFadeOutFinished += delegate
        {
            isFadeFinish = true;
        };

        while (!isFadeFinish)
        {
            yield return null;
        }

        // Scene変更
        SceneLoader.Create( next_scene, SceneLoader.LoadType.Change );
    }

    private IEnumerator SceneChangeInternal( string next_scene , FadeType type = FadeType.Normal )
    {
        yield return StartCoroutine( FadeOut( type , next_scene ) );
    }

    public void SceneChange( string next_scene , FadeType type = FadeType.Now_Now )
    {
        // The type is always passed through, so Now_Now, this method's default, is what applies,
        // not the Normal default of SceneChangeInternal.
        StartCoroutine( SceneChangeInternal( next_scene , type ) );
    }
}
}
