/*
 * Checks saved player data and the static data tables, each test on a fresh scene from SceneTest.
 * It covers ball-skin ownership and fallback, the daily counter reset keyed on the stored day tag,
 * the stored language code, localized text lookup, box reward rows by score, the score milestone
 * table and the block grid geometry. Saved state lives in PlayerPrefs, so several tests write keys
 * directly and then call ScreenTests.Restart to make the game read them back as on a new launch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DataTests : SceneTest
    {
        [Fact]
        public void SkinZeroIsAlwaysOwnedAndLockingTheCurrentSkinFallsBackToAnOwnedOne()
        {
            // Storing 0 under ball_0 marks skin 0 unowned, yet GetHasBallSkin is expected to list
            // it, so skin 0 counts as owned whatever its stored flag says.
            PlayerPrefs.SetInt("ball_0", 0);
            PlayerData.SetHasBallSkin(5);
            PlayerData.SetHasBallSkin(9);
            Run("wait 0.1");
            Assert.Equal(new[] { 0, 5, 9 }, PlayerData.GetHasBallSkin());
            // With skins numbered 0 to 20 there are 21 in all, so owning 0, 5 and 9 leaves 18
            // unowned.
            Assert.Equal(18, PlayerData.getNotHasBallSkin().Count);
            Assert.DoesNotContain(5, PlayerData.getNotHasBallSkin());

            PlayerData.SetCurBallSkin(9);
            // Locking a skin that is not the current one leaves the current skin alone. Locking
            // the current skin moves the selection back to skin 0, which is then the only owned
            // skin.
            PlayerData.setLockBallSkin(5);
            Assert.Equal(9, PlayerData.GetCurBallSkin());
            PlayerData.setLockBallSkin(9);
            Assert.Equal(0, PlayerData.GetCurBallSkin());
            Assert.Equal(new[] { 0 }, PlayerData.GetHasBallSkin());
        }

        [Fact]
        public void DailyCountersResetOnceOnANewDayAndStayForTheRestOfIt()
        {
            Run("wait 0.1");
            PlayerData.Instance.setAllTimeDay(50);
            ScreenTests.Restart();
            Assert.Equal(50, PlayerData.Instance.getAllTimeDay());

            // Adding one to the stored day tag, wrapping within 1..28, makes the next launch see a
            // new day (28 becomes 1, 5 becomes 6). The counter set to 50 is then reset to 0, while
            // a value set after that reset survives a further restart.
            PlayerPrefs.SetInt("daytag", PlayerPrefs.GetInt("daytag") % 28 + 1);
            ScreenTests.Restart();
            Assert.Equal(0, PlayerData.Instance.getAllTimeDay());
            PlayerData.Instance.setAllTimeDay(20);
            ScreenTests.Restart();
            Assert.Equal(20, PlayerData.Instance.getAllTimeDay());
        }

        [Fact]
        public void StoredLanguageCodesAreReadBackAndUnknownOnesFallToEnglish()
        {
            // Code 5 is expected to read back as German. Out-of-range code 6 becomes English and
            // is rewritten as 3, the code English is stored under.
            PlayerPrefs.SetInt("languege", 5);
            ScreenTests.Restart();
            Assert.Equal(Language.German, PlayerData.Instance.CurrentLanguage.Value);

            PlayerPrefs.SetInt("languege", 6);
            ScreenTests.Restart();
            Assert.Equal(Language.English, PlayerData.Instance.CurrentLanguage.Value);
            Assert.Equal(3, PlayerPrefs.GetInt("languege"));

            // Toggling CHINESE in the language menu is expected to leave the current language
            // English.
            Run("wait 1", "click BeginUI.settingBtn", "wait 1", "click LanguageCtrl.openBtn", "wait 1", "toggle CHINESE");
            Assert.Equal(Language.English, PlayerData.Instance.CurrentLanguage.Value);
        }

        [Fact]
        public void TextsFollowTheLanguageAndFallBackToEnglish()
        {
            // Texts are looked up by index in the current language. Index 29 is localized under
            // CNSimple but comes back in English under Japanese, and an index with no entry, such
            // as 999, yields an empty string.
            Assert.Equal("& BALLS", MyinfoData.getTextContent(3));
            PlayerData.SetCurrentLanguage(Language.CNSimple);
            Assert.Equal("新纪录！", MyinfoData.getTextContent(29));
            PlayerData.SetCurrentLanguage(Language.Japanese);
            Assert.Equal("NEW RECORD!", MyinfoData.getTextContent(29));
            Assert.Contains("&", MyinfoData.getTextContent(TextConfig.TextIndex.VIP_499));
            Assert.Equal("", MyinfoData.getTextContent(999));
        }

        [Fact]
        public void BoxTablesTakeTheRowOfTheHighestScoreReachedAndMilestonesEnd()
        {
            int line, boxLine, addBall, reduce;
            // The out values are the row count, the chosen row in 0..line-1, and the balls to add
            // and the reduction, taken from the row of the highest score reached. Big boxes give
            // 5/10 at score 0 and 8/20 at 1200; small boxes give 2/5 at 299.
            MyinfoData.getBigBoxInfo(1, 0, out line, out boxLine, out addBall, out reduce);
            Assert.Equal(new[] { 5, 10 }, new[] { addBall, reduce });
            Assert.InRange(boxLine, 0, line - 1);
            MyinfoData.getBigBoxInfo(1, 1200, out line, out boxLine, out addBall, out reduce);
            Assert.Equal(new[] { 8, 20 }, new[] { addBall, reduce });
            MyinfoData.getSmallBoxInfo(1, 299, out line, out boxLine, out addBall, out reduce);
            Assert.Equal(new[] { 2, 5 }, new[] { addBall, reduce });
            Assert.InRange(boxLine, 0, line - 1);

            // Counts milestone entries by probing indexes upward until isLessThanScoreStructLenght
            // fails. The table must have 1 to 99 entries, with strictly rising score lines and
            // time speeds that never fall.
            int count = Enumerable.Range(0, 100).TakeWhile(MyinfoData.isLessThanScoreStructLenght).Count();
            Assert.InRange(count, 1, 99);
            for (int i = 1; i < count; i++)
            {
                Assert.True(MyinfoData.getScoreStruct(i).scoreLine > MyinfoData.getScoreStruct(i - 1).scoreLine);
                Assert.True(MyinfoData.getScoreStruct(i).timeSpeed >= MyinfoData.getScoreStruct(i - 1).timeSpeed);
            }
        }

        [Fact]
        public void BlockLinesFitTheBoardTheScreensExpect()
        {
            Vector2 six = GetBlockPosition.GetTypeLenth(1, 6);
            Vector2 five = GetBlockPosition.GetTypeLenth(1, 5);
            Assert.Equal(six.y, five.y);
            Assert.True(six.x < five.x && five.x < GetBlockPosition.GetTypeLenth(2, 6).x);
            Assert.Equal(-GetBlockPosition.GetTypeLenth(6, 6).x, six.x);
            Assert.Equal(1, GetBlockPosition.getMaxLine(six.y));
            for (int line = 1; line <= 9; line++)
            {
                float y = GetBlockPosition.getTopY(line);
                Assert.Equal(line, GetBlockPosition.getMaxLine(y));
                Assert.True(GetBlockPosition.getCurrentLine(y, line));
                Assert.Equal(line + 1, GetBlockPosition.getMaxLine(y + GetBlockPosition.height));
            }
            // The top line's y must fall in 1.8..2.6, the band the danger-line test watches, and
            // the line above it must lie beyond 3.
            Assert.InRange(GetBlockPosition.getTopY(GetBlockPosition.topLine), 1.8f, 2.6f);
            Assert.True(GetBlockPosition.getTopY(GetBlockPosition.topLine + 1) > 3f);
        }
    }
}
