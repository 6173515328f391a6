/*
 * Obstacle collider that reports the Wall type and does nothing itself.
 */
using UnityEngine;

public class MiniGameWall : MonoBehaviour, HittableWithFairy
{
    public HittableType GetHittableType()
    {
        return HittableType.Wall;
    }

    public void OnHitWithFairy()
    {
    }
}
