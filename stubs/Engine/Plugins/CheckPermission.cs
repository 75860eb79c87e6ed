// Stand-in for the Android runtime-permission plugin: CheckPermission. Every permission asked for is granted on this
// device, but the storage permission when the user has turned it off (the player's --deny-storage).
public static class CheckPermission
{
	public static bool StorageDenied;

	public static bool CheckPermissions(string[] permissions)
	{
		return !(StorageDenied && System.Array.IndexOf(permissions, "WRITE_EXTERNAL_STORAGE") >= 0);
	}
}
