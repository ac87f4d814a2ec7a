/*
 * Runs the peg level. GetInstance lazily finds the single PegsManager in the scene, and Start
 * collects the launchers and spawns a random level with five pandas. SetupPegs then marks part of
 * that level's pegs as mandatory. Pegs report back through AddScore and the mandatory counters.
 * The multiplier grows with each hit, and FixedUpdate resets it to 1 once SimulationManager
 * reports no magnetic pandas, unless the level is complete.
 */
using UnityEngine;

public class PegsManager : MonoBehaviour
{
    private static PegsManager instance;

    public SpriteText totalScoreText;
    public ScoreText scoreTextPrefab;

    private int totalScore;
    private int combo = 1;
    private int levelsPassed;
    private int numMandatoryPegs;
    private bool levelComplete;

    private Transform currentLevel;
    public Transform[] levels;

    public Transform pandaMagazineLoader;
    public Panda pandaPrefab;

    Launcher[] launchers;

    public static PegsManager GetInstance()
    {
        if (instance == null)
        {
            instance = (PegsManager)FindObjectOfType(typeof(PegsManager));
        }

        return instance;
    }

    void Start()
    {
		levelComplete = false;

        launchers = (Launcher[])FindObjectsOfType(typeof(Launcher));
        SpawnLevel();
    }

    public void AddScore(Vector3 pos, int score)
    {
        // The hit is worth score times the current combo: 10 points at combo 3 add 30, then combo
        // becomes 4 and the text shows x4.
        totalScore += score * combo;

        ScoreText scoreText = (ScoreText)Instantiate(scoreTextPrefab, pos, Quaternion.identity);
        scoreText.SetScore(score * combo);

        combo++;
        totalScoreText.Text = "Score: " + totalScore + " (x" + combo + ")";
    }

    private bool IsPandaInLauncher()
    {
        foreach (Launcher l in launchers)
        {
            if (l.IsLoaded())
            {
                return true;
            }
        }

        return false;
    }

    void FixedUpdate()
    {
        if (!SimulationManager.GetInstance().HasMagneticPandas())
        {
            if (!levelComplete)
            {
                combo = 1;
            }

            totalScoreText.Text = "Score: " + totalScore + " (x" + combo + ")";
        }
    }

	public void MandatoryPegSpawned()
	{
		numMandatoryPegs++;
	}

	public void MandatoryPegDestroyed()
	{
		numMandatoryPegs--;

		// The level completes when the last mandatory peg, counted up in each such peg's Start, is
		// destroyed.
		if (numMandatoryPegs == 0)
		{
			levelComplete = true;
		}
	}

    private void DespawnLevel()
    {
        if (currentLevel)
        {
            Destroy(currentLevel.gameObject);
        }
    }

    private void SpawnLevel()
    {
        levelComplete = false;
        // Cleared before the new level's pegs run Start and count themselves.
        numMandatoryPegs = 0;
        currentLevel = (Transform)Instantiate(levels[Random.Range(0, levels.Length)]);
        SpawnPandas();
        SetupPegs();
    }

    private void SpawnPandas()
    {
        for (int i = 0; i < 5 ; ++i)
        {
            // Five pandas in a row, 1.1 units apart, extending left from the loader.
            Instantiate(pandaPrefab, pandaMagazineLoader.position + new Vector3(-i * 1.1f, 0f, 0f), Quaternion.identity);
        }
    }

    private void SetupPegs()
    {
        Peg[] pegs = (Peg[])FindObjectsOfType(typeof(Peg));

        System.Collections.Generic.List<Peg> pegsList = new System.Collections.Generic.List<Peg>();
        pegsList.AddRange(pegs);

        // The mandatory share is 5% per level passed but at least 10%: 20 pegs with 0 levels
        // passed give 2 mandatory pegs, and 4 levels give 4.
        float percent = Mathf.Clamp(0.05f * levelsPassed, 0.1f, 1f);

        int num = Mathf.RoundToInt(pegs.Length * percent);

        for (int i = 0 ; i < num ; ++i)
        {
            Peg pegToSetOptional = pegsList[Random.Range(0, pegsList.Count)];

            pegToSetOptional.optional = false;
            // Removing the pick stops the same peg being chosen twice; num never exceeds the
            // list's starting size, so the list cannot run empty.
            pegsList.Remove(pegToSetOptional);
        }
    }
}
