/*
 * Shows or fades out a loading overlay each frame. In single player every child is hidden; in
 * network play the children stay visible until globaldata.Prevent turns true, then fade out
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

public class NowLoadingScreen : MonoBehaviour {
	
	NetworkScript net;
	globaldata globalData;
	
	Image Background;
	Text NowLoadingText;
	
	ClientScript Client;
	// Use this for initialization
	void Start () {
		net = GameObject.Find("NetworkObject").GetComponent<NetworkScript>();
		Client = GameObject.Find("NetworkObject").GetComponent<ClientScript>();
		
		globalData = Camera.main.GetComponent<globaldata>();
		Background = transform.FindChild("Background").GetComponent<Image>();
		NowLoadingText = transform.FindChild("NowLoadingText").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		float transparency = Background.color.a;
		
		if(net.isSinglePlayer)
		{
			foreach(Transform child in transform)
			{
				child.transform.gameObject.SetActive(false);
			}
		}
		else if(!net.isSinglePlayer)
		{
			

			if(!Client.ServerConnected)
			{
				foreach(Transform child in transform)
				{
					child.transform.gameObject.SetActive(false);
				}
			}
			
			// This check runs after the connection check, so it decides the children's state for
			// the frame; while Prevent is false they are shown even with no server connection.
			if(!globalData.Prevent)
			{
				foreach(Transform child in transform)
				{
					child.transform.gameObject.SetActive(true);
				}
			}
			else
			{
				// Alpha falls by one per second of frame time, so from 1.0 the overlay is hidden
				// after about one second.
				transparency -= Time.deltaTime;
				Background.color = new Color(Background.color.r,Background.color.g,Background.color.b,transparency);
				NowLoadingText.color = new Color(NowLoadingText.color.r,NowLoadingText.color.g,NowLoadingText.color.b,transparency);
				if(transparency <= 0)
				{
					foreach(Transform child in transform)
					{
						child.transform.gameObject.SetActive(false);
					}
				}
			}
			
		}
		
	}
}
