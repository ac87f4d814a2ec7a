/*
 * Drives one panda through a state machine in EnterState: it starts kinematic in the magazine and
 * is moved into a launcher by LoadIntoLauncher. From there it either tweens back out and is
 * destroyed (LeaveLauncher, Unload) or is launched by Fire into free physics and registered as an
 * attractor with SimulationManager. A fired panda can leave play through Kill, Evaporate or Trap,
 * or pass through a portal in timed Invoke steps. LevelManager counts it in Awake and on removal,
 * and idle blinks and yawns run on their own repeating timer.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class Panda : Attractor
{
    private const float portalDelay = 0.65f;

    private PandaState currentState;
    private Launcher launcher;

    public float fireSpeed;
    public float lifeSpan;

    public Transform deathPrefab;

    private TrailRenderer trailRenderer;

    private PackedSprite sprite;
    private Transform portalTarget;
    private Vector3 portalOffset;
    private Vector3 oldVelocity;
    private bool inPortal;
    private bool enteringPortal;


    public override void Awake()
    {
        base.Awake();

        // Integer Range excludes 20, so names run Panda0 to Panda19 and can repeat.
        name = "Panda" + Random.Range(0, 20);
        sprite = (PackedSprite)GetComponent(typeof(PackedSprite));
        cachedTransform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));

        trailRenderer = (TrailRenderer)GetComponent(typeof(TrailRenderer));
        // No trail shows until Fired enables it with a 2 s time.
        trailRenderer.enabled = false;
        trailRenderer.time = 0f;

        LevelManager levelManager = LevelManager.GetInstance();

        // Registration is skipped when no LevelManager is found.
        if (levelManager)
            levelManager.RegisterPanda();

        EnterState(PandaState.InMagazine);

        // The first idle after 0–1 s staggers pandas; RandomIdle then reschedules itself.
        Invoke("RandomIdle", Random.Range(0f, 1f));
    }

    public void Portal(Transform portalTarget, Vector3 portalOffset)
    {
        // Only a fired panda enters a portal, and inPortal blocks re-entry until ExitPortal runs
        // after it reappears.
        if (!IsAlive() || inPortal) return;

        this.portalTarget = portalTarget;
        this.portalOffset = portalOffset;

        inPortal = true;
        enteringPortal = true;

        // A trigger collider lets the shrinking panda pass through other colliders until DoPortal
        // restores it.
        collider.isTrigger = true;

        // The velocity is saved for DoPortal, and the panda is slowed to 0.5 units per second
        // during the entry animation.
        oldVelocity = cachedRigidbody.velocity;
        cachedRigidbody.velocity = cachedRigidbody.velocity.normalized * 0.5f;

        // It is removed from SimulationManager's attractors while in transit; DoPortal adds it
        // back.
        SimulationManager.GetInstance().UnregisterAttractor(this);

        trailRenderer.time = 0f;

        sprite.PlayAnim("Teleport");

        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.sinusIn, 0.325f, 0f, null, null);
        // Shrinks and slides by −portalOffset over 0.325 s; DoPortal then places it at the target
        // plus the same offset.
        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, cachedTransform.position - portalOffset, EZAnimation.sinusIn, 0.325f, 0f, null, null);

        AudioSource portalIn = SoundManager.GetInstance().PlayPreloadedAudio("portalIn", true, 0.3f);
        portalIn.pitch = Random.Range(0.75f, 1.75f);

        // Clears timers left from an earlier portal trip, so that trip's FinishPortal cannot
        // restart Flail mid-teleport.
        Invoke("DoPortal", portalDelay);
        CancelInvoke("ExitPortal");
        CancelInvoke("FinishPortal");
    }

    private void DoPortal()
    {
        // The panda may have died during the 0.65 s delay.
        if (!IsAlive()) return;

        collider.isTrigger = false;

        cachedRigidbody.velocity = oldVelocity;
        enteringPortal = false;
        cachedTransform.position = portalTarget.position + portalOffset;

        SimulationManager.GetInstance().RegisterAttractor(this);

        sprite.PlayAnimInReverse("Teleport");

        AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.sinusIn, 0.325f, 0f, null, null);

        trailRenderer.time = 1.5f;

        AudioSource portalOut = SoundManager.GetInstance().PlayPreloadedAudio("portalOut", true, 0.3f);
        portalOut.pitch = Random.Range(0.75f, 1.75f);

        Invoke("ExitPortal", 0.325f);
        // inPortal clears once the 0.325 s regrow ends; Flail resumes when the reversed Teleport
        // animation finishes.
        Invoke("FinishPortal", sprite.GetCurAnim().GetLength());
    }

    private void ExitPortal()
    {
        inPortal = false;
    }

    private void FinishPortal()
    {
        if (!IsAlive()) return;

        sprite.PlayAnim("Flail");
    }

    private void Start()
    {
    }

    /// <summary>
    /// Sets currentState and applies that state's layer, physics and tweens; the launcher states
    /// read launcher, so LoadIntoLauncher must set it first.
    /// </summary>
    private void EnterState(PandaState s)
    {
        currentState = s;

        switch (currentState)
        {
            case PandaState.InMagazine:
                gameObject.layer = LayerMask.NameToLayer("Pandas");
                cachedRigidbody.isKinematic = true;
                break;

            case PandaState.LeavingMagazine:
                cachedRigidbody.isKinematic = true;
                break;

            case PandaState.EnteringLauncher:
                gameObject.layer = LayerMask.NameToLayer("Pandas");
                sprite.SetOffset(new Vector3(0f, 0f, 1f));
                // Slides one launcher-up unit in 0.35 s, the same delay after which StopInLauncher
                // hands the panda over.
                iTween.MoveTo(gameObject, iTween.Hash("position", cachedTransform.position + launcher.transform.up, "time", 0.35f, "easetype", "easeInQuad")); 
                Invoke("StopInLauncher", 0.35f);
                break;

            case PandaState.LeavingLauncher:
                // Reverses the entry slide; Unload destroys the panda when it finishes.
                iTween.MoveTo(gameObject, iTween.Hash("position", cachedTransform.position - launcher.transform.up, "time", 0.35f, "easetype", "easeInQuad")); 
                Invoke("Unload", 0.35f);
                break;

            case PandaState.InLauncher:
                break;

            case PandaState.Fired:
                gameObject.layer = LayerMask.NameToLayer("Pandas");
                // Switches to free physics with a random spin of up to 3 rad/s either way.
                cachedRigidbody.isKinematic = false;
                cachedRigidbody.angularVelocity = new Vector3(0f, 0f, Random.Range(-3f, 3f));
                trailRenderer.enabled = true;
                trailRenderer.time = 2f;
                sprite.PlayAnim("Flail");
                // The sprite's z offset moves from +1, set on launcher entry, to −1 shortly after
                // firing.
                Invoke("OffsetSprite", 0.05f);
                break;

            case PandaState.Dead:
                trailRenderer.time = 0f;
                // Kinematic, so the body no longer moves under physics while the death animation
                // plays.
                cachedRigidbody.isKinematic = true;
                break;

            case PandaState.Evaporated:
                break;

            case PandaState.Trapped:
                // Stopped and kinematic, so it moves only with the transform Trap parented it to.
                cachedRigidbody.velocity = Vector3.zero;
                cachedRigidbody.isKinematic = true;
                break;
        }
    }

    private void OffsetSprite()
    {
        sprite.SetOffset(new Vector3(0f, 0f, -1f));
    }

    public void LoadIntoLauncher(Launcher l)
    {
        launcher = l;
        TeleportToLauncher();
    }

    /// <summary>
    /// Position is set before EnterState because the entry tween starts from the current position.
    /// </summary>
    private void TeleportToLauncher()
    {
        transform.position = launcher.transform.position;
        EnterState(PandaState.EnteringLauncher);
        transform.parent = launcher.transform;
        cachedTransform.localEulerAngles = Vector3.zero;
    }

    public void LeaveLauncher()
    {
        EnterState(PandaState.LeavingLauncher);
    }

    void Unload()
    {
        // Calls launcher.Unload, drops the LevelManager count taken in Awake and destroys the
        // panda.
        launcher.Unload();
        LevelManager.GetInstance().DeregisterPanda();
        Destroy(gameObject);
    }

    private void StopInLauncher()
    {
        EnterState(PandaState.InLauncher);
        // The panda is handed to launcher.LoadPanda only after the slide ends.
        launcher.LoadPanda(this);
    }

    public void Fire(Vector3 direction)
    {
        // Firing twice, or while sliding out of the launcher, is ignored.
        if (currentState == PandaState.Fired || currentState == PandaState.LeavingLauncher) return;

        EnterState(PandaState.Fired);

		transform.parent = null;

        cachedRigidbody.velocity = direction * fireSpeed;
        // Replaces the −3..3 spin set by EnterState with one in −1..1 rad/s.
        cachedRigidbody.angularVelocity = new Vector3(0f, 0f, Random.Range(-1f, 1f));

		AudioSource fireSound = SoundManager.GetInstance().PlayPreloadedAudio("fire", true, 1f);
		fireSound.pitch = Random.Range(0.75f, 1.5f);

        SimulationManager.GetInstance().RegisterAttractor(this);

        // A life span of 0 keeps the creature alive for as long as its round lasts.
        if (lifeSpan > 0f)
            Invoke("Kill", lifeSpan);
    }

	public void Kill()
	{
        // The Dead check makes repeated calls, such as PinballManager's CleanUp killing already
        // dead pandas, do nothing.
        if (currentState != PandaState.Dead)
        {
		    EnterState(PandaState.Dead);

		    collider.isTrigger = true;

		    SimulationManager.GetInstance().UnregisterAttractor(this);

            LevelManager.GetInstance().DeregisterPanda();

            sprite.PlayAnim(2);

            Destroy(gameObject, sprite.GetCurAnim().GetLength());

		    AudioSource electrocute = SoundManager.GetInstance().PlayPreloadedAudio("electrocute", true, 0.5f);
            Destroy(trailRenderer);
            electrocute.pitch = Random.Range(0.75f, 1.25f);
        }
	}

    public bool CanCollect()
    {
        // Collectable only while fired and not shrinking into a portal; DoPortal makes it
        // collectable again by clearing enteringPortal.
        return currentState == PandaState.Fired && !enteringPortal;
    }

    public bool IsAlive()
    {
        // Only Fired counts as alive, so portal steps do nothing after death, evaporation or
        // trapping.
        return currentState == PandaState.Fired;
    }

    public void Evaporate(Vector3 evaporatePosition)
    {
        collider.isTrigger = true;

        // Keeps three quarters of its speed while the Teleport animation plays before destruction.
        cachedRigidbody.velocity *= 0.75f;

        EnterState(PandaState.Evaporated);
        SimulationManager.GetInstance().UnregisterAttractor(this);

        Destroy(trailRenderer);

        sprite.PlayAnim("Teleport");
        Destroy(gameObject, sprite.GetCurAnim().GetLength());

        LevelManager.GetInstance().DeregisterPanda();
    }

    public void Trap(Transform trappingObject)
    {
        // Parented first, so once Trapped makes it kinematic it is carried by trappingObject.
        cachedTransform.parent = trappingObject;
        EnterState(PandaState.Trapped);
    }

    private void RandomIdle()
    {
        if (currentState != PandaState.Dead)
        {
            switch (Random.Range(0, 2))
            {
            case 0:
                Blink();
                break;

            case 1:
                Yawn();
                break;
            }

            // Repeats every 2–4 s until the panda is Dead.
            Invoke("RandomIdle", Random.Range(2f, 4f));
        }
    }

    private void Blink()
    {
        if (currentState != PandaState.Dead && currentState != PandaState.Evaporated && !inPortal)
        {
            AudioSource blinkSound = SoundManager.GetInstance().PlayPreloadedAudio("blink", true, 0.25f);
            blinkSound.pitch = Random.Range(0.75f, 1.25f);

            sprite.PlayAnim("Blink");
            Invoke("ResumeStateAnimation", sprite.GetAnim("Blink").GetLength());
        }
    }

    private void Yawn()
    {
        // Unlike blinks, yawns are also skipped once the panda is fired.
        if (currentState != PandaState.Dead && currentState != PandaState.Evaporated && currentState != PandaState.Fired && !inPortal)
        {
            AudioSource yawnSound = SoundManager.GetInstance().PlayPreloadedAudio("yawn", true, 0.25f);
            yawnSound.pitch = Random.Range(0.75f, 1.8f);

            sprite.PlayAnim("Yawn");
            Invoke("ResumeStateAnimation", sprite.GetAnim("Blink").GetLength());
        }
    }

    private void ResumeStateAnimation()
    {
        if (inPortal) return;

        // Only Fired restores an animation, Flail; every other state keeps whatever the idle left
        // playing.
        switch (currentState)
        {
            case PandaState.InMagazine:
                break;

            case PandaState.LeavingMagazine:
                break;

            case PandaState.EnteringLauncher:
                break;

            case PandaState.InLauncher:
                break;

            case PandaState.Fired:
                sprite.PlayAnim("Flail");
                break;

            case PandaState.Dead:
                break;

            case PandaState.Evaporated:
                break;

            case PandaState.Trapped:
                break;
        }
    }

    void OnCollisionEnter(Collision info)
    {
        if (!cachedRigidbody.isKinematic)
        {
            // Adds spin from the z of the contact normal × velocity: normal (0, 1, 0) and velocity
            // (2, −3, 0) give −2.
            cachedRigidbody.angularVelocity += new Vector3(0f, 0f, Vector3.Cross(info.contacts[0].normal, cachedRigidbody.velocity).z);    
        }

        AudioSource bounceSound = SoundManager.GetInstance().PlayPreloadedAudio("bounce" + Random.Range(1, 3), true, 1f);
        bounceSound.pitch = Random.Range(0.75f, 1.25f);

        Blink();
    }

    enum PandaState
    {
        InMagazine, LeavingMagazine, EnteringLauncher, LeavingLauncher, InLauncher, Fired, Dead, Evaporated, Trapped
    }
}
