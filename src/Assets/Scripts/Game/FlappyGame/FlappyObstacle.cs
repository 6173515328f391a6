/*
 * Sets up one obstacle for a stage. The top and bottom parts are pushed apart by that stage's
 * width rate, an optional item is placed, and the given sprite goes on every flower renderer.
 */
using UnityEngine;

public class FlappyObstacle : MonoBehaviour
{
    public Transform upper;
    public Transform lower;
    public SpriteRenderer[] flowers;

    public virtual void Init(int stage, GameObject prefabItem, Sprite sprite_)
    {
        // Each part moves 2.5 × rate, so the gap grows by 5 × rate. For example, a rate of 1.2
        // widens it by 6 units.
        upper.Translate(0, 2.5f * Config.obstaclePathWidthRate[stage], 0);
        lower.Translate(0, -2.5f * Config.obstaclePathWidthRate[stage], 0);
        if (prefabItem != null)
        {
            // The item spawns at world origin but is parented to this obstacle.
            Instantiate(prefabItem, new Vector3(0, 0, 0), Quaternion.identity, transform);
        }

        for (int i = 0; i < flowers.Length; i++)
        {
            flowers[i].sprite = sprite_;
        }
    }

}
