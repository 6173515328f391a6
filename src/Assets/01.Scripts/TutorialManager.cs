/*
 * Runs the first-play tutorial as one coroutine that waits on outside state. It waits for a tear
 * heart in the main view (reported through TutorialGetHeart), then for a switch to the evolution
 * view, then points a finger at the first created heart. Init relies on Awake having set the
 * static instance. If the "tutorial" preference is already 1, Init destroys the object at once;
 * otherwise it resets the star data and starts the routine. The routine saves that flag, sets
 * GameManager.tutorialJustEnd and destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	public static TutorialManager instance;

	public Text txt_Guide;

	public RectTransform finger;

	private bool heartGot;

	private void Awake()
	{
		instance = this;
	}

	public void Init()
	{
		if (PlayerPrefs.GetInt("tutorial", 0) == 1)
		{
			Destroy(gameObject);
			return;
		}
		PlayerData.ResetStarForTutorial();
		StartCoroutine(TutorialRoutine());
	}

	public void TutorialGetHeart()
	{
		heartGot = true;
	}

	private IEnumerator TutorialRoutine()
	{
		txt_Guide.text = PlayerData.Language == LanguageType.Korean ? "캐릭터를 터치해서\n눈물 하트를 만들어 보세요." : "Tap the character\nto make a tear heart.";
		finger.gameObject.SetActive(false);
		while (!heartGot)
		{
			// Each frame passes the current cry count to TutorialBg until the heart flag is set;
			// after that, the per-heart touch count is passed once.
			CryingSystem.instance.TutorialBg(PlayerData.CurrentCryCount);
			yield return null;
		}
		CryingSystem.instance.TutorialBg(PlayerData.upgrade_TouchPerOneHeart);

		txt_Guide.text = PlayerData.Language == LanguageType.Korean ? "눈물 하트가 생겼어요!\n하트 버튼을 눌러 진화 화면으로 가 보세요." : "You made a tear heart!\nTap the heart button to go to the evolution view.";
		finger.gameObject.SetActive(true);
		finger.position = GameManager.instance.heartBtnTr.position;
		while (GameManager.instance.CurrentViewType != ViewType.Evolution)
		{
			yield return null;
		}

		Transform heart = EvolutionSystem.instance.StarCreateTutorial();
		EvolutionSystem.instance.RefreshStarTextAndButton();
		txt_Guide.text = PlayerData.Language == LanguageType.Korean ? "눈물 하트가 첫 하트로 태어났어요!\n같은 하트를 모아 진화시켜 보세요." : "Your tear heart became your first heart!\nGather the same hearts to evolve them.";
		float timer = 0f;
		// Ends after one second, or as soon as the heart object is destroyed. Until then the
		// finger follows the heart's screen position.
		while (timer < 1f && heart != null)
		{
			timer += Time.deltaTime;
			finger.position = GameManager.instance.mainCamera.WorldToScreenPoint(heart.position);
			yield return null;
		}

		PlayerPrefs.SetInt("tutorial", 1);
		PlayerPrefs.Save();
		GameManager.instance.tutorialJustEnd = true;
		Destroy(gameObject);
	}
}
