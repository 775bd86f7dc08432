/*
 * Drives whole rounds of play through host commands (wait, tap, click, hit, show) and checks the
 * state the game keeps in statics such as GenerateBall.gameObj, Ball.Balls and Block's death
 * lists. A round opens with waits that let the start screens finish; then a tap fires the balls
 * from the projector, they return to the waiting layer, turnCount advances and the rows rise.
 * Helpers place blocks and boxes by hand the way the spawner does. WaitFor steps frames until a
 * condition holds.
 */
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
        /// <summary>
        /// Balls in flight sit on ballLayer and balls ready in the projector sit on
        /// waitShootballLayer, so the tests tell the two phases apart by layer.
        /// </summary>
        static int BallLayer => LayerCtrl.Instance.ballLayer;
        static int Waiting => LayerCtrl.Instance.waitShootballLayer;
        static int Score => GameUI.Instance.score.Value;

        static List<Block> Blocks()
        {
            // Keeps only board objects that carry a Block, boxes included; props are left out.
            return GenerateBall.gameObj.Select(go => go.GetComponent<Block>()).Where(b => b != null).ToList();
        }

        static bool Shown<T>() where T : Component
        {
            // A screen counts as shown once its CanvasGroup alpha passes one half, so a screen
            // caught mid-fade may read either way.
            return Get<T>().GetComponent<CanvasGroup>().alpha > 0.5f;
        }

        /// <summary>Runs frames until the condition holds, at most 60 s of game time.</summary>
        static void WaitFor(Func<bool> condition)
        {
            // 3600 steps of 0.0167 s make the 60 s cap. The final assert fails the test if the cap
            // runs out before the condition holds.
            for (int i = 0; i < 3600 && !condition(); i++) Run("wait 0.0167");
            Assert.True(condition());
        }

        static void HitUntilBroken(Block block)
        {
            // Re-reads the block's index in gameObj on each pass, because breaking other objects
            // shifts the indexes. Stops at count 0 or after 100 hits.
            for (int i = 0; i < 100 && block.getCount() > 0; i++) Run("hit " + GenerateBall.gameObj.IndexOf(block.gameObject));
        }

        /// <summary>A box placed the way GenerateBall places one.</summary>
        static Block PlaceBox(int line, int addBall, int reduce)
        {
            // Spawns from pool p at x -2.5 on the given line and sets boxType before init. The box
            // must be added to gameObj by hand, because tests count and hit only objects in that
            // list.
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
            // Before the add-ball button is used the projector cannot shoot, so a tap does not
            // start a run.
            Run("wait 0.3");
            Assert.False(BallProjector.canShoot);
            Run("tap");
            Assert.False(Get<BallProjector>().running);
            Run("wait 4", "click BeginUI.ballBtn", "wait 1");

            // After the button, six balls are expected, all waiting in the projector, and the
            // button hides. Only then is canShoot true, and the tap clears it again while the
            // projector runs.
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
            // Records the highest row before firing; after one turn that row is expected exactly
            // one unit higher.
            float top = GenerateBall.gameObj.Max(go => go.transform.position.y);
            Run("tap", "wait 0.3");
            Assert.Equal(0, Score);
            Assert.Equal(6, Ball.Balls.Count(b => b.getMyLayer() == BallLayer));

            // turnCount reaching 2 marks the end of the first turn, and by then every ball must be
            // back on the waiting layer.
            WaitFor(() => GenerateBall.turnCount == 2);
            Assert.All(Ball.Balls, b => Assert.Equal(Waiting, b.getMyLayer()));
            Run("wait 0.2");
            Assert.Equal(top + 1, GenerateBall.gameObj.Max(go => go.transform.position.y));
        }

        [Fact]
        public void TurnsTakePointsFadeBrokenBlocksAddBallsFromPropsAndFireOncePerTurn()
        {
            // A fixed seed keeps the board's first block and its props the same on every run.
            UnityEngine.Random.InitState(2);
            Run("wait 5", "tap", "wait 0.2");
            Block block = Blocks()[0];
            int count = block.getCount();
            HitUntilBroken(block);
            // Breaking a block adds its whole starting count to the score, puts it in
            // Block.dieBlock and removes it from gameObj. Its object stays active until the next
            // turn fades it.
            Assert.Equal(count, Score);
            Assert.Contains(block, Block.dieBlock);
            Assert.DoesNotContain(block.gameObject, GenerateBall.gameObj);

            GameObject prop = GenerateBall.gameObj.First(go => go.GetComponent<Prop>() != null);
            // Hitting a prop adds a ball, leaving two, and removes the prop from gameObj.
            Run("hit " + GenerateBall.gameObj.IndexOf(prop));
            Assert.Equal(2, Ball.Balls.Count);
            Assert.DoesNotContain(prop, GenerateBall.gameObj);

            // Counts how often each ball enters the flight layer. The counts are zeroed after
            // subscribing, so anything raised while subscribing is discarded and only later
            // firings count.
            Dictionary<Ball, int> fired = Ball.Balls.ToDictionary(b => b, b => 0);
            foreach (Ball b in Ball.Balls) b.MyLayer.Subscribe(x => { if (x == BallLayer) fired[b]++; });
            foreach (Ball b in Ball.Balls) fired[b] = 0;
            WaitFor(() => GenerateBall.turnCount == 2);
            Run("wait 0.5");
            Assert.False(block.gameObject.activeSelf);
            WaitFor(() => GenerateBall.turnCount == 3);
            // Over the second turn, each ball, including the one the prop added, is fired exactly
            // once.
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
            // The expected gain is each remaining block's count capped at 10, e.g. counts 4 and 7
            // add 11. While the box animation plays, every ball waits.
            int score = Score + old.Sum(b => Math.Min(10, b.getCount()));
            Assert.All(Ball.Balls, b => Assert.Equal(Waiting, b.getMyLayer()));
            WaitFor(() => !GenerateBall.inBoxAnimation);
            Assert.Equal(BoxType.big, box.boxType);
            // With the network on, the reward keeps the box big and raises the box-video counter
            // to 1. The remaining blocks end at count 0, and soon after, one ball is in flight.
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
            // With a record of 150, adding 100 points shows aniScore=100 and sets timeSpeed to
            // 3.3. Adding 60 more passes the record and shows NEW RECORD!. In the next turn's
            // flight, Time.timeScale must equal the currentTimeSpeed read after those points.
            PlayerData.SetTurboScore(150);
            Run("wait 5", "tap");
            // The reload ring appears in the show output right after firing.
            Assert.Contains("reload ring", Run("wait 0.02", "show"));
            GameUI.addScore(100);
            Assert.Contains("aniScore=100", Run("wait 0.5", "show"));
            Assert.Equal(3.3f, PlayerData.Instance.timeSpeed.Value);
            GameUI.addScore(60);
            Assert.Contains("aniScore=NEW RECORD!", Run("wait 0.5", "show"));
            float speed = PlayerData.Instance.currentTimeSpeed.Value;
            WaitFor(() => GenerateBall.turnCount == 2);
            WaitFor(() => Ball.Balls.Any(b => b.getMyLayer() == BallLayer));
            Assert.Equal(speed, Time.timeScale);

            // The danger line appears once a block sits in 1.8..2.6, the top line's band.
            WaitFor(() => Blocks().Any(b => b.transform.position.y >= 1.8f && b.transform.position.y < 2.6f));
            Assert.Contains("danger line", Run("wait 0.02", "show"));
        }

        [Fact]
        public void GameOverOffersARevivethatClearsTheTopAndTheSecondOverGoesToResults()
        {
            Run("wait 5", "tap");
            // Left alone after one tap, the rows climb until one passes the top line; the over
            // screen then shows and the projector stops.
            WaitFor(Shown<OverUI>);
            Assert.Contains(Blocks(), b => GetBlockPosition.getMaxLine(b.transform.position.y) > GetBlockPosition.topLine);
            Assert.False(Get<BallProjector>().running);

            // Reviving removes everything above y 3 and restarts the projector with balls in
            // flight. The second game over skips the over screen, goes straight to AwardUI and
            // leaves hasRevive false.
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
            // Starting from 150 diamonds, the free reward is expected to bring the total to
            // 160..180.
            PlayerData.addDiamond(150);
            Run("wait 5", "tap");
            WaitFor(Shown<AwardUI>);
            Run("click AwardUI.awardBtn", "wait 1");
            Assert.True(Shown<GetAwardUI>());
            Assert.InRange(PlayerData.Instance.diamond.Value, 160, 180);
            int diamonds = PlayerData.Instance.diamond.Value;

            Run("click GetAwardUI.returnBtn", "wait 1", "click AwardUI.getBallBtn", "wait 1.3", "click GetSkinUI.returnBtn", "wait 1");
            Run("click AwardUI.getBallBtn", "wait 1", "click GetSkinUI.buyBtn", "wait 3");
            Assert.True(Shown<UnlockSkinUI>());
            Quaternion turned = Get<GetSkinUI>().gift.rectTransform.rotation;
            Run("wait 0.1");
            Assert.Equal(turned, Get<GetSkinUI>().gift.rectTransform.rotation);
            // Buying a ball takes 100 diamonds, saved under Diamond, and once the unlock screen is
            // up the gift's rotation no longer changes.
            Assert.Equal(diamonds - 100, PlayerPrefs.GetInt("Diamond"));
            // Restoring the 100 diamonds lets the later all-owned purchase be checked against the
            // same total.
            PlayerData.addDiamond(100);
            Run("click UnlockSkinUI.chooseBtn", "wait 1");
            int skin = PlayerData.GetCurBallSkin();
            Assert.NotEqual(0, skin);
            Assert.Contains(skin, PlayerData.GetHasBallSkin());

            // With all 21 skins owned, buying keeps GetSkinUI open and leaves the diamonds
            // unchanged.
            for (int i = 0; i < 21; i++) PlayerData.SetHasBallSkin(i);
            Run("click AwardUI.getBallBtn", "wait 1", "click GetSkinUI.buyBtn", "wait 3");
            Assert.True(Shown<GetSkinUI>());
            Assert.Equal(diamonds, PlayerPrefs.GetInt("Diamond"));
            Run("click GetSkinUI.returnBtn", "wait 1");

            // A box left pending in dieBoxList must be cleared and deactivated by againBtn. The
            // new board holds objects on just two distinct y values, and the score starts at 0.
            Block pending = PlaceBox(3, 5, 10);
            Block.dieBoxList.Add(pending);
            Run("click AwardUI.againBtn", "wait 5");
            Assert.Empty(Block.dieBoxList);
            Assert.False(pending.gameObject.activeSelf);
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
            // Taking the extra reward stores today's day of the month, so after a restart the
            // extra button stays hidden.
            Assert.Equal(DateTime.Now.Day, PlayerData.GetDayExtraAward());
            Run("click GetAwardUI.returnBtn");
            ScreenTests.Restart();
            Run("wait 5", "tap");
            WaitFor(Shown<AwardUI>);
            // Moving the last time 13 hours back is expected to make awardFrame animate, so its
            // scale is no longer one.
            PlayerData.SetLastTime(DateTime.Now.AddHours(-13).Ticks);
            Run("wait 1.25");
            Assert.NotEqual(Vector3.one, Get<AwardUI>().awardFrame.transform.localScale);
            Run("click AwardUI.awardBtn", "wait 1");
            Assert.True(Shown<GetAwardUI>());
            Assert.False(Get<GetAwardUI>().getAnotherBtn.gameObject.activeSelf);
        }
    
        static Block PlaceBlock(int line)
        {
            // A plain block at x 2.5 with no box reward, added to gameObj like PlaceBox's boxes.
            Transform go = PoolManager.Pools["p"].Spawn(Get<GenerateBall>().BlockPerfab_0, new Vector2(2.5f, GetBlockPosition.getTopY(line)), Quaternion.identity);
            go.GetComponent<Block>().init(BlockType.block, 0, 0);
            GenerateBall.gameObj.Add(go.gameObject);
            return go.GetComponent<Block>();
        }

        [Fact]
        public void WithoutAVideoBoxesGiveSmallWindowsByTheBoardsHeight()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            BoxInfo info = null;
            GenerateBall.evtBox.AddListener(i => info = i);
            Run("wait 5");
            foreach (int line in new[] { 3, 6, 7 })
            {
                PlaceBlock(line);
                Block box = PlaceBox(2, 4, 10);
                box.ReduceScore(box.getCount());
                GenerateBall.instance.clearBox();
                Run("wait 1.5");
                Assert.Equal(BoxType.small, box.boxType);
                Assert.Equal(BoxTask.complete, info.boxTask);
                Assert.False(info.clearTopLine);
                Assert.Equal(line == 6 ? 4 : 0, info.ballCount);
                Assert.Equal(line == 6 ? 0 : 5, info.score);
                WaitFor(() => !GenerateBall.inBoxAnimation);
                Run("wait 3");
            }
        }

        [Fact]
        public void WithAVideoTwoBlocksOnTheTopSafeLineAreCleared()
        {
            BoxInfo info = null;
            GenerateBall.evtBox.AddListener(i => info = i);
            Run("wait 5");
            // With the network on, a block and a box on line8 are both removed by the reward, and
            // evtBox reports clearTopLine.
            Block left = PlaceBlock(GetBlockPosition.line8);
            Block right = PlaceBox(GetBlockPosition.line8, 4, 10);
            Block box = PlaceBox(2, 4, 10);
            box.ReduceScore(box.getCount());
            GenerateBall.instance.clearBox();
            WaitFor(() => info != null && info.boxTask == BoxTask.complete);
            Assert.True(info.clearTopLine);
            WaitFor(() => !GenerateBall.inBoxAnimation);
            Assert.DoesNotContain(left.gameObject, GenerateBall.gameObj);
            Assert.DoesNotContain(right.gameObject, GenerateBall.gameObj);
        }

        [Fact]
        public void NewRowsAlternateFiveAndSixColumnsWithABlockEachAndOneBoxAtATime()
        {
            UnityEngine.Random.InitState(5);
            Run("wait 5");
            int width = 5, props = 0, boxes = 0;
            for (int row = 0; row < 25; row++)
            {
                GenerateBall.canMove = true;
                Run("wait 0.1");
                List<GameObject> spawned = GenerateBall.gameObj.Where(go => go.transform.position.y == GetBlockPosition.getTopY(1)).ToList();
                List<float> columns = Enumerable.Range(1, width).Select(c => GetBlockPosition.GetTypeLenth(c, width).x).ToList();
                Assert.All(spawned, go => Assert.Contains(go.transform.position.x, columns));
                Assert.Equal(spawned.Count, spawned.Select(go => go.transform.position.x).Distinct().Count());
                Assert.Contains(spawned, go => go.GetComponent<Block>() != null && go.GetComponent<Block>().type == BlockType.block);
                props += spawned.Count(go => go.GetComponent<Prop>() != null);
                boxes += spawned.Count(go => go.GetComponent<Block>() != null && go.GetComponent<Block>().type == BlockType.box);
                Assert.True(Blocks().Count(b => b.type == BlockType.box) <= 1);
                width = 11 - width;
            }
            Assert.True(props > 0);
            Assert.Equal(1, boxes);
        }

        [Fact]
        public void OnlyABlockPastTheTopLineEndsTheRun()
        {
            UnityEngine.Random.InitState(2);
            Run("wait 5", "tap");
            GenerateBall.gameObj.First(go => go.GetComponent<Prop>() != null).transform.position = new Vector2(0, GetBlockPosition.getTopY(9));
            WaitFor(() => GenerateBall.turnCount == 2);
            Run("wait 0.5");
            Assert.True(Get<BallProjector>().running);
            PlaceBlock(8);
            WaitFor(() => GenerateBall.turnCount == 3);
            Run("wait 0.5");
            Assert.False(Get<BallProjector>().running);
            Run("wait 0.6");
            Assert.True(Shown<OverUI>());
        }

        [Fact]
        public void ABlockTakesAtMostItsCountAndABrokenBoxLeavesForTheRewardList()
        {
            Run("wait 5");
            Block block = PlaceBlock(3);
            int count = block.getCount();
            // A hit larger than the count scores only what is left, and a hit on a broken block
            // scores nothing. For example, count 7 hit for 12 and then 1 adds 7, and the block
            // appears once in dieBlock.
            block.ReduceScore(count + 5);
            block.ReduceScore(1);
            Assert.Equal(count, Score);
            Assert.Equal(new[] { block }, Block.dieBlock);

            // A broken box leaves gameObj for dieBoxList, and boxCount falls back to 0.
            Block box = PlaceBox(4, 1, 1);
            Assert.Equal(1, Block.boxCount);
            box.ReduceScore(box.getCount());
            Assert.Equal(0, Block.boxCount);
            Assert.Equal(new[] { box }, Block.dieBoxList);
            Assert.DoesNotContain(box.gameObject, GenerateBall.gameObj);
        }

        [Fact]
        public void BallsCountHandledContactsAndBounceOffBlocks()
        {
            // Runs this test under the de-DE culture, where the decimal separator is a comma.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            Run("wait 5", "click BeginUI.ballBtn", "wait 0.02");
            // A ball still dropping into the projector, on selectedProjectBallLayer, ignores
            // contact with a block, so its count stays 0.
            Ball dropped = Ball.Balls.First(b => b.getMyLayer() == LayerCtrl.Instance.selectedProjectBallLayer);
            EngineLoop.Contact(dropped.gameObject, Blocks()[0].gameObject, Vector2.up);
            Assert.Equal(0, dropped.count);

            Run("wait 1", "tap", "wait 0.1");
            // A fired ball flies without gravity until its first handled hit. That hit sets count
            // 1, turns on Ball.gravityScale and sends the ball upward; every ball with one hit
            // moves at 8 times gravityScale, checked to 3 decimals.
            Ball ball = Ball.Balls.First(b => b.getMyLayer() == BallLayer);
            Assert.Equal(0f, ball.rigid.gravityScale);
            Run("hit " + GenerateBall.gameObj.IndexOf(Blocks()[0].gameObject));
            Assert.Equal(1, ball.count);
            Assert.Equal(Ball.gravityScale, ball.rigid.gravityScale);
            Assert.True(ball.rigid.velocity.y > 0);
            Assert.All(Ball.Balls.Where(b => b.count == 1), b => Assert.Equal(8 * Ball.gravityScale, b.rigid.velocity.magnitude, 3));
        }
    }
}
