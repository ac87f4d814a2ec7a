/*
 * Tracks star results for each level, a running star total and chapter unlocks, all saved in
 * PlayerPrefs, and drives moving between levels. Level results are stored as small ints under keys
 * built from chapter and level ids. SetLevelProgress only raises a stored result, adds the star
 * gain to the total and checks achievements before and after the write. The total, compared with
 * ascending thresholds, sets the in-memory unlock point that decides which chapters are locked.
 * Navigation stores the current chapter and level and counts loads as tries for analytics.
 */
using UnityEngine;

public class GameProgressManager : MonoBehaviour 
{
    /// <summary>
    /// Enum values run from 0 to 5, but saved values use LevelProgressStateToInt, which gives -2 to
    /// 3, so for every played state the saved number equals the star count.
    /// </summary>
    public enum LevelProgressState
    {
        Locked = 0,
        Unlocked = 1,
        NoStars = 2,
        OneStar = 3,
        TwoStars = 4,
        ThreeStars = 5,
    }

    private static GameProgressManager instance;

    // Constants
    private int numberOfLevelsPerChapter = 16;
    private int numberOfChapters = 5;
    /// <summary>
    /// Index into unlockPoints of the highest threshold reached; it is held in memory only and
    /// rebuilt from the saved total by CheckUnlockPoint.
    /// </summary>
    private int currentUnlockPoint = 0;
    /// <summary>
    /// Raised whenever stars are added and cleared by SetProgressAsSeen and Reset; it is not saved.
    /// </summary>
    private bool hasNewProgress = false;
    /// <summary>
    /// Ascending star totals; reaching entry i moves currentUnlockPoint to i.
    /// </summary>
    private int[] unlockPoints = new int[]{
        0,      // Chapter 1
        30,     // Chapter 2
        65,     // Chapter 3
        100,    // Chapter 4
        120     // Chapter 5
    };
    /// <summary>
    /// For each chapter id, the unlock point index it needs; for example, id 2 needs index 2, which
    /// is 65 stars.
    /// </summary>
    private int[] chapterUnlockPoints = new int[]{
        0,      // Chapter 1
        1,      // Chapter 2
        2,      // Chapter 3
        3,      // Chapter 4
        0,      // Chapter 5
    };
    private string[] chapterNames = new string[] {
        "ENTER THE ATOM",
        "PANDAMONIUM",
        "NANOTECH",
        "BAMBOOZLED",
        "TELEPANDA"
    };
    private int[] chapterAchievIds = new int[]{
        883032,     // Chapter 1
        884102,     // Chapter 2
        884112,     // Chapter 3
        884122,     // Chapter 4
        966352,     // Chapter 5
    };
    private int fullGameAchievId = 884132;
    private int[] chapterStarAchievIds = new int[]{
        876732,     // Chapter 1
        876742,     // Chapter 2
        876752,     // Chapter 3
        876762,     // Chapter 4
        966362,     // Chapter 5
    };
    private int fullGameStarsAchievId = 876772;

    // Game data
    private int lastLevelProgress = 0;
    private Material[] chapterMaterials;
    /// <summary>
    /// Once set, GetTotalStars rebuilds the saved total from every level key on each call.
    /// </summary>
    private bool totalStarsHasChanged = false;
    /// <summary>
    /// Counts LoadCurrentLevel calls since the last reset, i.e. attempts at the current level; it
    /// is kept in memory only.
    /// </summary>
    private int numTriesBeforeWin;

	// Instance
	public static GameProgressManager GetInstance()
	{
		// Creates a host GameObject on first use when none was assigned; that object is kept
		// across scene loads.
		if(instance == null)
		{
			GameObject go = new GameObject("GameProgressManager");
			// AddComponent runs Awake at once, so the materials and the unlock point are ready
			// before this returns.
			instance = (GameProgressManager)go.AddComponent(typeof(GameProgressManager));
			DontDestroyOnLoad(go);
		}
		return instance;
	}

	void Awake()
	{
		chapterMaterials = new Material[numberOfChapters];
		// Loads Materials/Chapter0 to Chapter4 from Resources; a missing asset leaves a null
		// entry, which GetChapterMaterial returns.
		for(int i = 0; i < numberOfChapters; i++)
			chapterMaterials[i] = (Material)Resources.Load("Materials/Chapter" + i, typeof(Material));
		CheckUnlockPoint();
	}

	void Start () 
	{
	}
	
    public void Reset()
    {
        // Makes the first level playable; this has no effect if that level already holds Unlocked
        // or better.
        SetLevelProgress(0, 0, LevelProgressState.Unlocked);
        // The unlock point is lowered to 0 and rebuilt from the saved total, which this method
        // leaves in place.
        currentUnlockPoint = 0;
        hasNewProgress = false;
        CheckUnlockPoint();
    }

