/*
 * Startup script that configures the analytics helper and the cross-platform score service, then
 * loads the main scene one second later.
 */
using UnityEngine;

public class Bootstrap : MonoBehaviour
{
	public string analyticsAccountId;
	public string analyticsDomain;

	private void Start()
	{
		GoogleAnalyticsHelper.Instance.Settings(analyticsAccountId, analyticsDomain);
		OpenFeintXPlatformFacade.GetInstance();

		Invoke("Load", 1f);
	}

	private void Load()
	{
		Application.LoadLevel("NanoPanda");
	}
}
