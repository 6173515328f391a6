/*
 * Animates one floating text label. Each Emit call sets the text and start position. A coroutine
 * then moves the label up at 100 units per second and deactivates its object when time runs out.
 * If a routine is already running, a new Emit only resets the shared timer: the label restarts
 * from the new position and keeps the running routine's duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextEffect : MonoBehaviour
{
    private RectTransform rect;
    private Text text;
    private bool isRoutineAlive = false;
    private float timer = 0f;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        text = GetComponent<Text>();
    }

    #region Show
    //일반 히트 이펙트는 Y축으로 이동
    public void Emit(string msg, Vector2 startPos)
    {
        text.text = msg;
        text.alignment = TextAnchor.MiddleCenter;
        // Sets a world position through the transform, while the Hp emitters use a fixed anchored
        // position of (20, -40).
        rect.transform.position = startPos;

        if (isRoutineAlive)
        {
            timer = 0f;
        }
        else
        {
            StartCoroutine(SlowEffectRoutine());
        }
    }

    public void EmitTouchHp(string msg)
    {
        text.text = msg;
        text.alignment = TextAnchor.MiddleCenter;
        rect.anchoredPosition = new Vector2(20f, -40f);

        if (isRoutineAlive)
        {
            timer = 0f;
        }
        else
        {
            StartCoroutine(EffectRoutine());
        }
    }

    public void EmitSpinHp(string msg)
    {
        text.text = msg;
        text.alignment = TextAnchor.MiddleCenter;
        rect.anchoredPosition = new Vector2(20f, -40f);

        if (isRoutineAlive)
        {
            timer = 0f;
        }
        else
        {
            StartCoroutine(EffectRoutine());
        }
    }
    #endregion

    #region Effect Function
    /// <summary>
    /// Short rise of about 0.2 seconds, roughly 20 units at 100 units per second, used by both Hp
    /// emitters.
    /// </summary>
    IEnumerator EffectRoutine()
    {
        isRoutineAlive = true;

        timer = 0f;

        while (true)
        {
            timer += Time.deltaTime;

            if (timer > 0.2f)
                break;

            rect.anchoredPosition += new Vector2(0f, Time.deltaTime * 100);

            yield return null;
        }

        isRoutineAlive = false;
        // Deactivating the object hides the label until the next Emit, after its owner reactivates
        // it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Slow rise used by Emit, lasting about 0.7 seconds, roughly 70 units.
    /// </summary>
    IEnumerator SlowEffectRoutine()
    {
        isRoutineAlive = true;

        timer = 0f;

        while (true)
        {
            timer += Time.deltaTime;

            if (timer > 0.7f)
                break;

            rect.anchoredPosition += new Vector2(0f, Time.deltaTime * 100);

            yield return null;
        }

        isRoutineAlive = false;

        gameObject.SetActive(false);
    }
    #endregion
}
