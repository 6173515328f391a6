/*
 * Drives the main crying screen. Each background tap plays the character's cry animation and tear
 * particles, adds hp, and advances a cry counter. Every upgrade_TouchPerOneHeart taps that counter
 * turns into one heart, and the heart and cry gauges and the effects are updated. A one-second
 * coroutine also adds hearts automatically once the AutoCreate upgrade is owned. Init has to run
 * before any tap, because it spawns the character whose Animator ShowCry reads. Other systems
 * change the background, the tear material and the waterfall particles through the public setters.
 */
using UnityEngine;
using System.Collections;

public class CryingSystem : MonoBehaviour
{
	/// <summary>
	/// Singleton assigned in Awake; other systems reach this component through it.
	/// </summary>
	public static CryingSystem instance;

	//우는 캐릭터들
	public GameObject[] charPrefab = new GameObject[Config.skinVariarity];

	public PlantManager plantManager;
	public ParticleSystem effect_HeartCreate;
	public SpecialHeart specialHeart;
	public ParticleSystem createEffect;
	public ParticleSystem fullEffect;

	/// <summary>
	/// Animator of the character currently spawned under bench; RefreshCharacter replaces it, and
	/// it stays null until RefreshCharacter first runs.
	/// </summary>
	private Animator charAnim;

	//눈물 분사 포인트
	public Transform bench;
	//눈물
	public ParticleSystem tearL, tearR;
	public Material normalTearMat, snowTearMat, stormTearMat, jewelTearMat;

	public SpriteRenderer bgRenderer;
	public Sprite bg_Default, bg_Star, bg_Storm;

	public ParticleSystem snowParticle;
	public ParticleSystem particle_FlowerGet;

	public ParticleSystem feverWaterParticle;
	public ParticleSystem snowWaterParticle;
	public ParticleSystem[] stormWaterParticle;

	public SpriteRenderer[] unimportantBgs;

	private CryingSystem ()
	{
	}
	void Awake(){
		instance = this;
	}
	
	public void Init(){
		InitCryRegion();
		InitAutoCreateRegion();
		InitViewRegion();
		plantManager.Init();
	}
	public void OnChangeToCryingScene(){
		SpinnerManager.instance.CheckNewTierStar();
		RefreshCryGauge();
		// The check uses exact equality, so the full effect plays only when the heart count equals
		// the cap itself.
		if(PlayerData.CurrentHeartInMain == PlayerData.upgrade_MaxHeartInMain){
			FullEffecting();
		}else{
			FullEffectStop();
		}
	}

