/*
 * Attribute holding a field's extension filter; a null or empty argument is stored as an empty
 * string.
 */
using UnityEngine;

public class FilePathAttribute : PropertyAttribute
{
	public string	extensionFilter = "";

	public FilePathAttribute( string extensionFilter = "" )
	{
		if( string.IsNullOrEmpty(extensionFilter) )
		{
			extensionFilter = "";
		}

		this.extensionFilter = extensionFilter;	
	}
}
