/*
 * Fades a footprint sprite from fully opaque and hides it when nearly transparent. Alpha drops 0.3
 * per second, so this takes about 3 seconds. OnEnable restores full opacity each time it is turned
 * back on.
 */
using UnityEngine;

public class footprintscript : MonoBehaviour {
	SpriteRenderer footrender;
	void Start () 
	{
	}
	void OnEnable () 
	{
		footrender = GetComponent<SpriteRenderer>();
		footrender.color = new Color(1,1,1,1);

	}
	
	// Update is called once per frame
	void Update () 
	{
		Color c = footrender.color;
		c.a -= Time.deltaTime * 0.3f;
		footrender.color = c;
		if(c.a < 0.1f)
		{
			gameObject.SetActive(false);
		}
	}
}
