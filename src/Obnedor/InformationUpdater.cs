using UnityEngine;
using Obnedor;
using System.Collections.Generic;
using System.Collections;

namespace Obnedor
{

/// <summary>
/// Turns on the new-gift badge (goChild) when the gift history has changed.
/// </summary>
public class InformationUpdater : MonoBehaviour
{
        [SerializeField] GameObject goChild;
    private DataManager dataManager;

    void Awake()
    {
        dataManager = DataManager.GetDataManager();
        // The badge starts hidden and stays hidden until a check succeeds.
        goChild.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public IEnumerator UpdateIndicator()
    {
        yield return StartCoroutine(UpdateIndicatorbody());
    }
    private IEnumerator UpdateIndicatorbody()
    {
        // Hidden again before each check, so a failed API call leaves it off.
        goChild.SetActive(false);

        // A new API component is added on every call and removed once its result has been read.
        APICallPresentHistory api = gameObject.AddComponent<APICallPresentHistory>();
        yield return StartCoroutine(api.Call());

        // Shows the badge only when the call succeeded and the save data reports the history count
        // as updated.
        if (api.responseType == APICallPresentHistory.ResponseType.NoError &&
            dataManager.systemSaveData.isPresentHistoryUpdate(api.GetCount))
        {
            goChild.SetActive(true);
        }
        Destroy(api);

    }
}

}
