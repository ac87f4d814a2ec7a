// Stand-in for the OpenFeint achievements service: a plain stand-in, each call is logged and
// nothing is sent anywhere.
using UnityEngine;

public class OpenFeintXPlatformFacade
{
	private static OpenFeintXPlatformFacade instance;

	public static OpenFeintXPlatformFacade GetInstance()
	{
		if (instance == null)
		{
			instance = new OpenFeintXPlatformFacade();
			Debug.Log("OpenFeint: facade made");
		}
		return instance;
	}

	public void SubmitAchievement(int achievementId)
	{
		Debug.Log("OpenFeint: achievement " + achievementId + " submitted (not sent)");
	}

	public void OpenDashboard()
	{
		Debug.Log("OpenFeint: dashboard opened (not shown)");
	}
}
