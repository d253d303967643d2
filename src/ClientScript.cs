/*
 * Finds and joins a multiplayer host whose room name matches, and falls back to hosting when it
 * cannot. RefreshHostList stores the room name and asks the master server for hosts. The
 * HostListReceived event polls the list into hostList and runs SelectHost. SelectHost either
 * connects or counts a failure, and FailedToConnect then either searches again or has
 * NetworkScript start a server.
 */
using UnityEngine;

public class ClientScript : MonoBehaviour {

	private const int MAX_SERVER_RETRY = 2;
	private HostData[] hostList;
	private int serverRetry = 0;
	private NetworkScript networkScript;
	public bool ServerConnected = false;
	private string roomName;
	// Use this for initialization
	void Start () 
	{
		networkScript = GameObject.Find ("NetworkObject").GetComponent<NetworkScript>();
	}

	public void RefreshHostList(string roomName_)
	{
		roomName = roomName_;
		MasterServer.RequestHostList (NetworkScript.GAME_NAME);
	}

	public void SelectHost()
	{
		//find host
		//join host
		for (int i=0; i < hostList.Length; i++)
		{
		    Debug.Log(hostList[i].gameName);
			// A host qualifies only with a free seat (fewer than MAX_PLAYER, so at most 3 players)
			// and a game name equal to the requested room name; the first qualifying entry in list
			// order wins.
			if (hostList[i].connectedPlayers < NetworkScript.MAX_PLAYER && roomName == hostList[i].gameName)
			{
				JoinServer(hostList[i]);
				Debug.Log("found a server");
				return;
			}
		}

		FailedToConnect ();
	}
	
	public void JoinServer(HostData hostData)
	{
		Network.Connect ( hostData );
	}

	void OnMasterServerEvent(MasterServerEvent mse)
	{
		switch (mse) {
		case MasterServerEvent.HostListReceived:
			hostList = MasterServer.PollHostList();
			SelectHost();
			break;
		}
	}
	
	void OnConnectedToServer()
	{
		Debug.Log ("Server Joined");
		ServerConnected = true;
	}

	//on Client Side(communicate to host)
	void OnDisconnectedFromServer(NetworkDisconnection error)
	{
		Debug.Log("Connection to the Server is lost");
		ServerConnected = false;
		GameObject ErrorPanel = GameObject.Find ("Canvas").transform.FindChild ("ErrorPanel").gameObject;
		ErrorPanel.SetActive (true);
		
		globaldata globalData = Camera.main.GetComponent<globaldata> ();
		globalData.Prevent = false;
	}

	void OnFailedToConnect(NetworkConnectionError error)
	{
		FailedToConnect ();
	}

	/// <summary>
	/// Both an unmatched search and a refused connection land here. With MAX_SERVER_RETRY 2, the
	/// first failure makes serverRetry 1 and searches again; the second makes it 2, and this
	/// instance becomes the server.
	/// </summary>
	private void FailedToConnect()
	{
		// try $MAX_SERVER_RETRY times before turning self as a server
		if (++serverRetry < MAX_SERVER_RETRY) { 
			RefreshHostList(roomName);
		} else {
			ServerConnected = false;
			Debug.Log ("failed to connect to server after " + serverRetry + " retry");
			networkScript.StartServer ();
		}
	}


}
