/*
 * Shows the fairies on the crying screen. Init shows each fairy whose level is above zero, dresses
 * it from its equipped costume indices, and starts a loop adding fairy_TotalHpPerSecond hp every
 * second. NewFairyEffect plays an unlock sequence: the background fades in, input is blocked, and
 * the fairy flies up with a trail. It then shrinks to its resting scale, after which the blocker
 * is removed and the crying UI is shown again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FairyManager : MonoBehaviour
{
	public static FairyManager instance;

	public Sprite[] sprites_Flower = new Sprite[10];
	
	/// <summary>
	/// Indexed by fairy index; RefreshHat, RefreshStaff and RefreshWing read the costume arrays by
	/// the equipped index.
	/// </summary>
	public Fairy[] fairies = new Fairy[Config.fairyVariarity];
	public Sprite[] fairySprite = new Sprite[Config.fairyVariarity];

	public Sprite[] hats = new Sprite[Config.hatVariarity];
	public Sprite[] staffs = new Sprite[Config.staffVariarity];
	public Sprite[] wingsL = new Sprite[Config.wingVariarity];
	public Sprite[] wingsR = new Sprite[Config.wingVariarity];

	public Sprite defaultStaff;
	public Sprite defaultWingL, defaultWingR;

	public SpriteRenderer blackOut;
	public GameObject blocker;
	private const float bgGradationSpeed = 0.5f;
	public GameObject prefab_Flower;
	public Transform flowerParent;

	public ParticleSystem fairyTrail;

	private const float fairyScaleSpeed = 0.5f;
	FairyManager ()
	{
	}

	void Awake ()
	{
		instance = this;
	}
	
	public void Init ()
	{
		fairyTrail.Stop ();
		for (int i = 0; i < Config.fairyVariarity; ++i) {
			if (PlayerData.GetFairyLevel (i) > 0) {
				ActivateFairy (i);
			} else {
				fairies [i].gameObject.SetActive (false);
			}
		}
		StartCoroutine (FairyHpCreateRoutine ());
	}

	public void RefreshFairy (int fairyIndex)
	{
		RefreshHat (fairyIndex);
		RefreshStaff (fairyIndex);
		RefreshWing (fairyIndex);
	}

	public void RefreshHat (int fairyIndex)
	{
		int hatIndex = PlayerData.Collection_GetEquip (fairyIndex, CostumeType.Hat);
		// An index of −1 means nothing is equipped: the hat is cleared, and the staff and wings
		// fall back to the defaults.
		if (hatIndex == -1) {
			fairies [fairyIndex].hat.sprite = null;
		} else {
			fairies [fairyIndex].hat.sprite = hats [hatIndex];
		}
	}

	public void RefreshStaff (int fairyIndex)
	{
		int staffIndex = PlayerData.Collection_GetEquip (fairyIndex, CostumeType.Staff);
		if (staffIndex == -1) {
			fairies [fairyIndex].staff.sprite = defaultStaff;
		} else {
			fairies [fairyIndex].staff.sprite = staffs [staffIndex];
		}
	}

	public void RefreshWing (int fairyIndex)
	{
		int wingIndex = PlayerData.Collection_GetEquip (fairyIndex, CostumeType.Wing);
		if (wingIndex == -1) {
			fairies [fairyIndex].wingL.sprite = defaultWingL;
			fairies [fairyIndex].wingR.sprite = defaultWingR;
		} else {
			fairies [fairyIndex].wingL.sprite = wingsL [wingIndex];
			fairies [fairyIndex].wingR.sprite = wingsR [wingIndex];
		}
	}

	public void NewFairyEffect (int index)
	{
		StartCoroutine (NewFairyRoutine (index));
	}

	private IEnumerator BgGradationRoutine (bool isAppear)
	{
		float timer = 0.0f;
		while (true) {
			// At speed 0.5 the fade takes about two seconds, and the overshoot past 1 is snapped
			// to exactly 1 or 0.
			timer += Time.deltaTime * bgGradationSpeed;
			if (isAppear) {
				blackOut.color = new Color (1.0f, 1.0f, 1.0f, timer);
			} else {
				blackOut.color = new Color (1.0f, 1.0f, 1.0f, 1.0f - timer);
			}
			if (timer > 1.0f) {
				if (isAppear) {
					blackOut.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				} else {
					blackOut.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
				}
				break;
			}
			yield return null;
		}
	}

	private IEnumerator NewFairyRoutine (int index)
	{
		CryingUISystem.instance.HideAnimation ();
		StartCoroutine (BgGradationRoutine (true));
		blocker.SetActive (true);
		fairies [index].gameObject.SetActive (true);
		RefreshFairy (index);
		// Odd indices are mirrored with a negative x scale, and every later scale change repeats
		// this sign rule. The fairy starts at y −30 and rises 5 units per second for 7 seconds,
		// about 35 units.
		fairies [index].transform.localScale = new Vector3 (index % 2 == 0 ? 2 : -2, 2, 1);
		fairies [index].transform.position = new Vector3 (0, -30, -20);
		// The trail is parented to the fairy so it follows the flight, then returned to this
		// object so a later unlock can reuse it.
		fairyTrail.transform.SetParent (fairies [index].transform);
		fairyTrail.transform.localPosition = new Vector3 (0, 0, 5);
		fairyTrail.Play ();
		float timer = 0.0f;
		while (true) {
			timer += Time.deltaTime;
			if (timer > 7.0f) {
				break;
			}
			fairies [index].transform.Translate (0, Time.deltaTime * 5.0f, 0);
			yield return null;
		}
		yield return null;
		StartCoroutine (BgGradationRoutine (false));
		fairyTrail.Stop ();
		fairyTrail.transform.SetParent (transform);
		// Scale shrinks from 1.8 to 0.8 as timer falls from 1 to 0 at 0.5 per second, about two
		// seconds, then is snapped to 0.8.
		timer = 1.0f;
		while (true) {
			timer -= Time.deltaTime * fairyScaleSpeed;
			if (timer < 0.0f) {
				fairies [index].transform.localScale = new Vector3 (index % 2 == 0 ? 0.8f : -0.8f, 0.8f, 1);
				break;
			}
			fairies [index].transform.localScale = new Vector3 (index % 2 == 0 ? timer + 0.8f : -timer - 0.8f,timer + 0.8f, 1);
			yield return null;
		}
		fairies [index].transform.Translate (0, 0, 15);
		blocker.SetActive (false);
		fairies[index].Active(index, false);
		CryingUISystem.instance.ShowAnimation ();
	}

	//시스템
	private void ActivateFairy (int index)
	{
		fairies [index].gameObject.SetActive (true);
		fairies [index].Active (index, true);
		RefreshFairy (index);
	}

	private IEnumerator FairyHpCreateRoutine ()
	{
		// Blinks once at start, then every second adds hp and blinks again.
		CryingUISystem.instance.HpPerSecondBlink ();
		while(true){
			yield return new WaitForSeconds(1.0f);
			PlayerData.GainHp(PlayerData.fairy_TotalHpPerSecond);
			CryingUISystem.instance.HpPerSecondBlink ();
		}
	}
}
