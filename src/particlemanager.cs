/*
 * Keeps a fixed pool of 45 effect objects that are created once in Start and reused.
 * RetrieveParticle hands out the first inactive object with the requested tag, and a coroutine
 * switches it off after its lifetime. Start must run before any retrieval, because the pool is
 * built there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class particlemanager : MonoBehaviour {
	private const int TOTALNUMOFPARTICLES = 45;
	public GameObject[] particlecontainer;

	// Use this for initialization
	void Start () {
		particlecontainer = new GameObject[TOTALNUMOFPARTICLES];
		CreateParticles();
	}


	void CreateParticles()
	{
		for(int i = 0; i < TOTALNUMOFPARTICLES; ++i)
		{
			GameObject particletemp; 
			// Index ranges set the mix: 10 EnemyDeathParticles, 10 DoorDisappearParticle, 15
			// DoorRestoreParticle, 5 teleporteffect and 5 cursebreak.
			if(i < 10)
				particletemp = (GameObject)Object.Instantiate(Resources.Load ("EnemyDeathParticles"), transform.position, transform.rotation);
			else if(i < 20)
				particletemp = (GameObject)Object.Instantiate(Resources.Load ("DoorDisappearParticle"), transform.position, transform.rotation);
			else if(i < 35)
				particletemp = (GameObject)Object.Instantiate(Resources.Load ("DoorRestoreParticle"), transform.position, transform.rotation);
			else if(i < 40)
				particletemp = (GameObject)Object.Instantiate(Resources.Load ("teleporteffect"), transform.position, transform.rotation);
			else
				particletemp = (GameObject)Object.Instantiate(Resources.Load ("cursebreak"), transform.position, transform.rotation);
			particlecontainer[i] = particletemp;
			particlecontainer[i].SetActive(false);
		}
	}

	public GameObject RetrieveParticle(string particletag, float lifetime, Vector3 position, Quaternion rotation)
	{
		for(int i = 0; i < TOTALNUMOFPARTICLES; ++i)
		{
			// Matching is by tag, and active objects are skipped; if every object with that tag is
			// busy, null is returned.
			if(particlecontainer[i].activeSelf || particlecontainer[i].CompareTag(particletag) == false)
				continue;
			particlecontainer[i].transform.position = position;
			particlecontainer[i].transform.rotation = rotation;
			// The coroutine activates the object before its first yield, so a second call in the
			// same frame picks another one.
			StartCoroutine(SetParticleLifetime(i, lifetime));
			return particlecontainer[i];
		}
		return null;
	}

	IEnumerator SetParticleLifetime(int particleindex, float lifetime)
	{
		particlecontainer[particleindex].SetActive(true);
		yield return new WaitForSeconds(lifetime);
		particlecontainer[particleindex].SetActive(false);
	}


}
