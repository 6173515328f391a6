/*
 * Controls the whole scene. It fills the formula tables in Awake, loads player data and starts
 * each listed system in Start, and switches between the main, evolution, flappy and 2048 views. A
 * view is hidden by moving its world and overlay transforms to a far-off point rather than by
 * deactivating them, so the Enable and Disable calls are paired in each switch. The main view's
 * zoom and camera-space position are remembered across switches and restored by EnableMain. Player
 * data is saved every 60 seconds and again on quit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	public Camera perspectiveCamera;

	public Camera mainCamera;

	private ViewType currentViewType;

	public HidablePanel exitPanel;

	private Animator swapAnimator;

	public Transform main_World;

	public RectTransform[] main_Overlay;

	public Transform main_PerspectiveWorld;

	public RectTransform main_CameraSpace;

	private Vector2 cameraSpaceOriginPos;

	public Transform evolution_World;

	public RectTransform evolution_Overlay;

	public HidablePanel flappy_Overlay;

	public Transform flappy_World;

	public bool tutorialJustEnd;

	private const float orthoSizeMin = 16f;

	private const float orthoSizeMax = 28f;

	private const float camYMin = 0f;

	private const float camYMax = 6f;

	public Transform mainBgTr;

	public Transform orbitTr;

	public RectTransform heartBtnTr;

	public Slider zoomSlider;

	/// <summary>
	/// Parking position for hidden views' world and overlay transforms.
	/// </summary>
	private Vector3 farLand = new Vector3(-1000f, 0f, 0f);

	/// <summary>
	/// Last zoom state, restored by EnableMain; before any zoom it is y 0 and orthoSizeMin.
	/// </summary>
	private float recentCamY;

	private float recentOrthoSize = orthoSizeMin;

	private float zoomValue;

	public ViewType CurrentViewType => currentViewType;

	private GameManager()
	{
	}

	private void Awake()
	{
		// The tables are filled in Awake so they exist before any Start method uses them.
		instance = this;
		FormulaDerivator.AwakeInit();
		swapAnimator = GetComponent<Animator>();
	}

	private void Start()
	{
		PlayerData.LoadAll();
		AdSystem.Init();
		LanguageManager.instance.Init();
		AttendanceSystem.OnGameStart();
		CryingSystem.instance.Init();
		CryingUISystem.instance.Init();
		BottomUIManager.instance.Init();
		SpinnerManager.instance.Init();
		EvolutionSystem.instance.Init();
		FairyManager.instance.Init();
		// Captured before EnableMain, which restores main_CameraSpace from this value.
		cameraSpaceOriginPos = main_CameraSpace.anchoredPosition;
		EnableMain();
		DisableEvolution();
		DisableFlappy();
		currentViewType = ViewType.Main;
		SoundManager.instance.PlayBgm();
		TutorialManager.instance.Init();
		StartCoroutine(AndroidBackRoutine());
		StartCoroutine(AutoSaveRoutine());
	}

	private IEnumerator AndroidBackRoutine()
	{
		while (true)
		{
			// Escape is how Unity reports the Android back key. It is polled every frame and only
			// toggles the exit panel while the main view is current.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnClickAndroidBackButton();
			}
			yield return null;
		}
	}

	private void OnClickAndroidBackButton()
	{
		if (currentViewType == ViewType.Main)
		{
			if (exitPanel.IsShow())
			{
				HidablePanel.Hide(exitPanel);
			}
			else
			{
				HidablePanel.Show(exitPanel);
			}
		}
	}

	public void OnClickGotoMain()
	{
		// Restarts the transition clip from its first frame even if it is already playing.
		swapAnimator.Play("EvolToMain", 0, 0f);
		SoundManager.instance.BgmFadeOut();
	}

	public void OnClickGotoEvolution()
	{
		swapAnimator.Play("MainToEvol", 0, 0f);
		SoundManager.instance.BgmFadeOut();
	}

	public void OnClickExitYes()
	{
		Application.Quit();
	}

	private IEnumerator AutoSaveRoutine()
	{
		while (true)
		{
			// Waits first, so the first save happens 60 seconds after start.
			yield return new WaitForSeconds(60f);
			PlayerData.SaveTotal();
		}
	}

	public void GotoMain()
	{
		DisableEvolution();
		EnableMain();
		// The flag is cleared here, so only the first return to main after it is set shows the
		// start popup.
		if (tutorialJustEnd)
		{
			tutorialJustEnd = false;
			BottomUIManager.instance.NoticeOnSpin(true);
			SimplePopUp.instance.SetText("START", LanguageManager.popUpText[(int)PopUpTextType.Tutorial, (int)PlayerData.Language]);
			HidablePanel.Show(SimplePopUp.instance);
		}
		CryingSystem.instance.OnChangeToCryingScene();
		currentViewType = ViewType.Main;
		SoundManager.instance.PlayBgm();
	}

	public void GotoEvolution()
	{
		EnableEvolution();
		DisableMain();
		EvolutionSystem.instance.OnChangeToEvolutionScene();
		currentViewType = ViewType.Evolution;
		SoundManager.instance.PlayBgm();
	}

	public void StartFlappy()
	{
		DisableMain();
		EnableFlappy();
		currentViewType = ViewType.GameFlappy;
		SoundManager.instance.PlayBgm();
	}

	public void EndFlappy()
	{
		EnableMain();
		DisableFlappy();
		currentViewType = ViewType.Main;
		SoundManager.instance.PlayBgm();
		BottomUIManager.instance.CoolFlappy();
	}

	/// <summary>
	/// The 2048 view moves no transforms; only the view type and music change.
	/// </summary>
	public void Start2048()
	{
		currentViewType = ViewType.Game2048;
		SoundManager.instance.PlayBgm();
	}

	public void End2048()
	{
		currentViewType = ViewType.Main;
		SoundManager.instance.PlayBgm();
	}

	private void OnApplicationQuit()
	{
		BottomUIManager.instance.OnGameQuit();
		SpinnerManager.instance.OnGameQuit();
		PlayerData.SaveTotal();
		AttendanceSystem.OnGameQuit();
	}

	private void EnableFlappy()
	{
		flappy_World.position = Vector3.zero;
		HidablePanel.Show(flappy_Overlay);
	}

	private void DisableFlappy()
	{
		flappy_World.position = farLand;
		HidablePanel.Hide(flappy_Overlay);
	}

	private void EnableEvolution()
	{
		evolution_World.position = Vector3.zero;
		evolution_Overlay.anchoredPosition = Vector3.zero;
	}

	private void DisableEvolution()
	{
		evolution_World.position = farLand;
		evolution_Overlay.anchoredPosition = farLand;
	}

	private void DisableMain()
	{
		main_World.position = farLand;
		for (int i = 0; i < main_Overlay.Length; i++)
		{
			main_Overlay[i].anchoredPosition = farLand;
		}
		main_PerspectiveWorld.position = farLand;
		// Saves the current camera-space position before parking it, so EnableMain can put it
		// back. The camera is also reset to the zoomed-in size.
		cameraSpaceOriginPos = main_CameraSpace.anchoredPosition;
		main_CameraSpace.anchoredPosition = farLand;
		mainCamera.orthographicSize = orthoSizeMin;
		mainCamera.transform.position = new Vector3(0f, 0f, -30f);
	}

	private void EnableMain()
	{
		main_World.position = Vector3.zero;
		for (int i = 0; i < main_Overlay.Length; i++)
		{
			main_Overlay[i].anchoredPosition = Vector3.zero;
		}
		main_PerspectiveWorld.position = Vector3.zero;
		main_CameraSpace.anchoredPosition = cameraSpaceOriginPos;
		mainCamera.orthographicSize = recentOrthoSize;
		mainCamera.transform.position = new Vector3(0f, recentCamY, -30f);
	}

	public void OnChangeSlider()
	{
		SetZoom(zoomSlider.value);
	}

	private void SetZoom(float amount)
	{
		zoomValue = amount;
		// Amount runs from 0 to 1, and Lerp clamps values outside that range. At 0.5 this gives
		// ortho size 22, camera y 3, background z 5, heart button y 330 at scale 0.475, and orbit
		// y 9.25 at scale 0.95.
		recentOrthoSize = Mathf.Lerp(orthoSizeMin, orthoSizeMax, amount);
		mainCamera.orthographicSize = recentOrthoSize;
		recentCamY = Mathf.Lerp(camYMin, camYMax, amount);
		mainCamera.transform.position = new Vector3(0f, recentCamY, -30f);
		mainBgTr.position = new Vector3(mainBgTr.position.x, mainBgTr.position.y, Mathf.Lerp(0f, 10f, amount));
		heartBtnTr.anchoredPosition = new Vector2(0f, 320f + 20f * amount);
		heartBtnTr.localScale = new Vector3(0.5f - 0.05f * amount, 0.5f - 0.05f * amount, 0.5f - 0.05f * amount);
		orbitTr.position = new Vector3(0f, 9f + amount * 0.5f, 0f);
		orbitTr.localScale = new Vector3(1f - 0.1f * amount, 1f - 0.1f * amount, 1f - 0.1f * amount);
	}

	public float ZoomValue => zoomValue;

	public void OnLevel500()
	{
		StartCoroutine(ZoomOutRoutine());
	}

	private IEnumerator ZoomOutRoutine()
	{
		// Raises the slider and zoom from 0 over about one second, then sets both to exactly 1
		// instead of the overshooting timer value.
		float timer = 0f;
		while (true)
		{
			timer += Time.deltaTime;
			if (timer > 1f)
			{
				zoomSlider.value = 1f;
				SetZoom(1f);
				break;
			}
			zoomSlider.value = timer;
			SetZoom(timer);
			yield return null;
		}
	}
}