    public Material GetChapterMaterial(int chapterId)
    {
        return chapterMaterials[chapterId];
    }

    public string GetChapterName(int chapterId)
    {
        return chapterNames[chapterId];
    }

    public int GetStarsRequiredForChapterUnlock(int chapterId)
    {
        // Two lookups, from chapter id to unlock point index and then to its star threshold; for
        // example, id 3 gives index 3 and 100 stars.
        return unlockPoints[chapterUnlockPoints[chapterId]];
    }

    public bool IsChapterLocked(int chapterId)
    {
        // Ids past the last chapter count as locked; without this, chapterUnlockPoints[5] would
        // throw.
        if(chapterId >= numberOfChapters)
            return true;
        else
            return currentUnlockPoint < chapterUnlockPoints[chapterId];
    }

    public LevelProgressState GetLevelProgress(int chapterId, int levelId)
    {
        // A missing key reads as -2, i.e. Locked, and any value outside -2 to 3 also maps to
        // Locked.
        int progress = PlayerPrefs.GetInt("Chapter" + chapterId + "Level" + levelId + "Progress", LevelProgressStateToInt(LevelProgressState.Locked));
        switch(progress)
        {
            case -2:
                return LevelProgressState.Locked;
            case -1:
                return LevelProgressState.Unlocked;
            case 0:
                return LevelProgressState.NoStars;
            case 1:
                return LevelProgressState.OneStar;
            case 2:
                return LevelProgressState.TwoStars;
            case 3:
                return LevelProgressState.ThreeStars;
            default:
                return LevelProgressState.Locked;
        }
    }

    void OnLevelWasLoaded()
    {
        string loadedLevelName = Application.loadedLevelName;

        // Parsing needs a name of the form Level<chapter>-<level>, which GetCurrentLevelIdString
        // builds; Substring(5) drops the word Level, so Level2-7 sets chapter 2 and level 7.
        if (loadedLevelName.Contains("Level"))
        {
            loadedLevelName = loadedLevelName.Substring(5);
            string[] split = loadedLevelName.Split(new char[] { '-' });
            SetCurrentChapter(int.Parse(split[0]));
            SetCurrentLevel(int.Parse(split[1]));
        }
    }

    public int LevelProgressStateToInt(LevelProgressState s)
    {
        switch(s)
        {
            case LevelProgressState.Locked:
                return -2;
            case LevelProgressState.Unlocked:
                return -1;
            case LevelProgressState.NoStars:
                return 0;
            case LevelProgressState.OneStar:
                return 1;
            case LevelProgressState.TwoStars:
                return 2;
            case LevelProgressState.ThreeStars:
                return 3;
            default:
                return -2;
        }
    }

    public LevelProgressState GetCurrentLevelProgress()
    {
        return GetLevelProgress(GetCurrentChapter(), GetCurrentLevel());
    }

    public void SetCurrentLevelProgress(LevelProgressState s)
    {
        SetLevelProgress(GetCurrentChapter(), GetCurrentLevel(), s);
    }

    public void SetLevelProgress(int chapterId, int levelId, LevelProgressState s)
    {
        CheckAchievements();
        // Only an improvement is written; an equal or lower state, such as replaying a level for
        // fewer stars, changes nothing.
        if(LevelProgressStateToInt(s) > LevelProgressStateToInt(GetLevelProgress(chapterId, levelId)))
        {
            // The star gain ignores the negative locked and unlocked values: OneStar to ThreeStars
            // adds 2, while Locked to Unlocked adds 0.
            int numNewStars = LevelProgressDifference(GetLevelProgress(chapterId, levelId), s);
            AddToGameProgress(numNewStars);
            totalStarsHasChanged = true;
            int newState = LevelProgressStateToInt(s);
            PlayerPrefs.SetInt("Chapter" + chapterId + "Level" + levelId + "Progress", newState);

            // This runs again after the write so that the new result counts toward completion.
            CheckAchievements();
        }
    }

    public void SetLastLevelProgress(int s)
    {
        lastLevelProgress = s;
    }

    public int GetLastLevelProgress()
    {
        return lastLevelProgress;
    }


	// ------------------
	// Game Progress
	// ------------------
    private void AddToGameProgress(int newStars)
    {
        // A running total kept alongside the per-level keys; GetTotalStars may overwrite it with a
        // full recount.
        int curStars = PlayerPrefs.GetInt("GameProgress", 0);
        PlayerPrefs.SetInt("GameProgress", curStars + newStars);
        hasNewProgress = true;
    }

    public int GetTotalStars()
    {
        if(totalStarsHasChanged)
        {
            PlayerPrefs.SetInt("GameProgress", CalculateTotalStars());
        }

        return PlayerPrefs.GetInt("GameProgress", 0);
    }

