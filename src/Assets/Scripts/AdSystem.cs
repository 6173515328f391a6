public static class AdSystem
{
    public static void Init()
    {
    }

    // 광고를 끝까지 보면 onSuccess
    public static void ShowAd(GiveReward onSuccess)
    {
    }
}
