/*
 * Sets the camera's field of view from the screen's height-to-width ratio and keeps reapplying it
 * for the first three seconds.
 */
using UnityEngine;

public class cameraFixer : MonoBehaviour {

    float initRatio = 1.3333f;
    float initFOV = 68f;

    float iphonexRatio = 2.16f;
    float iphoneFOV = 80f;
    float curFOV;
    void Start()
    {
        float ratio = 1f * Screen.height / Screen.width;

        // Linear between a ratio of 1.3333 (68°) and 2.16 (80°), then clamped to 68–90; for
        // example, a ratio of 1.7778 gives about 74.45°.
        curFOV = (ratio - initRatio) / (iphonexRatio - initRatio) * (iphoneFOV - initFOV) + initFOV;

        curFOV = Mathf.Max(68, curFOV);
        curFOV = Mathf.Min(90, curFOV);

        t = 0f;
    }

    float t;
    void Update()
    {
        t += Time.deltaTime;

        if (t < 3)
        {
            GetComponent<Camera>().fieldOfView = curFOV;
        }
    }
}
