/*
 * Shows the rewardedVideo Unity Ads placement when it is ready, and clears the saved multiplayer
 * penalty loss count only if the player watched it to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsHelper : MonoBehaviour {

    public void ShowPenaltyAd()
    {
        // If the ad is not ready, only a log line is written and no result callback follows.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("Advertisement is not ready.");
        }
    }


    // Called when video completes
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished view resets the penalty count; skipped or failed views leave it as
            // it was.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                SaveInfo.clearMultiPenaltyLoseCount();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

}