    private int CalculateTotalStars()
    {
        int total = 0;
        for(int i = 0; i < numberOfChapters; i ++)
        {
            total += GetChapterTotal(i);
        }

        return total;
    }

    public float GetGameProgress()
    {
        int stars = PlayerPrefs.GetInt("GameProgress", 0);
        int maxStars = numberOfChapters * numberOfLevelsPerChapter * 3;

        // Gives the fraction of the way from the current threshold to the next, with 5 × 16 × 3 =
        // 240 as the upper end at the last point. With 45 stars at point 1, (45 − 30) / (65 − 30)
        // ≈ 0.43, capped at 1.
        int curMin = unlockPoints[currentUnlockPoint];
        int curMax = maxStars;
        if(currentUnlockPoint < unlockPoints.Length - 1)
            curMax = unlockPoints[currentUnlockPoint + 1];
        int range = curMax - curMin;

        return Mathf.Min((float)(stars - curMin)/range, 1.0f);
    }

    public void CheckUnlockPoint()
    {
        // With 70 saved stars from point 0, 70 ≥ 30 gives 1, 70 ≥ 65 gives 2, and 70 < 100 stops.
        int stars = PlayerPrefs.GetInt("GameProgress", 0);
        // Only advances, never lowers currentUnlockPoint; it is held in memory and set from the
        // saved stars in Awake.
        while(currentUnlockPoint < unlockPoints.Length - 1 && stars >= unlockPoints[currentUnlockPoint + 1])
        {
            currentUnlockPoint ++;
        }
    }

    public bool HasNewProgress()
    {
        return hasNewProgress;
    }

    public void SetProgressAsSeen()
    {
        hasNewProgress = false;
    }

    public int GetCurrentUnlockPoint()
    {
        return currentUnlockPoint;
    }

    private int LevelProgressDifference(LevelProgressState oldState, LevelProgressState newState)
    {
        // Locked and Unlocked count as 0 stars, and a drop returns 0 rather than a negative count.
        int o = Mathf.Max(0, LevelProgressStateToInt(oldState));
        int n = Mathf.Max(0, LevelProgressStateToInt(newState));
        return Mathf.Max(0, n - o);
    }


    // ------------------
    // Level Navigation
    // ------------------
    // Current State
    public int GetCurrentChapter()
    {
        return PlayerPrefs.GetInt("CurrentChapter", 0);
    }

    public void SetCurrentChapter(int chapterId)
    {
        PlayerPrefs.SetInt("CurrentChapter", chapterId);
    }

    public int GetCurrentLevel()
    {
        return PlayerPrefs.GetInt("CurrentLevel", 0);
    }

    public void SetCurrentLevel(int levelId)
    {
        PlayerPrefs.SetInt("CurrentLevel", levelId);
    }

    public string GetCurrentLevelString()
    {
		return "Level" + GetCurrentChapter().ToString("D2") + "_" + GetCurrentLevel().ToString("D2");
    }

    // Navigation functions
    public void UnlockNextLevel()
    {
        int nextLevel = GetCurrentLevel() + 1;
        int nextChapter = GetCurrentChapter();
        // Past the 16th level, the next one is level 0 of the following chapter; for example,
        // chapter 1 level 15 unlocks chapter 2 level 0.
        if (nextLevel >= numberOfLevelsPerChapter)
        {
            nextLevel = 0;
            nextChapter ++;
        }

        SetLevelProgress(nextChapter, nextLevel, GameProgressManager.LevelProgressState.Unlocked);
    }

