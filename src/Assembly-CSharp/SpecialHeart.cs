using UnityEngine;

public class SpecialHeart : MonoBehaviour
{
}
