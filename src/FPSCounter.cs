/*
 * Shows the frame rate in the attached Text, measuring it again every frequency seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
    public int FramesPerSec { get; protected set; }

    private Text _uiText;

    public float frequency = 0.2f;

    void Start()
    {
        _uiText = GetComponent<Text>();
        StartCoroutine(FPS());
    }

    private IEnumerator FPS()
    {
        for (;;)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Frames divided by elapsed real seconds, e.g. 12 frames in 0.2 s gives 60; real time
            // is used, so Time.timeScale does not skew the result.
            FramesPerSec = Mathf.RoundToInt(frameCount/timeSpan);

            _uiText.text = "FPS:" + FramesPerSec.ToString();
        }
    }
}
