using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the turn timer bar by the share of the turn time used.
/// </summary>
public class TimeTakenUI : MonoBehaviour
{

    private PlayerActionsScript Player;
    private Image bar;
    private globaloptions globalOption;

    // Use this for initialization
    void Start()
    {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();

        Player = GameObject.Find("Player").GetComponent<PlayerActionsScript>();
        bar = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if(globalOption.isPaused)
        {
            return;
        }
        //set the fill amount ranging from 0 - 1
        bar.fillAmount = Player.currentTimeTaken / Player.timePerTurn;

        // An empty bar is shown full, so it shows full at zero time taken, e.g. at the start of a
        // turn.
        if (bar.fillAmount == 0.0f)
        {
            bar.fillAmount = 1.0f;
        }
    }
}
