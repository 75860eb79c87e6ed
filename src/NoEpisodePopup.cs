/*
 * Shows a popup whose picture stays hidden until its window reports that opening finished, relays
 * closing to a caller-registered method by name, and can open a user guide page after a connection
 * check.
 */
using UnityEngine;
using System;

public class NoEpisodePopup : MonoBehaviour {

	private GameObject callbackObject;
	private string callbackMethod;

	[SerializeField]
	private Obnedor.UIWindow window;

	[SerializeField]
	private GameObject picture;

	void Awake()
	{
		window.onOpenFinish += onOpenFinish;
	}

	void Start () {

		picture.SetActive( false );
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void onOpenFinish( GameObject obj )
	{
		picture.SetActive( true );
	}


	public void setCallback( string method, GameObject obj )
	{
		callbackMethod = method;
		callbackObject = obj;
	}

	/// <summary>
	/// Nothing is sent unless setCallback supplied both a GameObject and a non-empty method name.
	/// </summary>
	public void OnClose() {
		if( callbackObject != null && !String.IsNullOrEmpty(callbackMethod))
		{
			callbackObject.SendMessage(callbackMethod);
		}
	}

	public void GoSite()
	{
		if( CommonManager.TryConnect() )
		{
			Application.OpenURL( Obnedor.DataManager.URL_UserGuideEpisode );
		}
	}
}
