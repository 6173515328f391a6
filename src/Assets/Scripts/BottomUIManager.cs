/*
 * Runs the bottom action bar: two mini-game buttons, four timed tear skills and an ad button, each
 * with a lock, a cooldown overlay, a duration bar and a value label. Every slot is an index into
 * parallel arrays sized by BottomUIType.Count. Per-slot counters are kept in memory, written to
 * PlayerPrefs as they start and finish, and read back by Init. A skill click runs OnActionStart,
 * then DurationRoutine, OnDurationEnd, CoolTimeRoutine and OnCoolTimeEnd in turn. The ad rewards
 * cut these chains short. The bar itself can also slide between two anchored heights.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BottomUIManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so other scripts can reach this component only after that has run.
    /// </summary>
    public static BottomUIManager instance;
    RectTransform rect;

    public HidablePanel panel2048;
    public HidablePanel panelFlappy;

    Coroutine snowTearRoutine;

    /// <summary>
    /// Anchored Y positions of the bar when hidden and when shown, used both for instant moves and
    /// as the ends of the slide animations.
    /// </summary>
    const float hidePos = -70f;
    const float showPos = 50f;

    public HidablePanel spinTutorialPanel;
    public Image finger;
    public Text txt_spinTutorial;
    Coroutine spinTutorialRoutine;

    public Image img_snowBlink;
    float snowBlinkTimer;
    bool snowBlinkAlive;

    public Image img_spinBlink;
    float spinBlinkTimer;
    bool spinBlinkAlive;

    public GameObject noticeFlappy;
    public GameObject notice2048;
    public GameObject noticeSpin;

    /// <summary>
    /// All arrays below are indexed by (int)BottomUIType; a slot with no duration bar leaves
    /// durationImage null, which the null checks allow for.
    /// </summary>
    public Image[] coolTimeImage = new Image[(int)BottomUIType.Count];
    /// <summary>
    /// Seconds of cooldown waited so far, counting up from the start value toward GetCoolTime.
    /// </summary>
    int[] currentWaitingTime = new int[(int)BottomUIType.Count];
    bool[] isCoolTime = new bool[(int)BottomUIType.Count];
    public Image[] durationImage = new Image[(int)BottomUIType.Count];
    /// <summary>
    /// Seconds of the active effect elapsed so far, counting up toward GetDurationTime.
    /// </summary>
    int[] currentDurationTime = new int[(int)BottomUIType.Count];
    bool[] isDuration = new bool[(int)BottomUIType.Count];
    public GameObject[] locks = new GameObject[(int)BottomUIType.Count];
    public Text[] txt_Value = new Text[(int)BottomUIType.Count];
    Coroutine[] durationRoutines = new Coroutine[(int)BottomUIType.Count];
    Coroutine[] cooltimeRoutines = new Coroutine[(int)BottomUIType.Count];

    /// <summary>
    /// Sized by heartVariarity (30), but Refresh2048Panel fills only indexes 1 to 29.
    /// </summary>
    public Element_MiniGame[] element2048 = new Element_MiniGame[Config.heartVariarity];
    public Element_MiniGame[] elementFlappy = new Element_MiniGame[Config.fairyVariarity];

    BottomUIManager() {

    }

    private void Awake() {
        instance = this;
        rect = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Reads skill levels through IsUnlock, so PlayerData must hold loaded values before this runs.
    /// </summary>
    public void Init() {
        for (int i = 0; i < (int)BottomUIType.Count; i++) {
            ClearText((BottomUIType)i);

            // A locked slot shows a full overlay and its lock, and no saved timer is restored for
            // it.
            if (!IsUnlock((BottomUIType)i)) {
                coolTimeImage[i].gameObject.SetActive(true);
                coolTimeImage[i].fillAmount = 1;
                locks[i].SetActive(true);

                if (durationImage[i] != null)
                    durationImage[i].gameObject.SetActive(false);

                continue;
            }
            else locks[i].SetActive(false);

            // The assignment stores the saved flag into isCoolTime and branches on it, so a
            // cooling slot never reads its duration flag, which stays false.
            if (isCoolTime[i] = (PlayerPrefs.GetInt("bu_ic" + i, 0) == 1)) {
                // Resumes from the seconds already waited, so a 300 s cooldown saved at 120 runs
                // for about 180 more seconds.
                currentWaitingTime[i] = PlayerPrefs.GetInt("bu_cw" + i, 0);
                cooltimeRoutines[i] = StartCoroutine(CoolTimeRoutine((BottomUIType)i, currentWaitingTime[i]));
            }
            else if (isDuration[i] = (PlayerPrefs.GetInt("bu_id" + i, 0) == 1)) {
                currentDurationTime[i] = PlayerPrefs.GetInt("bu_cd" + i, 0);

                // Restarts the effect with its saved elapsed seconds, replaying the same visual
                // start as a fresh click.
                OnActionStart((BottomUIType)i, currentDurationTime[i]);
            }
            else {
                coolTimeImage[i].gameObject.SetActive(false);
                if (durationImage[i] != null)
                    durationImage[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnGameQuit() {
        // SaveAll only sets keys and does not call PlayerPrefs.Save itself.
        SaveAll();
    }

    /// <summary>
    /// Stores the live counters, which the routines do not write on each tick, so this is what
    /// keeps mid-timer progress across sessions.
    /// </summary>
    void SaveAll() {
        for (int i = 0; i < (int)BottomUIType.Count; i++) {
            PlayerPrefs.SetInt("bu_ic" + i, isCoolTime[i] ? 1 : 0);
            PlayerPrefs.SetInt("bu_cw" + i, currentWaitingTime[i]);
            PlayerPrefs.SetInt("bu_id" + i, isDuration[i] ? 1 : 0);
            PlayerPrefs.SetInt("bu_cd" + i, currentDurationTime[i]);
        }
    }

    public bool IsDuration(BottomUIType type) {
        return isDuration[(int)type];
    }

    /// <summary>
    /// The button index is cast straight to BottomUIType, so it must match the enum value; a click
    /// always starts from zero seconds.
    /// </summary>
    public void OnClickBottomUI(int index) {
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_UseSkill);
        OnActionStart((BottomUIType)index, 0);
    }

    /// <summary>
    /// Skips fever cooldown ahead. The running CoolTimeRoutine reads the same counter, so the skip
    /// carries into its next tick.
    /// </summary>
    public void FeverCoolDown(int amount) {
        currentWaitingTime[(int)BottomUIType.FeverTear] += amount;

        // With a 600 s cool time, 300 waited and amount 100, the total is 400, which falls short,
        // so the fill becomes 1 - 400/600 ≈ 0.33.
        if (currentWaitingTime[(int)BottomUIType.FeverTear] >= GetCoolTime(BottomUIType.FeverTear)) {
            if (cooltimeRoutines[(int)BottomUIType.FeverTear] != null)
                StopCoroutine(cooltimeRoutines[(int)BottomUIType.FeverTear]);
            OnCoolTimeEnd(BottomUIType.FeverTear);
            coolTimeImage[(int)BottomUIType.FeverTear].gameObject.SetActive(false);
        }
        else {
            coolTimeImage[(int)BottomUIType.FeverTear].fillAmount = 1 - (float)currentWaitingTime[(int)BottomUIType.FeverTear] / (float)GetCoolTime(BottomUIType.FeverTear);
        }
    }

    /// <summary>
    /// Only hides the lock and overlay; no timer is started.
    /// </summary>
    public void Unlock(BottomUIType type) {
        locks[(int)type].SetActive(false);
        coolTimeImage[(int)type].gameObject.SetActive(false);
    }

    IEnumerator DurationRoutine(BottomUIType type, int startTime) {
        // The flag is saved at once so that quitting mid-effect resumes the effect in Init.
        PlayerPrefs.SetInt("bu_id" + (int)type, 1);
        PlayerPrefs.Save();

        isDuration[(int)type] = true;
        // Called once after the flag turns on and again after it turns off at the end.
        FormulaDerivator.CalcHpPerCry_Processed();

        // The overlay is turned on but empty (fill 0) while the effect runs; the duration bar
        // shows progress.
        coolTimeImage[(int)type].gameObject.SetActive(true);
        coolTimeImage[(int)type].fillAmount = 0;
        durationImage[(int)type].gameObject.SetActive(true);

        currentDurationTime[(int)type] = startTime;
        RefreshText(type);

        while (true) {
            // A zero duration exits at the first check without waiting.
            if (currentDurationTime[(int)type] >= GetDurationTime(type)) {
                isDuration[(int)type] = false;
                currentDurationTime[(int)type] = 0;

                PlayerPrefs.SetInt("bu_id" + (int)type, 0);
                PlayerPrefs.SetInt("bu_cd" + (int)type, 0);
                PlayerPrefs.Save();
                break;
            }

            // Counter rises before the wait, so with 120 s the bar reads 1/120 after the first
            // tick and the loop ends after 120 one-second waits.
            currentDurationTime[(int)type]++;
            durationImage[(int)type].fillAmount = (float)currentDurationTime[(int)type] / (float)GetDurationTime(type);

            yield return new WaitForSeconds(1);
        }

        FormulaDerivator.CalcHpPerCry_Processed();

        durationImage[(int)type].gameObject.SetActive(false);
        // Clears the label after OnDurationEnd has started the cooldown.
        OnDurationEnd(type);
        ClearText(type);
    }

    /// <summary>
    /// The overlay fill drains from 1 to 0: for a 300 s mini-game cooldown, it reads 1 - 60/300 =
    /// 0.8 after 60 s.
    /// </summary>
    IEnumerator CoolTimeRoutine(BottomUIType type, int startTime) {
        PlayerPrefs.SetInt("bu_ic" + (int)type, 1);
        PlayerPrefs.Save();

        isCoolTime[(int)type] = true;
        coolTimeImage[(int)type].gameObject.SetActive(true);

        // Hides the duration bar for a cooldown resumed in Init, where DurationRoutine has not
        // hidden it.
        if (durationImage[(int)type] != null)
            durationImage[(int)type].gameObject.SetActive(false);

        currentWaitingTime[(int)type] = startTime;

        while (true) {
            if (currentWaitingTime[(int)type] >= GetCoolTime(type)) {
                // OnCoolTimeEnd runs here and again after the loop. It only resets and saves, so
                // the second call leaves the same state.
                OnCoolTimeEnd(type);
                break;
            }

            currentWaitingTime[(int)type]++;
            coolTimeImage[(int)type].fillAmount = 1 - (float)currentWaitingTime[(int)type] / (float)GetCoolTime(type);
            yield return new WaitForSeconds(1);
        }

        coolTimeImage[(int)type].gameObject.SetActive(false);
        OnCoolTimeEnd(type);
    }

    /// <summary>
    /// startTime is zero from a click and the saved elapsed seconds from Init; the mini-game and ad
    /// cases ignore it.
    /// </summary>
    void OnActionStart(BottomUIType type, int startTime) {
        switch (type) {
            case BottomUIType.Game2048:
                NoticeOn2048(false);
                Refresh2048Panel();
                HidablePanel.Show(panel2048);
                break;
            case BottomUIType.GameFlappy:
                NoticeOnFlappy(false);
                RefreshFlappyPanel();
                HidablePanel.Show(panelFlappy);
                break;
            case BottomUIType.SpinTear:
                CheckSpinTutorial();
                SpinnerManager.instance.SpinStepEffectOn();
                // The routine handle is kept so AdReward can stop it.
                durationRoutines[(int)type] = StartCoroutine(DurationRoutine(type, startTime));
                break;
            case BottomUIType.FeverTear:
                CryingSystem.instance.WaterFall_Fever();
                durationRoutines[(int)type] = StartCoroutine(DurationRoutine(type, startTime));
                break;
            case BottomUIType.SnowTear:
                CryingSystem.instance.WaterFall_Snow();
                CryingSystem.instance.SetBgAndTear_Snow();
                // Heal ticks run in their own routine, which OnDurationEnd stops when snow ends.
                snowTearRoutine = StartCoroutine(SnowTearRoutine());
                durationRoutines[(int)type] = StartCoroutine(DurationRoutine(type, startTime));
                break;
            case BottomUIType.StormTear:
                CryingSystem.instance.WaterFall_Storm();
                CryingSystem.instance.SetBgAndTear_Storm();
                durationRoutines[(int)type] = StartCoroutine(DurationRoutine(type, startTime));
                break;
            case BottomUIType.Ad:
                // AdReward runs only if AdSystem invokes the success callback.
                GiveReward actionOnSuccess = AdReward;
                AdSystem.ShowAd(actionOnSuccess);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Heals skill_StarHpPerSecond after each one-second wait and flashes the snow image. It loops
    /// until stopped.
    /// </summary>
    IEnumerator SnowTearRoutine() {
        while (true) {
            yield return new WaitForSeconds(1);
            PlayerData.GainHp(PlayerData.skill_StarHpPerSecond);
            SnowBlink();
        }
    }

    /// <summary>
    /// Each skill then restarts its cooldown from zero.
    /// </summary>
    void OnDurationEnd(BottomUIType type) {
        switch (type) {
            case BottomUIType.Game2048:
            case BottomUIType.GameFlappy:
                break;
            case BottomUIType.SpinTear:
                SpinnerManager.instance.SpinStepEffectOff();
                cooltimeRoutines[(int)type] = StartCoroutine(CoolTimeRoutine(type, 0));
                break;
            case BottomUIType.FeverTear:
                cooltimeRoutines[(int)type] = StartCoroutine(CoolTimeRoutine(type, 0));
                break;
            case BottomUIType.SnowTear:
                // Snow and storm share the background and waterfall, so the defaults come back
                // only when the other effect is no longer active.
                if (!isDuration[(int)BottomUIType.StormTear]) {
                    CryingSystem.instance.WaterFall_Normal();
                    CryingSystem.instance.SetBgAndTear_Default();
                }
                StopCoroutine(snowTearRoutine);
                cooltimeRoutines[(int)type] = StartCoroutine(CoolTimeRoutine(type, 0));
                break;
            case BottomUIType.StormTear:
                if (!isDuration[(int)BottomUIType.SnowTear]) {
                    CryingSystem.instance.WaterFall_Normal();
                    CryingSystem.instance.SetBgAndTear_Default();
                }
                cooltimeRoutines[(int)type] = StartCoroutine(CoolTimeRoutine(type, 0));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing when the slot is not active; fever and storm show a multiplier such as "x2",
    /// spin and snow a plain number.
    /// </summary>
    public void RefreshText(BottomUIType type) {
        if (isDuration[(int)type])
            switch (type) {
                case BottomUIType.Game2048:
                case BottomUIType.GameFlappy:
                    break;
                case BottomUIType.SpinTear:
                    txt_Value[(int)type].text = PlayerData.skill_SpinHpPerSpin.ToString();
                    break;
                case BottomUIType.FeverTear:
                    txt_Value[(int)type].text = "x" + PlayerData.skill_Fever_Ratio.ToString();
                    break;
                case BottomUIType.SnowTear:
                    txt_Value[(int)type].text = PlayerData.skill_StarHpPerSecond.ToString();
                    break;
                case BottomUIType.StormTear:
                    txt_Value[(int)type].text = "x" + PlayerData.skill_Storm_Ratio.ToString();
                    break;
                default:
                    break;
            }
    }

    /// <summary>
    /// The mini-game and ad cases leave their labels unchanged.
    /// </summary>
    public void ClearText(BottomUIType type) {
        switch (type) {
            case BottomUIType.Game2048:
            case BottomUIType.GameFlappy:
                break;
            case BottomUIType.SpinTear:
                txt_Value[(int)type].text = string.Empty;
                break;
            case BottomUIType.FeverTear:
                txt_Value[(int)type].text = string.Empty;
                break;
            case BottomUIType.SnowTear:
                txt_Value[(int)type].text = string.Empty;
                break;
            case BottomUIType.StormTear:
                txt_Value[(int)type].text = string.Empty;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the waiting counter and saved keys so a later start begins at zero.
    /// </summary>
    void OnCoolTimeEnd(BottomUIType type) {
        isCoolTime[(int)type] = false;
        currentWaitingTime[(int)type] = 0;

        PlayerPrefs.SetInt("bu_ic" + (int)type, 0);
        PlayerPrefs.SetInt("bu_cw" + (int)type, 0);
        PlayerPrefs.Save();

        switch (type) {
            case BottomUIType.Game2048:
            case BottomUIType.GameFlappy:
                break;
            case BottomUIType.SpinTear:
                break;
            case BottomUIType.FeverTear:
                break;
            case BottomUIType.SnowTear:
                break;
            case BottomUIType.StormTear:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns seconds. The mini-game value is fixed at 300, while snow and storm values are stored
    /// in minutes: skill_Star_Cool 10 gives 600 s.
    /// </summary>
    int GetCoolTime(BottomUIType type) {
        int ret = 0;
        switch (type) {
            case BottomUIType.Game2048:
            case BottomUIType.GameFlappy:
                ret = 300;
                break;
            case BottomUIType.SpinTear:
                ret = PlayerData.skill_Spin_Cool;
                break;
            case BottomUIType.FeverTear:
                ret = PlayerData.skill_Fever_Cool;
                break;
            case BottomUIType.SnowTear:
                ret = PlayerData.skill_Star_Cool * 60;
                break;
            case BottomUIType.StormTear:
                ret = PlayerData.skill_Storm_Cool * 60;
                break;
            case BottomUIType.Ad:
                ret = 0;
                break;
            default:
                Debug.LogError("Something wrong");
                break;
        }
        return ret;
    }

    /// <summary>
    /// Returns seconds; fever, snow and storm are scaled from minutes, spin is used as is.
    /// </summary>
    int GetDurationTime(BottomUIType type) {
        int ret = 0;
        switch (type) {
            case BottomUIType.Game2048:
            case BottomUIType.GameFlappy:
                ret = 0;
                break;
            case BottomUIType.SpinTear:
                ret = PlayerData.skill_Spin_Duration;
                break;
            case BottomUIType.FeverTear:
                ret = PlayerData.skill_Fever_Duration * 60;
                break;
            case BottomUIType.SnowTear:
                ret = PlayerData.skill_Star_Duration * 60;
                break;
            case BottomUIType.StormTear:
                ret = PlayerData.skill_Storm_Duration * 60;
                break;
            case BottomUIType.Ad:
                ret = 0;
                break;
            default:
                Debug.LogError("Something wrong");
                break;
        }
        return ret;
    }

    /// <summary>
    /// Mini-games and the ad are always open; each skill opens once its level is above zero.
    /// </summary>
    bool IsUnlock(BottomUIType type) {
        bool ret = false;
        switch (type) {
            case BottomUIType.Game2048:
            case BottomUIType.GameFlappy:
            case BottomUIType.Ad:
                ret = true;
                break;
            case BottomUIType.SpinTear:
                ret = PlayerData.Skill_Spin_Level > 0;
                break;
            case BottomUIType.FeverTear:
                ret = PlayerData.Skill_Fever_Level > 0;
                break;
            case BottomUIType.SnowTear:
                ret = PlayerData.Skill_Star_Level > 0;
                break;
            case BottomUIType.StormTear:
                ret = PlayerData.Skill_Storm_Level > 0;
                break;
            default:
                Debug.LogError("Something wrong");
                break;
        }
        return ret;
    }

    void AdReward() {
        // Loops over SpinTear through StormTear by number, so those four enum values must stay
        // contiguous and in that order.
        for (int i = (int)BottomUIType.SpinTear; i <= (int)BottomUIType.StormTear; i++) {

            if (isDuration[i]) {
                // The flag is cleared before OnDurationEnd, so the snow/storm check there sees
                // this effect as already ended.
                isDuration[i] = false;
                // OnDurationEnd stores a fresh cooldown routine in cooltimeRoutines[i], and the
                // stop below then halts it. The reward therefore leaves no cooldown running.
                OnDurationEnd((BottomUIType)i);
            }
            isCoolTime[i] = false;

            currentWaitingTime[i] = 0;
            currentDurationTime[i] = 0;

            if (durationImage[i] != null) {
                durationImage[i].gameObject.SetActive(false);
            }

            // A locked skill keeps its overlay covering the button.
            if (IsUnlock((BottomUIType)i)) {
                if (coolTimeImage[i] != null) {
                    coolTimeImage[i].gameObject.SetActive(false);
                }
            }

            // Stops the duration loop so it cannot keep ticking and later run OnDurationEnd a
            // second time.
            if (durationRoutines[i] != null)
                StopCoroutine(durationRoutines[i]);

            if (cooltimeRoutines[i] != null) {
                StopCoroutine(cooltimeRoutines[i]);
                OnCoolTimeEnd((BottomUIType)i);
            }

            txt_Value[i].text = string.Empty;
        }

        // Recomputed once after all four slots are reset, then every counter is stored.
        FormulaDerivator.CalcHpPerCry_Processed();
        SaveAll();
    }

    void Refresh2048Panel() {
        // Element i stands for heart tier i. With HeartHighestTier 5, elements 1 to 5 unlock and 6
        // to 29 stay locked.
        for (int i = 1; i < element2048.Length; i++) {
            element2048[i].SetStage(i, MiniGameType.Heart2048);
            if (i <= PlayerData.HeartHighestTier)
                element2048[i].Unlock(true);
            else
                element2048[i].Unlock(false);
        }
    }

    void RefreshFlappyPanel() {
        for (int i = 0; i < Config.fairyVariarity; i++) {
            elementFlappy[i].SetStage(i, MiniGameType.Flappy);
            // Each fairy entry unlocks once that fairy's level is above zero.
            if (PlayerData.GetFairyLevel(i) > 0)
                elementFlappy[i].Unlock(true);
            else
                elementFlappy[i].Unlock(false);
        }
    }

    /// <summary>
    /// Starts a 300 s cooldown from zero for a mini-game; it is not tied to any duration.
    /// </summary>
    public void CoolFlappy() {
        cooltimeRoutines[(int)BottomUIType.GameFlappy] = StartCoroutine(CoolTimeRoutine(BottomUIType.GameFlappy, 0));
    }
    public void Cool2048() {
        cooltimeRoutines[(int)BottomUIType.Game2048] = StartCoroutine(CoolTimeRoutine(BottomUIType.Game2048, 0));
    }
    public void OnClickFlappyAd() {
        GiveReward actionOnSuccess = AdRewardFlappy;
        AdSystem.ShowAd(actionOnSuccess);
    }

    /// <summary>
    /// Ends the Flappy cooldown at once and hides its overlay.
    /// </summary>
    void AdRewardFlappy() {
        if (cooltimeRoutines[(int)BottomUIType.GameFlappy] != null)
            StopCoroutine(cooltimeRoutines[(int)BottomUIType.GameFlappy]);

        OnCoolTimeEnd(BottomUIType.GameFlappy);
        coolTimeImage[(int)BottomUIType.GameFlappy].gameObject.SetActive(false);
    }
    public void OnClick2048Ad() {
        GiveReward actionOnSuccess = AdReward2048;
        AdSystem.ShowAd(actionOnSuccess);
    }

    /// <summary>
    /// Ends the 2048 cooldown at once and hides its overlay.
    /// </summary>
    void AdReward2048() {
        if (cooltimeRoutines[(int)BottomUIType.Game2048] != null)
            StopCoroutine(cooltimeRoutines[(int)BottomUIType.Game2048]);

        OnCoolTimeEnd(BottomUIType.Game2048);
        coolTimeImage[(int)BottomUIType.Game2048].gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the bar instantly, with no animation.
    /// </summary>
    public void HideAllUI() {
        rect.anchoredPosition = new Vector2(0, hidePos);
    }
    public void ShowAllUI() {
        rect.anchoredPosition = new Vector2(0, showPos);
    }

    public void HideAnimation() {
        StartCoroutine(HideUIRoutine());
    }
    public void ShowAnimation() {
        StartCoroutine(ShowUIRoutine());
    }

    /// <summary>
    /// The timer is the Lerp factor, so the slide takes one second. At 0.5 s the Y position is 50 +
    /// (-70 - 50) × 0.5 = -10. Once past one second it snaps to hidePos.
    /// </summary>
    IEnumerator HideUIRoutine() {
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            if (timer > 1f) {
                rect.anchoredPosition = new Vector2(0, hidePos);
                break;
            }
            else {
                rect.anchoredPosition = new Vector2(0, Mathf.Lerp(showPos, hidePos, timer));
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same one-second slide as HideUIRoutine, in reverse.
    /// </summary>
    IEnumerator ShowUIRoutine() {
        float timer = 0f;

        while (true) {
            timer += Time.deltaTime;
            if (timer > 1f) {
                rect.anchoredPosition = new Vector2(0, showPos);
                break;
            }
            else {
                rect.anchoredPosition = new Vector2(0, Mathf.Lerp(hidePos, showPos, timer));
            }
            yield return null;
        }
    }
    public void OnClickSpinTutorial() {
        // The saved flag keeps CheckSpinTutorial from showing the panel again.
        PlayerPrefs.SetInt("spintuto", 1);
        PlayerPrefs.Save();
        HidablePanel.Hide(spinTutorialPanel);
        // Assumes the tutorial routine was started, which happens only when CheckSpinTutorial
        // showed the panel.
        StopCoroutine(spinTutorialRoutine);
    }
    public void CheckSpinTutorial() {
        NoticeOnSpin(false);
        // The tutorial text is chosen by PlayerData.Language, with Korean or English text.
        if (PlayerPrefs.GetInt("spintuto", 0) == 0) {
            HidablePanel.Show(spinTutorialPanel);
            txt_spinTutorial.text = PlayerData.Language == LanguageType.Korean ? "스핀 눈물 스킬을 사용하면\n자동으로 눈물이 나오고\n치유력을 얻을 수 있습니다." : "You can get healing power\nby automatic tears\nwhen using 'Spin Tear' skill.";
            spinTutorialRoutine = StartCoroutine(FingerSwipeRoutine());
        }
    }

    /// <summary>
    /// Each cycle puts the finger at x -300, then moves it 10% of the remaining distance toward x
    /// 300 every frame for one second. The distance covered depends on frame rate. It loops until
    /// stopped.
    /// </summary>
    IEnumerator FingerSwipeRoutine() {
        Vector2 posTo = new Vector2(300, 240);
        while (true) {
            float timer = 0f;
            finger.rectTransform.anchoredPosition = new Vector2(-300, 240);
            while (true) {
                timer += Time.deltaTime;
                if (timer > 1f) {
                    break;
                }
                else {
                    finger.rectTransform.anchoredPosition = Vector2.Lerp(finger.rectTransform.anchoredPosition, posTo, 0.1f);
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// A repeated call resets the color and timer of the running fade instead of starting a second
    /// routine.
    /// </summary>
    public void SnowBlink() {
        img_snowBlink.color = new Color(0.4f, 0.4f, 0.4f, 1f);

        snowBlinkTimer = 0;
        if (!snowBlinkAlive)
            StartCoroutine(SnowBlinkRoutine());
    }

    /// <summary>
    /// Each frame moves the color 10% toward clear; after 0.8 s it snaps fully clear and releases
    /// the alive flag.
    /// </summary>
    IEnumerator SnowBlinkRoutine() {
        snowBlinkAlive = true;
        while (true) {
            snowBlinkTimer += Time.deltaTime;
            img_snowBlink.color = Color.Lerp(img_snowBlink.color, Color.clear, 0.1f);

            if (snowBlinkTimer > 0.8f) {
                img_snowBlink.color = Color.clear;
                break;
            }

            yield return null;
        }
        snowBlinkAlive = false;
    }

    /// <summary>
    /// Same single-routine flash as SnowBlink, on the spin image.
    /// </summary>
    public void SpinBlink() {
        img_spinBlink.color = new Color(0.4f, 0.4f, 0.4f, 1f);

        spinBlinkTimer = 0;
        if (!spinBlinkAlive)
            StartCoroutine(SpinBlinkRoutine());
    }

    IEnumerator SpinBlinkRoutine() {
        spinBlinkAlive = true;
        while (true) {
            spinBlinkTimer += Time.deltaTime;
            img_spinBlink.color = Color.Lerp(img_spinBlink.color, Color.clear, 0.1f);

            if (spinBlinkTimer > 0.8f) {
                img_spinBlink.color = Color.clear;
                break;
            }

            yield return null;
        }
        spinBlinkAlive = false;
    }

    /// <summary>
    /// Toggles the notice badge; opening a panel calls these with false.
    /// </summary>
    public void NoticeOnFlappy(bool isActive) {
        noticeFlappy.SetActive(isActive);
    }
    public void NoticeOn2048(bool isActive) {
        notice2048.SetActive(isActive);
    }
    public void NoticeOnSpin(bool isActive) {
        noticeSpin.SetActive(isActive);
    }
}
