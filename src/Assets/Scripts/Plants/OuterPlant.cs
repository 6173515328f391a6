/*
 * From Start, forever waits a random 1200 to 1799 seconds and then calls
 * MakeRandomGoldenHeart(true); subclasses may override the routine.
 */
using System.Collections;
using UnityEngine;

public class OuterPlant : Plant
{
    private void Start()
    {
        this.StartCoroutine(this.GoldenHeartCreateRoutine());
    }

    protected virtual IEnumerator GoldenHeartCreateRoutine()
    {
        while (true)
        {
            int period = Random.Range(1200, 1800);
            for (int i = 0; i < period; i++)
            {
                yield return new WaitForSeconds(1f);
            }
            this.MakeRandomGoldenHeart(true);
        }
    }
}
