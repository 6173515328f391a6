/*
 * Runs the title screen: a "touch" prompt fades in and out until the background is clicked, then
 * the prompt fades away and the scene at build index 1 loads. Start launches the Blink coroutine
 * and keeps its handle so OnClickBg can stop it. The isClicked flag limits the click to one use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour
{
    public Text txt_Touch;

    /// <summary>
    /// Handle from Start, kept so OnClickBg can stop this particular blink loop.
    /// </summary>
    Coroutine blinkRoutine;
    bool isClicked = false;
    /// <summary>
    /// Alpha units per second, so each fade takes about 1 / 1.5 ≈ 0.67 s and a full blink about
    /// 1.33 s.
    /// </summary>
    const float blinkSpeed = 1.5f;

    private void Start()
    {
        blinkRoutine = StartCoroutine(Blink());
    }

    /// <summary>
    /// Moves the alpha in a triangle wave. The timer rises until it passes 1, then falls until it
    /// drops below 0, one step per frame. The inner breaks switch direction without resetting the
    /// timer.
    /// </summary>
    IEnumerator Blink()
    {
        float timer = 0f;
        while (true)
        {
            while (true)
            {
                timer += Time.deltaTime * blinkSpeed;
                if (timer > 1f)
                {
                    txt_Touch.color = new Color(1, 1, 1, 1);
                    break;
                }
                else
                {
                    txt_Touch.color = new Color(1, 1, 1, timer);
                }
                yield return null;
            }

            while (true)
            {
                timer -= Time.deltaTime * blinkSpeed;
                if (timer < 0f)
                {
                    txt_Touch.color = new Color(1, 1, 1, 0);
                    break;
                }
                else
                {
                    txt_Touch.color = new Color(1, 1, 1, timer);
                }
                yield return null;
            }
        }
    }
    /// <summary>
    /// Each frame moves the colour 10% of the remaining way toward transparent. After n frames the
    /// alpha is about 0.9^n of its start, so it fades quickly but never hits exactly zero.
    /// </summary>
    IEnumerator EndBlink()
    {
        while (true)
        {
            txt_Touch.color = Color.Lerp(txt_Touch.color, new Color(1, 1, 1, 0), 0.1f);
            yield return null;
        }
    }
    public void OnClickBg()
    {
        if (!isClicked)
        {
            // Set before the scene load so a second click cannot start a second load.
            isClicked = true;

            StopCoroutine(blinkRoutine);
            StartCoroutine(EndBlink());

            // LoadSceneMode.Single replaces the loaded scenes with build index 1.
            SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
        }
    }
}
