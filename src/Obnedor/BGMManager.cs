/*
 * Plays background music through AudioSources marked with a BGMTag, either on this object or on a
 * child it creates. Setting volume clamps it to 0..1 and pushes it to every tagged source.
 * muteFlag keeps the volume, zeroes it and saves the mute state in PlayerPrefs. A request stack
 * lets PushStartBGM remember the current type and PopStartBGM resume it. Every frame, unless the
 * music is paused, tagged sources that are no longer playing are retagged and destroyed, unless they
 * are this object's own source.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Obnedor
{
public class BGMManager : MonoBehaviour
{
    public enum BGMType
    {
        Non,
    }

    public const string BGM_SAVE_NAME = "BGM_PRONUNCIATION_FLAG";

    private float keepVolume;

    private bool _pausedFlag = false;

    private BGMType _type;
    
    private float _volume = 1;
    public float volume
    {
        get { return _volume; }
        set
        {
            // While muted, writes are ignored, so the mute setter has to clear the flag before it
            // restores the kept volume.
            if (_muteFlag)
                return;

            _volume = value;

            // Clamped to 0..1: 1.3 becomes 1 and -0.2 becomes 0.
            if (_volume > 1)
            {
                _volume = 1;
            }
            else if (_volume < 0)
            {
                _volume = 0;
            }

            Object[] objects = GameObject.FindObjectsOfType( typeof( BGMTag ));
            int objectLength = objects.Length;

            for (int i = 0; i < objectLength; i++)
            {
                GameObject obj = ((BGMTag)objects[i]).gameObject;
                AudioSource _as;
                if (obj.GetComponent<AudioSource>() == null)
                    _as = obj.GetComponent<AudioSource>();
                else
                    _as = obj.GetComponent<AudioSource>();

                _as.volume = _volume;
            }
        }

    }
    private bool _muteFlag = false;
    public bool muteFlag
    {
        get { return _muteFlag; }
        set
        {
            // The order matters. On unmute the flag is cleared first so the volume setter accepts
            // keepVolume. On mute, volume is zeroed before the flag is set, or the setter would
            // return early. Volume 0.8 muted gives keepVolume 0.8 and volume 0, and unmuting
            // restores 0.8.
            if (value == false && _muteFlag)
            {
                _muteFlag = value;
                volume = keepVolume;
            }
            else if (value && _muteFlag == false)
            {
                keepVolume = volume;
                volume = 0;
                _muteFlag = value;
            }

            // Saved on every set, even with no change: 1 when muted, 0 when not.
            if ( value == false )
            {
                PlayerPrefs.SetInt(BGM_SAVE_NAME, 0);
            }
            else
            {
                PlayerPrefs.SetInt(BGM_SAVE_NAME, 1);
            }
        }
    }

    void Start()
    {
    }

    public void StartBGM(BGMType type, bool loopFlag = true, bool stopFlag = false)
    {
        // With stopFlag, every tagged source and this object's own source are stopped first.
        if (stopFlag)
        {
            StopBGM(false);
        }

        // save BGM TYPE
        _type = type;

        AudioSource getAS = null;

        // This object's own AudioSource is reused when present; otherwise a new child with an
        // AudioSource is created.
        if (GetComponent<AudioSource>() == null)
        {
            GameObject go = NGUITools.AddChild(gameObject);
            if (go.GetComponent<AudioSource>() == null)
                getAS = go.AddComponent<AudioSource>();
            else
                getAS = go.GetComponent<AudioSource>();
        }
        else
        {
            getAS = GetComponent<AudioSource>();
        }

        // The tag lets volume, StopBGM and the per-frame cleanup find this source; it is added
        // only when the object does not carry one yet.
        if (getAS.gameObject.GetComponent<BGMTag>() == null)
            getAS.gameObject.AddComponent<BGMTag>();

        // Non stops the source without loading any clip.
        if (_type == BGMType.Non)
        {
            getAS.Stop();
        }
        else
        {
            // The clip is loaded from Resources by the path mapped to the type.
            AudioClip ac = Resources.Load(resourcePathDictionay[_type]) as AudioClip;
            getAS.clip = ac;

            StartBGM(getAS, loopFlag);
        }
    }

    /// <summary>
    /// bgm再生メソッド
    /// </summary>
    /// <param name="getAs"></param>
    public void StartBGM(AudioSource getAs, bool loopFlag)
    {
        // Plays with the given loop setting and the current volume, which is 0 while muted.
        getAs.loop = loopFlag;
        _pausedFlag = false;
        getAs.PlayDelayed(0f);

        getAs.volume = _volume;
    }

    public void StopBGM(bool pauseFlag = false)
    {
        _pausedFlag = pauseFlag;
        Object[] objects = GameObject.FindObjectsOfType( typeof( BGMTag ));
        int objectLength = objects.Length;
        int deleteCount = 0;
        for( int i = 0 ; i < objectLength ; i++ )
        {
            GameObject obj = ((BGMTag)objects[i]).gameObject;
            AudioSource _as;
            if (obj.GetComponent<AudioSource>() == null)
                _as = obj.GetComponent<AudioSource>();
            else
                _as = obj.GetComponent<AudioSource>();

            // Pause keeps the playback position, while Stop resets it.
            if (pauseFlag == false)
            {
                _as.Stop();
                deleteCount++;
            }
            else
            {
                _as.Pause();
                deleteCount++;
            }
        }
        
        // This object's own source is handled too, whether or not it carries a BGMTag.
        if( GetComponent<AudioSource>() != null )
        {
            if (pauseFlag == false)
            {
                GetComponent<AudioSource>().Stop();
                deleteCount++;
            }
            else
            {
                GetComponent<AudioSource>().Pause();
                deleteCount++;
            }
        }
    }

    void Update()
    {
        RemoveBGMNotPlay();
    }

    public void PushStartBGM(BGMType type)
    {
        // Pushes the last started type, then starts the new one.
        StopBGM(false);
        requestStack.Add(_type);

        StartBGM(type);
    }
    public bool PopStartBGM()
    {
        // Stops the current music, restarts the most recently pushed type and pops it; with an
        // empty stack the music stays stopped and false is returned.
        StopBGM(false);

        if (requestStack.Count > 0)
        {
            StartBGM(requestStack[requestStack.Count - 1]);
            requestStack.RemoveAt(requestStack.Count - 1);
            return true;
        }
        else
        {
            return false;
        }
    }

    private List<BGMType> requestStack = new List<BGMType>();


    private Dictionary<BGMType, string> resourcePathDictionay = new Dictionary<BGMType, string>()
    {
    };

    public void RemoveBGMNotPlay()
    {
        Object[] objects = GameObject.FindObjectsOfType( typeof( BGMTag ));
        int objectLength = objects.Length;
        int deleteCount = 0;
        for( int i = 0 ; i < objectLength ; i++ )
        {
            GameObject obj = ((BGMTag)objects[i]).gameObject;
            AudioSource _as;
            if (obj.GetComponent<AudioSource>() == null)
                _as = obj.GetComponent<AudioSource>();
            else
                _as = obj.GetComponent<AudioSource>();

            // A paused source also reports isPlaying false, so sources are kept while paused.
            if (_as.isPlaying == false && _pausedFlag == false)
            {
                obj.tag = "Untagged";

                // This object's own source is kept because StartBGM reuses it; child objects
                // holding a source are destroyed whole.
                if (obj.GetComponent<AudioSource>() != GetComponent<AudioSource>())
                {
                    Destroy(obj);
                    deleteCount++;
                }
            }
        }
    }
}
}
