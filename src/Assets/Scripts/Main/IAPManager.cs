using UnityEngine;

public class IAPManager : MonoBehaviour
{
    public static IAPManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void BuyProductID(string productId)
    {
    }
}
