/*
 * Computes FPS from the gap between render callbacks, refreshes the shown value once a second, and
 * draws it at the bottom-left as an integer.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour{
	
	private float prevTime;
    private float fps;
    private float fpsDisplay;
	
	void Start()
	{
        InvokeRepeating("UpdateDisplay", 1.0f, 1.0f);

		DontDestroyOnLoad(gameObject);

		prevTime = Time.time;
	}
	
	void OnRenderObject() {
		float curTime = Time.time;
	    float deltaTime = curTime - prevTime;

	
	    // Calls within one frame share Time.time, so skipping 0 avoids dividing by it.
	    if (deltaTime > 0)
			fps  = 1/deltaTime;
		
	    prevTime  = Time.time;
	}

    void UpdateDisplay()
    {
        fpsDisplay = fps;
    }
	
	void OnGUI()
	{
		GUI.Label(new Rect(5,Screen.height-20,50,50),"" + (int)fpsDisplay);
	}
}
