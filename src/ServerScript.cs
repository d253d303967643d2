/*
 * Runs the host side of a session. StartServer opens a listening port and registers with the
 * master server. OnPlayerConnected gives each joining player a seat in NetworkScript.PlayersIDs
 * and sends it that seat and the seed, and OnPlayerDisconnected frees the seat and resyncs
 * everyone. While remote players are seated, Update streams the doll's state; if the master server
 * cannot be reached, the game switches to a single-player random level.
 */
using UnityEngine;
using System.Collections.Generic;


public class ServerScript : MonoBehaviour {
	
	private NetworkScript networkScript;
	private globaloptions globalOptions;
	/// <summary>
	/// Remote players holding a seat; while it is positive, Update streams the doll state.
	/// </summary>
	private int numOfPlayer=0;
	private float positionSyncTimer=0.05f;///Sync host position approx 20 times per second to save network usage
	private const float fullSyncPeriod = 1f;
	
	public Dictionary<NetworkPlayer, int> NetworkIdToPlayerID = new Dictionary<NetworkPlayer, int>();
	// Use this for initialization
	void Start () 
	{
		networkScript = GameObject.Find ("NetworkObject").GetComponent<NetworkScript>();
		globalOptions = GameObject.Find ("GlobalOptions").GetComponent<globaloptions>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Ai Sync Server Side
		positionSyncTimer-=Time.deltaTime;
		// Sends only when at least one remote player is seated, then restarts the 0.05 second
		// countdown.
		if(numOfPlayer>0&&positionSyncTimer<=0f){
			GameObject ai = GameObject.Find ("HumanAI");
			playerscript aiscript = ai.GetComponent<playerscript> ();
			networkScript.SendDollState(aiscript.m_aiState,aiscript.m_currentSlotNum,
			                           aiscript.m_targetPos,
                                               ai.transform.position,ai.transform.rotation);
			positionSyncTimer=0.05f;
		}
	}

	//called by NetworkScript.cs when no joinable server was found
	public void StartServer(string gameName, string roomName,int NumOfConnection, int ListeningPort) {

		// Reseeding Unity's Random from the clock (ticks truncated to int) varies the port offset
		// between runs, so the value NetworkScript passes gives a port in 20000–20049. NAT is
		// requested when no public address is available.
		Random.seed = (int) System.DateTime.Now.Ticks;
		ListeningPort += Random.Range (0, 50); 
		Network.InitializeServer (NumOfConnection, ListeningPort, !Network.HavePublicAddress());
		MasterServer.RegisterHost (gameName, roomName);
	}
	
	void OnServerInitialized() {
		Debug.Log ("Server Started");
		
	}
	
	void OnFailedToConnectToMasterServer(NetworkConnectionError info) {
		
		Debug.Log ("Could not connect to master server: " + info);
		globaloptions globalOptions = GameObject.Find ("GlobalOptions").GetComponent<globaloptions> ();
		// Falls back to a single-player 3×3 random level and reloads the scene.
		globalOptions.isSinglePlayer = true;
		globalOptions.levelinfo = "random";
		globalOptions.playerstartslot = 6;
		globalOptions.emptyslotnumber = 5;
		globalOptions.row = 3;
		globalOptions.column = 3;
		globalOptions.goalslotnumber = 2;
		Application.LoadLevel ("puzzlelevel");
	}
	
	 void OnMasterServerEvent(MasterServerEvent mse) {
		switch (mse) {
		case MasterServerEvent.RegistrationSucceeded:
			Debug.Log ("Master Server Registration Succeeded");
			globaldata globalData = Camera.main.GetComponent<globaldata> ();
			globalData.Prevent = true;
			break;
		}
	}

	/* actions for event: Player Count/Connection */
	void OnPlayerConnected(NetworkPlayer player)
	{
		Debug.Log("Player Connected!\n From IP:" + player.ipAddress);

		int PlayerID=-1; // -1 = not assigned, assigned to another player or is AI.

		// Takes the first seat that is free or held by the bot: with [0, 5, -1, -1] the player
		// gets seat 1, replacing the bot. If no seat qualifies, PlayerID stays -1 and the player
		// is neither mapped nor counted.
		for(int i = 0; i < networkScript.PlayersIDs.Length; ++i) {
			if(networkScript.PlayersIDs[i]==-1 || networkScript.PlayersIDs[i]==NetworkScript.AI_ID) {
				Debug.Log("Assigning:"+i);
				PlayerID=i;
				networkScript.PlayersIDs[i] = PlayerID;
				NetworkIdToPlayerID.Add(player, PlayerID);
				numOfPlayer++;
				break;
			}
		}
		
		// Both go to this player only; a -1 seat is rejected by SetPlayerID's range check.
		networkView.RPC("SetPlayerID", player, PlayerID);
		networkView.RPC ("SetRandSeed", player, globalOptions.RandSeed);
	}
	
	void OnPlayerDisconnected(NetworkPlayer player)
	{
		Network.RemoveRPCs(player);
		int DisconnectedID;
		// A player that found no free seat was never counted, and has nothing to hand back.
		if(!NetworkIdToPlayerID.TryGetValue(player, out DisconnectedID))
			return;
		Debug.Log("Disconnect player id: "+DisconnectedID);
		// Frees the seat and passes the turn if it was theirs; when the last remote player leaves,
		// the bot returns to seat 1. The full sync then pushes the updated seats to all peers.
		networkScript.PlayersIDs[DisconnectedID] = -1;
		if(DisconnectedID == networkScript.currentPlayerTurn) {
			networkScript.NextTurn();
		}
		if(--numOfPlayer==0) {
			Debug.Log ("Got no player now");
			networkScript.PlayersIDs[1] = NetworkScript.AI_ID;
		}
		//inform others
		networkScript.SyncFullState ();
	}
}
