/*
 * Shows one 2048 tile: its number, a colour chosen by that number, a pop-in scale, and slides to
 * new positions. TryCombine doubles the number at most once per turn until NextTurn clears the
 * flag, and MoveAndDestroy fades and removes the tile that was merged away. The text is updated
 * separately through RefreshGraphic, so a caller can delay the new number.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Slot2048 : MonoBehaviour
{
    /// <summary>
    /// Shared speed factor: the pop-in grows over 1/10 s, and slides reach the end at 0.1 s.
    /// </summary>
    private const float effectSpeed = 10f;

    public Animator animator;
    private RectTransform rect;

    public Image img_Slot;
    public Image img_Heart;
    public Text txt_Number;

    private bool combineThisTurn;

    private int number;
    private Color clearColor = new Color(1, 1, 1, 0);

    private void Awake()
    {
        this.rect = this.GetComponent<RectTransform>();
    }

    public void Init(Sprite heartSprite, int number_, float scale_)
    {
        this.img_Heart.sprite = heartSprite;
        number = number_;
        this.SetColor();
        this.RefreshGraphic(0);

        this.StartCoroutine(this.StartEffectRoutine(scale_));
    }

    /// <summary>
    /// Holds the tile invisible for 0.1 s, then grows it to the requested scale over about 0.1 s,
    /// snapping to the exact scale at the end.
    /// </summary>
    private IEnumerator StartEffectRoutine(float scale)
    {
        this.rect.localScale = new Vector3(0f, 0f, 1f);
        yield return new WaitForSeconds(0.1f);

        float timer = 0f;
        while (true)
        {
            timer += Time.deltaTime * effectSpeed;
            if (timer > 1f)
            {
                this.rect.localScale = new Vector3(scale, scale, 1f);
                break;
            }
            this.rect.localScale = new Vector3(timer * scale, timer * scale, 1f);
            yield return null;
        }
    }

    public void NextTurn()
    {
        this.combineThisTurn = false;
    }

    public int Number
    {
        get
        {
            return this.number;
        }
    }

    public bool IsSame(Slot2048 other)
    {
        return number == other.number;
    }

    /// <summary>
    /// Refuses if the numbers differ or this tile has already merged this turn, which stops a chain
    /// like 2+2+4 from collapsing in one move; the caller must remove the other tile.
    /// </summary>
    public bool TryCombine(Slot2048 other)
    {
        if (other.number != this.number || this.combineThisTurn)
        {
            return false;
        }

        // Doubling changes only the number and colour; the text stays old until RefreshGraphic
        // runs.
        this.number += this.number;
        this.SetColor();
        this.combineThisTurn = true;
        this.animator.Play("Combine", 0, 0f);

        return true;
    }

    public void Move(Vector2 dest)
    {
        this.StartCoroutine(this.MoveRoutine(dest, false));
    }

    public void MoveAndDestroy(Vector2 dest)
    {
        this.StartCoroutine(MoveRoutine(dest, true));
    }

    /// <summary>
    /// Lerps by timer × 10, which reaches 1 at 0.1 s, the same time the loop snaps to dest and
    /// stops.
    /// </summary>
    private IEnumerator MoveRoutine(Vector2 dest, bool isGonnaBeDie)
    {
        Vector2 origin = this.rect.anchoredPosition;
        float timer = 0f;

        while (true)
        {
            timer += Time.deltaTime;
            if (timer > 0.1f)
            {
                this.rect.anchoredPosition = dest;
                break;
            }
            this.rect.anchoredPosition = Vector2.Lerp(origin, dest, timer * effectSpeed);

            if (isGonnaBeDie)
            {
                // A tile being merged away fades 20% closer to transparent each frame and is
                // destroyed when it arrives.
                this.img_Heart.color = Color.Lerp(this.img_Heart.color, clearColor, 0.2f);
                this.txt_Number.color = Color.Lerp(this.txt_Number.color, clearColor, 0.2f);
                this.img_Slot.color = Color.Lerp(this.img_Slot.color, clearColor, 0.2f);
            }

            yield return null;
        }
        
        if (isGonnaBeDie)
        {
            Destroy(this.gameObject);
        }
    }

    public void RefreshGraphic(float timeDelay)
    {
        this.StartCoroutine(this.RefreshGraphicRoutine(timeDelay));
    }

    /// <summary>
    /// Waits timeDelay before writing the number, so the text can change after a slide or combine
    /// rather than at once.
    /// </summary>
    private IEnumerator RefreshGraphicRoutine(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        this.txt_Number.text = this.number.ToString();
    }

    public void SetColor()
    {
        // Powers of two from 2 to 2048 each have a colour; any other number, including values
        // above 2048, is grey.
        switch (this.number)
        {
            case 2:
                this.img_Slot.color = new Color(0.8f, 0.3f, 0.3f, 1f);
                break;
            case 4:
                this.img_Slot.color = new Color(0.7f, 0.2f, 0.2f, 1f);
                break;
            case 8:
                this.img_Slot.color = new Color(0.6f, 0.1f, 0.1f, 1f);
                break;
            case 16:
                this.img_Slot.color = new Color(0.6f, 0.0f, 0f, 1f);
                break;
            case 32:
                this.img_Slot.color = new Color(0.8f, 0.0f, 0f, 1f);
                break;
            case 64:
                this.img_Slot.color = new Color(1f, 0.0f, 0f, 1f);
                break;
            case 128:
                this.img_Slot.color = new Color(1f, 0.2f, 0f, 1f);
                break;
            case 256:
                this.img_Slot.color = new Color(1f, 0.6f, 0f, 1f);
                break;
            case 512:
                this.img_Slot.color = new Color(1.0f, 0.3f, 1f, 1f);
                break;
            case 1024:
                this.img_Slot.color = new Color(0.2f, 0.2f, 1, 1f);
                break;
            case 2048:
                this.img_Slot.color = new Color(0.0f, 0.6f, 1, 1f);
                break;
            default:
                this.img_Slot.color = new Color(0.4f, 0.4f, 0.4f, 1);
                break;
        }
    }
}
