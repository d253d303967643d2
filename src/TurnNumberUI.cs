/*
 * Shows the network turn count in a UI Text and plays a shrink animation each time it changes.
 * Update polls NetworkScript.totalTurns every unpaused frame and, when it differs from the last
 * value shown, stores it, starts the Shrink coroutine and writes the new number.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TurnNumberUI : MonoBehaviour 
{
    int TurnTaken;
    Text text;
    int originalsize;
    globaloptions globalOption;
    NetworkScript net;
	void Start () 
    {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
        TurnTaken = 0;
        text = GetComponent<Text>();
        // The font size at startup is the resting size that Shrink returns to.
        originalsize = text.fontSize;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (globalOption.isPaused == true)
            return;
        // The display is only touched when the count changes, so the animation starts once per
        // change and not once per frame.
        if (TurnTaken != net.totalTurns)
        {
            TurnTaken = net.totalTurns;
            StartCoroutine(Shrink());
            text.text = TurnTaken.ToString();
        }
	}
    /// <summary>
    /// The font jumps 130 points above the resting size and then drops 4 points on each frame whose
    /// time since the last drop passes 0.001 seconds. After 33 drops it ends 2 below the resting
    /// size (130 = 32 × 4 + 2), so the last check snaps it back.
    /// </summary>
    IEnumerator Shrink()
    {
        text.fontSize = originalsize + 130;
        float timer = 0;
        while (text.fontSize > originalsize)
        {
            timer += Time.deltaTime;
            if (timer > 0.001f)
            {
                text.fontSize -= 4;
                timer = 0;
            }
            yield return new WaitForEndOfFrame();
        }
        if (text.fontSize < originalsize)
        {
            text.fontSize = originalsize;
        }
        else
            yield break;
    }
}
