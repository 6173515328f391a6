using UnityEngine;

public class EvolutionStar : MonoBehaviour
{
	public bool IsSelected {
		get { return false; }
	}
}
