/*
 * Scores the first time a panda collides with it: the peg turns red, reports 10 points to
 * PegsManager, counts down the mandatory total if it is not optional, and four seconds later
 * spawns its explosion and destroys itself.
 */
using UnityEngine;

public class Peg : MonoBehaviour
{
    public GameObject explosion;

    private bool destroyed;
    public bool optional = true;

	void Start()
	{
        UpdateColor();

		if (!optional) PegsManager.GetInstance().MandatoryPegSpawned();
	}

    void OnCollisionEnter(Collision info)
    {
        // The destroyed flag makes later hits do nothing while the peg waits to pop.
        if (!destroyed)
        {
            Panda panda = (Panda)info.gameObject.GetComponent(typeof(Panda));

            if (panda != null)
            {
                destroyed = true;
                UpdateColor();
                PegDestroyed();

                Invoke("Pop", 4f);
            }
        }
    }

    protected virtual void PegDestroyed()
    {
		if (!optional) PegsManager.GetInstance().MandatoryPegDestroyed();
        PegsManager.GetInstance().AddScore(transform.position, 10);
    }

    private void UpdateColor()
    {
        if (destroyed) renderer.material.color = Color.red;
        else if (optional) renderer.material.color = Color.green;
		else renderer.material.color = Color.magenta;
    }

    private void Pop()
    {
        Instantiate(explosion, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
