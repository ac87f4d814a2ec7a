/*
 * Runs a level's win and lose checks along with its sounds and help-text fade. It counts live
 * Pandas through RegisterPanda and DeregisterPanda, and it counts the level's optional targets.
 * Each FixedUpdate asks SimulationManager whether any PowerCore remains. With none left, launchers
 * are deactivated and Pandas are scheduled to die. The level is then won once every optional
 * target is taken or no Pandas remain, and stars are awarded from the share of targets taken. With
 * cores left but no Pandas, the level is lost and reloaded.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {
	
	private const float starSoundBaseNote = 130.81f;
	/// <summary>
	/// Start divides these by starSoundBaseNote, turning them into pitch ratios of 1, about 1.5 and
	/// 2.
	/// </summary>
	private float[] starNotes = new float[]{130.81f,196f,261.63f};
	
	private static LevelManager instance;
	
	/// <summary>
	/// Caches the first LevelManager found in the scene; Start later overwrites the cache with this
	/// instance.
	/// </summary>
	public static LevelManager GetInstance(){
		if(instance == null)
			instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		return instance;
	}
	
	private bool levelEnded = false;
	private Launcher[] launchers;
	private int numOptionalTargets, numOptionalTargetsDestroyed;
	
	private int numKeyCodes;
	
	public string playMovieOnStart;
	
	void Awake(){
		if(playMovieOnStart != null){
		}
	}
	
	void Start () {
		if(playMovieOnStart != null){
			string ext;
			if(iPhoneSettings.generation == iPhoneGeneration.iPhone3G)
				ext = "3G.m4v";
			else
				ext = ".mp4";
		}
		
		instance = this;
		launchers = FindObjectsOfType(typeof(Launcher)) as Launcher[];
		numOptionalTargets = FindObjectsOfType(typeof(OptionalTarget)).Length;
		bg = FindObjectOfType(typeof(ScrollingBackgroundPattern)) as ScrollingBackgroundPattern;
		bgIntensity = 0.5f;
		textFaded = false;
		for(int i=0;i<starNotes.Length;i++)
			starNotes[i] = starNotes[i] / starSoundBaseNote;
		Invoke("StartMusic",0.1f);
	}
	
	void StartMusic(){
		SoundManager.GetInstance().PlayMusicAtPath("Audio/Music/InGamePanda");
	}
	
	/// <summary>
	/// Pandas alive in play count first; otherwise any activated launcher with a loaded or queued
	/// Panda counts.
	/// </summary>
	bool HasPandasRemaining(){
		if(numPandasAlive > 0)
			return true;
		foreach(Launcher l in launchers)
			if(l.HasPandas())
				return true;	
		return false;
	}
	
	public void OptionalTargetDestroyed(){
		numOptionalTargetsDestroyed++;
		AudioSource src = SoundManager.GetInstance().PlayPreloadedAudio("star",true,1f);
		// The first target plays pitch 1, the second about 1.5, and the third and any later ones
		// about 2, because Mathf.Min clamps the index at 2.
		src.pitch = starNotes[Mathf.Min(numOptionalTargetsDestroyed-1,starNotes.Length-1)];
	}
	
	int numPandasAlive = 0;
	public void RegisterPanda(){
		numPandasAlive++;
	}
	public void DeregisterPanda(){
		numPandasAlive--;
	}
	
	public void EndLevel(){
		levelEnded = true;
	}
	public bool LevelIsEnded(){
		return levelEnded;
	}
	
	ScrollingBackgroundPattern bg;
	float bgIntensity;
	bool gameWon = false;
	bool textFaded;
	
	public void FixedUpdate(){
		// After a win the background tint brightens by 0.05 per second, so it goes from 0.5 to 1
		// in about 10 s.
		if(gameWon && bgIntensity < 1f){
			bgIntensity += Time.deltaTime * 0.05f;
			bg.SetTint(Color.white * bgIntensity);
		}
		if(!levelEnded){
			if(!SimulationManager.GetInstance().HasAtoms()){
				// The gameWon guard makes this run once: launchers stop and each Panda present is
				// told to Kill after 10 s.
				if(!gameWon){
					foreach(Launcher l in launchers)
						l.Deactivate();
					foreach(Panda p in FindObjectsOfType(typeof(Panda))){
						p.Invoke("Kill",10f);
					}
					gameWon = true;
				}
				if(numOptionalTargetsDestroyed >= numOptionalTargets || !HasPandasRemaining()){
					levelEnded = true;
					GameProgressManager.GetInstance().SetLastLevelProgress( AwardLevelProgress() );
					GameProgressManager.GetInstance().UnlockNextLevel();
					EZGUIManager.GetInstance().ShowWinMessage();
					EZGUIManager.GetInstance().DismissPanel();
					Invoke("GoToWinScreen",0.5f);
				}
			}
			else if(!HasPandasRemaining()){
				levelEnded = true;
				foreach(PowerCore p in SimulationManager.GetInstance().GetPowerCores())
					p.Laugh();
				EZGUIManager.GetInstance().ShowLoseMessage();
				AudioSource src = SoundManager.GetInstance().PlayPreloadedMusic("lose2",true,1f);
				// Keeps the lose sound alive across the scene reload scheduled below.
				DontDestroyOnLoad(src.gameObject);
				GameProgressManager.GetInstance().Invoke("LoadCurrentLevel",0.75f);
				EZGUIManager.GetInstance().DismissPanel();
			}
		}
	}
	
	PackedSprite[] helpTexts;

	public void FadeOutHelpText(){
		if(!textFaded){
			textFaded = true;
			GameObject[] res = GameObject.FindGameObjectsWithTag("HelpText");
			helpTexts = new PackedSprite[res.Length];
			for(int i=0, imax=res.Length; i<imax;i++)
				helpTexts[i] = res[i].GetComponent(typeof(PackedSprite)) as PackedSprite;
			// Tweens a value from 1 to 0 over one second. TextFadeTween applies each value as the
			// alpha of every help sprite, then TextFadeComplete destroys those objects.
			iTween.ValueTo(gameObject, iTween.Hash("from",1,"to",0,"time",1,"easetype","easeincubic","onupdate","TextFadeTween", "oncomplete", "TextFadeComplete"));
		}
	}
	
	void TextFadeTween(float v){
		foreach(PackedSprite p in helpTexts)
			p.SetColor(new Color(0.88f,1f,0.98f,v));
	}
	
	void TextFadeComplete(){
		foreach(PackedSprite p in helpTexts)
			Destroy(p.gameObject);
	}

	private int AwardLevelProgress(){
		if(numOptionalTargets > 0){
			// Example: 2 of 5 targets gives 0.4, which is at least 0.3333 but below 0.6666, so one
			// star.
			float result = (float)numOptionalTargetsDestroyed / numOptionalTargets;
			if(result < 0.3333f){
				GameProgressManager.GetInstance().SetCurrentLevelProgress(GameProgressManager.LevelProgressState.NoStars);
				return 0;
			}
			else if(result < 0.6666f){
				GameProgressManager.GetInstance().SetCurrentLevelProgress(GameProgressManager.LevelProgressState.OneStar);
				return 1;
			}
			else if(result < 1f){
				GameProgressManager.GetInstance().SetCurrentLevelProgress(GameProgressManager.LevelProgressState.TwoStars);
				return 2;
			}
			else{
				GameProgressManager.GetInstance().SetCurrentLevelProgress(GameProgressManager.LevelProgressState.ThreeStars);
				return 3;
			}
		}
		else{
			// A level without optional targets always awards three stars.
			Debug.Log("No targets. Awarding 3 stars");
			GameProgressManager.GetInstance().SetCurrentLevelProgress(GameProgressManager.LevelProgressState.ThreeStars);
			return 3;
		}
	}
	
	private void DestroyText(){
		SpriteText[] texts = FindObjectsOfType(typeof(SpriteText)) as SpriteText[];
		foreach(SpriteText text in texts){
			text.Delete();
			Destroy(text.gameObject);
		}
	}
	
	void GoToWinScreen(){
		SoundManager.GetInstance().StopMusic();
        SoundManager.GetInstance().PlayPreloadedMusic("win",true,1f);
        Invoke("PlayMenuMusic",2.5f);
		EZGUIManager.GetInstance().GoToWinScreen();
	}
	
	void PlayLoseMusic(){
		SoundManager.GetInstance().PlayMusicAtPath("Audio/Music/InGamePanda");
	}
	
	void PlayMenuMusic(){
		SoundManager.GetInstance().PlayMusicAtPath("Audio/Music/MenuPanda");
	}
	
	public KeyCode GetNextKeyCode(){
		// Post-increment means the first caller gets key 1, the tenth gets 0, and the eleventh
		// onward falls through to Space.
		return GetKeyCode(numKeyCodes++);
	}
	
	public KeyCode GetKeyCode(int i){
		switch(i){
			case 0: return KeyCode.Alpha1;
			case 1: return KeyCode.Alpha2;
			case 2: return KeyCode.Alpha3;
			case 3: return KeyCode.Alpha4;
			case 4: return KeyCode.Alpha5;
			case 5: return KeyCode.Alpha6;
			case 6: return KeyCode.Alpha7;
			case 7: return KeyCode.Alpha8;
			case 8: return KeyCode.Alpha9;
			case 9: return KeyCode.Alpha0;
		}
		return KeyCode.Space;
	}
}
