// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): LoadAd makes an ad ready; Show logs it, and it is
// gone until the next LoadAd.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                Debug.Log("Ad shown: rewarded video");
                loaded = false;
            }
        }
    }
}
