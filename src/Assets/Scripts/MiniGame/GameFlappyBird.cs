/*
 * Runs a flappy-style minigame, from choosing a stage and fairy through play to the reward screen.
 * OnClickSelectStage and the fairy arrows pick a start stage and an unlocked fairy.
 * OnClickSelectFairy then calls GameSet, which spawns the fairy and three obstacles, and GameStart
 * turns on gravity and starts the ObstacleMove coroutine. The spawned MiniGameFairy calls back
 * OnGetHeart, OnGetPrimeHeart and OnDie as it touches things, and OnDie leads to GameOver, which
 * pays out the accumulated hp and jewels. Two stage counters run separately: currentStage sets the
 * speed and rises on each prime heart, while currentCreatingStage rises as obstacles are generated
 * ahead of the fairy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFlappyBird : MonoBehaviour
{
    /// <summary>
    /// Stage in play; it sets the obstacle speed, is passed to each new obstacle, and goes up by
    /// one per prime heart collected, capped at 9.
    /// </summary>
    private int currentStage;
    /// <summary>
    /// Stage chosen on the select screen; it stays fixed for the run and picks the clear reward in
    /// GameOver.
    /// </summary>
    private int startStage;
    /// <summary>
    /// Stage used to generate obstacles; it runs ahead of currentStage because obstacles are
    /// created before the fairy reaches them.
    /// </summary>
    private int currentCreatingStage;
    /// <summary>
    /// Set by the first prime heart of a run; it decides between the clear and fail endings and
    /// whether the stage reward is paid.
    /// </summary>
    private bool isClear;

    public HidablePanel selectStagePanel;
    public HidablePanel selectFairyPanel;

    private Coroutine obstacleRoutine;

    private List<GameObject> effectPool = new List<GameObject>();
    private int currentSelectedFairy;

    // select fairy panel
    public Image img_FairyBody;
    public Image img_FairyStaff;
    public Image img_FairyHat;
    public Image img_FairyWingL;
    public Image img_FairyWingR;
    public Text txt_FairyName;

    // Game Panel
    public GameObject prefabHeartImage;
    public Transform effectParent;
    public RectTransform heartTargetTr;
    public Text txt_AccumulateHp;
    private Coroutine heartGetAnimationRoutine;
    private Coroutine fingerRoutine;
    public TextEffect effect_Jewel;
    public TextEffect effect_Hp;

    // game over panel
    public HidablePanel gameOverPanel;
    private SimpleHP accumulateHp;
    private int accumulateJewel;
    public Text txt_RewardHp;
    public Text txt_RewardJewel;

    // game texts
    public Text txt_Obstacle;
    public Text txt_Best;
    public Text txt_Clear;
    public Text txt_BigClear;
    public Text txt_EndTitle;

    public Transform obstacleParent;
    public GameObject prefab_fairy;

    public HidablePanel beforeStartPanel;

    private MiniGameFairy fairy;
    private List<FlappyObstacle> obstacleList = new List<FlappyObstacle>();
    /// <summary>
    /// Obstacles made so far in currentCreatingStage, compared with Config.obstacleCount to place
    /// the prime heart and to advance the stage.
    /// </summary>
    private int currentStageObstacleCounter;
    /// <summary>
    /// Total obstacles across stages, including the three pre-spawned ones, which is why every
    /// display subtracts 3.
    /// </summary>
    private int accumulateObstacleCounter;
    private int best;

    // obstacles
    public GameObject prefab_NormalObstacle;
    public GameObject prefab_DoubleObstacle;
    public GameObject prefab_NormalHeart;
    public GameObject prefab_PrimeHeart;

    // tutorial
    public RectTransform finger;

    public void OnClickSelectStage(int index)
    {
        this.currentStage = index;
        this.startStage = index;
        this.currentCreatingStage = this.currentStage;
        HidablePanel.Hide(this.selectStagePanel);
        HidablePanel.Show(this.selectFairyPanel);

        // Zero is also the default, so a fairy index of 0 falls through to a search for the lowest
        // unlocked fairy, which may be 0 itself.
        if (this.currentSelectedFairy == 0)
        {
            for (int i = 0; i < Config.fairyVariarity; i++)
            {
                if (PlayerData.GetFairyLevel(i) > 0)
                {
                    this.currentSelectedFairy = i;
                    break;
                }
            }
        }

        this.RefreshFairy();
    }

    public void OnClickFairyRight()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        // With fewer than two unlocked fairies there is nothing to step to, so the loop below is
        // skipped.
        if (PlayerData.unlockFairyCount < 2)
        {
            return;
        }

        int fairyIndex = this.currentSelectedFairy;
        // Steps forward with wrap-around until a fairy with level above 0 is found; for example,
        // with 5 fairies and current 4, it tries 0 next.
        while (true)
        {
            fairyIndex++;
            if (fairyIndex >= Config.fairyVariarity)
            {
                fairyIndex -= Config.fairyVariarity;
            }
            if (PlayerData.GetFairyLevel(fairyIndex) > 0)
            {
                break;
            }
        }
        this.currentSelectedFairy = fairyIndex;

        this.RefreshFairy();
    }

    public void OnClickFairyLeft()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        if (PlayerData.unlockFairyCount < 2)
        {
            return;
        }

        int fairyIndex = this.currentSelectedFairy;
        // Mirror of the right arrow: with 5 fairies, stepping left from 0 wraps to 4.
        while (true)
        {
            fairyIndex--;
            if (fairyIndex < 0)
            {
                fairyIndex += Config.fairyVariarity;
            }
            if (PlayerData.GetFairyLevel(fairyIndex) > 0)
            {
                break;
            }
        }
        this.currentSelectedFairy = fairyIndex;

        this.RefreshFairy();
    }

    private void RefreshFairy()
    {
        this.txt_FairyName.text = LanguageManager.fairyName[this.currentSelectedFairy, (int)PlayerData.Language];
        this.img_FairyBody.sprite = FairyManager.instance.fairySprite[this.currentSelectedFairy];

        int hatIndex = PlayerData.Collection_GetEquip(this.currentSelectedFairy, CostumeType.Hat);
        // -1 means no hat is equipped; the hat image is hidden by a clear colour, while staff and
        // wings below fall back to default sprites.
        if (hatIndex != -1)
        {
            this.img_FairyHat.color = Color.white;
            this.img_FairyHat.sprite = FairyManager.instance.hats[hatIndex];
        }
        else
        {
            this.img_FairyHat.color = Color.clear;
        }

        int staffIndex = PlayerData.Collection_GetEquip(this.currentSelectedFairy, CostumeType.Staff);
        if (staffIndex != -1)
        {
            this.img_FairyStaff.sprite = FairyManager.instance.staffs[staffIndex];
        }
        else
        {
            this.img_FairyStaff.sprite = FairyManager.instance.defaultStaff;
        }

        int wingIndex = PlayerData.Collection_GetEquip(this.currentSelectedFairy, CostumeType.Wing);
        if (wingIndex != -1)
        {
            this.img_FairyWingL.sprite = FairyManager.instance.wingsL[wingIndex];
            this.img_FairyWingR.sprite = FairyManager.instance.wingsR[wingIndex];
        }
        else
        {
            this.img_FairyWingL.sprite = FairyManager.instance.defaultWingL;
            this.img_FairyWingR.sprite = FairyManager.instance.defaultWingR;
        }
    }

    public void OnClickSelectFairy()
    {
        HidablePanel.Hide(this.selectFairyPanel);
        GameManager.instance.StartFlappy();
        // GameSet spawns the fairy with gravity 0 and shows the pre-start panel, so play waits for
        // GameStart.
        this.GameSet();
    }

    public void OnGetHeart(Vector3 position)
    {
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_FlappyGetHeart);

        // Range(0,10) gives 0 to 9, so values 0 and 1 give a one-in-five chance of an extra jewel
        // per heart.
        if (Random.Range(0, 10) < 2)
        {
            this.accumulateJewel += 1;
            this.effect_Jewel.gameObject.SetActive(true);
            this.effect_Jewel.Emit(string.Empty, Camera.main.WorldToScreenPoint(position) + new Vector3(0f, 50f, 0f));
        }

        // The reward grows with progress: the per-second hp is multiplied by 15 × (1 + count ×
        // 0.008), truncated; at count 50 that is 15 × 1.4 = 21, and at 125 it is 30.
        SimpleHP hp = PlayerData.fairy_HpPerSecond[this.currentSelectedFairy].Clone().Mult((int)(15f * (1f + this.accumulateObstacleCounter * 0.008f)));
        this.accumulateHp.Add(hp);
        this.txt_AccumulateHp.text = this.accumulateHp.ToString();
        this.effect_Hp.gameObject.SetActive(true);
        this.effect_Hp.Emit(hp.ToString(), Camera.main.WorldToScreenPoint(position));
        this.StartCoroutine(this.HeartLerpRoutine(position));
    }

    /// <summary>
    /// Flies a UI heart from the pickup's screen position to the hp counter over one second, then
    /// pulses the counter.
    /// </summary>
    private IEnumerator HeartLerpRoutine(Vector3 itemPos)
    {
        Transform effectObject = Instantiate(this.prefabHeartImage, this.effectParent).transform;
        this.effectPool.Add(effectObject.gameObject);
        float timer = 0f;
        effectObject.position = Camera.main.WorldToScreenPoint(itemPos);

        while (true)
        {
            timer += Time.deltaTime;
            // Moves 10% of the remaining distance each frame, so the heart eases in rather than
            // moving at constant speed.
            effectObject.position = Vector2.Lerp(effectObject.position, heartTargetTr.position, 0.1f);
            // Shrinks by 0.6 per second, so after the one-second flight the scale is about 0.4.
            effectObject.localScale -= new Vector3(Time.deltaTime, Time.deltaTime, Time.deltaTime) * 0.6f;

            if (timer > 1f)
            {
                Destroy(effectObject.gameObject);
                this.effectPool.RemoveAt(0);
                break;
            }

            yield return null;
        }

        // Stops an earlier pulse first so that two routines never set the counter's scale at once.
        if (this.heartGetAnimationRoutine != null)
        {
            this.StopCoroutine(this.heartGetAnimationRoutine);
        }
        this.heartGetAnimationRoutine = this.StartCoroutine(this.GetAnimationRoutine(this.heartTargetTr));
    }

    /// <summary>
    /// Scale rises at 3 units per second until the timer passes 0.3 (about 1.3×), then falls at 1
    /// unit per second back toward 1.
    /// </summary>
    private IEnumerator GetAnimationRoutine(RectTransform rectTr)
    {
        float timer = 0f;
        while (true)
        {
            timer += Time.deltaTime * 3f;
            rectTr.localScale = new Vector3(1f + timer, 1f + timer, 1f + timer);
            if (timer > 0.3f)
            {
                break;
            }
            yield return null;
        }

        while (true)
        {
            timer -= Time.deltaTime;
            rectTr.localScale = new Vector3(1f + timer, 1f + timer, 1f + timer);
            if (timer < 0f)
            {
                break;
            }
            yield return null;
        }
    }

    public void OnGetPrimeHeart()
    {
        SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_StageClear);

        // Caps currentStage at 9, the same cap used for currentCreatingStage, to keep the
        // stage-indexed Config arrays in range.
        if (this.currentStage < 9)
        {
            this.currentStage++;
        }

        // Only the first prime heart of a run plays the big clear text; later ones still advance
        // the stage.
        if (!this.isClear)
        {
            this.StartCoroutine(this.ClearTextRoutine());
            this.isClear = true;
        }
    }

    /// <summary>
    /// Fades the big clear text in over 1 s, holds it 2 s, fades it out over about 0.2 s, and then
    /// leaves a small "Clear!" label.
    /// </summary>
    private IEnumerator ClearTextRoutine()
    {
        this.txt_BigClear.rectTransform.localScale = Vector3.one;
        float timer = 0f;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer > 1f)
            {
                this.txt_BigClear.color = Color.white;
                break;
            }
            this.txt_BigClear.color = new Color(1f, 1f, 1f, timer);
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        timer = 1f;

        while (true)
        {
            timer -= Time.deltaTime * 5f;
            if (timer < 0f)
            {
                this.txt_BigClear.color = Color.clear;
                break;
            }
            this.txt_BigClear.color = new Color(1f, 1f, 1f, timer);
            yield return null;
        }

        this.txt_Clear.text = "Clear!";
    }

    public void OnDie()
    {
        this.StopCoroutine(this.obstacleRoutine);
        this.GameOver();
    }

    #region GAME SET

    private void GameOver()
    {
        SoundManager.instance.StopBgm();

        if (this.isClear)
        {
            // The stage reward is keyed by the start stage, not by how far the run got.
            this.accumulateJewel += Config.flappyReward[startStage];
            this.txt_EndTitle.text = "STAGE CLEAR";
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_StageSuccess);
        }
        else
        {
            this.txt_EndTitle.text = "GAME OVER";
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_StageFail);
        }

        // best already includes any record loaded in GameSet, so writing it here never lowers the
        // stored value.
        PlayerPrefs.SetInt("best_fl", this.best);

        HidablePanel.Show(this.gameOverPanel);

        this.txt_RewardHp.text = this.accumulateHp.ToString();
        this.txt_RewardJewel.text = this.accumulateJewel.ToString();

        PlayerData.GainHp(this.accumulateHp);
        PlayerData.Jewel += this.accumulateJewel;

        // Restores the camera that GameStart switched off.
        PerspectiveCameraControl.On();
    }

    public void ClearEverything()
    {
        Destroy(this.fairy.gameObject);
        // Emptying the list makes the next GameSet place its first obstacle at x = 10 again.
        this.obstacleList.Clear();

        for (int i = this.obstacleParent.childCount-1; i >= 0; i--)
        {
            Destroy(this.obstacleParent.GetChild(i).gameObject);
        }
    }

    public void GameSet()
    {
        this.accumulateHp = new SimpleHP(0);
        this.txt_AccumulateHp.text = this.accumulateHp.ToString();
        this.accumulateJewel = 0;

        this.accumulateObstacleCounter = 0;
        this.currentStageObstacleCounter = 0;
        this.isClear = false;

        this.fairy = Instantiate(this.prefab_fairy, new Vector3(-5f, 0f, 0f), Quaternion.identity).GetComponent<MiniGameFairy>();
        this.fairy.Init(this, this.currentSelectedFairy);

        // Counts the obstacles of all earlier stages so the score continues from the chosen stage;
        // for example, with counts 10 and 12, starting at stage 2 gives 22.
        for (int i = 0; i < this.currentStage; i++)
        {
            this.accumulateObstacleCounter += Config.obstacleCount[i];
        }
        // Three obstacles are kept alive at a time; ObstacleMove replaces each one as it leaves,
        // so this starting count is the steady count.
        for (int i = 0; i < 3; i++)
        {
            this.CreateObstacleObject();
        }

        // The three pre-spawned obstacles have already added 3 to the counter, so the score shown
        // is the counter minus 3.
        this.best = Mathf.Max(this.accumulateObstacleCounter - 3, PlayerPrefs.GetInt("best_fl", 0));
        this.txt_Obstacle.text = (this.accumulateObstacleCounter - 3).ToString();
        this.txt_Best.text = "BEST : " + this.best.ToString();

        this.txt_Clear.text = string.Empty;
        HidablePanel.Show(this.beforeStartPanel);

        this.OnShowTutorial();

        // Zero gravity keeps the fairy hovering while the pre-start panel is shown.
        this.fairy.SetGravity(0f);
    }

    public void GameStart()
    {
        PerspectiveCameraControl.Off();
        HidablePanel.Hide(this.beforeStartPanel);
        this.fairy.SetGravity(Config.flappyGravityScale);
        this.fairy.Jump();
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_FlappyStart);
        // The handle is kept so OnDie can stop the obstacle movement.
        this.obstacleRoutine = this.StartCoroutine(this.ObstacleMove());
    }

    public void OnClickBg()
    {
        this.fairy.Jump();

        SoundManager.instance.PlayFx(SoundManager.instance.sfx_FlappyJump);
    }

    #endregion

    #region OBSTACLE ROUTINE

    private IEnumerator ObstacleMove()
    {
        float speed = 0f;

        while (true)
        {
            // Read on every frame, so a stage raised by a prime heart changes the speed at once.
            speed = Config.obstacleSpeed * Config.obstacleSpeedRate[this.currentStage];

            for (int i = 0; i < this.obstacleList.Count; i++)
            {
                this.obstacleList[i].transform.Translate(-Time.deltaTime * speed, 0, 0);
            }

            // Only the front obstacle is checked; once it passes x = -12 it is destroyed and a new
            // one is added at the back, which keeps the count at three.
            if (this.obstacleList[0].transform.position.x < -12f)
            {
                Destroy(this.obstacleList[0].gameObject);
                this.obstacleList.RemoveAt(0);
                this.CreateObstacleObject();
            }

            yield return null;
        }
    }

    private FlappyObstacle CreateObstacleObject()
    {
        FlappyObstacle obstacle;

        GameObject heartPrefab = null;
        // True for the last obstacle of the creating stage; for example, with a count of 10 this
        // happens when 9 have been made, and that obstacle carries the prime heart.
        bool primeHeart = this.currentStageObstacleCounter + 1 == Config.obstacleCount[currentCreatingStage];

        // From doubleObstacleStage onward, one in five obstacles is a double obstacle with a
        // normal heart, but never the one that must carry the prime heart.
        if (this.currentCreatingStage >= Config.doubleObstacleStage && (Random.Range(0, 5) == 0) && !primeHeart)
        {
            obstacle = Instantiate(this.prefab_DoubleObstacle, this.obstacleParent).GetComponent<FlappyObstacle>();
            heartPrefab = this.prefab_NormalHeart;
        }
        else
        {
            obstacle = Instantiate(this.prefab_NormalObstacle, this.obstacleParent).GetComponent<FlappyObstacle>();
            if (primeHeart)
            {
                heartPrefab = this.prefab_PrimeHeart;
            }
            else if (Random.Range(0, 2) == 0)
            {
                heartPrefab = this.prefab_NormalHeart;
            }
        }

        obstacle.Init(this.currentStage, heartPrefab, FairyManager.instance.sprites_Flower[this.currentCreatingStage]);

        // The first obstacle starts at a fixed x = 10; each later one is placed one scaled
        // interval to the right of the last, at a random height between -5 and 5.
        if (this.obstacleList.Count < 1)
        {
            obstacle.transform.position = new Vector3(10, 0, 0);
        }
        else
        {
            Vector3 nextPos = this.obstacleList[this.obstacleList.Count - 1].transform.position + new Vector3(Config.obstacleInterval * Config.obstacleIntervalRate[currentCreatingStage], 0, 0);
            nextPos.y = Random.Range(-5f, 5f);
            obstacle.transform.position = nextPos;
        }

        this.currentStageObstacleCounter++;
        this.accumulateObstacleCounter++;
        this.txt_Obstacle.text = (this.accumulateObstacleCounter - 3).ToString();
        this.best = Mathf.Max(this.accumulateObstacleCounter - 3, this.best);
        this.txt_Best.text = "BEST : " + this.best.ToString();

        // After the last obstacle of a stage, the counter wraps and generation moves to the next
        // stage; stage 9 never advances, so its counter keeps growing.
        if (this.currentCreatingStage < 9 && this.currentStageObstacleCounter >= Config.obstacleCount[this.currentCreatingStage])
        {
            this.currentStageObstacleCounter -= Config.obstacleCount[this.currentCreatingStage];
            this.currentCreatingStage++;
        }

        this.obstacleList.Add(obstacle);

        return obstacle;
    }

    #endregion

    #region TUTORIAL

    private void OnShowTutorial()
    {
        if (this.fingerRoutine != null)
        {
            this.StopCoroutine(this.fingerRoutine);
        }
        this.fingerRoutine = this.StartCoroutine(this.FingerRoutine(new Vector2(0f, 0f)));
    }

    /// <summary>
    /// Repeats every second: the finger restarts 10 units below the target at full size, eases up
    /// and shrinks to 0.9; it loops until the coroutine is stopped.
    /// </summary>
    private IEnumerator FingerRoutine(Vector2 targetPos)
    {
        while (true)
        {
            float timer = 0f;
            this.finger.anchoredPosition = targetPos - new Vector2(0, 10);
            this.finger.localScale = Vector3.one;

            while (true)
            {
                timer += Time.deltaTime;
                if (timer > 1f)
                {
                    break;
                }
                this.finger.anchoredPosition = Vector2.Lerp(this.finger.anchoredPosition, targetPos, 0.1f);
                this.finger.localScale = new Vector3(1f - timer * 0.1f, 1f - timer * 0.1f, 1f);
                yield return null;
            }
        }
    }

    #endregion
}
