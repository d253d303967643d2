/*
 * Makes a row of child characters hop in turn: each child, found by the names char1 to charN where
 * N is the child count, rises from its starting height and snaps back before the next one moves,
 * with a 3 second pause after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class pendinganimationscript : MonoBehaviour {

	private RectTransform[] charpos;
	private float[] originalheights;
	private int numofchild = 0;
	private float delaytimer = 0.0f;
	private bool delay = false;
	private float tempconst = 0.0f;
	private int index = 0;
	// Use this for initialization
	void Start () {
		numofchild = transform.childCount;
		charpos = new RectTransform[numofchild];
		originalheights = new float[numofchild];
		for(int i = 1; i < numofchild+1; ++i)
		{
			charpos[i-1] = transform.FindChild("char"+i).GetComponent<RectTransform>();
			originalheights[i-1] = charpos[i-1].localPosition.y;
		}
		delay = false;
	}
	
	// Update is called once per frame
	void Update () {


		if(delay)
		{
			delaytimer += Time.deltaTime;
			if(delaytimer > 3.0f){
				delaytimer = 0.0f;
				delay = false;
			}
			return;
		}

		// At 150 per second the offset passes 20 after about 0.13 s, so each character rises by up
		// to 20 units before it is reset.
		tempconst += Time.deltaTime * 150.0f;
		if(tempconst > 20.0f)
		{
			tempconst = 0.0f;
			charpos[index].localPosition = new Vector3(charpos[index].localPosition.x, originalheights[index] ,charpos[index].localPosition.z);
			index++;
			if(index >= numofchild)
			{
				index = 0;
				delay = true;
			}
			return;
		}

		charpos[index].localPosition= new Vector3(charpos[index].localPosition.x, originalheights[index] + tempconst,charpos[index].localPosition.z);
	}
}
