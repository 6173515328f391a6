/*
 * A flower dropped by a fairy that the player can collect once. Init sets the sprite from the
 * fairy index and starts an accelerating fall. When the fall ends the flower becomes clickable. A
 * click plays a sound, adds HP worth 50 times that fairy's per-second value, shows the amount,
 * emits a glow and destroys the flower after its Destroy animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FairyFlower : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Collider2D collider;
    public Animator animator;

    int fairyIndex;
    bool isDropped = false;

    const float floorY = -12f;
    const float benchY = -8f;
    const float dropSpeed = 15f;

    public void Init(int index)
    {
        fairyIndex = index;

        spriteRenderer.sprite = FairyManager.instance.sprites_Flower[index];

        StartCoroutine(DropRoutine());
    }

    void OnMouseDown()
    {
        // Clicks during the fall are ignored.
        if (isDropped)
        {
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_FlowerGet);
            // Turning off the collider stops further OnMouseDown calls while the destroy animation
            // plays.
            collider.enabled = false;
            SimpleHP hp = PlayerData.fairy_HpPerSecond[fairyIndex].Clone().Mult(50);
            PlayerData.GainHp(hp);
            TotalHpEffect.instance.Emit(hp.ToString(), Camera.main.WorldToScreenPoint(transform.position));

            CryingSystem.instance.EmitGlow(transform.position);

            StartCoroutine(DestroyRoutine());
        }
    }

    IEnumerator DestroyRoutine()
    {
        animator.Play("Destroy");
        yield return new WaitForSeconds(1);
        Destroy(gameObject);
    }

    IEnumerator DropRoutine()
    {
        Vector3 startPos = transform.localPosition;
        float destinationY = GetDestinationY();
        float timer = 0f;
        while (true)
        {
            timer += Time.deltaTime;
            // The fall distance is dropSpeed·t², for example 15·0.5² = 3.75 units after half a
            // second.
            transform.localPosition = startPos - new Vector3(0f, timer * timer * dropSpeed, 0f);

            // The landing test uses the world y, but the snap below writes destinationY into the
            // local position.
            if(transform.position.y < destinationY)
            {
                startPos.y = destinationY;
                transform.localPosition = startPos;
                break;
            }
            yield return null;
        }
        isDropped = true;
    }
    float GetDestinationY()
    {
        float result;
        // Near the centre (|x| < 3) there is a 50% chance, from integer 0 or 1, of resting on the
        // bench at about -8. Otherwise the flower falls to the floor at about -12. Either height
        // is jittered by up to ±0.5.
        if(Mathf.Abs(transform.position.x) < 3f && Random.Range(0,2) == 0)
        {
            result = benchY + Random.Range(-0.5f, 0.5f);
        }
        else
        {
            result = floorY + Random.Range(-0.5f, 0.5f);
        }
        return result;
    }
}
