/*
 * Sets up the mobile framework and publishes the server's base host path to MFRequest. init runs
 * on Awake and again whenever MFRequest.BaseURL is read while still empty. It configures the
 * framework with the server.php URL, the app version and the key settings from FrameworkSettings,
 * then stores and registers the base host path if the framework supplies one.
 */
using UnityEngine;
using Obnedor;

public class MobaFrameWorkConnection : MonoBehaviour
{
	public MobaFrameWorkConnection()
	{
	
	}
	
	void Awake()
	{
	   init();
	}

	public void init(){
		MobaFramework.Init();
		
		var settingsInstance = Obnedor.UniLib.ScriptableSingletonBase<Obnedor.MobaFrameworkUnity.FrameworkSettings>.GetInstance();

		MobaFramework.Setup( MFRequest.ServerPhpURL+"/server.php",
				                   ApplicationInfo.AppVersion,
						settingsInstance.AndroidAccessKey_crypt,
						settingsInstance.AndroidAccessKey_iv,
						settingsInstance.AndroidSharedkey_crypt,
						settingsInstance.AndroidSharedkey_iv,
						settingsInstance.AndroidNmpIDkey_crypt,
						settingsInstance.AndroidNmpIDkey_iv,
						settingsInstance.ReleaseKeychainServiceName,
						settingsInstance.KeychainGroup,
						settingsInstance.KeychainGroup_nmpid,
						settingsInstance.AndroidSignature );

		if(MobaFramework.SetupBaseHostpath()) {
			DeviceConsole.Log("BaseURL = "+MobaFramework.GetBaseHostpath());
			// Setting BaseURL also pushes the value back into the framework as its base host path.
			MFRequest.BaseURL = MobaFramework.GetBaseHostpath();
			MobaFramework.AddFrameworkSite( MFRequest.BaseURL );
		}else{
			DeviceConsole.Log("BaseURL not get ");
		}
	}

	void Start ()
	{
	}
	
	void OnGUI()
	{

	}
	
	void OnApplicationPause( bool pauseStatus )
	{
		// The framework is destroyed on pause; this class does nothing on resume.
		if(pauseStatus) {
			MobaFramework.Destroy();
		}
	}
}