	//ONCLICK
	private void InitCryRegion(){
		RefreshCryGauge();
	}
	public void OnClickBg(){
		SoundManager.instance.PlayFx(SoundManager.instance.sfx_TearTap);
		ShowCry();
		TotalHpEffect.instance.Emit("+"+PlayerData.hpPerCry_Processed);
		OneCryProcess(1);
		PlayerData.GainHp(PlayerData.hpPerCry_Processed);
	}
	/// <summary>
	/// Adds amount taps to the cry counter, and when the counter reaches upgrade_TouchPerOneHeart
	/// it grants one heart and carries the surplus over. With 10 taps per heart and a counter of 9,
	/// amount 1 gives 10, one heart, and a counter of 0. A call grants at most one heart, so any
	/// surplus beyond one threshold stays in the counter.
	/// </summary>
	public void OneCryProcess(int amount){
		PlayerData.CurrentCryCount += amount;
		if(PlayerData.CurrentCryCount >= PlayerData.upgrade_TouchPerOneHeart){
			//눈물 차었을 때 실행 할 것
			PlayerData.CurrentCryCount -= PlayerData.upgrade_TouchPerOneHeart;
			PlayerData.CurrentHeartInMain++;
			SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_PrimeHeartGaugeUp);
			if(PlayerData.CurrentHeartInMain == PlayerData.upgrade_MaxHeartInMain){
				FullEffecting();
			}
			if(TutorialManager.instance != null){
				TutorialManager.instance.TutorialGetHeart();
			}
			if(PlayerData.GetUpgradeLevel(UpgradeCategory.SpecialHeart)>0){
				// The upper bound of the int overload of Random.Range is exclusive, so the chance
				// is one in upgrade_SpecialRate; a rate of 20 gives 5%. The activeSelf check keeps
				// at most one special heart shown at a time.
				if(Random.Range(0, PlayerData.upgrade_SpecialRate) == 0){
					if(!specialHeart.gameObject.activeSelf){
						//하트 생성
						SoundManager.instance.PlayLowFrequencyFx(SoundManager.instance.sfx_CreateSpecial);
						specialHeart.gameObject.SetActive(true);
					}
				}
			}
			CreateEffecting();
			// Both sides are cast to float so the ratio is not truncated to 0 by integer division.
			CryingUISystem.instance.SetHeartGauge((float)PlayerData.CurrentHeartInMain / (float)PlayerData.upgrade_MaxHeartInMain);
		}
		CryingUISystem.instance.SetCryGauge((float)PlayerData.CurrentCryCount / (float)PlayerData.upgrade_TouchPerOneHeart);
	}
	private void RefreshCryGauge(){
		CryingUISystem.instance.SetHeartGauge((float)PlayerData.CurrentHeartInMain / (float)PlayerData.upgrade_MaxHeartInMain);
		CryingUISystem.instance.SetCryGauge((float)PlayerData.CurrentCryCount / (float)PlayerData.upgrade_TouchPerOneHeart);
	}
	
	//AUTO CREATE
	public void InitAutoCreateRegion(){
		StartCoroutine(HeartAutoCreateRoutine());
	}
	/// <summary>
	/// Ticks once per second. While the AutoCreate level is 0 the timer is frozen rather than
	/// reset, so the progress resumes after the upgrade is bought.
	/// </summary>
	private IEnumerator HeartAutoCreateRoutine(){
		int timer = 0;
		while(true){
			yield return new WaitForSeconds(1.0f);
			if(PlayerData.GetUpgradeLevel(UpgradeCategory.AutoCreate) == 0){
				continue;
			}
			// The gauge receives the value before the increment. With a cooldown of 5 it shows 0/5
			// through 4/5, and the heart arrives on the fifth tick.
			EvolutionSystem.instance.AutoCreateGauge(timer);
			++timer;
			if(timer>=PlayerData.upgrade_AutoCreateCool){
				// Refreshes the evolution screen's counters, not this screen's gauges;
				// OnChangeToCryingScene redraws those through RefreshCryGauge.
				++PlayerData.CurrentHeartInMain;
				EvolutionSystem.instance.RefreshStarTextAndButton();
				effect_HeartCreate.Emit(30);
				timer = 0;
			}
		}
	}

	//EFFECT
	private void CreateEffecting(){
		effect_HeartCreate.Emit(30);
		createEffect.Play();
	}
	private void FullEffecting(){
		fullEffect.Play();
	}
	private void FullEffectStop(){
		fullEffect.Stop();
	}

	//비주얼과 배경
	private void InitViewRegion(){
		RefreshCharacter();
		// Both tear systems are stopped and left idle, so tears appear only through the Emit calls
		// in ShowCry.
		tearL.Stop();
		tearR.Stop();
		tearL.randomSeed = 0;
		tearR.randomSeed = 0;
		tearL.Simulate(0);
		tearR.Simulate(0);
		snowParticle.Stop();
		if(PlayerData.CurrentHeartInMain == PlayerData.upgrade_MaxHeartInMain){
			FullEffecting();
		}else{
			FullEffectStop();
		}
		feverWaterParticle.Stop();
		snowWaterParticle.Stop();
		for(int i = 0; i < stormWaterParticle.Length; i++){
			stormWaterParticle[i].Stop();
		}
	}
	private void SetTearMaterial(Material mat){
		tearL.GetComponent<ParticleSystemRenderer>().material = mat;
		tearR.GetComponent<ParticleSystemRenderer>().material = mat;
	}
	public void ShowCry(){
		// normalizedTime keeps growing past 1 while a state loops. Only its fractional part is
		// passed back, so replaying Cry keeps the current phase; 2.3 becomes 0.3.
		float normalizedTime = charAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
		if(normalizedTime>1.0f){
			normalizedTime -= (int)normalizedTime;
			charAnim.Play("Cry", 0, normalizedTime);
		}else{
			charAnim.Play("Cry");
		}
		tearL.Emit(1);
		tearR.Emit(1);
	}
	public void RefreshCharacter(){
		if(charAnim != null){
			// The previous character is destroyed before a new one is spawned, so only one
			// instance sits under bench.
			Destroy(charAnim.gameObject);
		}
		charAnim = Instantiate(charPrefab[PlayerData.CurrentSelectedSkin], bench).GetComponent<Animator>();
		// Even skin indices place the tear emitters at height 4.338 and odd ones at 4.56; x and z
		// are kept.
		if(PlayerData.CurrentSelectedSkin%2 == 0){
			tearL.transform.localPosition = new Vector3(tearL.transform.localPosition.x, 4.338f, tearL.transform.localPosition.z);
			tearR.transform.localPosition = new Vector3(tearR.transform.localPosition.x, 4.338f, tearR.transform.localPosition.z);
		}else{
			tearL.transform.localPosition = new Vector3(tearL.transform.localPosition.x, 4.56f, tearL.transform.localPosition.z);
			tearR.transform.localPosition = new Vector3(tearR.transform.localPosition.x, 4.56f, tearR.transform.localPosition.z);
		}
	}
	public void RefreshPlant(){
		plantManager.RefreshPlant(7.5f, true);
	}
	public void SetBgAndTear_Default(){
		bgRenderer.sprite = bg_Default;
		SetTearMaterial(normalTearMat);
		snowParticle.Stop();
	}
	public void SetBgAndTear_Snow(){
		bgRenderer.sprite = bg_Star;
		SetTearMaterial(snowTearMat);
		snowParticle.Play();
	}
	public void SetBgAndTear_Storm(){
		bgRenderer.sprite = bg_Storm;
		SetTearMaterial(stormTearMat);
	}
	public void WaterFall_Fever(){
		feverWaterParticle.Emit(100);
	}
	public void WaterFall_Snow(){
		snowWaterParticle.Play();
	}
	public void WaterFall_Storm(){
		for(int i = 0; i < stormWaterParticle.Length; i++){
			stormWaterParticle[i].Play();
		}
	}
	public void WaterFall_Normal(){
		// Snow and storm waterfalls stop only when their BottomUI duration is over, so returning
		// to normal does not cut an active snow or storm tear period short. Fever water is a
		// one-off Emit burst and needs no stop.
		if(!BottomUIManager.instance.IsDuration(BottomUIType.SnowTear)){
			snowWaterParticle.Stop();
		}
		if(!BottomUIManager.instance.IsDuration(BottomUIType.StormTear)){
			for(int i = 0; i < stormWaterParticle.Length; i++){
				stormWaterParticle[i].Stop();
			}
		}
	}
	public void EmitGlow(Vector3 targetPos){
		particle_FlowerGet.transform.position = targetPos;
		particle_FlowerGet.Emit(10);
	}

	public void TutorialBg(int step){
		// Greys the decorative backgrounds by tutorial step: step 0 is black and a step equal to
		// upgrade_TouchPerOneHeart is white; step 3 of 10 gives 0.3.
		float ratio = (float)step/PlayerData.upgrade_TouchPerOneHeart;
		for(int i = 0; i < unimportantBgs.Length; i++){
			unimportantBgs[i].color = new Color(ratio, ratio, ratio, 1.0f);
		}
	}
}
