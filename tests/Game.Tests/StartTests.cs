/*
 * Runs the start scene through loading, checks the bar, saved defaults, analytics event and first
 * board, then relaunches against an empty temp prefs file.
 */
using System.IO;
using System.Linq;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : SceneTest
    {
        [Fact]
        public void FirstLaunchWritesDefaultsFillsTheBarAndLaysTheBoard()
        {
            LoadingUICtrl loading = Get<LoadingUICtrl>();
            Run("wait 0.7");
            // At 0.7 seconds the bar is only part filled, so the fill is gradual.
            Assert.InRange(loading.img.fillAmount, 0.2f, 0.8f);
            string shown = Run("wait 4", "show");

            // After about 4.7 seconds loading has ended, with the bar full and faded out.
            Assert.Equal(1f, loading.img.fillAmount);
            Assert.Equal(0f, loading.canvasGroup.alpha);
            Assert.Equal(1, PlayerPrefs.GetInt("ball_0"));
            Assert.Equal(1, PlayerPrefs.GetInt("musicTrigger"));
            Assert.Equal(1, PlayerPrefs.GetInt("vibratorTrigger"));
            Assert.True(PlayerPrefs.HasKey("languege"));
            Assert.Single(GA_Wrapper.events, e => e == "design OpenGame:1:1");
            // The generated objects sit on exactly two distinct heights.
            Assert.Equal(2, GenerateBall.gameObj.Select(go => go.transform.position.y).Distinct().Count());
            Assert.Single(Ball.Balls);
            Assert.Contains("addBall=+5 BALLS", shown);

            // The file is deleted after the relaunch check.
            PlayerPrefs.filePath = Path.GetTempFileName();
            ScreenTests.Restart();
            Run("wait 5");
            Assert.Equal(1, PlayerPrefs.GetInt("ball_0"));
            File.Delete(PlayerPrefs.filePath);
        }
    }
}
