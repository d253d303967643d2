/*
 * Holds a few global flags and a frame-rate display. F2 toggles a label showing frames per second.
 * The rate is measured over windows of m_refreshTime seconds.
 */
using UnityEngine;

public class globaldata : MonoBehaviour
{
    public bool UsingHandphone = false;

    public string currentlvl = "lvl1";
    public float m_refreshTime = 0.5f;
    int m_frameCounter = 0;
    float m_timeCounter = 0.0f;
    float m_lastFramerate = 0f;
    public bool enableDebug = false;
    public float totalRunTime = 0.0f;
    public bool Prevent;
    public bool GamePaused;
    // Use this for initialization
    void Start()
    {
        enableDebug = false;
    }


    void OnGUI()
    {
        if (enableDebug == true)
        {
            float fps = m_lastFramerate;
            GUI.Label(new Rect(0, 0, 200, 200), "FPS: " + fps.ToString());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            enableDebug = enableDebug == true ? false : true;
        }
        // Frames are counted until the summed frame time reaches the refresh window. The rate is
        // then frames divided by that time, and both counters reset. For example, 30 frames over
        // 0.5 seconds gives 60. The frame that does the reset is not counted.
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            ++m_frameCounter;
        }
        else
        {
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }
    }
}
