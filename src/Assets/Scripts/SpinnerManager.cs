/*
 * Runs the orbit of heart planets. Planets up to the highest heart tier reached are shown, spaced
 * evenly on a circle whose scale grows with that count. Each shown planet charges one second at a
 * time up to tier × 30 s; the times are kept in PlayerPrefs as "sp_ct" + tier between sessions. A
 * full planet is flagged, and clicking it pays that tier's power for the same number of seconds
 * and restarts its charge. Dragging turns the orbit, and while SpinTear lasts, every 30° of
 * turning pays skill_SpinHpPerSpin.
 */
using System.Collections;
using UnityEngine;

public class SpinnerManager : MonoBehaviour
{
    public static SpinnerManager instance;

    // 행성들을 품고 도는 궤도
    public Transform orbit;
    // 하트 1~29단계의 행성 (planetIndex = 단계)
    public HeartPlanet[] planets = new HeartPlanet[Config.heartVariarity - 1];

    /// <summary>
    /// Indexed by planetIndex, not by array position. The load and save loops cover indices 1 to
    /// heartVariarity - 1 and skip slot 0.
    /// </summary>
    private int[] chargeTime = new int[Config.heartVariarity];
    private int shownCount;

    private float lastMouseX;
    private float spinAngle;

    const float orbitRadius = 6f;
    const int chargeSecondsPerTier = 30;
    const float degreePerPixel = 0.5f;
    const float degreePerSpin = 30f;

    private void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        for (int i = 1; i < Config.heartVariarity; i++)
            chargeTime[i] = PlayerPrefs.GetInt("sp_ct" + i, 0);

        // Saved times are loaded first. A planet that was already full last session is flagged
        // again here, because ChargeRoutine skips full planets and would never flag it.
        SetOrbitScale();
        for (int i = 0; i < planets.Length; i++)
            if (planets[i].planetIndex <= shownCount && IsFull(planets[i].planetIndex))
                planets[i].PlanetFullCharged();

        StartCoroutine(ChargeRoutine());
    }

    public void OnGameQuit()
    {
        for (int i = 1; i < Config.heartVariarity; i++)
            PlayerPrefs.SetInt("sp_ct" + i, chargeTime[i]);
    }

    public void CheckNewTierStar()
    {
        if (shownCount != PlayerData.HeartHighestTier)
            SetOrbitScale();
    }

    public void SetOrbitScale()
    {
        shownCount = PlayerData.HeartHighestTier;

        for (int i = 0; i < planets.Length; i++)
        {
            HeartPlanet planet = planets[i];
            if (planet.planetIndex > shownCount)
            {
                planet.gameObject.SetActive(false);
                continue;
            }
            if (!planet.gameObject.activeSelf)
            {
                planet.gameObject.SetActive(true);
                if (BottomUIManager.instance.IsDuration(BottomUIType.SpinTear))
                    planet.SpinStepOn();
            }

            // Planet 1 sits at 0° and the rest follow evenly. With shownCount 4, planet 3 lands at
            // 360 × 2 / 4 = 180°, on the far side of the circle.
            float angle = 360f * (planet.planetIndex - 1) / shownCount * Mathf.Deg2Rad;
            planet.transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * orbitRadius;
        }

        // Scale grows from 0.5 with no tiers to 1 with every planet shown. With 29 planets and 10
        // tiers: 0.5 + 0.5 × 10 / 29 ≈ 0.67.
        float scale = 0.5f + 0.5f * shownCount / planets.Length;
        orbit.localScale = new Vector3(scale, scale, scale);
    }

    public void SpinStepEffectOn()
    {
        for (int i = 0; i < planets.Length; i++)
            if (planets[i].gameObject.activeSelf)
                planets[i].SpinStepOn();
    }

    public void SpinStepEffectOff()
    {
        for (int i = 0; i < planets.Length; i++)
            if (planets[i].gameObject.activeSelf)
                planets[i].SpinStepOff();
    }

    public void OnClickFullChargedPlanet(int planetIndex, Vector3 position)
    {
        // Pays power × tier × 30, the same number of seconds IsFull requires: tier 3 pays 90
        // seconds' worth. Resetting the time to 0 lets ChargeRoutine charge the planet again.
        SimpleHP hp = PlayerData.heart_Power[planetIndex].Clone().Mult(planetIndex * chargeSecondsPerTier);
        PlayerData.GainHp(hp);
        TotalHpEffect.instance.Emit(hp.ToString(), Camera.main.WorldToScreenPoint(position));
        chargeTime[planetIndex] = 0;
    }

    bool IsFull(int planetIndex)
    {
        return chargeTime[planetIndex] >= planetIndex * chargeSecondsPerTier;
    }

    IEnumerator ChargeRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            for (int i = 0; i < planets.Length; i++)
            {
                int index = planets[i].planetIndex;
                // Hidden and full planets do not tick, so a planet's time never passes tier × 30.
                if (index > shownCount || IsFull(index))
                    continue;

                chargeTime[index]++;
                // Checking again right after the increment flags a planet once, on the tick that
                // fills it.
                if (IsFull(index))
                    planets[i].PlanetFullCharged();
            }
        }
    }

    void OnMouseDown()
    {
        lastMouseX = Input.mousePosition.x;
    }

    void OnMouseDrag()
    {
        // 0.5° per pixel: dragging 60 px to the right turns the orbit 30° toward negative z, which
        // is clockwise on screen.
        float delta = (Input.mousePosition.x - lastMouseX) * degreePerPixel;
        lastMouseX = Input.mousePosition.x;
        orbit.Rotate(0f, 0f, -delta);

        if (!BottomUIManager.instance.IsDuration(BottomUIType.SpinTear))
            return;

        // Both drag directions count. Leftover degrees carry over between drags, so a 75° drag
        // pays twice and keeps 15° toward the next payment.
        spinAngle += Mathf.Abs(delta);
        while (spinAngle >= degreePerSpin)
        {
            spinAngle -= degreePerSpin;
            PlayerData.GainHp(PlayerData.skill_SpinHpPerSpin);
            TotalHpEffect.instance.EmitSpin("+" + PlayerData.skill_SpinHpPerSpin);
            BottomUIManager.instance.SpinBlink();
        }
    }
}
