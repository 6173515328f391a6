/*
 * Shows a short message in the middle of the screen in the player's language. ShowMessage sets the
 * text from a [type, language] table, then a coroutine shows the text object for 1.5 s and hides
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 화면 중앙에 잠시 띄우는 메시지
/// </summary>
public class GlobalMessageSystem : MonoBehaviour
{
    public static GlobalMessageSystem instance;

    public Text txt_Message;

    private const float showTime = 1.5f;

    // GlobalMessageType 순서, [type, (int)LanguageType]
    private static readonly string[,] messages = new string[,]
    {
        { "보석이 부족합니다.", "Not enough gems." },
        { "치유력이 부족합니다.", "Not enough healing power." },
        { "이미 최고 레벨입니다.", "Already at max level." },
        { "행성이 필요합니다.", "You need a planet." },
        { "광고를 끝까지 보아야 보상을 받을 수 있습니다.", "Watch the whole video to get the reward." },
        { "광고를 불러오지 못했습니다.", "Failed to load the video." },
        { "하트 보관함이 가득 찼습니다.", "The heart storage is full." },
    };

    private Coroutine showRoutine;

    private void Awake()
    {
        instance = this;
    }

    public void ShowMessage(GlobalMessageType type)
    {
        // Rows follow GlobalMessageType and columns LanguageType. The table has 7 rows and 2
        // columns, so a type value of 7 or more, or a language value above 1, throws
        // IndexOutOfRangeException.
        txt_Message.text = messages[(int)type, (int)PlayerData.Language];

        // Stopping the running routine lets each message get its full 1.5 s. Without it, the older
        // routine's SetActive(false) would hide the new text early.
        if (showRoutine != null) StopCoroutine(showRoutine);
        showRoutine = StartCoroutine(ShowRoutine());
    }

    private IEnumerator ShowRoutine()
    {
        txt_Message.gameObject.SetActive(true);
        yield return new WaitForSeconds(showTime);
        txt_Message.gameObject.SetActive(false);
    }
}
