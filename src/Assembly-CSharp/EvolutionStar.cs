/*
 * Lets the player drag a heart star and drop it on another star of the same tier to merge them.
 * OnMouseDrag moves the star to the mouse's world point at its own depth. OnMouseUp picks the
 * nearest same-tier star in EvolutionSystem's heart pool. If PlayerData accepts the merge, both
 * stars are replaced by one higher-tier prefab at the drop point.
 */
using UnityEngine;

public class EvolutionStar : MonoBehaviour
{
	public int tier;
	private bool isSelected;
	//하트 하나의 너비 안에 놓으면 합쳐진다
	private const float mergeDistance = 2.0f;

	public bool IsSelected {
		get { return isSelected; }
	}

	void OnMouseDown(){
		isSelected = true;
	}
	void OnMouseDrag(){
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		pos.z = transform.position.z;
		transform.position = pos;
	}
	void OnMouseUp(){
		isSelected = false;
		EvolutionStar target = FindSameTier();
		if(target != null){
			Evolution(target);
		}
	}
	//풀장에서 가장 가까운 같은 단계의 하트
	private EvolutionStar FindSameTier(){
		if(tier >= EvolutionSystem.starVarietyCount - 1){
			return null;
		}
		EvolutionStar nearest = null;
		// The search starts at mergeDistance and uses a strict <, so only stars closer than 2
		// units count, and the closest of them wins.
		float nearestDistance = mergeDistance;
		Transform pool = EvolutionSystem.instance.heartPool;
		for(int i = 0; i < pool.childCount; ++i){
			EvolutionStar other = pool.GetChild(i).GetComponent<EvolutionStar>();
			if(other == null || other == this || other.tier != tier){
				continue;
			}
			float distance = Vector3.Distance(other.transform.position, transform.position);
			if(distance < nearestDistance){
				nearest = other;
				nearestDistance = distance;
			}
		}
		return nearest;
	}
	private void Evolution(EvolutionStar target){
		int amount = 1;
		if(PlayerData.GetUpgradeLevel(UpgradeCategory.TripleEvolution) > 0 && Random.Range(0.0f, 1.0f) < 1.0f/PlayerData.upgrade_TripleEvolutionRate){
			amount = 3;
		}else if(PlayerData.GetUpgradeLevel(UpgradeCategory.DoubleEvolution) > 0 && Random.Range(0.0f, 1.0f) < 1.0f/PlayerData.upgrade_DoubleEvolutionRate){
			amount = 2;
		}
		// The jump is capped at the top tier: a triple roll one tier below the top still gives 1.
		amount = Mathf.Min(amount, EvolutionSystem.starVarietyCount - 1 - tier);
		if(!PlayerData.StarEvolutionProcess(tier, amount)){
			return;
		}
		int newTier = tier + amount;
		Vector3 pos = transform.position;
		target.transform.SetParent(null);
		transform.SetParent(null);
		Destroy(target.gameObject);
		Destroy(gameObject);

		GameObject go = Instantiate(EvolutionSystem.instance.starPrefabs[newTier], EvolutionSystem.instance.heartPool);
		go.transform.localRotation = Quaternion.identity;
		go.transform.position = pos;
		EvolutionSystem.instance.EffectEvolution(pos);

		if(newTier > PlayerData.HeartHighestTier){
			//건너뛴 단계도 모두 해금
			while(PlayerData.HeartHighestTier < newTier){
				PlayerData.HeartHighestTier++;
			}
			EvolutionSystem.instance.NewAction(newTier);
		}
		EvolutionSystem.instance.RefreshStarTextAndButton();
	}
}
