/*
 * Prime heart pickup. It reports the LastHeart type and, when touched, plays its particles and
 * flies away instead of vanishing at once. Awake stops the particles so they play only on pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameLastHeart : MonoBehaviour, HittableWithFairy
{
    private Vector3 targetPos = new Vector3(0f, 10f, 0f);
    public ParticleSystem effect;

    public HittableType GetHittableType()
    {
        return HittableType.LastHeart;
    }

    private void Awake()
    {
        this.effect.Stop();
    }

    public void OnHitWithFairy()
    {
        this.effect.Play();

        // Reparenting to the grandparent detaches it from its current parent, so that parent's
        // movement no longer carries it.
        this.transform.SetParent(this.transform.parent.parent);

        this.StartCoroutine(this.EffectRoutine());
    }

    /// <summary>
    /// Eases 10% per frame toward (0, 10, 0) for one second, waits 2 s, halves its scale each frame
    /// for one second, then destroys itself.
    /// </summary>
    private IEnumerator EffectRoutine()
    {
        float timer = 0;
        while (true)
        {
            timer += Time.deltaTime;

            this.transform.position = Vector3.Lerp(this.transform.position, this.targetPos, 0.1f);
            if (timer > 1f)
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(2);

        timer = 0;
        while (true)
        {
            timer += Time.deltaTime;

            this.transform.localScale = Vector3.Lerp(this.transform.localScale, Vector3.zero, 0.5f);
            if (timer > 1f)
            {
                break;
            }

            yield return null;
        }

        Destroy(this.gameObject);
    }
}
