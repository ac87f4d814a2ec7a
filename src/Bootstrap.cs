using UnityEngine;

public class Bootstrap : MonoBehaviour
{
	private void Start()
	{
		OpenFeintXPlatformFacade.GetInstance();

		// Waits one second after creating the OpenFeint facade, then loads the main scene.
		Invoke("Load", 1f);
	}

	private void Load()
	{
		Application.LoadLevel("NanoPanda");
	}
}