    public void SkipLevel()
    {
        string progressId = GetCurrentLevelString();
        // The try count is logged before it is reset for the next level.
        GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "NumTriesBeforeSkip", progressId, numTriesBeforeWin);
        numTriesBeforeWin = 0;
        UnlockNextLevel();
        // This may store level 16, which LoadCurrentLevel then wraps into the next chapter.
        SetCurrentLevel(GetCurrentLevel() + 1);
        LoadCurrentLevel();
    }

    public void ProgressToNextLevel()
    {
        string progressId = GetCurrentLevelString();
        GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "NumTriesBeforeWin", progressId, numTriesBeforeWin);
        // Stars are read for the level just played, so this must run before SetCurrentLevel moves
        // on.
        GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "Stars", progressId, Mathf.Max(0, LevelProgressStateToInt(GetCurrentLevelProgress())));
        numTriesBeforeWin = 0;
        SetCurrentLevel(GetCurrentLevel() + 1);
        LoadCurrentLevel();
    }

    public void GoToLevel(int chapterId, int levelId)
    {
        numTriesBeforeWin = 0;
        SetCurrentLevel(levelId);
        SetCurrentChapter(chapterId);
        LoadCurrentLevel();
    }

    public void LoadCurrentLevel()
    {
        // Each load, including restarts, counts as one try until a skip, a win or GoToLevel resets
        // the count.
        numTriesBeforeWin ++;

        // Cancel invokes in case user has used refresh button
        CancelInvoke("LoadCurrentLevel");

        int level = GetCurrentLevel();
        int chapter = GetCurrentChapter();
        // A level index past the chapter's end moves the stored position to level 0 of the next
        // chapter, logs the total under that chapter's label and opens chapter select instead of a
        // level.
        if (level >= numberOfLevelsPerChapter)
        {
            level = 0;
            chapter++;
            SetCurrentLevel(level);
            SetCurrentChapter(chapter);

			GoogleAnalyticsHelper.Instance.LogEvent("EventsTracking", "GameStats", "ChapterFinishedWithStars", "Chapter" + chapter.ToString("D2"), GetTotalStars());
            EZGUIManager.GetInstance().LoadChapterSelect();
        }
        else
        {
            EZGUIManager.GetInstance().LoadLevel(GetCurrentChapter(), GetCurrentLevel());
        }
    }

    public int GetMaxStars()
    {
        return numberOfChapters * numberOfLevelsPerChapter * 3;
    }

    public int GetNumberOfLevelsPerChapter()
    {
        return numberOfLevelsPerChapter;
    }

    public int GetNumberOfChapters()
    {
        return numberOfChapters;
    }


    public string GetCurrentLevelIdString()
    {
        return "Level" + GetCurrentChapter() + "-" + GetCurrentLevel();
    }

    // ------------------
    // Game Stats
    // ------------------
    private void CheckAchievements()
    {
        CheckCompleteAchievements();
        CheckStarsAchievements();
    }

    // Completion
    private void CheckCompleteAchievements()
    {
        // Completion must be consecutive: once one chapter is incomplete the flag stays false, so
        // later chapters are not submitted. With chapters 0 and 2 complete and chapter 1 not, only
        // chapter 0's achievement is submitted.
        bool fullGameComplete = true;
        for (int i = 0; i < numberOfChapters; i ++)
        {
            bool chapterComplete = HasCompletedChapter(i);
            fullGameComplete = fullGameComplete && chapterComplete;

            if(fullGameComplete)
                OpenFeintXPlatformFacade.GetInstance().SubmitAchievement(chapterAchievIds[i]);
        }

        if(fullGameComplete)
            OpenFeintXPlatformFacade.GetInstance().SubmitAchievement(fullGameAchievId);
    }

    // Stars
    private void CheckStarsAchievements()
    {
        bool fullGameComplete = true;
        for (int i = 0; i < numberOfChapters; i ++)
        {
            // The same consecutive rule applies here, but a chapter counts only when every level
            // holds three stars.
            bool chapterComplete = HasCompletedChapterStars(i);
            fullGameComplete = fullGameComplete && chapterComplete;

            if(fullGameComplete)
                OpenFeintXPlatformFacade.GetInstance().SubmitAchievement(chapterStarAchievIds[i]);
        }

        if(fullGameComplete)
            OpenFeintXPlatformFacade.GetInstance().SubmitAchievement(fullGameStarsAchievId);
    }

    private bool HasCompletedChapter(int chapterId)
    {
        for (int i = numberOfLevelsPerChapter - 1; i >= 0; i--)
        {
            LevelProgressState s = GetLevelProgress(chapterId, i);

            // A level counts as completed at NoStars or better, and the scan stops at the first
            // level that falls short.
            if(s == LevelProgressState.Locked || s == LevelProgressState.Unlocked)
                return false;
        }
        return true;
    }

    private bool HasCompletedChapterStars(int chapterId)
    {
        for (int i = numberOfLevelsPerChapter - 1; i >= 0; i--)
        {
            if(GetLevelProgress(chapterId, i) != LevelProgressState.ThreeStars)
                return false;
        }
        return true;
    }

    public int GetChapterTotal(int chapterId)
    {
        int total = 0;
        for (int i = 0; i < numberOfLevelsPerChapter; i++)
        {
            total += Mathf.Max(0, LevelProgressStateToInt(GetLevelProgress(chapterId, i)));
        }
        return total;
    }

    public float GetChapterProgress(int chapterId)
    {
        int total = 0;
        for (int i = 0; i < numberOfLevelsPerChapter; i++)
        {
            total += Mathf.Max(0, LevelProgressStateToInt(GetLevelProgress(chapterId, i)));
        }
        // Divides by 48, the chapter's maximum; for example, 24 stars gives 0.5.
        return total / (float)(numberOfLevelsPerChapter * 3);
    }
}
