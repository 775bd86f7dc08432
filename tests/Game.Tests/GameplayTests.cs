using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameplayTests : SceneTest
    {
        static int BallLayer => LayerCtrl.Instance.ballLayer;
        static int Waiting => LayerCtrl.Instance.waitShootballLayer;
        static int Score => GameUI.Instance.score.Value;

        static List<Block> Blocks()
        {
            return GenerateBall.gameObj.Select(go => go.GetComponent<Block>()).Where(b => b != null).ToList();
        }

        static bool Shown<T>() where T : Component
        {
            return Get<T>().GetComponent<CanvasGroup>().alpha > 0.5f;
        }

        /// <summary>Runs frames until the condition holds, at most 60 s of game time.</summary>
        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 3600 && !condition(); i++) Run("wait 0.0167");
            Assert.True(condition());
        }

        static void HitUntilBroken(Block block)
        {
            for (int i = 0; i < 100 && block.getCount() > 0; i++) Run("hit " + GenerateBall.gameObj.IndexOf(block.gameObject));
        }

        /// <summary>A box placed the way GenerateBall places one.</summary>
        static Block PlaceBox(int line, int addBall, int reduce)
        {
            Transform box = PoolManager.Pools["p"].Spawn(Get<GenerateBall>().boxPerfab, new Vector2(-2.5f, GetBlockPosition.getTopY(line)), Quaternion.identity);
            Block block = box.GetComponent<Block>();
            block.boxType = BoxType.big;
            block.init(BlockType.box, addBall, reduce);
            GenerateBall.gameObj.Add(box.gameObject);
            return block;
        }

        [Fact]
        public void AddedBallsEndInTheProjectorAndOnlyThenTheTapStarts()
        {
            Run("wait 0.3");
            Assert.False(BallProjector.canShoot);
            Run("tap");
            Assert.False(Get<BallProjector>().running);
            Run("wait 4", "click BeginUI.ballBtn", "wait 1");

            Assert.Equal(6, Ball.Balls.Count);
            Assert.All(Ball.Balls, b => Assert.Equal(Waiting, b.getMyLayer()));
            Assert.False(Get<BeginUI>().ballBtn.gameObject.activeSelf);
            Assert.True(BallProjector.canShoot);
            Run("tap");
            Assert.True(Get<BallProjector>().running);
            Assert.False(BallProjector.canShoot);
        }

        [Fact]
        public void ARunFiresEveryBallAndTheyComeBackBeforeTheRowsRise()
        {
            Run("wait 5", "click BeginUI.ballBtn", "wait 1");
            float top = GenerateBall.gameObj.Max(go => go.transform.position.y);
            Run("tap", "wait 0.3");
            Assert.Equal(0, Score);
            Assert.Equal(6, Ball.Balls.Count(b => b.getMyLayer() == BallLayer));

            WaitFor(() => GenerateBall.turnCount == 2);
            Assert.All(Ball.Balls, b => Assert.Equal(Waiting, b.getMyLayer()));
            Run("wait 0.2");
            Assert.Equal(top + 1, GenerateBall.gameObj.Max(go => go.transform.position.y));
        }

        [Fact]
        public void TurnsTakePointsFadeBrokenBlocksAddBallsFromPropsAndFireOncePerTurn()
        {
            UnityEngine.Random.InitState(2);
            Run("wait 5", "tap", "wait 0.2");
            Block block = Blocks()[0];
            int count = block.getCount();
            HitUntilBroken(block);
            Assert.Equal(count, Score);
            Assert.Contains(block, Block.dieBlock);
            Assert.DoesNotContain(block.gameObject, GenerateBall.gameObj);

            GameObject prop = GenerateBall.gameObj.First(go => go.GetComponent<Prop>() != null);
            Run("hit " + GenerateBall.gameObj.IndexOf(prop));
            Assert.Equal(2, Ball.Balls.Count);
            Assert.DoesNotContain(prop, GenerateBall.gameObj);

            Dictionary<Ball, int> fired = Ball.Balls.ToDictionary(b => b, b => 0);
            foreach (Ball b in Ball.Balls) b.MyLayer.Subscribe(x => { if (x == BallLayer) fired[b]++; });
            foreach (Ball b in Ball.Balls) fired[b] = 0;
            WaitFor(() => GenerateBall.turnCount == 2);
            Run("wait 0.5");
            Assert.False(block.gameObject.activeSelf);
            WaitFor(() => GenerateBall.turnCount == 3);
            Assert.All(fired.Values, n => Assert.Equal(1, n));
        }

        [Fact]
        public void ABrokenBoxGivesItsRewardBeforeTheNextTurn()
        {
            Run("wait 5");
            Block box = PlaceBox(3, 5, 10);
            Assert.Equal(1, Block.boxCount);
            Run("tap", "wait 0.2");
            HitUntilBroken(box);
            Assert.Contains(box, Block.dieBoxList);
            Assert.Equal(0, Block.boxCount);

            WaitFor(() => GenerateBall.inBoxAnimation);
            List<Block> old = Blocks();
            int score = Score + old.Sum(b => Math.Min(10, b.getCount()));
            Assert.All(Ball.Balls, b => Assert.Equal(Waiting, b.getMyLayer()));
            WaitFor(() => !GenerateBall.inBoxAnimation);
            Assert.Equal(BoxType.big, box.boxType);
            Assert.Equal(1, PlayerData.Instance.getBoxVideoCount());
            Assert.Equal(score, Score);
            Assert.All(old, b => Assert.Equal(0, b.getCount()));
            Assert.False(box.gameObject.activeSelf);
            Run("wait 0.05");
            Assert.Single(Ball.Balls, b => b.getMyLayer() == BallLayer);
        }

        [Fact]
        public void TheScoreBarShowsMilestonesTheRecordTheReloadRingAndTheDangerLine()
        {
            PlayerData.SetTurboScore(150);
            Run("wait 5", "tap");
            Assert.Contains("reload ring", Run("wait 0.02", "show"));
            GameUI.addScore(100);
            Assert.Contains("aniScore=100", Run("wait 0.5", "show"));
            Assert.Equal(3.3f, PlayerData.Instance.timeSpeed.Value);
            GameUI.addScore(60);
            Assert.Contains("aniScore=NEW RECORD!", Run("wait 0.5", "show"));

            WaitFor(() => Blocks().Any(b => b.transform.position.y >= 1.8f && b.transform.position.y < 2.6f));
            Assert.Contains("danger line", Run("wait 0.02", "show"));
        }

        [Fact]
        public void GameOverOffersARevivethatClearsTheTopAndTheSecondOverGoesToResults()
        {
            Run("wait 5", "tap");
            WaitFor(Shown<OverUI>);
            Assert.Contains(Blocks(), b => GetBlockPosition.getMaxLine(b.transform.position.y) > GetBlockPosition.line8);
            Assert.False(Get<BallProjector>().running);

            Run("click OverUI.reviveBtn1", "wait 0.1");
            Assert.DoesNotContain(GenerateBall.gameObj, go => go.transform.position.y > 3);
            Assert.True(Get<BallProjector>().running);
            Assert.Contains(Ball.Balls, b => b.getMyLayer() == BallLayer);

            WaitFor(Shown<AwardUI>);
            Assert.False(Shown<OverUI>());
            Assert.False(OverUI.hasRevive);
        }

        [Fact]
        public void ResultsGiveTheFreeRewardSellABallUnlockASkinAndGoAgain()
        {
            PlayerData.addDiamond(150);
            Run("wait 5", "tap");
            WaitFor(Shown<AwardUI>);
            Run("click AwardUI.awardBtn", "wait 1");
            Assert.True(Shown<GetAwardUI>());
            Assert.InRange(PlayerData.Instance.diamond.Value, 160, 180);
            int diamonds = PlayerData.Instance.diamond.Value;

            Run("click GetAwardUI.returnBtn", "wait 1", "click AwardUI.getBallBtn", "wait 1", "click GetSkinUI.buyBtn", "wait 3");
            Assert.True(Shown<UnlockSkinUI>());
            Assert.Equal(diamonds - 100, PlayerPrefs.GetInt("Diamond"));
            Run("click UnlockSkinUI.chooseBtn", "wait 1");
            int skin = PlayerData.GetCurBallSkin();
            Assert.NotEqual(0, skin);
            Assert.Contains(skin, PlayerData.GetHasBallSkin());

            Run("click AwardUI.againBtn", "wait 5");
            Assert.Equal(2, GenerateBall.gameObj.Select(go => go.transform.position.y).Distinct().Count());
            Assert.Equal(0, Score);
            Run("tap");
            Assert.True(Get<BallProjector>().running);
        }

        [Fact]
        public void TheExtraRewardIsOfferedOnceADay()
        {
            Run("wait 5", "tap");
            WaitFor(Shown<AwardUI>);
            Run("click AwardUI.awardBtn", "wait 1", "click GetAwardUI.getAnotherBtn", "wait 1");
            Assert.Equal(DateTime.Now.Day, PlayerData.GetDayExtraAward());
            Run("click GetAwardUI.returnBtn");
            PlayerData.SetLastTime(DateTime.Now.AddHours(-13).Ticks);
            Run("wait 1", "click AwardUI.awardBtn", "wait 1");
            Assert.True(Shown<GetAwardUI>());
            Assert.False(Get<GetAwardUI>().getAnotherBtn.gameObject.activeSelf);
        }
    }
}
