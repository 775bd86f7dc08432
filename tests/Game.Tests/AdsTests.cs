/*
 * Drives the game's ad flow through whole scenes and checks the results. Each test class hands
 * SceneTest a config URL, either the host's example file or a temporary file written by Config,
 * and then steps the scene with Run command strings. The tests assert on AdMgr state, PlayerPrefs,
 * the player's diamonds and the analytics strings collected in GA_Wrapper.events. Shown detects a
 * displayed interstitial by its InterWatchtime design event. PlayToGameOver is shared by the other
 * classes to reach the end of one round.
 */
using System;
using System.IO;
using System.Reflection;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The ads with the example config the host serves; the ad rules with configs of their own.</summary>
    public class AdsTests : SceneTest
    {
        /// <summary>
        /// Climbs five folders up from the test binaries to the repository's host folder and
        /// appends the same appid query that Config adds.
        /// </summary>
        public AdsTests() : base("file://" + Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../host/adconfig.json")) + "?appid=90")
        {
        }

        /// <summary>A config file of these "conf" entries, as the game fetches it.</summary>
        internal static string Config(string conf)
        {
            // The process id and the hash of the entries keep the files of different configs, and
            // of test processes running side by side, apart.
            string file = Path.Combine(Path.GetTempPath(), "game-tests-adconfig-" + Environment.ProcessId + "-" + Math.Abs(conf.GetHashCode()) + ".json");
            // The entries are wrapped in a "conf" object, with "country" fixed to "US", which the
            // first test expects to land in PlayerPrefs.
            File.WriteAllText(file, "{\"conf\": {" + conf + "}, \"country\": \"US\"}");
            return "file://" + file + "?appid=90";
        }

        internal static bool Shown(string adType)
        {
            return GA_Wrapper.events.Contains("design InterWatchtime:" + adType + ":1");
        }

        internal static string PlayToGameOver()
        {
            // Seeding with 1 makes every round play out the same way, so the same game over is
            // reached each time.
            UnityEngine.Random.InitState(1);
            Run("wait 5", "click BeginUI.ballBtn", "wait 1", "tap");
            string shown = "";
            // Polls at most 60 times at 0.5 s, about 30 s of scene time, and returns the last
            // "show" output, which may never mention OverUI, as the network-off test expects.
            for (int i = 0; i < 60 && !shown.Contains("OverUI:"); i++) shown = Run("wait 0.5", "show");
            return shown;
        }

        [Fact]
        public void ConfigSetsUpTheAdsThatServeInterstitialBannerAndCoins()
        {
            string over = PlayToGameOver();
            Assert.Equal(60, AdMgr.InterAdsInteral);
            Assert.Equal(1, AdMgr.GetBanner);
            Assert.Equal("US", PlayerPrefs.GetString("Hw_CountryCode"));
            Assert.True(AdMgr.Instance.isInterADLoaded && AdMgr.Instance.IsRewardVideoAdLoaded && AdMgr.Instance.isBannerAdLoaded);
            Assert.Contains("OverUI:", over);

            string results = Run("click OverUI.continueBtn", "wait 1", "show");
            Assert.True(Shown("ReviveInterWatch"));
            Assert.Contains("AwardUI:", results);
            // showBanner is private, so it is read by reflection.
            Assert.False((bool)typeof(AwardUI).GetField("showBanner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<AwardUI>()));

            Run("click AwardUI.awardBtn", "wait 1", "click GetAwardUI.getAnotherBtn", "wait 1");
            Assert.Contains("design VideoWatchtime:GiftVideoWatch_success:1", GA_Wrapper.events);
            Assert.True(PlayerData.Instance.diamond.Value > 0);
        }
    }

    public class AdRulesTests : SceneTest
    {
        public AdRulesTests() : base(AdsTests.Config("\"noadtime\": 100, \"interadsinteral\": 3600, \"interadscount\": 2, \"hwnoadsinterval\": 0"))
        {
        }

        [Fact]
        public void InterstitialWaitsForTheNewUserDelayThenTheGameCountAndNeverShowsWithNoAds()
        {
            Run("wait 5");
            int closed = 0;
            AdMgr.Instance.ShowInterstitial(() => closed++, "new");
            Assert.False(AdsTests.Shown("new"));
            Assert.Equal(1, closed);

            // Moving the install time 200 s back passes the 100 s noadtime, so this call shows the
            // ad and holds its callback until the ad closes, after the 0.2 s wait.
            PlayerPrefs.SetString("HW_InstallTime", (AdMgr.GetSecondsByCurrentTime() - 200).ToString());
            AdMgr.Instance.ShowInterstitial(() => closed++, "first");
            Assert.True(AdsTests.Shown("first"));
            Assert.Equal(1, closed);
            Run("wait 0.2");
            Assert.Equal(2, closed);

            // With interadscount 2, the test expects this call to be skipped, its callback run at
            // once, and the next call shown.
            AdMgr.Instance.ShowInterstitial(() => closed++, "one");
            Assert.False(AdsTests.Shown("one"));
            Assert.Equal(3, closed);
            AdMgr.Instance.ShowInterstitial(null, "two");
            Assert.True(AdsTests.Shown("two"));

            // With the network off no interstitial stays loaded, and Hw_NoAds then skips both
            // calls, each still running its callback: closed goes from 3 to 5.
            Run("net off", "wait 0.2");
            Assert.False(AdMgr.Instance.isInterADLoaded);
            PlayerPrefs.SetInt("Hw_NoAds", 1);
            AdMgr.Instance.ShowInterstitial(() => closed++, "noads");
            AdMgr.Instance.ShowInterstitial(() => closed++, "noads");
            Assert.False(AdsTests.Shown("noads"));
            Assert.Equal(5, closed);
        }
    }

    public class AdBreakTests : SceneTest
    {
        /// <summary>
        /// A count of 1 alone would let every call through; the test expects the 30 s break to
        /// block the second call 0.2 s after the first.
        /// </summary>
        public AdBreakTests() : base(AdsTests.Config("\"interadscount\": 1, \"hwnoadsinterval\": 30"))
        {
        }

        [Fact]
        public void NoInterstitialWithinTheBreakAfterOneEvenWhenTheCountIsReached()
        {
            Run("wait 5");
            AdMgr.Instance.ShowInterAd("first");
            Run("wait 0.2");
            AdMgr.Instance.ShowInterAd("second");
            Assert.True(AdsTests.Shown("first"));
            Assert.False(AdsTests.Shown("second"));
        }
    }

    public class RewardedVideoTests : SceneTest
    {
        [Fact]
        public void WatchedVideoRevivesAndAFailedOneGivesNoCoins()
        {
            AdsTests.PlayToGameOver();
            Run("click OverUI.reviveBtn1", "wait 0.5");
            Assert.False(OverUI.hasRevive);
            Assert.Contains("design ReviveScreen:1:success", GA_Wrapper.events);

            Assert.Contains("AwardUI:", Run("wait 30", "show"));
            Run("click AwardUI.awardBtn", "wait 1", "click GetAwardUI.getAnotherBtn");
            int free = PlayerData.Instance.diamond.Value;
            // Raises the failure event directly, as if the rewarded video could not play.
            MoPubManager.OnRewardedVideoFailedToPlayEvent(Config_Android.REWARD_ID_MOPUB, "failed to play");
            Assert.Contains("AwardUI:", Run("wait 1", "show"));
            Assert.Contains("design VideoWatchtime:GiftVideoWatch_failed:1", GA_Wrapper.events);
            Assert.Equal(free, PlayerData.Instance.diamond.Value);
        }

        [Fact]
        public void AReviveWaitingForAVideoOutlastsTheCountdownAndGoesToResultsOnce()
        {
            // The network comes back as the game ends and goes off again once the over screen is
            // up, so the revive below waits for a video that cannot load.
            UnityEngine.Events.UnityAction<GameProcess> back = t => { if (t == GameProcess.over) Run("net on"); };
            UnityEngine.Events.UnityAction<UIProcess> gone = t => { if (t == UIProcess.over) Run("net off"); };
            Run("net off", "wait 1");
            GameEvent.evtGameCtrl.AddListener(back);
            UIEvent.evtUICtrl.AddListener(gone);
            Assert.Contains("OverUI:", AdsTests.PlayToGameOver());
            GameEvent.evtGameCtrl.RemoveListener(back);
            UIEvent.evtUICtrl.RemoveListener(gone);
            Run("wait 7", "click OverUI.reviveBtn1", "wait 8");
            // Seven seconds of waiting plus eight after the click span the countdown; exactly one
            // settlement event must be logged.
            Assert.Single(GA_Wrapper.events, e => e.StartsWith("design SettlementScreen:Show:"));
            Assert.False(PauseUI.invideo);
        }

        [Fact]
        public void WithTheNetworkOffNoVideoLoadsAndNoRevivalIsOffered()
        {
            Run("net off");
            string shown = AdsTests.PlayToGameOver();
            Assert.False(AdMgr.Instance.IsRewardVideoAdLoaded);
            Assert.DoesNotContain("OverUI:", shown);
            Assert.Contains("AwardUI:", shown);
            Assert.Contains("design ReviveScreen:RewardVideoLoaded:false", GA_Wrapper.events);
            Run("click AwardUI.awardBtn", "wait 1");
            // With no video loaded, the button that offers another reward stays hidden.
            Assert.False(Get<GetAwardUI>().getAnotherBtn.gameObject.activeSelf);
        }
    }
}
