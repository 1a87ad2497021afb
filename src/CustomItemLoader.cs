/*
 * Declares a loader class whose constructor does nothing.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class CustomItemLoader
{
	public CustomItemLoader ()
	{

	}
}
