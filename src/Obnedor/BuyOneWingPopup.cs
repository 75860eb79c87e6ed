using UnityEngine;


namespace Obnedor{
/// <summary>
/// Confirms buying a single wing. Both buttons hand the choice back to the operation.
/// </summary>
public class BuyOneWingPopup : MonoBehaviour {

	private UseWingOperation UWO;
	void Awake()
	{

	}
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	/// <summary>
	/// Must be called before either button is pressed.
	/// </summary>
	public void InitParameter(UseWingOperation uwo)
	{
		this.UWO = uwo;

	}

	public void OnOK()
	{
		this.UWO.BuyAndUseOneWing();
	}
	
	public void OnCancel()
	{
		this.UWO.NotBuyWing();
	}

}
}
