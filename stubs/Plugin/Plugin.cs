// Stand-in for the native "rate this app" plug-in: a plain stand-in, the call is logged.
using UnityEngine;

public class Plugin
{
	public static void CheckRating()
	{
		Debug.Log("Plugin: CheckRating");
	}
}
