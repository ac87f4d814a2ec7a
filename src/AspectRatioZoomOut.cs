/*
 * Enlarges the camera's orthographic size on screens taller than 3:2, meaning a height over width
 * above 1.5.
 */
using UnityEngine;

public class AspectRatioZoomOut : MonoBehaviour {
    private float expectedRatio = 1.5f;

    void Awake()
    {
        float actualRatio = (float)Screen.height/Screen.width;

        if(actualRatio > expectedRatio)
        {
            float baseSize = 10 / expectedRatio;
            // A ratio of 2.0 gives 6.67 × 2 = 13.33.
            float newSize = baseSize * actualRatio;
            
            Camera c = (Camera)GetComponent(typeof(Camera));
            c.orthographicSize = newSize;
        }
    }
}
