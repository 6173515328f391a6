/*
 * Runs the evolution screen, where hearts from the main screen become stars. The create button
 * asks PlayerData.StarCreatePermission how many stars may be made, spends that many hearts, spawns
 * tier prefabs into heartPool and eases them outward. The heart and storage gauges and the button
 * sprite are kept in step with PlayerData. Init rebuilds the stored stars in a grid from the
 * highest tier down, while new stars get random spots outside a central hole. CryingSystem's
 * auto-create coroutine feeds AutoCreateGauge and RefreshStarTextAndButton, and counters of
 * in-flight coroutines let overlapping effects start and stop only once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EvolutionSystem : MonoBehaviour
{
	public static EvolutionSystem instance;

	//프리팹
	public GameObject[] starPrefabs = new GameObject[starVarietyCount];
	//스프라이트
	public Sprite[] heartSprites = new Sprite[starVarietyCount];

	public ParticleSystem createEffect, evolutionEffect;
	public Animator maxAnimator_InMain, maxAnimator_InEvolution;
	/// <summary>
	/// Number of EvolutionEffectRoutine runs in flight. The particle starts with the first run and
	/// is stopped by whichever run finishes while it is the only one left, so overlapping calls
	/// extend one play.
	/// </summary>
	private int evolutionEffectRoutineCounter = 0;


	public const int starVarietyCount = 30;
	public Text txt_HeartInMain, txt_StoredHeart;
	public Image img_HeartInMain, img_StoredStar;
	//별 풀장
	public Transform heartPool;
	//창조 버튼
	private bool createButtonEnabled = false;
	public Image img_CreateButton;
	public Sprite sprite_ButtonOn, sprite_ButtonOff;
	private bool isButtonRoutineAlive;
	private float buttonAnimationTimer;
	public Image img_AutoCreateGauge;

	public HidablePanel newActionPanel;
	public RectTransform newObject;
	public Image newHeartImage;
	public Text newHeartText;

	private int effectRoutineCount;
	private int sortPlanetCount;
	/// <summary>
	/// Stars per grid row in GetSortedPos.
	/// </summary>
	private const int countInOneLine = 6;

	private EvolutionSystem ()
	{
	}
	void Awake(){
		instance = this;
		evolutionEffect.Stop();
	}
	public void Sfx_Evolution(){
	}
	//진화 이펙트
	public void EffectEvolution(Vector3 targetPos){
		targetPos.z = 0;
		evolutionEffect.transform.position = targetPos;
		StartCoroutine(EvolutionEffectRoutine());
	}
	private IEnumerator EvolutionEffectRoutine(){
		++evolutionEffectRoutineCounter;
		if(evolutionEffectRoutineCounter == 1){
			evolutionEffect.Play();
		}
		yield return new WaitForSeconds(0.4f);
		if(evolutionEffectRoutineCounter == 1){
			evolutionEffect.Stop();
		}
		--evolutionEffectRoutineCounter;
	}

	/* LOGIC */
	//진화게이지
	public void RefreshStarTextAndButton(){
		img_HeartInMain.fillAmount = (float)PlayerData.CurrentHeartInMain/PlayerData.upgrade_MaxHeartInMain;
		txt_HeartInMain.text = PlayerData.CurrentHeartInMain + " / " + PlayerData.upgrade_MaxHeartInMain;
		img_StoredStar.fillAmount = (float)PlayerData.GetStoredStarCount()/PlayerData.upgrade_MaxHeartInEvolution;
		txt_StoredHeart.text = PlayerData.GetStoredStarCount() + " / " + PlayerData.upgrade_MaxHeartInEvolution;
		// The button is on only while there is at least one heart and the storage still has room.
		if(PlayerData.CurrentHeartInMain > 0 && PlayerData.upgrade_MaxHeartInEvolution > PlayerData.GetStoredStarCount()){
			img_CreateButton.sprite = sprite_ButtonOn;
			createButtonEnabled = true;
		}else{
			img_CreateButton.sprite = sprite_ButtonOff;
			createButtonEnabled = false;
		}
	}
	public void Init(){
		sortPlanetCount = 0;
		// Iterating from the highest tier down gives higher tiers the first grid slots, starting
		// at the top-left.
		for(int i = starVarietyCount - 1; i >= 0; --i){
			StarCreateWithSort(i, PlayerData.GetStoredStars(i));
		}
		RefreshStarTextAndButton();
	}

	public void OnChangeToEvolutionScene(){
		RefreshStarTextAndButton();
	}
	/// <summary>
	/// count is what StarCreatePermission allows for a request of one, and exactly that many hearts
	/// are spent.
	/// </summary>
	public void OnClickCreatePlanet(){
		int count = 0;//실제로 몇번 진화 했는가
		if(PlayerData.CurrentHeartInMain > 0){
			if(PlayerData.GetUpgradeLevel(UpgradeCategory.HighSpeedCreate)>0){//초진화 레벨이 0보다 크다면
				// With HighSpeedCreate owned, the chance is 1/upgrade_HighSpeedCreateRate (a rate
				// of 4 gives 25%) of making a star of the tier picked by GetHighSpeedRandTier
				// instead of tier 0.
				if(Random.Range(0.0f,1.0f) < 1.0f/PlayerData.upgrade_HighSpeedCreateRate){//비율로 계산
					int resultTier = GetHighSpeedRandTier(PlayerData.HeartHighestTier);
					count = PlayerData.StarCreatePermission(resultTier, 1);
					PlayerData.CurrentHeartInMain -= count;
					StarCreateWithShow(resultTier, count);
				}else{
					count = PlayerData.StarCreatePermission(0, 1);
					PlayerData.CurrentHeartInMain -= count;
					StarCreateWithShow(0, count);
				}
			}else{
				count = PlayerData.StarCreatePermission(0, 1);
				PlayerData.CurrentHeartInMain -= count;
				StarCreateWithShow(0, count);
			}
			if(count > 0){//진화를 했다면 이펙트
				createEffect.Emit(1);
			}else{//진화를 못했다면 캔을 띄운다
				// Nothing was created. The storage message is shown only while
				// upgrade_MaxHeartInEvolution is below the bound FormulaDerivator lists for that
				// category.
				maxAnimator_InEvolution.Play("Cannot",0,0);
				if(PlayerData.upgrade_MaxHeartInEvolution < FormulaDerivator.StarEnhanceMaxLvl[(int)UpgradeCategory.MaxHeartInEvolution]){
					GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.NeedStorage);
				}
			}
			RefreshStarTextAndButton();
			
			// Resetting the timer instead of starting another coroutine keeps a single
			// ButtonAnimation alive, and taps within 0.2 s extend it.
			if(createButtonEnabled){
				if(isButtonRoutineAlive){
					buttonAnimationTimer = 0.0f;
				}else{
					StartCoroutine(ButtonAnimation());
				}
			}
		}else{
			// With no hearts, the main screen's animator plays Cannot instead.
			maxAnimator_InMain.Play("Cannot",0,0);
		}
	}
	private IEnumerator ButtonAnimation(){
		buttonAnimationTimer = 0.0f;
		isButtonRoutineAlive = true;
		while(true){
			buttonAnimationTimer += Time.deltaTime;
			if(buttonAnimationTimer > 0.2f){
				break;
			}
			yield return null;
		}
		isButtonRoutineAlive = false;
	}
	public void AutoCreateGauge(int timer){
		// AutoCreateGauge receives 0 to cooldown−1, so the gauge resets before it shows full.
		img_AutoCreateGauge.fillAmount = (float)timer/PlayerData.upgrade_AutoCreateCool;
	}
	private void StarCreateWithShow(int tier, int count){
		if(count > 0){
			SoundManager.instance.PlayFx(SoundManager.instance.sfx_EvolCreate);
			for(int i = 0; i < count; ++i){
				StartCoroutine(StarCreateShowRoutine(tier, i));
			}
		}
		StartCoroutine(StarCreateEffectRoutine());
	}
	private IEnumerator StarCreateEffectRoutine(){
		++effectRoutineCount;
		yield return new WaitForSeconds(0.3f);
		--effectRoutineCount;
	}
	private IEnumerator StarCreateShowRoutine(int tier, int index){
		// Stars from one click are staggered by 0.05 s each. Each starts at (0, 1.3) and moves 10%
		// of the remaining distance toward its target every frame for up to one second.
		yield return new WaitForSeconds(0.05f*index);
		Vector3 targetPos = GetRandomPos();
		GameObject go = Instantiate(starPrefabs[tier], heartPool);
		EvolutionStar goScript = go.GetComponent<EvolutionStar>();
		go.transform.localRotation = Quaternion.identity;
		go.transform.localPosition = new Vector3(0, 1.3f, 0);
		float timer = 0.0f;
		while(true){
			timer += Time.deltaTime;
			// The null check runs before IsSelected is read, so a star destroyed mid-flight ends
			// the loop.
			if(timer > 1.0f || go == null || goScript.IsSelected){
				break;
			}
			go.transform.localPosition = Vector3.Lerp(go.transform.localPosition, targetPos, 0.1f);
			yield return null;
		}
	}
	private void StarCreateWithOutShow(int tier, int count){
		for(int i = 0; i < count; ++i){
			GameObject go = Instantiate(starPrefabs[tier], heartPool);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = GetRandomPos();
		}
	}
	/// <summary>
	/// sortPlanetCount is shared across calls, so each tier continues the grid where the previous
	/// one stopped; Init resets it to 0.
	/// </summary>
	private void StarCreateWithSort(int tier, int count){
		for(int i = 0; i < count; ++i){
			GameObject go = Instantiate(starPrefabs[tier], heartPool);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = GetSortedPos(sortPlanetCount);
			sortPlanetCount++;
		}
	}
	/// <summary>
	/// The row is index/6 and the column is index%6. x spans −6 to 6 in steps of 2.4, and y starts
	/// at 12 and drops 2.4 per row. Index 8 gives row 1, column 2, which is (−1.2, 9.6, 0).
	/// </summary>
	private Vector3 GetSortedPos(int index){
		int lineNumber = index/countInOneLine;
		int directionNumber = index - countInOneLine*lineNumber;
		return new Vector3(-6+directionNumber*12/(countInOneLine-1.0f), 12-lineNumber*12/(countInOneLine-1.0f), 0);
		
	}
	/// <summary>
	/// When x falls between −4 and 4, y is taken from the band −7 to −4 or the band 4 to 11 with
	/// equal odds. Otherwise y may be anywhere from −7 to 11, so no star lands in the square around
	/// the origin.
	/// </summary>
	private Vector3 GetRandomPos(){
		//넘어가면 가운데 구멍을 제외하고 다시 랜덤
		float newX = Random.Range(-7.0f, 7.0f);
		float newY = 0;
		//실수 이므로, 4.0f를 포함되지 않는다
		if(newX > -4.0f && newX < 4.0f){
			//새로운 랜덤 부분
			if(Random.Range(0, 2) == 0){
				//범위 위
				newY = Random.Range(-7.0f, -4.0f);
			}else{
				//범위 아래
				newY = Random.Range(4.0f, 11.0f);
			}
		}else{
			//범위 밖
			newY = Random.Range(-7.0f, 11.0f);
		}
		return new Vector3(newX, newY, 0);
	}
	public void NewAction(int heartIndex){
		newHeartImage.sprite = heartSprites[heartIndex];
		newHeartText.text = LanguageManager.heartName[heartIndex, (int)PlayerData.Language];
		StartCoroutine(NewActionRoutine());
	}
	public void EndNewAction(){
		HidablePanel.Hide(newActionPanel);
	}
	private IEnumerator NewActionRoutine(){
		HidablePanel.Show(newActionPanel);
		newObject.localScale = Vector3.zero;
		float timer = 0.0f;
		while(true){
			timer += Time.deltaTime;
			if(timer > 1.0f){
				break;
			}
			newObject.localScale = Vector3.Lerp(newObject.localScale, Vector3.one, 0.1f);
			yield return null;
		}
	}
	/// <summary>
	/// Destroy takes effect only after the current frame, so childCount and the child indices stay
	/// stable during this loop.
	/// </summary>
	public void StarPoolClear(){
		for(int i = 0; i < heartPool.childCount; ++i){
			Destroy(heartPool.GetChild(i).gameObject);
		}
	}
	/// <summary>
	/// Spends hearts like a normal click, but always spawns one tier-0 star whatever the permission
	/// count, and returns its transform to the caller.
	/// </summary>
	public Transform StarCreateTutorial(){
		SoundManager.instance.PlayFx(SoundManager.instance.sfx_EvolCreate);
		int count = PlayerData.StarCreatePermission(0, 1);
		PlayerData.CurrentHeartInMain -= count;
		GameObject go = Instantiate(starPrefabs[0], heartPool);
		StartCoroutine(TutorialCreateRoutine(go));
		return go.transform;
	}
	private IEnumerator TutorialCreateRoutine(GameObject go){
		Vector3 targetPos = GetRandomPos();
		EvolutionStar goScript = go.GetComponent<EvolutionStar>();
		go.transform.localRotation = Quaternion.identity;
		go.transform.localPosition = new Vector3(0, 1.3f, 0);
		float timer = 0.0f;
		while(true){
			timer += Time.deltaTime;
			if(timer > 1.0f || go == null || goScript.IsSelected){
				break;
			}
			go.transform.localPosition = Vector3.Lerp(go.transform.localPosition, targetPos, 0.1f);
			yield return null;
		}
	}

	//1 + highest연속으로 더한 합만큼의 범위 내에서 정수를 뽑고, 어느 단계인지 찾는다
	private int GetHighSpeedRandTier(int highest){
		int max = (1+highest)*highest/2;
		int randInt = Random.Range(0, max);
		int add = 0, resultTier = 1;
		for(int i = 0; i < highest; ++i){
			add += i+1;
			if(randInt < add){
				resultTier = highest - i;
				break;
			}
		}
		return resultTier;
	}
}
