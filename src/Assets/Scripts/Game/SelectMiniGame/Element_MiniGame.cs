/*
 * Fills in one entry in the mini-game selection list. Unlock shows or hides the lock condition.
 * SetStage writes the stage label, a localized name and the reward for the given game type.
 */
using UnityEngine;
using UnityEngine.UI;

public class Element_MiniGame : MonoBehaviour
{
    public GameObject go_Condition;
    public Text txt_Name;
    public Text txt_Unlock;
    public Text txt_Reward;
    public Image img_Icon;
    

    public void Unlock(bool isUnlock)
    {
        // The condition overlay shows only while the stage is locked.
        if(isUnlock)
        {
            go_Condition.SetActive(false);
        }
        else
        {
            go_Condition.SetActive(true);
        }
    }

    public void SetStage(int index, MiniGameType type)
    {
        // 2048 stages show the index as it is, while the other type shows index + 1. Both look up
        // names by [index, language] and the reward by index.
        if(type == MiniGameType.Heart2048)
        {
            txt_Name.text = "Stage " + index.ToString();
            txt_Unlock.text = LanguageManager.heartName[index, (int)PlayerData.Language];
            txt_Reward.text = Config.reward2048[index].ToString();
        }
        else
        {
            txt_Name.text = "Stage " + (index + 1).ToString();
            txt_Unlock.text = LanguageManager.fairyName[index, (int)PlayerData.Language];
            txt_Reward.text = Config.flappyReward[index].ToString();
        }
    }
}
