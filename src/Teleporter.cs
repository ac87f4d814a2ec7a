/*
 * A portal that hands entering Pandas to its paired Teleporter through Panda.Portal, passing their
 * offset from the portal centre. In Start, the first portal of a pair to run takes the next colour
 * from a static three-entry table and colours both ends. Its partner already has hasColor set, so
 * it skips taking its own colour. The static counter resets on level load. Pandas queued by
 * InPortal are ignored on entry until a Dequeue 0.1 seconds later removes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Teleporter : MonoBehaviour {

	public Teleporter teleportTarget = null;

	Queue<Panda> pandasInPortal;
	
	static Color[] portalColours = new Color[3]{
		Color.red, new Color(0.1f, 0.51f, 1f), new Color(1f, 0.75f, 0f)
	};
	
	bool hasColor = false;
	
	PackedSprite portalSprite;
	PackedSprite indicatorSprite;

	static int portalCount = 0;
	
	void Start()
	{
		pandasInPortal = new Queue<Panda>();
		
		if(!hasColor)
		{		
			Color c = portalColours[portalCount];
			portalCount++;
	
			SetColor(c);
			// Requires teleportTarget to be set.
			teleportTarget.SetColor(c);
		}
	}
	
	void OnLevelWasLoaded()
	{
		portalCount = 0;
	}

	void OnTriggerEnter(Collider c)
	{
		if(teleportTarget)
		{
			// check if this panda is in the queue
			Panda p = (Panda)c.GetComponent(typeof(Panda));
			if(p && !pandasInPortal.Contains(p))
			{
				p.Portal(teleportTarget.transform, c.transform.position - this.transform.position);
			}
		}
	}
	
	void InPortal(Panda p)
	{
		pandasInPortal.Enqueue(p);
		Invoke("Dequeue", 0.1f);
	}
	
	void Dequeue()
	{
		// The queue is first-in first-out, so each timed Dequeue removes the oldest entry, one per
		// InPortal call.
		pandasInPortal.Dequeue();
	}

	void OnDrawGizmos()
	{
		if(teleportTarget)
		{
			Gizmos.color = Color.green;
			
			Gizmos.DrawLine(this.transform.position, teleportTarget.transform.position);
		}
	}
	
	void Update()
	{
		// portalSprite is assigned only in SetColor.
		portalSprite.transform.Rotate(new Vector3(0, 0, -Time.deltaTime*90f));
	}
	
	void SetColor(Color c)
	{
		hasColor = true;
		
		portalSprite = (PackedSprite)transform.Find("PortalSprite").GetComponent(typeof(PackedSprite));
		indicatorSprite = (PackedSprite)transform.Find("PortalColourIndicator").GetComponent(typeof(PackedSprite));
		
		// set colour if there is something to set
		if(indicatorSprite)
		{
			// Adding a quarter of white lightens the portal. For example, red (1,0,0,1) becomes
			// (1.25,0.25,0.25,1.25).
			portalSprite.SetColor(c+(Color.white*0.25f));
			indicatorSprite.SetColor(c);
		}
	}
}
