/*
 * Base locations that a path in an Xcode project can be relative to.
 */
namespace UnityEditor.XCodeEditor
{
	public enum TreeEnum
	{
		ABSOLUTE,
		GROUP,
		BUILT_PRODUCTS_DIR,
		DEVELOPER_DIR,
		SDKROOT,
		SOURCE_ROOT
	}
}
