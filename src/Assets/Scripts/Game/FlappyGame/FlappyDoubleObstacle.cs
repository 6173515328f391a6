/*
 * A two-gap obstacle. The outer parts move apart by 12 × the stage's width rate each. The middle
 * part and an optional item go to the same randomly chosen side, and every flower sprite is set.
 */
using UnityEngine;

public class FlappyDoubleObstacle : FlappyObstacle
{
    public Transform middle;

    public override void Init(int stage, GameObject prefabItem, Sprite sprite_)
    {
        // Replaces the base Init instead of calling it, so the base offsets of 2.5 are not
        // applied.
        upper.Translate(0, 12 * Config.obstaclePathWidthRate[stage], 0);
        lower.Translate(0, -12 * Config.obstaclePathWidthRate[stage], 0);

        bool upOrDown = Random.Range(0, 2) == 0;

        if (prefabItem != null)
        {
            // This is a world position: y = ±8.5, on the side that upOrDown picks.
            Instantiate(prefabItem, new Vector3(0, 5 *(upOrDown? 1.7f : -1.7f), 0), Quaternion.identity, transform);
        }

        
        // This moves the middle part by ±1 unit.
        middle.Translate(0, 5 * (upOrDown ? 0.2f : -0.2f), 0);

        for (int i = 0; i < flowers.Length; i++)
        {
            flowers[i].sprite = sprite_;
        }
    }


}
