/*
 * Checks the game's links to outside services through the test host: purchases arrive via
 * UnityPurchasing.DeliverPurchase, analytics events are kept as strings in GA_Wrapper.events, and
 * Social records sign-in and score reports. It also covers the store page the rate prompt opens,
 * the once-a-day rules behind the VIP offer and how VIP status follows the purchaser.
 */
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using ZALNERIO;

namespace Game.Tests
{
    public class ServicesTests : SceneTest
    {
        [Fact]
        public void NoAdsIsAnsweredUnpaidAndARecordedPurchaseRestoresWithoutBuying()
        {
            // With no purchase, No Ads logs a failed design event and keeps its button. Once
            // SaveAdsData has recorded one, the same click restores No Ads with no failed event,
            // sets Hw_NoAds to 1 and hides the button.
            Run("wait 5", "click BeginUI.adsBtn", "wait 0.1");
            Assert.Contains("design HomeScreen:NOADPay:failed", GA_Wrapper.events);
            Assert.False(PlayerData.Instance.noAds.Value);
            Assert.True(Get<BeginUI>().adsBtn.gameObject.activeSelf);

            SomeClass.SaveAdsData();
            GA_Wrapper.events.Clear();
            Run("click BeginUI.adsBtn", "wait 0.1");
            Assert.True(PlayerData.Instance.noAds.Value);
            Assert.Equal(1, PlayerPrefs.GetInt("Hw_NoAds"));
            Assert.False(Get<BeginUI>().adsBtn.gameObject.activeSelf);
            Assert.DoesNotContain("design HomeScreen:NOADPay:failed", GA_Wrapper.events);
        }

        [Fact]
        public void VipIsAnsweredUnpaidAndAPaidOneGrantsItsGoods()
        {
            VipUICtrl vip = Get<VipUICtrl>();
            Run("wait 5");
            Assert.Equal(0f, vip.canvasGroup.alpha);
            // An unanswered VIP buy logs VIPPay:false and keeps the buy button. After the
            // delivery, reopening shows vip True, a diamond multiplier of 2 and 4 owned skins.
            Run("click VipUICtrl.openBtn", "wait 1", "click VipUICtrl.buyBtn", "wait 0.1");
            Assert.Contains("design HomeScreen:VIPPay:false", GA_Wrapper.events);
            Assert.False(PlayerData.Instance.hasVip.Value);
            Assert.True(vip.buyBtn.gameObject.activeSelf);

            UnityPurchasing.DeliverPurchase("pinballdingyue2018");
            string shown = Run("click VipUICtrl.closeBtn", "wait 1", "click VipUICtrl.openBtn", "wait 1", "show");
            Assert.Contains("vip True", shown);
            Assert.Equal(2f, PlayerData.Instance.vipGetDiamondValue);
            Assert.Equal(4, PlayerData.GetHasBallSkin().Count);
            Assert.False(vip.buyBtn.gameObject.activeSelf);
        }

        [Fact]
        public void ScreenEventsReachTheAnalyticsService()
        {
            Run("wait 5", "click BeginUI.rankBtn", "click BeginUI.ballBtn");
            Assert.Contains("design HomeScreen:RankBtn:1", GA_Wrapper.events);
            Assert.Contains("design HomeScreen:AddballBtn:1", GA_Wrapper.events);

            // Progression and resource calls are logged as their type followed by colon-joined
            // fields; a numeric last argument appears as score N.
            GA_Progression.NewEvent(GAProgressionStatus.Complete, "Run", 0);
            GA_Progression.NewEvent(GAProgressionStatus.Start, "Run", "Two");
            GA_Resource.NewEvent(GAResourceFlowType.Sink, "diamond", 100, "ball", "3");
            Assert.Equal(new[] { "progression Complete:Run score 0", "progression Start:Run:Two", "resource Sink:diamond:100:ball:3" }, GA_Wrapper.events.GetRange(GA_Wrapper.events.Count - 3, 3));
        }

        [Fact]
        public void RankButtonsShowTheToastUnlessSignedIn()
        {
            RankInfo toast = Get<RankInfo>();
            Run("wait 5", "click BeginUI.rankBtn", "wait 1");
            // Unsigned, the toast shows after the rank button and hides within 3 s. Signed in, it
            // stays hidden, and reportScore passes both the score and the board name to Social.
            Assert.Equal(1f, toast.cg.alpha);
            Run("wait 3");
            Assert.Equal(0f, toast.cg.alpha);

            ((LocalUser)Social.localUser).authenticated = true;
            Run("click BeginUI.rankBtn", "wait 1");
            Assert.Equal(0f, toast.cg.alpha);
            Leaderboard.instance.reportScore(37, Leaderboard.instance.score_record);
            Assert.Equal(37, Social.lastReportedScore);
            Assert.Equal("score_record", Social.lastReportedBoard);
        }

