/*
 * Keeps the scene's single registry of attractors and PowerCores, and each FixedUpdate applies
 * pairwise attraction forces between attractors. When an attractor registers, it gets a
 * RenderMagnetismLine child drawn to each earlier attractor unless both are kinematic.
 * Unregistering destroys every line that touches it. Disabling attractions stops the forces, hides
 * the lines and starts a looping sound; enabling reverses all three. A looping zap sound fades in
 * while lines exist and attractions are on, and its pitch rises with the attractor count.
 * LevelManager reads HasAtoms and GetPowerCores to decide a win or loss.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimulationManager : MonoBehaviour {
	
	private static SimulationManager instance;
	
	List<Attractor> attractors;
	List<PowerCore> atoms;
	
	public Material magnetismLinesMaterial;
	private bool attractionsEnabled = true;
	
	private AudioSource zapAudioSource;
	private AudioSource empAudioSource;
	
	public bool playZapSound = true;
	
	public static SimulationManager GetInstance(){
		if(instance == null)
			instance = FindObjectOfType(typeof(SimulationManager)) as SimulationManager;
		return instance;
	}
	
	/// <summary>
	/// The first instance sets up the lists and the zap source; any later duplicate destroys its
	/// own game object.
	/// </summary>
	void Awake(){
		if(instance == null){
			instance = this;
			attractors = new List<Attractor>();
			atoms = new List<PowerCore>();
			magnetismLines = new List<RenderMagnetismLine>();
			zapAudioSource = SoundManager.GetInstance().PlayPreloadedAudio("mag1",false,0.8f);
			// The zap source starts stopped and silent; FixedUpdate plays it and fades its volume.
			zapAudioSource.playOnAwake = false;
			zapAudioSource.Stop();
			zapAudioSource.loop = true;
			zapAudioSource.pitch = 1f;
			zapAudioSource.volume = 0f;
			sfxVolume = SoundManager.GetInstance().GetSFXVolume();
		}
		else{
			Destroy( gameObject );
		}
	}
	
	void FixedUpdate () {
	
		if(attractionsEnabled && magnetismLines.Count > 0){			
			if(!zapAudioSource.isPlaying)
				zapAudioSource.Play();				
			// Example: 4 attractors give pitch 0.5 + 4/8 = 1.5. The target volume is divided by
			// pitch, so more attractors sound higher but quieter.
			float pitch = 0.5f + ( attractors.Count / 8f );
			// Lerp with the step time moves only part of the gap each step, so pitch glides toward
			// the target instead of jumping.
			zapAudioSource.pitch = Mathf.Lerp(zapAudioSource.pitch,pitch,Time.fixedDeltaTime);
			zapAudioSource.volume = Mathf.Lerp(zapAudioSource.volume, sfxVolume * Time.timeScale / pitch, Time.fixedDeltaTime * 5f);
		}
		else{
			zapAudioSource.volume = Mathf.Lerp(zapAudioSource.volume, 0f, Time.fixedDeltaTime * 5f);
		}
		
		if(attractors.Count > 1 && attractionsEnabled){
			foreach(Attractor a in attractors){
				foreach(Attractor b in attractors){
					// Skips self-pairs and destroyed attractors. Each ordered pair pulls a toward
					// b by a's incoming strength times b's outgoing strength, so both members of a
					// pair are pushed.
					if(a != b && a && b){
						Vector3 difference = b.cachedTransform.position - a.cachedTransform.position;
						a.cachedRigidbody.AddForce( difference.normalized * a.incomingAttractionStrength * b.outgoingAttractionStrength );
					}
				}
			}
		}	
	}
	
	public void DisableAttractions(){
		foreach(RenderMagnetismLine r in magnetismLines){
			r.enabled = false;
			r.renderer.enabled = false;
		}
		attractionsEnabled = false;
		// Only one emp loop exists at a time; EnableAttractions destroys its object.
		if(empAudioSource == null){
			empAudioSource = SoundManager.GetInstance().PlayPreloadedAudio("emploop",false,0.75f);
			empAudioSource.loop = true;
		}
	}
	
	public void EnableAttractions(){
		foreach(RenderMagnetismLine r in magnetismLines){
			r.enabled = true;
			r.renderer.enabled = true;
		}
		attractionsEnabled = true;
		if(empAudioSource)
			Destroy(empAudioSource.gameObject);
	}
	
	public void RegisterAtom(PowerCore a){
		atoms.Add(a);
	}
	public void UnregisterAtom(PowerCore a){
		atoms.Remove(a);
	}
	public bool HasAtoms(){
		return atoms.Count > 0;
	}
	
	public void RegisterAttractor(Attractor newAttractor){
		foreach(Attractor a in attractors){
			// Two kinematic attractors get no line; every other pairing with an earlier attractor
			// gets one.
			if(newAttractor.cachedRigidbody.isKinematic && a.cachedRigidbody.isKinematic){
			}
			else
				AddNewMagnetismLine( a.cachedTransform , newAttractor.cachedTransform );
		}
		attractors.Add(newAttractor);
	}
	
	private void AddNewMagnetismLine(Transform a, Transform b){
		GameObject go = new GameObject("MagnetismLine");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		RenderMagnetismLine line = go.AddComponent(typeof(RenderMagnetismLine)) as RenderMagnetismLine;
		line.transformA = a;
		line.transformB = b;
		line.renderer.sharedMaterial = magnetismLinesMaterial;
		// Lines added while attractions are off start hidden, matching DisableAttractions.
		if(!attractionsEnabled){
			line.enabled = false;
			line.renderer.enabled = false;
		}
		magnetismLines.Add(line);
	}
	
	List<RenderMagnetismLine> magnetismLines;
	
	
	public void UnregisterAttractor(Attractor a){
		attractors.Remove(a);
		List<RenderMagnetismLine> removeMe = new List<RenderMagnetismLine>();
		foreach(RenderMagnetismLine matchedLine in magnetismLines)
			if(matchedLine.transformA == a.cachedTransform || matchedLine.transformB == a.cachedTransform){
				matchedLine.gameObject.active = false;
				removeMe.Add(matchedLine);
				Destroy(matchedLine.gameObject);
			}
		// Removal happens after the loop because changing magnetismLines while iterating it would
		// throw.
		foreach(RenderMagnetismLine lineToRemove in removeMe){
			magnetismLines.Remove(lineToRemove);
		}
		
	}
	
	public bool HasMagneticPandas(){
		return attractors.Count > 0;
	}
	
	public List<Attractor> GetAttractors(){
		return attractors;
	}
	
	public List<PowerCore> GetPowerCores(){
		return atoms;
	}
	
	private float sfxVolume;
}
