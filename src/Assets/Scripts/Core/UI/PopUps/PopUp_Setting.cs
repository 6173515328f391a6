/*
 * Shows four player settings. Effects sound, background music and dialogue each have an On and an
 * Off object, of which one is shown, and a dropdown selects the language. Show copies the current
 * PlayerData values into those objects. Each click handler flips its pair based on which object is
 * visible and writes the new value back to PlayerData. The dropdown's option order has to follow
 * LanguageType, because its index is cast directly to and from that enum.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp_Setting : HidablePanel
{
    public GameObject fxOn;
    public GameObject fxOff;
    public GameObject bgmOn;
    public GameObject bgmOff;
    public GameObject dialogueOn;
    public GameObject dialogueOff;
    public Dropdown languageDropdown;

    protected override void Show()
    {
        base.Show();

        if (PlayerData.BgmOn)
        {
            bgmOn.SetActive(true);
            bgmOff.SetActive(false);
        }
        else
        {
            bgmOn.SetActive(false);
            bgmOff.SetActive(true);
        }

        if (PlayerData.FxOn)
        {
            fxOn.SetActive(true);
            fxOff.SetActive(false);
        }
        else
        {
            fxOn.SetActive(false);
            fxOff.SetActive(true);
        }

        if (PlayerData.DialogueOn)
        {
            dialogueOn.SetActive(true);
            dialogueOff.SetActive(false);
        }
        else
        {
            dialogueOn.SetActive(false);
            dialogueOff.SetActive(true);
        }

        languageDropdown.value = (int)PlayerData.Language;
    }

    #region Click Event
    public void OnClickFx()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        // The visible On object, not PlayerData, decides the new state, which depends on Show
        // having synced the pair first. The music and dialogue handlers work the same way.
        if (fxOn.activeSelf)
        {
            fxOn.SetActive(false);
            fxOff.SetActive(true);
            PlayerData.FxOn = false;
        }
        else
        {
            fxOn.SetActive(true);
            fxOff.SetActive(false);
            PlayerData.FxOn = true;
        }
    }
    public void OnClickBgm()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        if (bgmOn.activeSelf)
        {
            bgmOn.SetActive(false);
            bgmOff.SetActive(true);
            PlayerData.BgmOn = false;
        }
        else
        {
            bgmOn.SetActive(true);
            bgmOff.SetActive(false);
            PlayerData.BgmOn = true;
        }
    }
    public void OnClickDialogue()
    {
        SoundManager.instance.PlayFx(SoundManager.instance.sfx_UITap);

        if (dialogueOn.activeSelf)
        {
            dialogueOn.SetActive(false);
            dialogueOff.SetActive(true);
            PlayerData.DialogueOn = false;
        }
        else
        {
            dialogueOn.SetActive(true);
            dialogueOff.SetActive(false);
            PlayerData.DialogueOn = true;
        }
    }
    public void OnChangeLanguage()
    {
        // Dropdown index 0 becomes Korean and index 1 English, following LanguageType's member
        // order.
        PlayerData.Language = (LanguageType)languageDropdown.value;
    }
    #endregion
}
