/*
 * Clickable heart that gives hp once per activation. On click it grants the bonus, shows a number
 * and glow effect, plays Destroy and deactivates itself after one second. OnEnable clears the
 * click flag, so a reactivated heart can be collected again. The bonus is a multiple of the base
 * per-cry hp and is larger when the parent has a Tree component; subclasses can override
 * GetBonusHp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoldenHeart : MonoBehaviour
{
    private bool isTreeHeart;
    private Animator animator;
    private bool isClicked;

    private void Awake()
    {
        // The heart must have a parent; the result is cached once in Awake and chooses the bonus
        // size later.
        if (this.transform.parent.GetComponent<Tree>() == null)
        {
            this.isTreeHeart = false;
        }
        else
        {
            this.isTreeHeart = true;
        }

        this.animator = this.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        this.isClicked = false;
    }

    public void CreateAction()
    {
        // The creation sound plays only in the Golden view; the animation plays in every view.
        if (GameManager.instance.CurrentViewType == ViewType.Golden)
        {
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_GoldenHeartCreate);
        }

        this.animator.Play("Create", 0, 0f);
    }

    public void Idle()
    {
        this.animator.Play("Idle", 0, 0f);
    }

    private void OnMouseDown()
    {
        // Blocks repeated clicks during the one-second Destroy animation.
        if (this.isClicked)
        {
            return;
        }
        this.isClicked = true;
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_GoldenHeartGet);

        SimpleHP hp = this.GetBonusHp();
        PlayerData.GainHp(hp);
        TotalHpEffect.instance.Emit(hp.ToString(), Camera.main.WorldToScreenPoint(this.transform.position));
        CryingSystem.instance.EmitGlow(this.transform.position);
        this.StartCoroutine(this.OnClickRoutine());
    }

    private IEnumerator OnClickRoutine()
    {
        this.animator.Play("Destroy", 0, 0f);
        yield return new WaitForSeconds(1f);
        this.gameObject.SetActive(false);
    }

    protected virtual SimpleHP GetBonusHp()
    {
        SimpleHP hp;
        if (this.isTreeHeart)
        {
            // A tree heart pays 200 times the base per-cry hp; any other heart pays 100 times.
            hp = PlayerData.hpPerCry_Original.Clone().Mult(200);
        }
        else
        {
            hp = PlayerData.hpPerCry_Original.Clone().Mult(100);
        }
        return hp;
    }
}
