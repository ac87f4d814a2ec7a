/*
 * On click, logs an analytics event and opens the store page for the full version.
 */
using UnityEngine;

public class BuyFullVersionButton : MonoBehaviour
{
	void Clicked() {
		GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "BuyFullVersion", string.Empty, 0);
		Application.OpenURL("https://market.android.com/details?id=com.example.nanopanda");
	}
}
