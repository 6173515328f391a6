/*
 * Normal heart pickup that reports the Heart type and removes itself when touched.
 */
using UnityEngine;

public class MiniGameHeart : MonoBehaviour, HittableWithFairy
{
    public HittableType GetHittableType()
    {
        return HittableType.Heart;
    }

    public void OnHitWithFairy()
    {
        Destroy(this.gameObject);
    }
}
