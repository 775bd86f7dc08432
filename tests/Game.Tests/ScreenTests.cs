using System.Globalization;
using System.Linq;
using Host;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenTests : SceneTest
    {
        /// <summary>Starts the game again on the saved state, as a second start would.</summary>
        internal static void Restart()
        {
            // PlayerPrefs are kept, so the second start sees the saved state. Only the scene and
            // the board list are rebuilt.
            EngineLoop.Reset();
            GenerateBall.gameObj.Clear();
            Scene.Build();
        }

        private static bool Shown(Component screen)
        {
            return screen.GetComponent<CanvasGroup>().alpha > 0.5f;
        }

        /// <summary>A run with one ball that touches the first block once.</summary>
        private static void PlayAndHit()
        {
            Run("wait 5", "tap", "wait 0.3");
            // Picks the first plain block, not a box or prop.
            int block = GenerateBall.gameObj.FindIndex(go => go.GetComponent<Block>() != null && go.GetComponent<Block>().type == BlockType.block);
            Run("hit " + block, "wait 0.1");
        }

        [Fact]
        public void PauseStopsTimeShowsTheScoreResumesAndGoesHomeOnlyWithNoBoxWaiting()
        {
            PauseUI pause = Get<PauseUI>();
            PlayAndHit();
            Run("click GameUI.settingBtn", "wait 0.5");
            // Pause sets the time scale to 0; the ball must not move while it lasts.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Shown(pause));
            Assert.True(GameUI.Instance.score.Value > 0);
            Assert.Equal(GameUI.Instance.score.Value.ToString(), pause.currentText.text);
            Vector3 ball = Ball.Balls[0].transform.position;
            Run("wait 1");
            Assert.Equal(ball, Ball.Balls[0].transform.position);

            Run("click PauseUI.goonBtn", "wait 1");
            Assert.True(Time.timeScale > 0);
            Assert.False(Shown(pause));

            Run("click GameUI.settingBtn");
            // Any entry in dieBoxList makes going home refused.
            Block.dieBoxList.Add(GenerateBall.gameObj.Select(go => go.GetComponent<Block>()).First(b => b != null));
            Run("click PauseUI.goHomeBtn", "wait 1");
            Assert.True(Shown(pause));
            Assert.Equal(0f, Time.timeScale);

            Block.dieBoxList.Clear();
            Run("click PauseUI.goHomeBtn", "wait 1");
            Assert.False(Shown(pause));
            Assert.True(Shown(Get<BeginUI>()));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, GameUI.Instance.score.Value);

            // After going home, pausing and resuming leaves the projector idle but ready to shoot.
            Run("wait 4", "click GameUI.settingBtn", "wait 0.5", "click PauseUI.goonBtn", "wait 1");
            Assert.False(Get<BallProjector>().running);
            Assert.True(BallProjector.canShoot);
        }

        [Fact]
        public void ChoosingAnOwnedSkinAppliesItAndRebuildsALockedOneDoesNothing()
        {
            BallSkinUI skins = Get<BallSkinUI>();
            PlayerData.SetHasBallSkin(3);
            Run("wait 5", "click BeginUI.ballSkinBtn", "wait 1");
            Assert.True(Shown(skins));
            // Skin 0 plus owned skin 3 gives 2 of 21. Skin 0 has no Lock child at all.
            Assert.Equal("2/21", skins.count.text);
            Assert.Null(skins.ballSkin[0].transform.Find("Lock"));
            Assert.False(skins.ballSkin[3].transform.Find("Lock").gameObject.activeSelf);
            Assert.True(skins.ballSkin[4].transform.Find("Lock").gameObject.activeSelf);

            // The drag amounts decide which skin is centred. The first choose leaves skin 0 and
            // the screen open; the second picks owned skin 3 and closes it.
            Run("drag -1100", "wait 1");
            Run("click BallSkinUI.chooseBtn", "wait 1");
            Assert.Equal(0, PlayerData.GetCurBallSkin());
            Assert.True(Shown(skins));

            Assert.Same(PlayerData.Instance.ballSkinList[0], Ball.Balls[0].SR.sprite);
            Run("drag 300", "wait 1");
            Run("click BallSkinUI.chooseBtn", "wait 2");
            Assert.Equal(3, PlayerData.GetCurBallSkin());
            Assert.False(Shown(skins));
            Assert.True(Shown(Get<BeginUI>()));
            Ball ball = Assert.Single(Ball.Balls);
            Assert.Same(PlayerData.Instance.ballSkinList[3], ball.SR.sprite);
        }


        [Fact]
        public void BackgroundScreenOpensAndReturns()
        {
            Run("wait 5", "click BeginUI.bgSkinBtn", "wait 1");
            Assert.True(Shown(Get<BgSkinUI>()));
            Assert.False(Shown(Get<BeginUI>()));
            Run("click BgSkinUI.returnBtn", "wait 1");
            Assert.False(Shown(Get<BgSkinUI>()));
            Assert.True(Shown(Get<BeginUI>()));
        }

        [Fact]
        public void SettingsSwitchMusicVibrationThemeAndResetTheLanguage()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            // The language reset follows the UI culture, so ja-JP makes it Japanese. The culture
            // is restored in finally because tests share the thread.
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            try
            {
                SettingUI setting = Get<SettingUI>();
                VibratorCtrl sound = Get<VibratorCtrl>();
                Run("wait 5", "click BeginUI.settingBtn", "wait 1", "click SettingUI.closeMusicBtn");
                Assert.False(PlayerData.Instance.musicTrigger.Value);
                Assert.Equal(0, PlayerPrefs.GetInt("musicTrigger"));
                Assert.Same(setting.musicClose, setting.musicIcon.sprite);
                // Clearing the clip shows that switching the theme plays no sound while music is
                // off.
                sound.audioSource.clip = null;
                Run("click SettingUI.changeModel");
                Assert.Null(sound.audioSource.clip);

                // The first click turns vibration off without vibrating; the second turns it back
                // on and vibrates.
                Assert.DoesNotContain("vibrate", Run("click SettingUI.closeVibratorBtn"));
                Assert.False(PlayerData.Instance.vibratorTrigger.Value);
                Assert.Contains("vibrate", Run("click SettingUI.closeVibratorBtn"));
                Assert.True(PlayerData.Instance.vibratorTrigger.Value);

                // Theme 2 comes from ChangeMode.mode set in SceneTest, and every screen starts
                // with the red sprites.
                Assert.Equal(2, PlayerPrefs.GetInt("gameSkin"));
                Assert.Same(setting.mode2, setting.changeIcon.sprite);
                Assert.Same(Get<BeginUI>().rankRedSprite, Get<BeginUI>().rankImg.sprite);
                Assert.Same(Get<PauseUI>().goonRedSprite, Get<PauseUI>().goOnImg.sprite);
                Assert.Same(GameUI.Instance.reloadRed, GameUI.Instance.reloadImg.sprite);
                Assert.Same(Get<HighScorUICtrl>().redScore, Get<HighScorUICtrl>().highImg.sprite);
                Assert.Same(Get<LanguageCtrl>().redSprite, Get<LanguageCtrl>().bg.sprite);
                Assert.Same(Get<NetWorkOffUICtrl>().redbgSprite, Get<NetWorkOffUICtrl>().bg.sprite);
                Run("click SettingUI.changeModel");
                Assert.Same(Get<BeginUI>().rankBlueSprite, Get<BeginUI>().rankImg.sprite);

                Run("click LanguageCtrl.openBtn", "wait 1", "toggle German", "click LanguageCtrl.closeBtn");
                Assert.Equal(Language.German, PlayerData.Instance.CurrentLanguage.Value);
                Run("click SettingUI.resetLanguageBtn");
                Assert.Equal(Language.Japanese, PlayerData.Instance.CurrentLanguage.Value);
                Assert.Equal((int)Language.Japanese, PlayerPrefs.GetInt("languege"));
                Run("click LanguageCtrl.openBtn", "wait 1", "toggle German");
                Assert.Equal(Language.German, PlayerData.Instance.CurrentLanguage.Value);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void AChosenLanguageReRendersTheLabelsAndIsKeptAcrossAStart()
        {
            // Id 29 is set before the scene runs. The destroyed label must keep its old text, so a
            // language change skips labels that are gone.
            TextCtrl gone = Get<BeginUI>().textctrl;
            gone.id = 29;
            Run("wait 5");
            string left = gone.text.text;
            UnityEngine.Object.Destroy(gone.gameObject);
            Run("click BeginUI.settingBtn", "wait 1", "click LanguageCtrl.openBtn", "wait 1", "toggle CNSimple");
            Assert.Equal(Language.CNSimple, PlayerData.Instance.CurrentLanguage.Value);
            Assert.Equal("+5 个球", Get<BeginUI>().addBall.text);
            Assert.Equal(left, gone.text.text);

            Restart();
            Run("wait 1");
            Assert.Equal(Language.CNSimple, PlayerData.Instance.CurrentLanguage.Value);
            Assert.Equal("+5 个球", Get<BeginUI>().addBall.text);
        }

        [Fact]
        public void NetworkPromptsAskForTheNetworkAndWaitForAVideo()
        {
            NetWorkOnUICtrl waiting = Get<NetWorkOnUICtrl>();
            NetWorkOffUICtrl offline = Get<NetWorkOffUICtrl>();
            // The network is off while the video would load, then back on just before the extra
            // reward. The wait prompt appears and the video arrives within 5 s.
            Run("net off", "wait 5", "tap", "wait 30", "net on", "click AwardUI.awardBtn", "net off", "wait 1", "net on", "click GetAwardUI.getAnotherBtn", "wait 1");
            Assert.True(Shown(waiting));
            int free = PlayerData.Instance.diamond.Value;
            Run("wait 5");
            Assert.False(Shown(waiting));
            Assert.True(PlayerData.Instance.diamond.Value > free);

            // With the network off, returning from pause shows the offline prompt. Its settings
            // button prints "open " and closes it.
            Run("net off", "pause on", "pause off", "wait 1");
            Assert.True(Shown(offline));
            Assert.Contains("open ", Run("click NetWorkOffUICtrl.setBtn", "wait 1"));
            Assert.False(Shown(offline));
        }

        [Fact]
        public void WithNoVideoTheWaitGivesUpAfterFiveSecondsAndADeclinedPromptStaysAway()
        {
            // The network stays off, so the wait prompt is still up after 4 s, gone by 8 s, and no
            // diamonds are given.
            Run("net off", "wait 5", "tap", "wait 30", "net on", "click AwardUI.awardBtn", "net off", "wait 1", "click GetAwardUI.getAnotherBtn", "wait 4");
            Assert.True(Shown(Get<NetWorkOnUICtrl>()));
            int free = PlayerData.Instance.diamond.Value;
            Run("wait 4");
            Assert.False(Shown(Get<NetWorkOnUICtrl>()));
            Assert.True(Shown(Get<AwardUI>()));
            Assert.Equal(free, PlayerData.Instance.diamond.Value);

            NetWorkOffUICtrl offline = Get<NetWorkOffUICtrl>();
            // After "no", a later focus does not bring the prompt back.
            Run("focus", "wait 1", "click NetWorkOffUICtrl.noBtn", "wait 1", "focus", "wait 1");
            Assert.False(Shown(offline));
        }

        [Fact]
        public void SmallPartsCountFramesReturnEffectsFollowTheBestAndResetDailyCounters()
        {
            PlayAndHit();
            Run("wait 30");
            Assert.True(PlayerData.GetTurboScore() > 0);
            Assert.Equal(PlayerData.GetTurboScore().ToString(), Get<HighScorUICtrl>().highText.text);
            // The FPS label reads between 59 and 61 under the host's frame loop.
            Assert.InRange(float.Parse(Get<FPS>().text.text, CultureInfo.InvariantCulture), 59f, 61f);

            SpawnPool pool = PoolManager.Pools["p"];
            // The effect despawns itself between 0.1 s and 1.1 s after it is spawned.
            Transform effect = pool.Spawn(Get<GenerateBall>().clearTopRed, Vector3.zero, Quaternion.identity);
            Run("wait 0.1");
            Assert.True(pool.IsSpawned(effect));
            Run("wait 1");
            Assert.False(pool.IsSpawned(effect));

            PlayerData.Instance.setAllGameCountDat(3);
            // Same day advance as in DataTests: the next start resets the daily game count.
            PlayerPrefs.SetInt("daytag", PlayerPrefs.GetInt("daytag") % 28 + 1);
            Restart();
            Assert.Equal(0, PlayerData.Instance.getAllGameCountDay());
        }
    }
}
