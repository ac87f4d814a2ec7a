/*
 * A target that a Bullet-tagged Panda destroys on contact. It registers with SimulationManager in
 * Start. On a collectable hit, it evaporates the panda, unregisters, plays a death sound and
 * animation, and removes itself three seconds later. Between hits, Laugh and Idle loop on Invoke
 * timers. The animating flag makes any new animation skip while another plays, and destroyed stops
 * them all. A scared trigger plays for one second, reverses for half a second, then ResetScared
 * restarts the laugh cycle.
 */
using UnityEngine;

public class PowerCore : MonoBehaviour {

	public Transform electronPuff;

	private bool destroyed = false;

	ParticleEmitter emitter;
	
	PackedSprite sprite;
	
	bool animating;

	// Use this for initialization
	void Awake() {
		emitter = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
		// Advances the emitter by ten seconds so its particles are already present when the core
		// appears.
		emitter.Simulate(10);
		
		sprite = (PackedSprite)transform.Find("PowerCoreSprite").GetComponent(typeof(PackedSprite));
		
		// randomize rotation
		float randomRot = UnityEngine.Random.Range(0, 2f*Mathf.PI);

		Component[] spins = GetComponentsInChildren(typeof(Spin));
		foreach(Spin spin in spins)
		{
			// The same random offset goes to every Spin child, keeping their relative angles.
			spin.initialRotation += randomRot;
		}

		Invoke("Laugh", UnityEngine.Random.Range(1f, 7f));
	}

	void Start()
	{
		SimulationManager.GetInstance().RegisterAtom(this);

		// Making the collider a trigger lets OnTriggerEnter handle the bullet hit.
		collider.isTrigger = true;
	}
	
	void Update()
	{

	}
	
	void OnTriggerEnter (Collider info)
	{
		if(!destroyed && info.gameObject.CompareTag("Bullet")) {
			Panda thePanda = info.gameObject.GetComponent<Panda>();
			if (thePanda.CanCollect())
			{
				thePanda.Evaporate(transform.position);

				SimulationManager.GetInstance().UnregisterAtom(this);

				// Range(1,5) yields 1 to 4, so one of four death clips plays at a random pitch.
				AudioSource audio = SoundManager.GetInstance().PlayPreloadedAudio("atomdeath" + UnityEngine.Random.Range(1, 5), true, 1f);
				audio.pitch = UnityEngine.Random.Range(0.75f, 1.25f);

				// The collider is removed and destroyed is set, so further hits are ignored during
				// the three seconds before removal.
				Destroy(this.collider);
				emitter.emit = false;

				sprite.PlayAnim("Destroy");

				destroyed = true;

				// destroy glow and electron spin effects
				Destroy(transform.Find("Glow").gameObject);
				Destroy(transform.Find("ElectronSpin").gameObject);

				Destroy (gameObject, 3);
			}
		}
	}
	
	public void Laugh()
	{
		if(!animating && !destroyed)
		{
			PlayLaughSound();
			sprite.PlayAnim("Laugh");
			animating = true;
			// Clears animating once the current animation's length has elapsed.
			Invoke("StopAnimating", sprite.GetCurAnim().GetLength());
		}
		
		// Reschedules every 3–9 seconds even when the animation was skipped. The loop keeps
		// running until the object is destroyed.
		Invoke("Laugh", UnityEngine.Random.Range (3f, 9f));
	}
	
	void Idle()
	{
		if(!animating && !destroyed)
		{
			sprite.PlayAnim("Idle");
			animating = true;
			Invoke("StopAnimating", sprite.GetCurAnim().GetLength());
		}
		
		Invoke ("Idle", UnityEngine.Random.Range (3f, 9f));
	}
	
	void StopAnimating()
	{
		animating = false;
	}
	
	void ScaredTriggerLeft()
	{
		if(!animating && !destroyed)
		{
			PlayScaredSound();
			sprite.PlayAnim("ScaredLeft");
			animating = true;
			Invoke("StopScaredLeft", 1f);
		}
	}
	
	// trigger a scared animation
	void ScaredTriggerRight()
	{
		if(!animating && !destroyed)
		{
			PlayScaredSound();
			sprite.PlayAnim("ScaredRight");
			animating = true;
			Invoke("StopScaredRight", 1f);
		}
	}
	
	void ScaredTriggerStraight()
	{
		if(!animating && !destroyed)
		{
			PlayScaredSound();
			sprite.PlayAnim("ScaredStraight");
			animating = true;
			Invoke("StopScaredStraight", 1f);
		}
	}
	
	void PlayScaredSound()
	{
		// Range(1,3) yields 1 or 2, picking one of two clips.
		AudioSource audio = SoundManager.GetInstance().PlayPreloadedAudio("shock" + UnityEngine.Random.Range(1, 3), true, 0.95f);
		audio.pitch = UnityEngine.Random.Range(0.75f, 1.25f);
	}
	
	void PlayLaughSound()
	{
		AudioSource audio = SoundManager.GetInstance().PlayPreloadedAudio("atomlaugh" + UnityEngine.Random.Range(1, 3), true, 0.3f);
		audio.pitch = UnityEngine.Random.Range(0.85f, 1.15f);
	}
	
	void StopScaredLeft()
	{
		if(!destroyed)
		{
			Invoke("ResetScared", 0.5f);
			sprite.PlayAnimInReverse("ScaredLeft");
		}
	}
	
	void StopScaredRight()
	{
		if(!destroyed)
		{
			Invoke("ResetScared", 0.5f);
			sprite.PlayAnimInReverse("ScaredRight");
		}
	}
	
	void StopScaredStraight()
	{
		if(!destroyed)
		{
			Invoke("ResetScared", 0.5f);
			sprite.PlayAnimInReverse("ScaredStraight");
		}
	}
	
	void ResetScared()
	{
		animating = false;
		// Cancelling first leaves only one pending Laugh loop, and the laugh plays right after the
		// scare ends.
		CancelInvoke("Laugh");
		Laugh();
	}

}
