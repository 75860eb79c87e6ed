// Stand-in for the Android runtime-permission plugin: CheckPermission. Every permission asked
// for is granted on this device.
public static class CheckPermission
{
	public static bool CheckPermissions(string[] permissions)
	{
		return true;
	}
}