        [Fact]
        public void RatePromptYesOpensTheStorePageAndStopsThePromptForGood()
        {
            AppStoreScoreUICtrl prompt = Get<AppStoreScoreUICtrl>();
            Run("wait 5");
            // Clearing the day flag and waiting 300 s lets the prompt appear after the game over
            // and restart.
            PlayerData.setOneDayAleadyShow(false);
            Run("wait 300");
            AdsTests.PlayToGameOver();
            Run("click OverUI.continueBtn", "wait 1", "click AwardUI.againBtn", "wait 1");
            Assert.Equal(1f, prompt.canvasGroup.alpha);

            // Yes opens the store page, hides the prompt and sets aleadyScore. After that,
            // isShowHighScore stays false even once the day flag is cleared.
            string opened = Run("click AppStoreScoreUICtrl.yesBtn", "wait 1");
            Assert.Contains("open market://details?id=com.example.pinball", opened);
            Assert.Equal(0f, prompt.canvasGroup.alpha);
            Assert.True(PlayerData.Instance.aleadyScore.Value);
            PlayerData.setOneDayAleadyShow(false);
            Assert.False(PlayerData.isShowHighScore());
        }

        [Fact]
        public void VipOfferWaitsTenMinutesOnTheFirstDayThenComesOnceADayFourTimes()
        {
            PlayerData data = PlayerData.Instance;
            Run("wait 5");
            // On the first login day the offer is held back. After setLoginInCount it shows once
            // on each new day for four days, never twice in one day.
            Assert.False(data.showVIPUI());
            PlayerData.setLoginInCount();
            for (int day = 0; day < 5; day++)
            {
                PlayerData.setHasOneDayVipAleady(false);
                Assert.Equal(day < 4, data.showVIPUI());
                Assert.False(data.showVIPUI());
            }
            // Even after setVipShowCount(-4) and a new day, setting noAds keeps the offer hidden.
            PlayerData.setVipShowCount(-4);
            PlayerData.setHasOneDayVipAleady(false);
            PlayerData.setNoAds(true);
            Assert.False(data.showVIPUI());
        }

        [Fact]
        public void IsVipFollowsTheSubscriptionAndTakesBackItsSkins()
        {
            PlayerData data = PlayerData.Instance;
            Run("wait 5");
            // isVIP follows the purchaser's delivered subscription, which also grants 4 skins.
            UnityPurchasing.DeliverPurchase("pinballdingyue2018");
            Assert.True(data.isVIP());
            Assert.Equal(4, PlayerData.GetHasBallSkin().Count);

            // A new start: the store has not delivered the subscription again.
            typeof(IAPCtrl).GetField("_Purchaser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new Purchaser());
            // With a fresh Purchaser, VIP ends, the diamond multiplier returns to 1 and the VIP
            // skins are taken back, leaving a single skin.
            Assert.False(data.isVIP());
            Assert.False(data.hasVip.Value);
            Assert.Equal(1f, data.vipGetDiamondValue);
            Assert.Single(PlayerData.GetHasBallSkin());
        }

        [Fact]
        public void PurchaseAnswersGoToTheBuyerByProductOnce()
        {
            Run("wait 5", "click BeginUI.adsBtn");
            // A delivery for the product the No Ads button asked for reaches that buyer, which
            // saves No Ads.
            UnityPurchasing.DeliverPurchase("pinballnoad911");
            Run("wait 0.1");
            Assert.True(PlayerData.Instance.noAds.Value);
            Assert.True(SomeClass.AdsData());

            bool? answer = null;
            IAPCtrl.BuyProduct("1001", r => answer = r);
            // A delivery for another product answers the pending buy false. A later buy is
            // answered false at once, and isVip stays false.
            UnityPurchasing.DeliverPurchase("unknown");
            Assert.False(answer);
            answer = null;
            IAPCtrl.BuyProduct("1002", r => answer = r);
            Assert.False(answer);
            Assert.False(IAPCtrl.isVip());
        }
    }
}
