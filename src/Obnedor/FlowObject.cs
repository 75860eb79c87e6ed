/*
 * Base for flow-chart parts: each subclass fills itself from a dictionary in SetParameter, returns
 * the height it occupies and toggles its own colliders. Awake forwards to OnAwake, and the flag
 * helpers count which of a part's flag names are set in the game data.
 */
using UnityEngine;
using System.Collections.Generic;
using Obnedor;

namespace Obnedor {
public abstract class FlowObject : MonoBehaviour {
	
	public	const int		PartsHeight		= 98;
	public	const int		LeftButtonPos	= 0;
	public	const int		RightButtonPos	= 483;
	
	
	private	DataManager	_dataManager = null;
	public	DataManager	dataManager {
		get {
			if (_dataManager == null) {
				_dataManager = DataManager.GetDataManager();
			}
			return _dataManager;
		}
		set { _dataManager = value; }
	}
	
	void Awake () {
		OnAwake();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public abstract	void	OnAwake();
	public abstract	int		SetParameter(object prm, int y);
	public abstract void	CollidersOff();
	public abstract	void	CollidersOn();
	
	public	bool	isFlagExist(string flagName) {
		// Missing root data or flag table counts as the flag not being set instead of throwing.
		if(dataManager.gameRootData == null) return false;
		if(dataManager.gameRootData.Flags == null) return false;
		if(!dataManager.gameRootData.Flags.ContainsKey(flagName)) return false;
		return true;
	}
	public	int		getFlagExistsNum(object dic) {
		Dictionary<string, object>	sectionFlags = dic.ToSimpleDictionary();
		int ret = 0;
		// Example: values {a, b, c} with a and c set return 2; an empty section returns 0.
		foreach (string s in sectionFlags.Values) {
			if(isFlagExist(s)) ret++;
		}
		return ret;
	}
}

}
