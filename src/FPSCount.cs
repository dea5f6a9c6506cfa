/*
 * Shows a smoothed frame rate and the graphics memory size, and keeps the counter alive across
 * scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCount : MonoBehaviour {

    public Text fpsText;

	float deltaTime = 0.0f;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        // Destroys the object found under that name only when it isn't this one.
        GameObject existingCounter = GameObject.Find("FPSCounter_Fictor");
        if (existingCounter != gameObject)
        {
            Destroy(existingCounter);
        }
    }

    // Update is called once per frame
    void Update () {
	    // Exponential moving average: each frame moves the estimate 10% toward the new delta, e.g.
	    // 0.02 toward 0.03 gives 0.021.
	    deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        int wholeFps = (int) fps;
        fpsText.text = "FPS: " + wholeFps + " RAM: " + SystemInfo.graphicsMemorySize;
	}
}
