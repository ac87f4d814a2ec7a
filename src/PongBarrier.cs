/*
 * When a panda hits this barrier, kills it and reports the barrier's player to
 * PongManager.HitPlayer.
 */
using UnityEngine;

public class PongBarrier : MonoBehaviour
{
    public PongManager.Player player;

    void OnCollisionEnter(Collision info)
    {
        Panda p = (Panda)info.gameObject.GetComponent(typeof(Panda));

        if (p != null)
        {
            p.Kill();
            PongManager.GetInstance().HitPlayer(player);
        }
    }
}
