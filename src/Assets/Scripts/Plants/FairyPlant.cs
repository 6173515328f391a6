/*
 * Plant that stores a fairy index given through SetIndex and replays its Grow animation each time
 * it is enabled.
 */
using UnityEngine;

public class FairyPlant : Plant
{
    public Animator animator;

    private int fairyIndex;
    public int FairyIndex
    {
        get
        {
            return this.fairyIndex;
        }
    }

    public void SetIndex(int fairyIndex_)
    {
        this.fairyIndex = fairyIndex_;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.animator.Play("Grow");
    }
}
