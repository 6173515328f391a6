/*
 * Gives the scene one shared instance for showing floating texts. It uses a pool of 30 TextEffect
 * copies of textPrefab, handed out in ring order, plus one separate special label. Each pooled
 * emit activates the current slot, starts its effect and advances the index, wrapping from 29 to
 * 0. A 31st text within one effect's lifetime therefore reuses slot 0 and restarts it.
 */
using UnityEngine;

public class TotalHpEffect : MonoBehaviour
{
    public static TotalHpEffect instance;

    public GameObject textPrefab;

    private TextEffect specialEffect;

    private TextEffect[] effects = new TextEffect[30];
    private int currentIndex = 0;

    private void Awake()
    {
        instance = this;
        // Looked up before the pool is instantiated, so it finds a child already present rather
        // than one of the clones.
        specialEffect = GetComponentInChildren<TextEffect>();
        specialEffect.gameObject.SetActive(false);

        for (int i = 0; i < effects.Length; ++i)
        {
            effects[i] = Instantiate(textPrefab, transform).GetComponent<TextEffect>();
            effects[i].gameObject.SetActive(false);
        }
    }

    public void Emit(string msg)
    {
        effects[currentIndex].gameObject.SetActive(true);
        effects[currentIndex].EmitTouchHp(msg);
        currentIndex++;
        if (currentIndex >= effects.Length)
            currentIndex = 0;
    }

    public void EmitSpin(string msg)
    {
        effects[currentIndex].gameObject.SetActive(true);
        effects[currentIndex].EmitSpinHp(msg);
        currentIndex++;
        if (currentIndex >= effects.Length)
            currentIndex = 0;
    }

    public void Emit(string msg, Vector2 startPos)
    {
        effects[currentIndex].gameObject.SetActive(true);
        effects[currentIndex].Emit(msg, startPos);
        currentIndex++;
        if (currentIndex >= effects.Length)
            currentIndex = 0;
    }

    public void SpecialEmit(string msg, Vector2 startPos)
    {
        specialEffect.gameObject.SetActive(true);
        specialEffect.Emit(msg, startPos);
        currentIndex++;
        if (currentIndex >= effects.Length)
            currentIndex = 0;
    }
}
