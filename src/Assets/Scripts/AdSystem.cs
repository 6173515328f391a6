/*
 * Plays the rewarded video through Unity Ads. Init initializes the service, and ShowAd routes the
 * show result through the options callback to HandleShowResult.
 */
using UnityEngine.Advertisements;

public static class AdSystem
{
    private const string gameId = "";    // Unity Ads 대시보드의 게임 ID: 아직 정해지지 않음
    private const string placementId = "rewardedVideo";

    public static void Init()
    {
        Advertisement.Initialize(gameId);
    }

    // 광고를 끝까지 보면 onSuccess
    public static void ShowAd(GiveReward onSuccess)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result => HandleShowResult(result, onSuccess);
        Advertisement.Show(placementId, options);
    }

    private static void HandleShowResult(ShowResult result, GiveReward onSuccess)
    {
        // Only a finished video counts toward the video quest and runs onSuccess; a skip or a
        // failure only shows its message.
        switch (result)
        {
            case ShowResult.Finished:
                PlayerData.Quest_VideoShowCount++;
                onSuccess();
                break;
            case ShowResult.Skipped:
                GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.AdNotFinished);
                break;
            case ShowResult.Failed:
                GlobalMessageSystem.instance.ShowMessage(GlobalMessageType.AdFailed);
                break;
        }
    }
}
