/*
 * Holds one Panda at a time, fires it along the launcher's up direction on touch, and reloads from
 * pandaQueue in order. Start begins the first load. After a shot, completion of the Fire animation
 * calls StartLoadingNextPanda, which spawns the queued Panda and hands it to LoadIntoLauncher.
 * LoadPanda then keeps that Panda only while the launcher is activated. currentPanda indexes the
 * queue and advances only when a Panda is fired. The lights sprite shows the remaining count by
 * playing the animation at that index, and Deactivate drops the count to zero and ejects any
 * loaded Panda.
 */
using UnityEngine;

public class Launcher : MonoBehaviour {
	
	private Panda loadedPanda;
	private PackedSprite launcherSprite, launcherLightsSprite;
	private bool activated;
	public Panda[] pandaQueue;
	private int currentPanda;
	private int pandasLeft;
	private int currentLight;
	void Start(){
		launcherSprite = transform.Find("LauncherSprite").GetComponent(typeof(PackedSprite)) as PackedSprite;
		launcherSprite.SetAnimCompleteDelegate(AnimComplete);
		launcherLightsSprite = transform.Find("LauncherLightsSprite").GetComponent(typeof(PackedSprite)) as PackedSprite;
		activated = true;
		StartLoadingNextPanda();
		DeterminePandasLeft();
		// Starts below zero so CountupLights steps the lights up from animation 0 to pandasLeft,
		// one every 0.25 s. This resets the value DeterminePandasLeft just set.
		currentLight = -1;
		CountupLights();
	}
	
	public void TouchBegan () {
		if(!activated || loadedPanda == null)
			return;
		loadedPanda.Fire(transform.up);
		loadedPanda = null;
		launcherSprite.PlayAnim(0);
		currentPanda++;
		DeterminePandasLeft();
		LevelManager.GetInstance().FadeOutHelpText();
	}
	
	void AnimComplete(SpriteBase s){
		if(!activated)
			return;
		if(launcherSprite.GetCurAnim().name == "Fire"){
			StartLoadingNextPanda();
		}
	}
	
	public void StartLoadingNextPanda(){
		if(loadedPanda == null && currentPanda < pandaQueue.Length){
			Panda p = Instantiate(pandaQueue[currentPanda], transform.position, Quaternion.identity) as Panda;
			launcherSprite.PlayAnim(1);
			p.LoadIntoLauncher(this);
		}
	}
	
	public void LoadPanda(Panda p){
		if(activated)
			loadedPanda = p;
		else
			p.LeaveLauncher();
	}
	
	public void Unload(){
		loadedPanda = null;
	}
	
	public void Deactivate(){
		if(activated){
			activated = false;
			DeterminePandasLeft();
			if(loadedPanda != null){
				launcherSprite.PlayAnim(0);
				loadedPanda.LeaveLauncher();
				loadedPanda = null;
			}
		}
	}
	
	public bool IsLoaded(){
		return loadedPanda != null;
	}
	
	public bool HasPandas(){
		return (activated && (loadedPanda != null || currentPanda < pandaQueue.Length));
	}
	
	void DeterminePandasLeft(){
		if(activated){
			pandasLeft = pandaQueue.Length - currentPanda + (loadedPanda != null ? 1 : 0);
		}
		else
			pandasLeft = 0;
		currentLight = pandasLeft;
		SetLightsSprite();
	}
	
	void SetLightsSprite(){
		launcherLightsSprite.PlayAnim(currentLight);
	}
	
	void CountupLights(){
		if(currentLight < pandasLeft){
			currentLight++;
			SetLightsSprite();
			Invoke("CountupLights",0.25f);
		}
	}
}
