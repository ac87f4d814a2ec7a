/*
 * Runs a Pong-style match. One of three mode entry points replaces paddle TouchDrag components
 * with PongAI as needed and schedules StartRound after one second. StartRound sets AI difficulty
 * from the scores, fires a new Panda from the centre, and starts a self-rescheduling timer that
 * drops powerup bricks inside powerupSpawnRect. HitPlayer ends the round once, clears all pandas
 * and bricks, credits the other player and schedules the next round four seconds later. Start must
 * run before the first SpawnPowerup, since it creates the brick list and the spawn bounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PongManager : MonoBehaviour {

	/// <summary>
	/// Cached on the first GetInstance call by searching the scene for a PongManager.
	/// </summary>
	private static PongManager instance;
	
	public Panda pongPanda;

	public enum Player
	{
		PlayerA, PlayerB
	};

	public BreakoutBrick pandaBrickPrefab, empBrickPrefab;
	public float minPowerupTime, maxPowerupTime;
	public Rect powerupSpawnRect;
	
	/// <summary>
	/// Corners of powerupSpawnRect, with the rect's x and y treated as its centre. Both are filled
	/// in Start.
	/// </summary>
	private Vector3 minSpawnPos, maxSpawnPos;
	
	private int playerAScore, playerBScore;
	public SpriteText playerAScoreText, playerBScoreText;
	
	List<BreakoutBrick> cleanupPowerups;
	
	PongAI aiA, aiB;

	/// <summary>
	/// Set by HitPlayer and cleared by StartRound, so only the first hit in a round counts.
	/// </summary>
	bool roundOver;
	
	/// <summary>
	/// Added to the opposing player's score divided by 30 in StartRound. P1vsAI sets it to 0 and
	/// AIvsAI sets it to 1.
	/// </summary>
	float baseDifficulty = 0f;

	public static PongManager GetInstance()
	{
		if(instance == null)
			instance = (PongManager) FindObjectOfType(typeof(PongManager));
		return instance;
	}
	
	void Start()
	{
		cleanupPowerups = new List<BreakoutBrick>();
		
		// For example, x=0, y=0, width=4, height=2 gives min (-2,-1,0) and max (2,1,0).
		minSpawnPos = new Vector3(powerupSpawnRect.x - powerupSpawnRect.width/2, powerupSpawnRect.y - powerupSpawnRect.height/2, 0);
		maxSpawnPos = new Vector3(powerupSpawnRect.x + powerupSpawnRect.width/2, powerupSpawnRect.y + powerupSpawnRect.height/2, 0);
	}
	
	public void P1vsP2()
	{
		Invoke("StartRound", 1f);
	}
	
	public void P1vsAI()
	{
		GameObject paddle = GameObject.Find("PaddleB");
		// Replaces the paddle's TouchDrag component with a PongAI component driven by this
		// manager.
		Destroy(paddle.GetComponent(typeof(TouchDrag)));
		
		aiB = (PongAI) paddle.AddComponent(typeof(PongAI));
		
		// make ai b bound to entire paddle space
		aiB.xBounceMin = -5.761988f;
		aiB.xBounceMax = 5.761988f;
		
		// make ai b start easy and get harder as you capture more electrons
		baseDifficulty = 0f;
		
		// start round
		Invoke("StartRound", 1f);
	}
	
	public void AIvsAI()
	{
		GameObject aPaddle = GameObject.Find("PaddleA");
		Destroy(aPaddle.GetComponent(typeof(TouchDrag)));
		
		// set up paddle a AI
		aiA = (PongAI) aPaddle.AddComponent(typeof(PongAI));
		aiA.xBounceMin = -5.761988f;
		aiA.xBounceMax = 5.761988f;
		
		GameObject bPaddle = GameObject.Find("PaddleB");
		Destroy(bPaddle.GetComponent(typeof(TouchDrag)));
		
		// set up paddle b AI
		aiB = (PongAI) bPaddle.AddComponent(typeof(PongAI));
		aiB.xBounceMin = -5.761988f;
		aiB.xBounceMax = 5.761988f;
		
		// make the AIs start difficult and get easier as they capture more electrons
		baseDifficulty = 1f;
		
		// start round
		Invoke("StartRound", 1f);
	}

	void StartRound()
	{
		SoundManager.GetInstance().PlayMusicAtPath("Audio/Music/InGamePanda");
		
		SimulationManager.GetInstance().EnableAttractions();
		roundOver = false;
		
		if(aiA != null)
			aiA.SetDifficulty(Mathf.Clamp(baseDifficulty + playerBScore*1f/30f, 0f, 1f));
		
		if(aiB != null)
			aiB.SetDifficulty(Mathf.Clamp(baseDifficulty + playerAScore*1f/30f, 0f, 1f));
		
		// SpawnPowerup re-invokes itself, and StartRound runs every round. Without this cancel,
		// one more powerup timer would pile up each round.
		CancelInvoke("SpawnPowerup");

		SpawnPanda(Vector3.zero);
		
		Invoke("SpawnPowerup", UnityEngine.Random.Range(minPowerupTime, maxPowerupTime));
	}
	
	void SpawnPanda(Vector3 pos)
	{
		// The new panda is always created at the origin.
		Panda pong = (Panda) Instantiate(pongPanda, Vector3.zero, Quaternion.identity);

		var constantSpeed = (ConstantSpeed)pong.gameObject.AddComponent(typeof(ConstantSpeed));
		constantSpeed.constantSpeed = 5.0f;

		// Forcing y to ±5 makes the vertical part dominate once normalised. For example,
		// (0.6,-0.3,0.7) becomes (0.6,-5,0), which normalises to about (0.119,-0.993,0).
		Vector3 direction = UnityEngine.Random.onUnitSphere;
		direction.y = (direction.y < 0)? -5 : 5;
		direction.z = 0.0f;

		pong.lifeSpan = 0.0f;
		pong.Fire(direction.normalized);
	}
	
	void SpawnPowerup()
	{
		// spawn extra panda power up is no pandas exist
		if(SimulationManager.GetInstance().GetAttractors().Count <= 1)
		{
			BreakoutBrick newBrick = (BreakoutBrick) Instantiate(pandaBrickPrefab, new Vector3(UnityEngine.Random.Range(minSpawnPos.x, maxSpawnPos.x), 
																		                       UnityEngine.Random.Range(minSpawnPos.y, maxSpawnPos.y), 
																		                       0),
													             Quaternion.identity);
			cleanupPowerups.Add(newBrick);
		}
		// spawn emp power up if there are 5 pandas, or if there are pandas and the lottery pay off happens
		else if(SimulationManager.GetInstance().GetAttractors().Count == 5 || UnityEngine.Random.Range(0, 100) < 80)
		{
			BreakoutBrick newBrick = (BreakoutBrick) Instantiate(empBrickPrefab, new Vector3(UnityEngine.Random.Range(minSpawnPos.x, maxSpawnPos.x), 
																		                     	 UnityEngine.Random.Range(minSpawnPos.y, maxSpawnPos.y), 
																		                      	 0),
													             Quaternion.identity);
			cleanupPowerups.Add(newBrick);
		}
		else // otherwise panda power up
		{
			BreakoutBrick newBrick = (BreakoutBrick) Instantiate(pandaBrickPrefab, new Vector3(UnityEngine.Random.Range(minSpawnPos.x, maxSpawnPos.x), 
																		                     	 UnityEngine.Random.Range(minSpawnPos.y, maxSpawnPos.y), 
																		                      	 0),
													             Quaternion.identity);
			cleanupPowerups.Add(newBrick);
		}
		
		// Reschedules itself every minPowerupTime to maxPowerupTime seconds until StartRound
		// cancels it.
		Invoke("SpawnPowerup", UnityEngine.Random.Range(minPowerupTime, maxPowerupTime));
	}
	
	void CleanUp()
	{
		Array pandas = FindObjectsOfType(typeof(Panda));
		
		int i = 0;
		foreach(Panda pong in pandas)
		{
			// Staggers the kills across half a second. With three pandas, the delays are 0, 0.25
			// and 0.5 seconds.
			pong.Invoke("Kill", i/(pandas.Length - 1f) * 0.5f);
			i++;
		}
		
		Array bricks = FindObjectsOfType(typeof(BreakoutBrick));
		foreach(BreakoutBrick brick in bricks)
		{
			Debug.Log("brick type: " + brick.GetType());
			brick.Cleanup();
		}	
	}
	
	public void HitPlayer(Player p)
	{
		if(roundOver) return;
		
		roundOver = true;
		
		// kill all pandas and destroy all bricks
		CleanUp();
		
		// increment score and update score texts
		if(p == Player.PlayerA)
		{
			playerBScore++;
		}
		else
		{
			playerAScore++;
		}
		UpdateScoreText();
		
		// play lose noise
		SoundManager.GetInstance().PlayPreloadedMusic("lose2", true, 1f);

		// start round in a moment
		Invoke("StartRound", 4f);
	}
	
	void UpdateScoreText()
	{
		// Concatenating with an empty string turns the int score into the displayed text.
		playerAScoreText.Text = ""+playerAScore;
		playerBScoreText.Text = ""+playerBScore;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(new Vector3(powerupSpawnRect.x, powerupSpawnRect.y, 0), new Vector3(powerupSpawnRect.width, powerupSpawnRect.height));
	}
}
