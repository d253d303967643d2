/*
 * Moves one wandering ghost. FixedUpdate flies it forward at 5 units per second and steers it
 * toward a random heading, which is re-rolled each time its remaining life crosses a whole second.
 * Update is skipped while paused; it ages the ghost, fades its tint over the last 2.5 seconds and
 * wraps it across screen edges. In networked screensaver mode, a click can also destroy the ghost
 * and report the hit. The static counter gives each ghost a unique name, which the click test
 * uses.
 */
using UnityEngine;

public class GhostScript : MonoBehaviour {

    private const float FadeOutTime = 2.5f;
    private const float magGrowth = 1.5f;
    private float lifeTime = 5.0f;
    private float previous = 5.0f;
    private float initial = 5.0f;

    private GameObject ghost;
    private NetworkScript net;
    globaloptions globalOption;

    private SkinnedMeshRenderer skinRenderer;
    private Color colorTint;
    private float magnitude = 1.0f;
    private Vector3 MovementDir;
    private SoundManager sm;
    private particlemanager pm;
    private Light dynamiclight;
    private Renderer ghostmesh;
    /// <summary>
    /// Shared by all ghosts; it numbers their names and seeds Random.
    /// </summary>
    private static int TotalGhost = 0;
    // Use this for initialization
    void Start () {
        globalOption = GameObject.Find("GlobalOptions").GetComponent<globaloptions>();
        ghost = gameObject;
        ghost.name = "Ghost"+TotalGhost;

        GameObject NetworkObject = GameObject.Find("NetworkObject");
        if (NetworkObject) { net = NetworkObject.GetComponent<NetworkScript>(); }

        skinRenderer = ghost.transform.FindChild("Ghost").GetComponent<SkinnedMeshRenderer>();
        colorTint = skinRenderer.material.GetColor("_ColorTint");
        ++TotalGhost;
        // Random's seed is global state, so later random calls depend on how many ghosts have
        // spawned.
        Random.seed = TotalGhost;

        sm = GameObject.Find("GlobalOptions").GetComponent<SoundManager>();
        GameObject Particlemgt = GameObject.Find("particlemanagement");
        if (Particlemgt) { pm = GameObject.Find("particlemanagement").GetComponent<particlemanager>(); }


        // The fixed -1 z keeps the heading along negative z, while x and y each vary up to ±5.
        MovementDir = new Vector3(Random.Range(-initial, initial), Random.Range(-initial, initial), -1.0f);
        this.transform.rotation = Quaternion.LookRotation(MovementDir);

        dynamiclight = GameObject.Find("Dynamic Light").GetComponent<Light>();
    }
    private void UpdateGhostOpacity()
    {
        skinRenderer.material.SetFloat("_Lightpower", dynamiclight.intensity * 0.4f);
    }
    void FixedUpdate()
    {
        this.transform.Translate((this.transform.forward * Time.fixedDeltaTime)*5.0f, Space.World);
        // Turns at most 2 radians per second toward MovementDir, so heading changes stay smooth.
        Vector3 newMovementDir = Vector3.RotateTowards(this.transform.forward, MovementDir, Time.fixedDeltaTime * 2.0f,0.0f);

        Debug.DrawRay(this.transform.position, this.transform.forward,Color.green);
        Debug.DrawRay(this.transform.position, this.transform.up, Color.white);
        Debug.DrawRay(this.transform.position, MovementDir, Color.blue);
        Debug.DrawRay(this.transform.position, newMovementDir, Color.red);
        
        this.transform.rotation = Quaternion.LookRotation(newMovementDir);

        // Truncation detects crossing a whole second: previous 5.0 and lifeTime 4.98 give 5 and 4.
        // So a new heading is drawn once per second of life.
        if ((int)previous != (int)lifeTime)
        {
            magnitude *= magGrowth;
            MovementDir = new Vector3(Random.Range(-initial, initial), Random.Range(-initial, initial), -1.0f);
            previous = lifeTime;
        }
    }
	// Update is called once per frame
	void Update () {
        if (globalOption.isPaused)
        {
            return;
        }
        lifeTime -= Time.deltaTime;
        if(lifeTime < 0 )
        {
            DestroyObject(ghost);
            return;
        }
        else if(lifeTime < FadeOutTime)
        {
            // Alpha scales linearly with the fade time left; a lifeTime of 1.25 gives half the
            // original alpha.
            skinRenderer.material.SetColor("_ColorTint", new Color(colorTint.r, colorTint.g, colorTint.b, colorTint.a * (lifeTime / FadeOutTime)));
        }
        UpdateGhostOpacity();

		// WorldToScreenPoint keeps the depth in z, so converting back leaves the ghost on the same
		// plane at the opposite edge.
		Vector3 ScreenPosition=  Camera.main.WorldToScreenPoint(this.transform.position);

		if (ScreenPosition.x < 0) {
			ScreenPosition.x = Camera.main.pixelWidth;
		}else if(ScreenPosition.x > Camera.main.pixelWidth){
			ScreenPosition.x = 0;
		}

		if (ScreenPosition.y < 0) {
			ScreenPosition.y = Camera.main.pixelHeight;
		} else if(ScreenPosition.y > Camera.main.pixelHeight){
			ScreenPosition.y = 0;
		}
		this.transform.position = Camera.main.ScreenToWorldPoint(ScreenPosition);



        // net is only set when a NetworkObject exists, so clicks count only in networked
        // screensaver mode.
        if (net && net.isScreenSaver && Input.GetMouseButtonDown(0))
        {
            Ray WhackGhostRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(WhackGhostRay, out hit, 50.0f))
            {
                // Every ghost casts the same ray on a click. Matching the hit name against this
                // ghost's unique name makes only the struck ghost react.
                if (hit.collider && hit.collider.gameObject.name == ghost.name)
                {
                    // Int range excludes DOOROPEN, so one of the three ghost sounds plays.
                    sm.soundcontainer[Random.Range((int)SoundManager.SOUNDLIST.GHOSTDIE1, (int)SoundManager.SOUNDLIST.DOOROPEN)].Play();     //play random hitghost sound
                    if (pm) { pm.RetrieveParticle("EnemyDeathParticles", 2, this.transform.position, Quaternion.Euler(90, 0, 0)); }
                    DestroyObject(ghost);
                    net.SendIncrementGhostHit(1);

                }

            }
        }
    }
}
