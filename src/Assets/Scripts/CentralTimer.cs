/*
 * Singleton component: SetTimer starts a coroutine for the given text, and that coroutine waits
 * one frame and then ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CentralTimer : MonoBehaviour {

    public static CentralTimer instance;

    CentralTimer() {

    }

    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// The id argument is not read here.
    /// </summary>
    public void SetTimer(TimerType id, Text txt_Time) {
        StartCoroutine(TimerRoutine(txt_Time));
    }

    IEnumerator TimerRoutine(Text txt_Time) {
        yield return null;
    }
}
