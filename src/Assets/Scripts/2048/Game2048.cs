/*
 * Runs a 2048-style sliding tile minigame inside a hidable UI panel, from stage start through
 * swipe input to the reward screen. GameStart builds a 3x3 or 4x4 board, places two starting tiles
 * and starts a coroutine that turns each finished touch into a direction. InputHandle passes that
 * direction to one of four slide routines, which move and merge Slot2048 objects in the shared
 * gameBoard array and add score through GetScore. When anything moved, a new tile spawns, and when
 * no move is left GameOver pays out hearts and jewels. Exit2048 destroys the tile objects and
 * hands control back to the game manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game2048 : HidablePanel
{
    public GameObject prefab_Slot;

    /// <summary>
    /// One sprite per stage, picked by stageIndex when each tile is created, so every tile in a
    /// stage shares the same picture.
    /// </summary>
    public Sprite[] heartSprites = new Sprite[30];

    public Image img_Gauge;
    public Image img_JewelGauge;
    public HidablePanel gameOverPanel;
    public HidablePanel tutorialPanel;
    public Animator clearAnimator;
    public Animator jewelAnimator;

    public Text txt_Best;
    public Text txt_Current;
    public Text txt_CurrentReward;
    public Text txt_Goal;

    /// <summary>
    /// Score state for one run: best is loaded from and saved to PlayerPrefs per board size.
    /// current is the sum of merged tile numbers. jewelCounter counts merges toward the next jewel,
    /// currentGainJewel counts jewels earned this run, and combinePerJewel is the number of merges
    /// each jewel costs.
    /// </summary>
    int best;
    int current;
    int jewelCounter;
    int currentGainJewel;
    int combinePerJewel;


    public GameObject slots3;
    public GameObject slots4;

    /// <summary>
    /// Used as the tile animation time for merges and as the per-frame lerp fraction in the
    /// tutorial finger animation.
    /// </summary>
    public const float slotMoveTime = 0.1f;

    /// <summary>
    /// Maps a column x and row y to an anchored UI position; row 0 is the top and rows go down the
    /// screen. On 3x3, column 2 gives -210+420=210 and row 2 gives 160-420=-260; on 4x4, column 3
    /// gives 237 and row 3 gives -288. Any other board size returns the origin.
    /// </summary>
    public Vector2 GetPosition(int x, int y)
    {
        Vector2 result = Vector2.zero;
        if (boardSize == 3)
        {
            result = new Vector2((-210 + (x * nodeInterval3)), (nodeTop3 - (y * nodeInterval3)));
        }
        else if (boardSize == 4)
        {
            result = new Vector2((-237 + (x * nodeInterval4)), (nodeTop4 - (y * nodeInterval4)));
        }
        return result;
    }
    const int nodeInterval3 = 210;
    const int nodeTop3 = 160;

    const int nodeInterval4 = 158;
    const int nodeTop4 = 186;

    /// <summary>
    /// Indexed as [row, column] by every slide routine, CreateNewElement and MoveSlot; a null cell
    /// is empty. IsGameOver's empty check and NextTurn walk it with swapped loop names, which is
    /// harmless because they visit every cell.
    /// </summary>
    Slot2048[,] gameBoard;
    int boardSize;

    int stageIndex;

    /// <summary>
    /// Latches true the first time the score reaches the stage goal and stays true for the rest of
    /// the run, even though play continues.
    /// </summary>
    bool isClear;

    Coroutine inputRoutine;

    protected override void Awake()
    {
        rect = GetComponent<RectTransform>();
        originPos = rect.anchoredPosition;
    }

    /// <summary>
    /// Resets the run state, shows the panel, builds the board, places the starting tiles and then
    /// starts reading input. FirstTurn has to run after gameBoard and boardSize are set, because
    /// CreateNewElement writes into the board.
    /// </summary>
    public void GameStart(int stageIndex_)
    {
        stageIndex = stageIndex_;

        GameManager.instance.Start2048();

        Hide(selectStagePanel);

        isClear = false;

        current = 0;

        txt_CurrentReward.text = "0";
        txt_Current.text = current.ToString();
        txt_Goal.text = Config.life2048[stageIndex].ToString();
        
        img_Gauge.fillAmount = (float)current / (float)Config.life2048[stageIndex];

        Show();

        // Odd stage indices get a 3x3 board and even ones a 4x4 board. The matching slot
        // background is switched on.
        if (stageIndex % 2 == 1)
        {
            gameBoard = new Slot2048[3, 3];
            slots3.SetActive(true);
            slots4.SetActive(false);
        }
        else
        {
            gameBoard = new Slot2048[4, 4];
            slots3.SetActive(false);
            slots4.SetActive(true);
        }

        // boardSize drives every loop bound, the position table, the high score key and the tile
        // scale from here on.
        boardSize = gameBoard.GetLength(0);

        // LOAD HIGHSCORE
        best = PlayerPrefs.GetInt("2048b" + boardSize, 0);
        txt_Best.text = "BEST : " + best.ToString();

        currentGainJewel = 0;
        jewelCounter = 0;
        // Example: on 3x3, 30 merges fill the jewel gauge once; on 4x4 it takes 100.
        combinePerJewel = boardSize == 3 ? 30 : 100;
        img_JewelGauge.fillAmount = (float)jewelCounter / combinePerJewel;

        FirstTurn();

        // The tutorial shows only on the first run ever, because the flag is written before it is
        // shown.
        if (PlayerPrefs.GetInt("tuto2048", 0) == 0)
        {
            PlayerPrefs.SetInt("tuto2048", 1);
            Show(tutorialPanel);
            OnShowTutorial();
        }

        inputRoutine = StartCoroutine(InputRoutine());
        PerspectiveCameraControl.Off();
    }

    /// <summary>
    /// Tracks only the first touch. Its start and latest positions are remembered while a finger is
    /// down, and the swipe is handled on the first frame with no touches. A touch that never moves
    /// gives a zero delta, which CalcDirection turns into None.
    /// </summary>
    IEnumerator InputRoutine()
    {
        bool isTouching = false;
        Vector3 startPos = Vector3.zero;
        Vector3 lastPos = Vector3.zero;
        while (true)
        {
            if (Input.touchCount > 0)
            {
                if (isTouching)
                {
                    lastPos = Input.GetTouch(0).position;
                }
                else
                {
                    isTouching = true;
                    startPos = Input.GetTouch(0).position;
                    lastPos = startPos;
                }
            }
            else
            {
                if (isTouching)
                {
                    Vector3 deltaPos = lastPos - startPos;
                    isTouching = false;

                    InputHandle(CalcDirection(deltaPos));
                }
            }
            yield return null;
        }
    }

    const float directionThreshold = 10.0f;
    /// <summary>
    /// Picks the dominant axis and needs more than 10 units on it. For example, (30, 5) gives
    /// Right, (8, 2) gives None, and an exact tie such as (20, 20) falls to the vertical branch and
    /// gives Up.
    /// </summary>
    Direction CalcDirection(Vector3 directionVector)
    {
        Direction direction = Direction.None;
        if (Mathf.Abs(directionVector.x) > Mathf.Abs(directionVector.y))
        {
            if (directionVector.x > directionThreshold)
            {
                direction = Direction.Right;
            }
            if (directionVector.x < -directionThreshold)
            {
                direction = Direction.Left;
            }
        }
        else
        {
            if (directionVector.y > directionThreshold)
            {
                direction = Direction.Up;
            }
            if (directionVector.y < -directionThreshold)
            {
                direction = Direction.Down;
            }
        }
        return direction;
    }

    /// <summary>
    /// A move is still possible if any cell is empty or two neighbours in a row or column match
    /// under IsSame. The neighbour checks run only after the first loop has proved that no cell is
    /// null.
    /// </summary>
    bool IsGameOver()
    {
        for (int y = 0; y < boardSize; y++)
        {
            for (int x = 0; x < boardSize; x++)
            {
                if (gameBoard[x, y] == null)
                    return false;
            }
        }

        for (int y = 0; y < boardSize; y++)
        {
            for (int x = 1; x < boardSize; x++)
            {
                if (gameBoard[y, x].IsSame(gameBoard[y, x - 1]))
                    return false;
            }
        }

        for (int x = 0; x < boardSize; x++)
        {
            for (int y = 1; y < boardSize; y++)
            {
                if (gameBoard[y, x].IsSame(gameBoard[y - 1, x]))
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Starts with two tiles of 2 in the top row, columns 0 and 2, which is the same pair the
    /// tutorial finger swipes across.
    /// </summary>
    void FirstTurn()
    {
        CreateNewElement(0, 0, 2);
        CreateNewElement(2, 0, 2);
    }

    /// <summary>
    /// Lets every existing tile run its own turn step, then spawns one tile in a random empty cell.
    /// The first pass counts empty cells, and the second pass walks them in the same order until
    /// the chosen index is reached.
    /// </summary>
    void NextTurn()
    {
        int space = 0;
        for (int y = 0; y < boardSize; y++)
        {
            for (int x = 0; x < boardSize; x++)
            {
                if (gameBoard[x, y] == null)
                {
                    space++;
                    continue;
                }
                gameBoard[x, y].NextTurn();
            }
        }

        // Random.Range with ints excludes the upper bound, so createIndex ranges over 0 to
        // space-1.
        int createIndex = Random.Range(0, space);
        space = 0;
        for (int y = 0; y < boardSize; y++)
        {
            for (int x = 0; x < boardSize; x++)
            {
                if (gameBoard[x, y] == null)
                {
                    if (space == createIndex)
                    {
                        // Random.Range(0, 10) equals 0 one time in ten, so 10% of new tiles are 4
                        // and the rest are 2. Arguments are passed as (y, x) because
                        // CreateNewElement writes gameBoard[y, x], which lands in the cell counted
                        // here as gameBoard[x, y].
                        CreateNewElement(y, x, Random.Range(0, 10) == 0 ? 4 : 2);
                        return;
                    }
                    space++;
                }
            }
        }
    }

    /// <summary>
    /// Takes a column and row, spawns the slot prefab under this panel, places it and stores it at
    /// gameBoard[row, column].
    /// </summary>
    void CreateNewElement(int x, int y, int value)
    {
        gameBoard[y, x] = Instantiate(prefab_Slot, transform).GetComponent<Slot2048>();
        gameBoard[y, x].GetComponent<RectTransform>().anchoredPosition = GetPosition(x, y);
        // Tiles are drawn at 0.75 scale on the 4x4 board so they fit its tighter 158-unit spacing.
        gameBoard[y, x].Init(heartSprites[stageIndex], value, boardSize == 4 ? 0.75f : 1f);
    }

    /// <summary>
    /// The slide routines return -1 when nothing moved, 0 when tiles only slid, and otherwise the
    /// number of merges made. Sounds, jewel progress and a new tile happen only when something
    /// moved, but the game-over check runs after every swipe, including ones that did nothing.
    /// </summary>
    void InputHandle(Direction d)
    {
        int eventCount = -1;
        switch (d)
        {
            case Direction.None:
                eventCount = -1;
                break;
            case Direction.Left:
                eventCount = Left();
                break;
            case Direction.Right:
                eventCount = Right();
                break;
            case Direction.Up:
                eventCount = Up();
                break;
            case Direction.Down:
                eventCount = Down();
                break;
            default:
                Debug.LogError("Wrong");
                break;
        }

        if (eventCount != -1)
        {
            SoundManager.instance.PlayFx(SoundManager.instance.sfx_2048Drag);
            if (eventCount > 0)
            {
                // Combine
                SoundManager.instance.PlayFx(SoundManager.instance.sfx_2048Combine);
            }

            // At most one jewel is granted per swipe. For example, with 30 per jewel, 29 + 2
            // merges gives 31, which grants one jewel and leaves 1.
            jewelCounter += eventCount;
            if (jewelCounter >= combinePerJewel)
            {
                SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
                jewelCounter -= combinePerJewel;
                currentGainJewel++;
                jewelAnimator.Play("GetJewel");
            }
            img_JewelGauge.fillAmount = (float)jewelCounter / combinePerJewel;

            NextTurn();
        }

        if (IsGameOver())
        {
            GameOver();
        }
    }

    public HidablePanel selectStagePanel;
    public Text txt_RewardHeart;
    public Text txt_RewardJewel;
    public Text txt_EndTitle;
    /// <summary>
    /// Stops input, saves the best score for this board size and pays rewards. Hearts scale with
    /// the final score. Jewels earned by merges are always added, and a cleared stage adds its own
    /// stage reward on top. The on-screen jewel figure shows the sum of both.
    /// </summary>
    public void GameOver()
    {
        StopCoroutine(inputRoutine);

        PlayerPrefs.SetInt("2048b" + boardSize, best);
        PlayerPrefs.Save();

        Show(gameOverPanel);
        SimpleHP rewardHp = PlayerData.hpPerCry_Original.Clone().Mult(current);
        PlayerData.GainHp(rewardHp);
        txt_RewardHeart.text = rewardHp.ToString();

        SoundManager.instance.StopBgm();
        if (isClear)
        {
            PlayerData.Jewel += Config.reward2048[stageIndex];
            txt_RewardJewel.text = (Config.reward2048[stageIndex] + currentGainJewel).ToString();
            txt_EndTitle.text = "STAGE CLEAR";
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_StageSuccess);
        }
        else
        {
            txt_RewardJewel.text = currentGainJewel.ToString();
            txt_EndTitle.text = "GAME OVER";
            SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_StageFail);
        }
        PlayerData.Jewel += currentGainJewel;

        PerspectiveCameraControl.On();
    }

    public void Exit2048()
    {
        for (int y = 0; y < boardSize; y++)
        {
            for (int x = 0; x < boardSize; x++)
            {
                if (gameBoard[x, y] != null)
                {
                    Destroy(gameBoard[x, y].gameObject);
                }
            }
        }

        GameManager.instance.End2048();
        BottomUIManager.instance.Cool2048();
        Hide();
    }

    /// <summary>
    /// Called with the merged tile's Number right after TryCombine succeeds. Best is updated live,
    /// so GameOver only has to save it.
    /// </summary>
    void GetScore(int amount)
    {
        current += amount;
        txt_CurrentReward.text = PlayerData.hpPerCry_Original.Clone().Mult(current).ToString();
        txt_Current.text = current.ToString();
        if (current > best)
        {
            best = current;
            txt_Best.text = "BEST : " + best.ToString();
        }
        // Once the goal is reached the gauge is pinned full and the clear effect plays once,
        // because isClear then skips this whole block.
        if (!isClear)
        {
            if (current >= Config.life2048[stageIndex])
            {
                isClear = true;
                txt_Goal.text = "Clear";
                img_Gauge.fillAmount = 1;
                clearAnimator.Play("Effecting");
            }
            else
            {
                img_Gauge.fillAmount = (float)current / (float)Config.life2048[stageIndex];
            }
        }
    }

    /// <summary>
    /// Processes each row from column 1 to the right. Because tiles nearer the left edge are
    /// settled first, each tile slides into the gap they leave. For each tile it scans left past
    /// empty cells until it reaches the wall or another tile.
    /// </summary>
    int Left()
    {
        int eventCount = -1;
        for (int y = 0; y < boardSize; y++)
        {
            for (int x = 1; x < boardSize; x++)
            {
                if (gameBoard[y, x] == null)
                    continue;

                // Example row [2, _, 2]: the tile at column 2 skips empty column 1, reaches the 2
                // at column 0 and merges there. In row [4, _, 2] the merge fails, so the 2 moves
                // to column 1, next to the blocking 4.
                for (int t = x - 1; t >= 0; t--)
                {
                    if (gameBoard[y, t] == null)
                    {
                        if (t == 0)
                        {
                            MoveSlot(x, y, t, y);
                            if (eventCount == -1)
                                eventCount = 0;
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        if (gameBoard[y, t].TryCombine(gameBoard[y, x]))
                        {
                            GetScore(gameBoard[y, t].Number);
                            CombineSlot(x, y, t, y);
                            if (eventCount == -1)
                                eventCount = 1;
                            else
                                eventCount++;
                            break;
                        }
                        else
                        {
                            // When the blocking tile is directly adjacent, t+1 is the tile's own
                            // cell and not null, so nothing moves and eventCount is left
                            // unchanged.
                            if (gameBoard[y, t + 1] == null)
                            {
                                MoveSlot(x, y, t + 1, y);
                                if (eventCount == -1)
                                    eventCount = 0;
                            }
                            break;
                        }
                    }
                }
            }
        }
        return eventCount;
    }

    /// <summary>
    /// Mirror of Left: columns are processed from the right edge inward, and each tile scans right
    /// toward boardSize-1.
    /// </summary>
    int Right()
    {
        int eventCount = -1;
        for (int y = 0; y < boardSize; y++)
        {
            for (int x = boardSize - 2; x >= 0; x--)
            {
                if (gameBoard[y, x] == null)
                    continue;

                for (int t = x + 1; t < boardSize; t++)
                {
                    if (gameBoard[y, t] == null)
                    {
                        if (t == boardSize - 1)
                        {
                            MoveSlot(x, y, t, y);
                            if (eventCount == -1)
                                eventCount = 0;
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        if (gameBoard[y, t].TryCombine(gameBoard[y, x]))
                        {
                            GetScore(gameBoard[y, t].Number);
                            CombineSlot(x, y, t, y);
                            if (eventCount == -1)
                                eventCount = 1;
                            else
                                eventCount++;
                            break;
                        }
                        else
                        {
                            if (gameBoard[y, t - 1] == null)
                            {
                                MoveSlot(x, y, t - 1, y);
                                if (eventCount == -1)
                                    eventCount = 0;
                            }
                            break;
                        }
                    }
                }
            }
        }
        return eventCount;
    }

    /// <summary>
    /// Same scheme as Left applied to columns: i is the column, j the row being moved and k the
    /// scan row, heading toward row 0, which is the top of the screen. An empty non-zero row simply
    /// lets the loop continue.
    /// </summary>
    int Up()
    {
        int eventCount = -1;
        for (int i = 0; i < boardSize; i++)
        {
            for (int j = 1; j < boardSize; j++)
            {
                if (gameBoard[j, i] == null)
                    continue;

                for (int k = j - 1; k >= 0; k--)
                {
                    if (gameBoard[k, i] == null)
                    {
                        if (k == 0)
                        {
                            MoveSlot(i, j, i, k);
                            if (eventCount == -1)
                                eventCount = 0;
                            break;
                        }
                    }
                    else
                    {
                        if (gameBoard[k, i].TryCombine(gameBoard[j, i]))
                        {
                            GetScore(gameBoard[k, i].Number);
                            CombineSlot(i, j, i, k);
                            if (eventCount == -1)
                                eventCount = 1;
                            else
                                eventCount++;
                            break;
                        }
                        else
                        {
                            if (gameBoard[k + 1, i] == null)
                            {
                                MoveSlot(i, j, i, k + 1);
                                if (eventCount == -1)
                                    eventCount = 0;
                            }
                            break;
                        }
                    }
                }
            }
        }
        return eventCount;
    }

    /// <summary>
    /// Mirror of Up: rows are processed from the bottom inward, and tiles slide toward row
    /// boardSize-1.
    /// </summary>
    int Down()
    {
        int eventCount = -1;
        for (int i = 0; i < boardSize; i++)
        {
            for (int j = boardSize - 2; j >= 0; j--)
            {
                if (gameBoard[j, i] == null)
                    continue;

                for (int k = j + 1; k < boardSize; k++)
                {
                    if (gameBoard[k, i] == null)
                    {
                        if (k == boardSize - 1)
                        {
                            MoveSlot(i, j, i, k);
                            if (eventCount == -1)
                                eventCount = 0;
                            break;
                        }
                    }
                    else
                    {
                        if (gameBoard[k, i].TryCombine(gameBoard[j, i]))
                        {
                            GetScore(gameBoard[k, i].Number);
                            CombineSlot(i, j, i, k);
                            if (eventCount == -1)
                                eventCount = 1;
                            else
                                eventCount++;
                            break;
                        }
                        else
                        {
                            if (gameBoard[k - 1, i] == null)
                            {
                                MoveSlot(i, j, i, k - 1);
                                if (eventCount == -1)
                                    eventCount = 0;
                            }
                            break;
                        }
                    }
                }
            }
        }
        return eventCount;
    }

    /// <summary>
    /// The destination must be assigned before the source cell is cleared, because the same object
    /// is still reached through the source to start its move animation.
    /// </summary>
    void MoveSlot(int fromX, int fromY, int destX, int destY)
    {
        gameBoard[destY, destX] = gameBoard[fromY, fromX];
        gameBoard[fromY, fromX].Move(GetPosition(destX, destY));
        gameBoard[fromY, fromX] = null;
    }

    /// <summary>
    /// The surviving tile at the destination refreshes its graphic over the move time, while the
    /// absorbed tile slides onto it and destroys itself. Clearing the source cell frees it for
    /// tiles processed later in the same swipe.
    /// </summary>
    void CombineSlot(int fromX, int fromY, int destX, int destY)
    {
        gameBoard[destY, destX].RefreshGraphic(slotMoveTime);
        gameBoard[fromY, fromX].MoveAndDestroy(GetPosition(destX, destY));
        gameBoard[fromY, fromX] = null;
    }

    public RectTransform finger;
    Coroutine fingerRoutine;
    /// <summary>
    /// Loops the finger from the first starting tile to the second. OnDownTutorial stops it, using
    /// the stored coroutine handle.
    /// </summary>
    public void OnShowTutorial()
    {
        fingerRoutine = StartCoroutine(FingerSwipeRoutine(GetPosition(0, 0), GetPosition(2, 0)));
    }

    IEnumerator FingerSwipeRoutine(Vector2 posFrom, Vector2 posTo)
    {
        while (true)
        {
            float timer = 0.0f;
            finger.anchoredPosition = posFrom;
            while (true)
            {
                timer += Time.deltaTime;
                if (timer > 1.0f)
                    break;

                // Each frame moves the finger 10% of the remaining distance, so it eases in toward
                // the target. Every second it snaps back to the start and begins again.
                finger.anchoredPosition = Vector2.Lerp(finger.anchoredPosition, posTo, slotMoveTime);
                yield return null;
            }
        }
    }

    public void OnDownTutorial()
    {
        StopCoroutine(fingerRoutine);
    }
}
