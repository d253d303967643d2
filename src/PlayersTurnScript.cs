/*
 * Decides once in Start whether this panel is visible: in single-player mode every child is
 * deactivated and the Image disabled, otherwise all are shown. Each frame afterwards writes the
 * PlayerTurn number into the child Text label, whether or not it is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayersTurnScript : MonoBehaviour {

    private globaloptions globalOption;

    private Text PlayerText;

    public int PlayerTurn;

	// Use this for initialization
	void Start () {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        if(globalOption.isSinglePlayer)
        {
            foreach(Transform child in transform)
            {
                child.transform.gameObject.SetActive(false);
            }
            GetComponent<Image>().enabled = false;
        }
        else
        {
            foreach (Transform child in transform)
            {
                child.transform.gameObject.SetActive(true);
            }
            GetComponent<Image>().enabled = true;
        }
        PlayerText = transform.FindChild("Text").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
        PlayerText.text = PlayerTurn.ToString();
	}

    

}
