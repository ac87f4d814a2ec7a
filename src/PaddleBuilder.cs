/*
 * Builds a fan of invisible box colliders at startup: a Pivot child sits at pivotPos, numColliders
 * cubes with their renderers removed are parented to it one rotation step apart, and the pivot is
 * then turned so the fan is centred.
 */
using UnityEngine;

public class PaddleBuilder : MonoBehaviour
{
    public int numColliders;
    public float angleSpread;
    public Vector3 colliderScale;

    public Vector3 pivotPos;

    void Start()
    {
        GameObject g = new GameObject("Pivot");
        g.transform.parent = transform;
        g.transform.localPosition = pivotPos;

        float o, p;
        p = (Mathf.Abs(pivotPos.y + (colliderScale.y)));
        o = (Mathf.PI * (angleSpread / numColliders)) / 180f;

        // Width becomes the chord 2·p·sin(o/2) of an arc of radius p over one step; 90 degrees
        // over 3 cubes gives 30 degrees and a width of about 0.52·p.
        colliderScale = new Vector3(Mathf.Sin(o) * p / Mathf.Sin(0.5f * (Mathf.PI - o)), colliderScale.y, colliderScale.z);

        for (int i = 0 ; i < numColliders ; ++i)
        {
            Transform t = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            Destroy(t.renderer);
            t.localScale = colliderScale;
            t.transform.parent = g.transform;
            t.transform.position = transform.position;

            g.transform.Rotate(0f, 0f, angleSpread / numColliders);
        }

        // Each cube was added one step further round, so this rotation centres the fan; 3 cubes at
        // 30 degrees end at +30, 0 and −30.
        g.transform.rotation = Quaternion.Euler(0f, 0f, angleSpread / numColliders * (numColliders - 1) * 0.5f);
    }

    void Update()
    {
    }
}
