/*
 * Shows Appodeal interstitial and video ads when the game asks, and pays currency through a
 * rewarded-video button. RequestAd uses StartupSetup's wave state and a skip counter to decide
 * whether to show an ad, then picks interstitial or video, and both go through AdDelay to
 * Appodeal.show. Shown-ad callbacks share one static counter that reveals the reward button every
 * third time, and the rewarded-video finish callback pays out and hides it.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System.Collections;
using UnityEngine;

public class AdManager : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener, IVideoAdListener
{

    private AdManager() { }
    private static AdManager instance = null;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; stays null while no AdManager exists
    /// in the scene.
    /// </summary>
    public static AdManager Instance { get { if (instance == null) { instance = FindObjectOfType(typeof(AdManager)) as AdManager; } return instance; } }

    /// <summary>
    /// Shared by the interstitial and video shown callbacks, so both ad kinds advance the same
    /// count toward three.
    /// </summary>
    private static float adsShownCount;
    public GameObject rewardVideoButton;
    private bool videoShown;

    public bool showAds = true;
    private int adsNotShownCount;  



    void Start()
    {

         // Read through Save with true as default; when false, RequestAd shows nothing and only
         // counts skips.
         showAds = Save.ArrangeBool("showAds", true);

        const string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.VIDEO | Appodeal.REWARDED_VIDEO);
        rewardVideoButton.SetActive(false);

        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setVideoCallbacks(this);
    }

    //INTERSTITIAL


    public void onInterstitialLoaded()
    {
    }
    public void onInterstitialFailedToLoad()
    {
    }







    public void onInterstitialShown()
    {
        // Every third shown ad, interstitial or video, brings the reward button.
        adsShownCount++;
        if (adsShownCount == 3)
        {
            adsShownCount = 0;
            rewardVideoButton.SetActive(true);
        }
    }

    public void onInterstitialClosed()
    {



    }
    public void onInterstitialClicked()
    {

    }



    //VIDEOS

    public void onVideoLoaded()
    {
    }
    public void onVideoFailedToLoad()
    {
    }
    public void onVideoShown()
    {
        // Same count as onInterstitialShown: interstitial, video, interstitial reaches 3, resets
        // to 0 and shows the button.
        adsShownCount++;
        if (adsShownCount == 3)
        {
            adsShownCount = 0;
            rewardVideoButton.SetActive(true);
        }
    }
    public void onVideoClosed()
    {


    }
    public void onVideoClicked()
    {

    }
    public void onVideoFinished()
    {

    }



    public void RequestAd()
    {
        // Ads are allowed during wave One once countToNextWave is 7 or less, in any wave after
        // One, or after two requests in a row were skipped. A third consecutive call therefore
        // always shows one.
        bool allowed = (StartupSetup.Instance.wave == StartupSetup.Wave.One && StartupSetup.Instance.countToNextWave <= 7) || StartupSetup.Instance.wave > StartupSetup.Wave.One || adsNotShownCount == 2;

        if (allowed && showAds)
        {
            adsNotShownCount = 0;
            // Integer Random.Range excludes the upper bound, so chance is 1 to 100 and 80 of those
            // values pick an interstitial.
            int chance = Random.Range(1, 101);
            // videoShown forces an interstitial after a video choice, so two videos are never
            // chosen in a row.
            if (chance <= 80 || videoShown == true)
            {

                RequestInterstitial();
                videoShown = false;

            }
            else
            {

                RequestVideo();
                // Set even when RequestVideo found no loaded video, so the next allowed request
                // still takes the interstitial path.
                videoShown = true;

            }

            print("Ad requested");
        }
        else
        {
            adsNotShownCount++;
        }
    }

    public void RequestRewardVideo()
    {


        Appodeal.show(Appodeal.REWARDED_VIDEO);

    }




    //show coins after video show
    public void onRewardedVideoLoaded() { }
    public void onRewardedVideoFailedToLoad() { }
    public void onRewardedVideoShown() { }
    public void onRewardedVideoClosed() { }
    public void onRewardedVideoFinished(int amount, string name)
    {
        StartupSetup.Instance.ModifyCurreny(amount);
        // Hidden until three more ads have been shown.
        rewardVideoButton.SetActive(false);
    }




    /// <summary>
    /// adType is passed straight to Appodeal.show as an ad type flag.
    /// </summary>
    public IEnumerator AdDelay(int adType, float delay)
    {
        


        yield return new WaitForSeconds(delay);

        Appodeal.show(adType);
    }

    public void RequestInterstitial()
    {
        // When nothing is loaded, the request is dropped with no retry.
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {


            StartCoroutine(AdDelay(Appodeal.INTERSTITIAL, 0f));


        }
    }

    public void RequestVideo()
    {
        if (Appodeal.isLoaded(Appodeal.VIDEO))
        {

            StartCoroutine(AdDelay(Appodeal.VIDEO, 0));

        }
    }
}
