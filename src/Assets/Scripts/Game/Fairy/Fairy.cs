/*
 * Drives one fairy. Active starts its idle animation and two endless coroutines: one wanders the
 * fairy around, the other now and then spawns a flower. The flowers array holds at most
 * Config.maxFlowerCountPerFariy spawned flowers. A slot counts as free while it is null, which
 * includes a flower that has been destroyed, since Unity's null check reports destroyed objects as
 * null. Flowers are placed under FairyManager's parent and tagged with this fairy's index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fairy : MonoBehaviour
{
    /// <summary>
    /// Set in Active. It picks the fairy's side of the screen in GetNextPos and the flower sprite
    /// and reward.
    /// </summary>
    protected int fairyIndex;

    public SpriteRenderer hat;
    public SpriteRenderer staff;
    public SpriteRenderer wingL;
    public SpriteRenderer wingR;

    public ParticleSystem flowerParticle;

    public Animator bodyAnimator;
    public Animator wingAnimator;

    const float moveSpeed = 1f;

    FairyFlower[] flowers = new FairyFlower[Config.maxFlowerCountPerFariy];

    private void OnEnable()
    {
        if(flowerParticle != null)
        {
            flowerParticle.Stop();
        }
    }

    public void Active(int index, bool randomSet)
    {
        if (randomSet)
        {
            // A shared random start point keeps body and wings in step with each other while
            // putting this fairy out of phase with the others.
            float randomTime = Random.Range(0f, 1f);
            bodyAnimator.Play("Idle", 0, randomTime);
            wingAnimator.Play("Idle", 0, randomTime);
        }
        else
        {
            bodyAnimator.Play("Idle");
            wingAnimator.Play("Idle");
        }
        
        fairyIndex = index;
        StartCoroutine(CreateFlowerRoutine());

        StartCoroutine(FairyMoveRoutine());
    }

    IEnumerator CreateFlowerRoutine()
    {
        while (true)
        {
            // The integer overload excludes the upper bound, so the wait is 60–119 whole seconds.
            yield return new WaitForSeconds(Random.Range(60, 120));

            for (int i = 0; i < flowers.Length; i++)
            {
                if (flowers[i] == null)
                {
                    CreateFlower(i);
                    // Fills only the first free slot per wait. When every slot is taken, nothing
                    // is spawned until the next wait.
                    break;
                }
            }
        }
    }

    IEnumerator FairyMoveRoutine()
    {
        float timer = 0;
        float timeInterval = 0;
        while (true)
        {
            Vector3 nextPos = GetNextPos();
            // Only the heading is used. The fairy moves along it for a set time rather than
            // stopping at nextPos.
            Vector3 direction = Vector3.Normalize(nextPos - transform.localPosition);
            timer = 0;
            timeInterval = Random.Range(2f, 4f);

            while (true)
            {
                
                timer += Time.deltaTime;
                // Translate defaults to the fairy's own space and moves moveSpeed units per
                // second, so each leg covers about 2–4 units.
                transform.Translate(direction * Time.deltaTime * moveSpeed);
                
                if (timer > timeInterval)
                {
                    break;
                }
                yield return null;
            }
            // Rest before picking the next target.
            yield return new WaitForSeconds(Random.Range(2f, 3f));
        }
    }

    Vector3 GetNextPos()
    {
        Vector3 result;
        // Even-index fairies roam mostly right and odd-index ones mostly left, with both ranges
        // growing with ZoomValue. Example: ZoomValue 0.5 gives even x in [-3, 15], odd x in [-15,
        // 3], and y in [-2, 18].
        if (fairyIndex % 2 == 0)
        {
            result = new Vector3(Random.Range(-3f, 10f + GameManager.instance.ZoomValue * 10), Random.Range(-2f, 12f + GameManager.instance.ZoomValue * 12), -3);
        }
        else
        {
            result = new Vector3(Random.Range(-10f- GameManager.instance.ZoomValue * 10, 3), Random.Range(-2f, 12f + GameManager.instance.ZoomValue * 12), -3);
        }
        return result;
    }

    void CreateFlower(int emptyIndex)
    {
        // The creation sound plays only in the main view, but the flower is still made in any
        // view.
        if(GameManager.instance.CurrentViewType == ViewType.Main)
        {
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_FlowerCreate);
        }
        StartCoroutine(CreatingFlowerRoutine(emptyIndex));
    }

    IEnumerator CreatingFlowerRoutine(int emptyIndex)
    {
        flowerParticle.Play();
        yield return new WaitForSeconds(1);
        flowerParticle.Stop();

        // The flower appears where the particle played, one second after the sound.
        flowers[emptyIndex] = Instantiate(FairyManager.instance.prefab_Flower, flowerParticle.transform.position, Quaternion.identity, FairyManager.instance.flowerParent).GetComponent<FairyFlower>();
        flowers[emptyIndex].Init(fairyIndex);
    }

}
