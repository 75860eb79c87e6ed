// Stand-in for the platform SDK: Obnedor.MobaFrameworkUnity.FrameworkSettings, the SDK's key
// settings. Loaded from the "FrameworkSettings" resource; when none ships, a new one with empty keys.
using UnityEngine;

namespace Obnedor.MobaFrameworkUnity
{
	public class FrameworkSettings : ScriptableObject
	{
		public string AndroidAccessKey_crypt = "";
		public string AndroidAccessKey_iv = "";
		public string AndroidSharedkey_crypt = "";
		public string AndroidSharedkey_iv = "";
		public string AndroidNmpIDkey_crypt = "";
		public string AndroidNmpIDkey_iv = "";
		public string ReleaseKeychainServiceName = "";
		public string KeychainGroup = "";
		public string KeychainGroup_nmpid = "";
		public string AndroidSignature = "";

		public static FrameworkSettings GetInstance()
		{
			FrameworkSettings settings = Resources.Load("FrameworkSettings", typeof(FrameworkSettings)) as FrameworkSettings;
			if (settings == null) settings = ScriptableObject.CreateInstance<FrameworkSettings>();
			return settings;
		}
	}
}
