/*
 * Shows a random hidden GoldenHeart among this object's direct children. The list of hearts is
 * rebuilt each time the object is enabled, so a heart child added later is only found after the
 * next enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class Plant : MonoBehaviour
{
    private List<GoldenHeart> goldenHearts = new List<GoldenHeart>();

    protected virtual void OnEnable()
    {
        this.goldenHearts.Clear();
        for (int i = 0; i < this.transform.childCount; i++)
        {
            GoldenHeart heart = this.transform.GetChild(i).GetComponent<GoldenHeart>();
            if (heart != null)
            {
                this.goldenHearts.Add(heart);
            }
        }
    }

    public void MakeRandomGoldenHeart(bool withCreateAction)
    {
        // Only inactive hearts can be picked. When every heart is already showing, the call does
        // nothing.
        List<GoldenHeart> hidden = this.goldenHearts.FindAll(heart => !heart.gameObject.activeSelf);
        if (hidden.Count == 0)
        {
            return;
        }

        GoldenHeart goldenHeart = hidden[Random.Range(0, hidden.Count)];
        goldenHeart.gameObject.SetActive(true);
        if (withCreateAction)
        {
            goldenHeart.CreateAction();
        }
        else
        {
            goldenHeart.Idle();
        }
    }
}
