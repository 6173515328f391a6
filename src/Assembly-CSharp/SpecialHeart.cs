/*
 * Tapping the heart gives one jewel, plays a sound, and hides it.
 */
using UnityEngine;

public class SpecialHeart : MonoBehaviour
{
	private void OnMouseDown(){
		PlayerData.Jewel += 1;
		SoundManager.instance.PlayFx(SoundManager.instance.sfx_GetJewel);
		gameObject.SetActive(false);
	}
}
