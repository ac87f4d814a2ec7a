/*
 * Runs a two-player round loop. Start turns powerupSpawnRect into spawn bounds and starts a round.
 * Each round fires one panda from the origin and begins a self-repeating powerup timer. HitPlayer
 * ends the round by killing every panda and clearing spawned powerups, scores a point for the
 * player who was not hit, and starts the next round one second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinballManager : MonoBehaviour
{
	private static PinballManager instance;

    public Panda pongPanda;
    public Transform[] powerups;

    public float minPowerupTime;
    public float maxPowerupTime;

    public Rect powerupSpawnRect;

    private Vector3 minSpawnPos;
    private Vector3 maxSpawnPos;

    private int playerAScore;
    private int playerBScore;

    public SpriteText playerAScoreText;
    public SpriteText playerBScoreText;

    private List<Transform> cleanupPowerups;

	public static PinballManager GetInstance ()
	{
		if (instance == null)
		{
			instance = (PinballManager)FindObjectOfType(typeof(PinballManager));
		}
		
		return instance;
	}
	
	void Start()
	{
        cleanupPowerups = new List<Transform>();

        // The rect's x and y serve as its centre: x 0, y 2, width 10, height 4 give bounds (−5, 0)
        // to (5, 4), the same box OnDrawGizmos draws.
        minSpawnPos = new Vector3(powerupSpawnRect.x - powerupSpawnRect.width/2f, powerupSpawnRect.y - powerupSpawnRect.height/2f, 0f);
        maxSpawnPos = new Vector3(powerupSpawnRect.x + powerupSpawnRect.width/2f, powerupSpawnRect.y + powerupSpawnRect.height/2f, 0f);

        StartRound();
	}

    private void StartRound()
    {
        // Stops the previous round's powerup chain, so only one chain runs at a time.
        CancelInvoke("SpawnPowerup");

        Panda p = (Panda)Instantiate(pongPanda, Vector3.zero, Quaternion.identity);
        // A random 3D direction is flattened onto the XY plane and renormalized to unit length.
        Vector3 d = Random.onUnitSphere;
        d.z = 0f;
        p.Fire(d.normalized);

        Invoke("SpawnPowerup", Random.Range(minPowerupTime, maxPowerupTime));
    }

    private void SpawnPowerup()
    {
        Transform t = (Transform)Instantiate(powerups[Random.Range(0, powerups.Length)], new Vector3(Random.Range(minSpawnPos.x, maxSpawnPos.x), Random.Range(minSpawnPos.y, maxSpawnPos.y), 0f), Quaternion.identity);
        cleanupPowerups.Add(t);

        // Reschedules itself, so powerups keep arriving every minPowerupTime to maxPowerupTime
        // seconds until the next StartRound cancels the chain.
        Invoke("SpawnPowerup", Random.Range(minPowerupTime, maxPowerupTime));
    }

    private void CleanUp()
    {
        // kill pandas fired
        Object[] pandas = FindObjectsOfType(typeof(Panda));

        foreach (Panda p in pandas)
        {
            p.Kill();
        }

        // kill powerups left on screen
        foreach (Transform t in cleanupPowerups)
        {
            // Skips powerups already destroyed elsewhere.
            if (t)
            {
                Destroy(t.gameObject);
            }
        }
    }

    public void HitPlayer(Player p)
    {
        CleanUp();

        // A hit on one player scores for the opponent.
        if (p == Player.PlayerA)
        {
            playerBScore++;
        }
        else
        {
            playerAScore++;
        }

        UpdateScoreText();

        Invoke("StartRound", 1f);
    }

    private void UpdateScoreText()
    {
        playerAScoreText.Text = playerAScore + string.Empty;
        playerBScoreText.Text = playerBScore + string.Empty;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(new Vector3(powerupSpawnRect.x, powerupSpawnRect.y, 0f), new Vector3(powerupSpawnRect.width, powerupSpawnRect.height));
    }

    public enum Player
    {
        PlayerA, PlayerB
    }
}
