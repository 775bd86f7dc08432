/*
 * Runs the block field: it builds the opening rows, raises every spawned prop, box and block by
 * one row each turn, adds a new row at the generation height, and rewards broken boxes. Update
 * reads the shared static lists. When both the field and the balls are empty it calls Init; when
 * canMove is set and the last ball sits in a waiting layer, it fades dead blocks and calls movey,
 * which clears canMove. Rows alternate between 5 and 6 columns, prop odds decay by configuration,
 * and big and small box rows are scheduled from line counters. clearBox takes broken boxes one at
 * a time: it chooses a reward, plays the box animation and resumes in boxAnimaCallback when evtBox
 * delivers the result, after which addBall, addScore or waitClearTop hand back to clearBox or to
 * shooting.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Globalization;

/// <summary>
/// Only one instance is tracked: Awake overwrites the static instance and OnDestroy sets it to
/// null.
/// </summary>
public class GenerateBall : MonoBehaviour
{
    public static GenerateBall instance; // 单例对象

    private Block block, _block; // 块的属性
    Vector2 point; // 生成点的位置
    /// <summary>
    /// Turn-shift gate: Update shifts rows only while this is true, and movey sets it back to false
    /// at its end, so each time it is set true at most one shift runs.
    /// </summary>
    public static bool canMove = false;
    /// <summary>
    /// isInit is set true when Update rebuilds the level and false when GameType handles init or
    /// restart; isBig is cleared at the start of each movey.
    /// </summary>
    public static bool isInit = true, isBig = false;

    /// <summary>
    /// awaitingInit is set in GameType on init or restart and cleared only when Update rebuilds the
    /// field.
    /// </summary>
    private bool lastBallWaiting , awaitingInit; // 判断是否有球在场景中，如果有则不执行位置移动并生成,Init方法只执行一次的bool
    /// <summary>
    /// Every prop, box and block spawned by this class is added here; movey raises all of them one
    /// row, clearObject despawns them, and an empty list with no balls makes Update rebuild the
    /// level.
    /// </summary>
    public static List<GameObject> gameObj = new List<GameObject>();
    public GameObject BallPerfab;
    public GameObject BlockPerfab_0, BlockPerfab_1, BlockPerfab_2, BlockPerfab_3;
    public GameObject PropPerfab, boxPerfab;
    /// <summary>
    /// Toggles between 5 and 6 before each row is generated; column indexes passed to
    /// GetBlockPosition.GetTypeLenth run from 1 to type_length.
    /// </summary>
    public int type_length; // 限制x轴格子的个数
    /// <summary>
    /// Starts at 1 in Init and grows by 1 per movey; prop odds decay whenever it is a multiple of
    /// the configured recede turn.
    /// </summary>
    public static int turnCount; // 回合数
    public static bool moveOk = true; // 生成后判断谁是最后的

    /// <summary>
    /// currentLineNum counts generated rows; bigLineNum and smallLineNum are the rows at which the
    /// next box info is fetched, bigBoxLineNum and smallBoxLineNum the rows on which a box is
    /// placed, and line receives the interval from either query and is read right after.
    /// </summary>
    private int bigLineNum, currentLineNum, bigBoxLineNum, line, bigAddBallNum, bigReduceNum;
    private int smallLineNum, smallBoxLineNum, smallAddBallNum, smallReduceNum;
    private GameObject tempObject;
    public bool hasBox = false;

    private void Awake()
    {
        instance = this;
        // boxAnimaCallback stays subscribed until OnDestroy removes it.
        evtBox.AddListener(boxAnimaCallback);
    }

    private void Start()
    {
        GameEvent.evtGameCtrl.AddListener(GameType); // 注入监听游戏开始
        // Invoking start right after subscribing makes GameType call Init during Start, which
        // builds the first two rows.
        GameEvent.evtGameCtrl.Invoke(GameProcess.start); // 触发开始游戏
        if (VibratorCtrl.instance == null)
        {

        }
    }

    private void OnDestroy()
    {
        evtBox.RemoveListener(boxAnimaCallback);
        GameEvent.evtGameCtrl.RemoveListener(GameType);//移除监听游戏开始
        instance = null;
    }

    void Update()
    {

        // When the field and the balls are both empty, the level is rebuilt; awaitingInit is cleared
        // so that turn shifting can run again.
        if (gameObj.Count <= 0 && Ball.Balls.Count <= 0)
        {
            isInit = true;
            awaitingInit = false;
            // Init always adds at least one block to gameObj, so this branch does not run again on
            // the next frame.
            Init(); // 初始化函数
            ShootTriger._boolWait = true;
        }
        if (Ball.Balls.Count > 0)
        { // 判断当前场景中是否有球，有则不赋值位置
            if (canMove)
            {
                // Only the last ball's layer decides lastBallWaiting, because each pass of the loop
                // overwrites it.
                for (int i = 0; i < Ball.Balls.Count; i++)
                {
                    if (Ball.Balls[i].MyLayer.Value == LayerCtrl.Instance.selectedProjectBallLayer || Ball.Balls[i].MyLayer.Value == LayerCtrl.Instance.waitShootballLayer)
                    {
                        lastBallWaiting = true;
                    }
                    else
                    {
                        lastBallWaiting = false;
                    }
                }

            }
            else
                return;

            if (lastBallWaiting && canMove)
            {
                // After a restart awaitingInit blocks the shift until Init has rebuilt the field.
                if (awaitingInit) return;
                if (Block.dieBlock.Count > 0)
                {// 当块进行消除，将播放此动画
                    // Walked from the end because each entry is removed inside the loop; walking
                    // forward would skip the entry after each removal.
                    for (int i = Block.dieBlock.Count - 1; i >= 0; i--)
                    {
                        GameObject go = Block.dieBlock[i].gameObject;
                        Block blo = Block.dieBlock[i].gameObject.GetComponent<Block>();
                        Block.dieBlock.RemoveAt(i);
                        // Fades the count text and the sprite to alpha 0 over 0.5 seconds; go and
                        // blo are loop locals, so each completion callback despawns its own block,
                        // and only if the pool still holds it as spawned.
                        DOTween.ToAlpha(() => blo.times.color, x => blo.times.color = x, 0f, 0.5f);
                        DOTween.ToAlpha(() => go.GetComponentInChildren<SpriteRenderer>().color, x => go.GetComponentInChildren<SpriteRenderer>().color = x, 0f, 0.5f).OnComplete(() =>
                           {
                               if (PoolManager.Pools["p"].IsSpawned(go.transform))
                               {
                                   PoolManager.Pools["p"].Despawn(go.transform);
                               }
                           });
                    }
                }
                // Dead blocks start fading before movey raises the field, and movey clears
                // canMove, so this block runs once per turn.
                movey(); //  方块向下偏移一行
                GameEvent.goUp.Invoke(true); // 将游戏模式切换成上行模式
                GameEvent.speedUp.Invoke(false); // 将游戏速度置为进行模式
                if (ChangeMode.mode == 2)
                {
                    Time.timeScale = 1f;
                }
                Block.stauts = false;
                GameEvent.canDie.Invoke(true); // 将游戏的入口点恢复
                ShootTriger._boolWait = true; // 射击开始
            }
        }
        else return;


    }
    /// <summary>
    /// Picks one of the four block prefabs with equal chance; Unity's integer Random.Range excludes
    /// its upper bound, so index is 0 to 3, and prefabIndex reports the choice so the spawned Block
    /// can store it.
    /// </summary>
    GameObject Random_block(out int prefabIndex)
    {
        int index = Random.Range(0, 4);
        if (index == 0)
        {
            prefabIndex = 0;
            return BlockPerfab_0;
        }
        else if (index == 1)
        {
            prefabIndex = 1;
            return BlockPerfab_1;
        }
        else if (index == 2)
        {
            prefabIndex = 2;
            return BlockPerfab_2;
        }
        else if (index == 3)
        {
            prefabIndex = 3;
            return BlockPerfab_3;
        }
        prefabIndex = 9999;
        return null;
    }
    /// <summary>
    /// Builds the opening field: one ball dropped from (0, 6.5), a row of props and blocks that is
    /// then raised by one row, and a second row at the generation height. type_length is set to 6
    /// and toggled before each row, so the rows are 5 and then 6 columns wide. It also resets the
    /// line counters and turn count and reads the starting prop odds.
    /// </summary>
    void Init()
    { // 第一次进入游戏之行块生成与事件

        currentLineNum = 1;
        bigLineNum = 10;
        smallLineNum = 10;

        type_length = 6;
        turnCount = 1;

        // Parsed with the invariant culture so a decimal value reads the same under any device
        // locale.
        curPropOdds_1 = float.Parse(MyinfoData.getCreatConfigure("1").propBeginOdds, CultureInfo.InvariantCulture);
        curPropOdds_2 = float.Parse(MyinfoData.getCreatConfigure("2").propBeginOdds, CultureInfo.InvariantCulture);

        Transform ball_0 = PoolManager.Pools["p"].Spawn(BallPerfab, new Vector2(0, 6.5f), Quaternion.identity);
        // The opening ball starts moving down at 5 times Ball.gravityScale.
        ball_0.GetComponent<Ball>().rigid.velocity = Vector2.down * 5 * Ball.gravityScale;

        //生成道具
        if (type_length == 5)
            type_length = 6;
        else if (type_length == 6)
            type_length = 5;
        freeColumns = type_length;
        prop_site_1 = 0;
        prop_site_2 = 0;

        // Random.Range(1, 1000) gives 1..999, and a prop appears when the roll is below odds ×
        // 1000; odds 0.3 succeed on rolls 1..299, 299 of the 999 outcomes.
        propRoll_1 = Random.Range(1, 1000);
        propRoll_2 = Random.Range(1, 1000);

        // 生成道具1
        if (propRoll_1 < curPropOdds_1 * 1000)
        {

            // The column is 1..type_length, and freeColumns drops by one per prop so the block
            // count below leaves room for it.
            prop_site_1 = Random.Range(1, type_length + 1);
            point = GetBlockPosition.GetTypeLenth(prop_site_1, type_length);
            GameObject prop_0 = PoolManager.Pools["p"].Spawn(PropPerfab, point, Quaternion.identity).gameObject;
            gameObj.Add(prop_0);
            --freeColumns;
            // 生成道具2
            if (propRoll_2 < curPropOdds_2 * 1000 && Ball.isOK())
            {
                do
                {
                    prop_site_2 = Random.Range(1, type_length + 1);
                } while (prop_site_1 == prop_site_2);
                point = GetBlockPosition.GetTypeLenth(prop_site_2, type_length);
                GameObject prop_1 = PoolManager.Pools["p"].Spawn(PropPerfab, point, Quaternion.identity).gameObject;
                gameObj.Add(prop_1);
                --freeColumns;
            }
        }
        //第一行方块
        int bigLineIndex = 0;
        int smallLineIndex = 0;
        // blockCount is 1..freeColumns; width 5 with one prop gives freeColumns 4 and so 1 to 4
        // blocks.
        blockCount = Random.Range(1, freeColumns + 1);
        // siteList holds the columns not taken by props; each block takes a random entry that is
        // then removed, so no two blocks share a column.
        List<int> siteList = new List<int>();
        for (int i = 1; i <= type_length; i++)
        {
            if (i != prop_site_1 && i != prop_site_2 && i != bigLineIndex && i != smallLineIndex)
            {
                siteList.Add(i);
            }
        }
        for (int i = 0; i < blockCount; i++)
        {
            siteList_index = Random.Range(0, siteList.Count);
            site = siteList[siteList_index];
            GameObject block_0 = PoolManager.Pools["p"].Spawn(Random_block(out blockIndex), GetBlockPosition.GetTypeLenth(site, type_length), Quaternion.identity).gameObject;
            _block = block_0.GetComponent<Block>();
            _block.index = blockIndex;
            _block.init(BlockType.block, 0, 0);
            gameObj.Add(block_0);
            siteList.RemoveAt(siteList_index);
        }


        //第二行
        for (int i = 0; i < gameObj.Count; i++)
        {
            // Raises the first row instantly by one row height so the second row can be spawned at
            // the generation height below it.
            gameObj[i].transform.position = new Vector3(gameObj[i].transform.position.x, gameObj[i].transform.position.y + GetBlockPosition.height, 0);
        }
        // Toggling again makes the second row 6 columns wide.
        if (type_length == 5)
            type_length = 6;
        else if (type_length == 6)
            type_length = 5;
        freeColumns = type_length;
        prop_site_1 = 0;
        prop_site_2 = 0;

        propRoll_1 = Random.Range(1, 1000);
        propRoll_2 = Random.Range(1, 1000);
        if (propRoll_1 < curPropOdds_1 * 1000)
        {

            prop_site_1 = Random.Range(1, type_length + 1);
            point = GetBlockPosition.GetTypeLenth(prop_site_1, type_length);
            GameObject prop_0 = PoolManager.Pools["p"].Spawn(PropPerfab, point, Quaternion.identity).gameObject;
            gameObj.Add(prop_0);
            --freeColumns;
            if (propRoll_2 < curPropOdds_2 * 1000 && Ball.isOK())
            {
                do
                {
                    prop_site_2 = Random.Range(1, type_length + 1);
                } while (prop_site_1 == prop_site_2);
                point = GetBlockPosition.GetTypeLenth(prop_site_2, type_length);
                GameObject prop_1 = PoolManager.Pools["p"].Spawn(PropPerfab, point, Quaternion.identity).gameObject;
                gameObj.Add(prop_1);
                --freeColumns;
            }
        }
        blockCount = Random.Range(1, freeColumns + 1);
        siteList = new List<int>();
        for (int i = 1; i <= type_length; i++)
        {
            if (i != prop_site_1 && i != prop_site_2)
            {
                siteList.Add(i);
            }
        }
        for (int i = 0; i < blockCount; i++)
        {
            siteList_index = Random.Range(0, siteList.Count);
            site = siteList[siteList_index];
            GameObject block_0 = PoolManager.Pools["p"].Spawn(Random_block(out blockIndex), GetBlockPosition.GetTypeLenth(site, type_length), Quaternion.identity).gameObject;
            _block = block_0.GetComponent<Block>();
            _block.index = blockIndex;
            _block.init(BlockType.block, 0, 0);
            gameObj.Add(block_0);
            siteList.RemoveAt(siteList_index);
        }
    }
    /// <summary>
    /// Places a big box only when Block.boxCount is 0 and this is the scheduled row, on a column
    /// clear of both props; boxSite reports the column and stays 0 when nothing is placed.
    /// </summary>
    private void initBigBox(int currentLine, int boxLine, int addBallCount, int reduceScore, int prop1, int prop2, out int boxSite)
    {
        boxSite = 0;
        if (Block.boxCount == 0 && currentLine == boxLine)
        {
            do
            {
                boxSite = Random.Range(1, type_length + 1);
            } while (prop1 == boxSite || boxSite == prop2);
            point = GetBlockPosition.GetTypeLenth(boxSite, type_length);
            GameObject box = PoolManager.Pools["p"].Spawn(boxPerfab, point, Quaternion.identity).gameObject;
            _block = box.GetComponent<Block>();
            _block.boxType = BoxType.big;
            _block.init(BlockType.box, addBallCount, reduceScore);
            gameObj.Add(box);
        }
    }
    /// <summary>
    /// Works like initBigBox, but the column must also differ from bigSite when a big box was
    /// placed on this row; the outer loop repeats the inner prop-avoiding draw until both
    /// conditions hold.
    /// </summary>
    private void initSmallBox(int currentLine, int boxLine, int addBallCount, int reduceScore, int prop1, int prop2, int bigSite, out int boxSite)
    {
        boxSite = 0;
        if (Block.boxCount == 0 && currentLine == boxLine)
        {
            do
            {
                
                    do
                    {
                        boxSite = Random.Range(1, type_length + 1);
                    } while (prop1 == boxSite || boxSite == prop2);
                
            } while (bigSite != 0 && boxSite == bigSite);
            point = GetBlockPosition.GetTypeLenth(boxSite, type_length);
            GameObject box = PoolManager.Pools["p"].Spawn(boxPerfab, point, Quaternion.identity).gameObject;
            _block = box.GetComponent<Block>();
            // The boxType set here is replaced in clearBox when the box is broken, where the
            // reward window is chosen.
            _block.boxType = BoxType.big;
            _block.init(BlockType.box, addBallCount, reduceScore);
            gameObj.Add(box);
        }
    }
    /// <summary>
    /// Advances one turn: it tweens every field object up one row over 0.2 s, toggles the row
    /// width, decays the prop odds, spawns up to two props, fetches box schedules when their rows
    /// are reached, places due boxes, fills 1..freeColumns of the remaining columns with blocks,
    /// and clears canMove.
    /// </summary>
    void movey()
    { // 每回合游戏偏移
        ++currentLineNum;
        isBig = false;
        ++turnCount;
        // 对游戏编辑类的每个物体偏移
        for (int i = 0; i < gameObj.Count; i++)
        {
            // Objects of the new row are spawned after this loop, so they stay at the generation
            // height while the older rows tween up.
            gameObj[i].transform.DOMoveY(gameObj[i].transform.position.y + GetBlockPosition.height, 0.2f);
        }

        if (type_length == 5)
        { // 判断块生成方块赋值
            type_length = 6;
        }
        else if (type_length == 6)
        {
            type_length = 5;
        }

        // Odds drop by propRecedeNum each time turnCount is a multiple of propRecedeTurn and are
        // clamped to propMinOdds; starting at 0.5 with a step of 0.05 every 5 turns and a minimum
        // of 0.2, they are 0.45 at turn 5, 0.4 at turn 10, and 0.2 from turn 30 on.
        if (turnCount % int.Parse(MyinfoData.getCreatConfigure("1").propRecedeTurn) == 0)
        {
            curPropOdds_1 -= float.Parse(MyinfoData.getCreatConfigure("1").propRecedeNum, CultureInfo.InvariantCulture);
        }
        if (curPropOdds_1 <= float.Parse(MyinfoData.getCreatConfigure("1").propMinOdds, CultureInfo.InvariantCulture))
        {
            curPropOdds_1 = float.Parse(MyinfoData.getCreatConfigure("1").propMinOdds, CultureInfo.InvariantCulture);
        }
        if (turnCount % int.Parse(MyinfoData.getCreatConfigure("2").propRecedeTurn) == 0)
        {
            curPropOdds_2 -= float.Parse(MyinfoData.getCreatConfigure("2").propRecedeNum, CultureInfo.InvariantCulture);
        }
        if (curPropOdds_2 <= float.Parse(MyinfoData.getCreatConfigure("2").propMinOdds, CultureInfo.InvariantCulture))
        {
            curPropOdds_2 = float.Parse(MyinfoData.getCreatConfigure("2").propMinOdds, CultureInfo.InvariantCulture);
        }

        // 道具
        freeColumns = type_length;        
        propRoll_1 = Random.Range(1, 1000);
        propRoll_2 = Random.Range(1, 1000);
        prop_site_1 = 0;
        prop_site_2 = 0;
        // 生成道具1
        if (propRoll_1 < curPropOdds_1 * 1000)
        {
            prop_site_1 = Random.Range(1, type_length + 1);
            point = GetBlockPosition.GetTypeLenth(prop_site_1, type_length);
            GameObject prop_0 = PoolManager.Pools["p"].Spawn(PropPerfab, point, Quaternion.identity).gameObject;
            gameObj.Add(prop_0);
            --freeColumns;
            // 生成道具2
            if (propRoll_2 < curPropOdds_2 * 1000 && Ball.isOK())
            {
                do
                {
                    prop_site_2 = Random.Range(1, type_length + 1);
                } while (prop_site_1 == prop_site_2);
                point = GetBlockPosition.GetTypeLenth(prop_site_2, type_length);
                GameObject prop_1 = PoolManager.Pools["p"].Spawn(PropPerfab, point, Quaternion.identity).gameObject;
                gameObj.Add(prop_1);
                --freeColumns;
            }
        }

        //获取物体信息

        if (currentLineNum == bigLineNum)
        {
            MyinfoData.getBigBoxInfo(currentLineNum, GameUI.Instance.score.Value, out line, out bigBoxLineNum, out bigAddBallNum, out bigReduceNum);
            bigLineNum += line;
            bigBoxLineNum = currentLineNum + bigBoxLineNum;
        }

        // The same scheduling for small boxes, with its own counters; both queries write the
        // shared line field, and each reads it right away.
        if (currentLineNum == smallLineNum)
        {

            MyinfoData.getSmallBoxInfo(currentLineNum, GameUI.Instance.score.Value, out line, out smallBoxLineNum, out smallAddBallNum, out smallReduceNum);        

            smallLineNum += line;
            smallBoxLineNum = currentLineNum + smallBoxLineNum;
        }

        int bigSite;
        // The big box is placed first so that initSmallBox can avoid its column.
        initBigBox(currentLineNum, bigBoxLineNum, bigAddBallNum, bigReduceNum, prop_site_1, prop_site_2, out bigSite);

        // Each placed box takes a column, so freeColumns shrinks and blockCount leaves that column
        // free.
        if (bigSite != 0)
        {
            freeColumns--;
        }

        int smallSite;
        initSmallBox(currentLineNum, smallBoxLineNum, smallAddBallNum, smallReduceNum, prop_site_1, prop_site_2, bigSite, out smallSite);

        if (smallSite != 0)
        {
            freeColumns--;
        }

        

        // There is always at least one block. freeColumns must be 1 or more; if props and boxes use
        // every column, Random.Range(1, 1) returns 1 and siteList can be empty, so indexing it fails.
        blockCount = Random.Range(1, freeColumns + 1);

        List<int> siteList = new List<int>();
        for (int i = 1; i <= type_length; i++)
        {
            // A box or prop column is 0 when nothing was placed; columns start at 1, so a 0
            // excludes nothing.
            if (i != prop_site_1 && i != prop_site_2 && i != bigSite && i != smallSite)
            {
                siteList.Add(i);
            }
        }

        for (int i = 0; i < blockCount; i++)
        {
            siteList_index = Random.Range(0, siteList.Count);
            site = siteList[siteList_index];
            GameObject block_0 = PoolManager.Pools["p"].Spawn(Random_block(out blockIndex), GetBlockPosition.GetTypeLenth(site, type_length), Quaternion.identity).gameObject;
            _block = block_0.GetComponent<Block>();
            _block.index = blockIndex;
            _block.init(BlockType.block, 0, 0);
            gameObj.Add(block_0);
            siteList.RemoveAt(siteList_index);
        }
        // Ends the turn; Update does not shift again until canMove is set true once more.
        canMove = false;
    }

    bool Random_1000(float odds, int divisor)
    {
        int index = Random.Range(1, 1000);
        // Random_1000 succeeds when the roll is below 1000 * odds / divisor; for example, 0.5 / 2
        // succeeds on rolls 1..249.
        if (index < 1000 * odds / divisor)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scratch state shared by Init and movey: freeColumns counts the columns left for blocks,
    /// propRoll_1 and propRoll_2 are the prop rolls, prop_site_1 and prop_site_2 are the prop
    /// columns (0 for none), and site and siteList_index pick a block column.
    /// </summary>
    int freeColumns, blockCount, propRoll_1, propRoll_2;
    int prop_site_1, prop_site_2, site, siteList_index;
    /// <summary>
    /// Current prop odds, reset from propBeginOdds in Init and lowered in movey.
    /// </summary>
    float curPropOdds_1, curPropOdds_2;
    int blockIndex;

    /// <summary>
    /// Returns every ball, field object, dying block and broken box to pool "p", skipping any that
    /// is not currently spawned, then empties gameObj, Block.dieBlock and Block.dieBoxList;
    /// Ball.Balls itself is not cleared here.
    /// </summary>
    void clearObject()
    {
        // 游戏重开后清除所有的物体
        for (int i = Ball.Balls.Count - 1; i >= 0; i--)
        {
            if (PoolManager.Pools["p"].IsSpawned(Ball.Balls[i].transform))
            {
                PoolManager.Pools["p"].Despawn(Ball.Balls[i].transform);
            }
        }
        for (int i = gameObj.Count - 1; i >= 0; i--)
        {
            if (PoolManager.Pools["p"].IsSpawned(gameObj[i].transform))
            {
                PoolManager.Pools["p"].Despawn(gameObj[i].transform);
            }
        }
        gameObj.Clear();
        for (int i = Block.dieBlock.Count - 1; i >= 0; i--)
        {
            if (PoolManager.Pools["p"].IsSpawned(Block.dieBlock[i].transform))
            {
                PoolManager.Pools["p"].Despawn(Block.dieBlock[i].transform);
            }
        }
        Block.dieBlock.Clear();
        // A box broken in the turn that ended the last run is not paid in the next one.
        for (int i = Block.dieBoxList.Count - 1; i >= 0; i--)
        {
            if (PoolManager.Pools["p"].IsSpawned(Block.dieBoxList[i].transform))
            {
                PoolManager.Pools["p"].Despawn(Block.dieBoxList[i].transform);
            }
        }
        Block.dieBoxList.Clear();
    }

    /// <summary>
    /// Each call despawns at most one ball, one field object and one dying block, taking the first
    /// entry of each list.
    /// </summary>
    void Destroy_init()
    {
        // 删除球体
        if (Ball.Balls.Count > 0)
        {
            GameObject ballObj;
            ballObj = Ball.Balls[0].gameObject;
            Ball.Balls.RemoveAt(0);
            PoolManager.Pools["p"].Despawn(ballObj.transform);
        }
        // 删除这些块
        if (gameObj.Count > 0)
        {
            GameObject blockObj;
            blockObj = gameObj[0].gameObject;
            gameObj.RemoveAt(0);
            PoolManager.Pools["p"].Despawn(blockObj.transform);
        }
        if (Block.dieBlock.Count > 0)
        {
            GameObject blockObj;
            blockObj = Block.dieBlock[0].gameObject;
            Block.dieBlock.RemoveAt(0);
            PoolManager.Pools["p"].Despawn(blockObj.transform);

        }
    }

    /// <summary>
    /// Handles game-flow events: init and restart clear the field and set awaitingInit so that
    /// Update's shift waits for the rebuild, while start builds the field directly.
    /// </summary>
    private void GameType(GameProcess type)
    {
        switch (type)
        {
            case GameProcess.init: // 回到首页
            case GameProcess.restart: // 重开
                awaitingInit = true;
                isInit = false;
                clearObject();
                // ballChance returns to its starting value so the small-window odds in
                // getBoxBallType restart with each run.
                initBallChance();
                break;
            case GameProcess.start: // 开始
                Init(); // 初始化
                break;
        }
    }

    /// <summary>
    /// Set inside clearBox's fade callback; ballCount and score then go to playBox, and ballCount
    /// is also read by boxAnimaCallback.
    /// </summary>
    Block boxDie;
    int ballCount, score;
    bool clearTopLine;

    /// <summary>
    /// Restores normal speed and spawns the box animation at 0.2 scale, 8 units further along z
    /// than the box (Vector3.back * -8 is (0, 0, 8)). It then passes the reward values and the
    /// target position to its BoxAnimaMoveCtrl.
    /// </summary>
    void playBox(Vector3 point, Quaternion rotation, int ballCount, int score, bool isclearTop, int maxLine, BoxType boxType = BoxType.big)
    {        
        Time.timeScale = 1;
        Transform go = PoolManager.Pools["p"].Spawn(boxAnima, point + Vector3.back * -8, Quaternion.identity);
        go.localScale = Vector3.one * 0.2f;
        go.GetComponent<BoxAnimaMoveCtrl>().moveTarget(ballCount, score, isclearTop, maxLine, boxTargetTrans.position, boxType);
    }

    /// <summary>
    /// Waits three frames, then takes score off every non-box Block in gameObj: 1 per pass for the
    /// first ten passes, then score - 10 at once. For score 25 there are ten passes of 1; on pass
    /// 11 each block loses 15 and i is set to 25 so the outer loop stops, 25 in all. One frame
    /// passes after each block.
    /// </summary>
    IEnumerator addScore(int ballCount, int score)
    {
        yield return null;
        yield return null;
        yield return null;        
        for (int i = 1; i <= score; ++i)
        {

            for (int j = gameObj.Count - 1; j >= 0; j--)
            {
                _block = gameObj[j].GetComponent<Block>();
                if (_block == null)
                {
                    continue;
                }
                if (_block.type == BlockType.box)
                {
                    continue;
                }

                if (i <= 10)
                {
                    _block.ReduceScore(1);
                }
                else
                {
                    _block.ReduceScore(score - 10);
                    i = score;
                }
                yield return null;
            }
            yield return null;
        }
        // WaitForSeconds counts scaled time, so 0.5 × timeScale keeps the real pause near 0.5 s;
        // at timeScale 2 it waits 1 scaled second, which is 0.5 real seconds.
        yield return new WaitForSeconds(0.5f * Time.timeScale);
        yield return null;
        // A box still queued continues the chain; otherwise shooting resumes and inBoxAnimation is
        // cleared.
        if (Block.dieBoxList.Count > 0)
        {
            clearBox();
        }
        else
        {
            BallProjector.Instance.setShooting();
            inBoxAnimation = false;
        }
    }

    /// <summary>
    /// Spawns ballCount balls at addBallTrans, four frames apart, each at rest with
    /// Ball.gravityScale, in the ball layer and with attack 1, then clears inBoxAnimation.
    /// </summary>
    IEnumerator addBall(int ballCount)
    {
        for (int i = 1; i <= ballCount; ++i)
        {
            Transform _ball = PoolManager.Pools["p"].Spawn(BallPerfab, addBallTrans.position, Quaternion.identity);
            ball = _ball.GetComponent<Ball>();
            ball.rigid.velocity = Vector2.zero * Ball.gravityScale;
            ball.rigid.gravityScale = Ball.gravityScale;

            ball.setMyLayer(LayerCtrl.Instance.ballLayer);
            ball.attack = 1;
            yield return null;
            yield return null;
            yield return null;
            yield return null;
        }
        yield return null;
        inBoxAnimation = false;

    }

    /// <summary>
    /// Takes the last broken box from Block.dieBoxList (the loop breaks after one) and fades it
    /// over 0.5 s. In the fade callback it reads the box's rewards and the field state, chooses the
    /// ball count, score, top-row clear and window type, and calls playBox. Further boxes are
    /// handled when addScore, waitClearTop or a noThanks result calls clearBox again.
    /// </summary>
    public void clearBox()
    {
        inBoxAnimation = true;
        PlayerData.Instance.isVIP();
        if (Block.dieBoxList.Count > 0)
        {
            for (int i = Block.dieBoxList.Count - 1; i >= 0; --i)
            {                
                GameObject dieBlock;
                dieBlock = Block.dieBoxList[i].gameObject;
                Block.dieBoxList.RemoveAt(i);

                boxDie = dieBlock.GetComponent<Block>();

                DOTween.ToAlpha(() => boxDie.times.color, x => boxDie.times.color = x, 0f, 0.5f);
                DOTween.ToAlpha(() => dieBlock.GetComponentInChildren<SpriteRenderer>().color, x => dieBlock.GetComponentInChildren<SpriteRenderer>().color = x, 0f, 0.5f).OnComplete(() =>
                {
                    clearTopLine = false;//假设不是只消除当排行为true
                    boxDie.getBoxInfo(out ballCount ,out score);
                    getBlockInfo(out line7BlockCount,
                        out line7MaxScore,
                        out line8BlockCount,
                        out line8MaxScore,
                        out ballAllAttack,
                        out maxLine,
                        out maxAttack);
                    
                    // Above the death line the box pays either score or balls: a score window when
                    // maxLine is within xMin..xMax or Ball.isOK() is false (&& binds before ||),
                    // and a ball window otherwise.
                    if(maxLine > GetBlockPosition.deathLine)
                    {//假设高度已触及死线
                        
                        if (maxLine >= GetBlockPosition.xMin && maxLine <= GetBlockPosition.xMax || !Ball.isOK())
                        {//球数已经最大触发加分窗
                            ballCount = 0;                            
                            
							// maxAttack / ballAllAttack is integer division: 35 / 10 = 3 gives the
							// big window, while 29 / 10 = 2 gives the small one with the score
							// halved; the score is then raised to at least 1.
							if (maxAttack / ballAllAttack >= 3 && (PlayerData.Instance.hasVip.Value || AdMgr.Instance.IsRewardVideoAdLoaded))
							{//判定为大窗口
                                boxDie.boxType = BoxType.big;
                            }
                            else
                            {//判定为小窗口
                                boxDie.boxType = BoxType.small;
                                score = score / 2;
                            }
                            
                            if (score < 1)
                                score = 1;
                           
                        }
                        else
                        {//球数没有触及最大触发加分窗 只触发加球窗口变化
                            score = 0;
                            // With VIP or a loaded reward ad, getBoxBallType decides, and a small
                            // result halves ballCount, so 7 becomes 3; without either, the window
                            // is small and ballCount stays whole.
                            if (PlayerData.Instance.hasVip.Value || AdMgr.Instance.IsRewardVideoAdLoaded)
                            {
                                if (getBoxBallType() == BoxType.big)
                                {
                                    boxDie.boxType = BoxType.big;
                                }
                                else
                                {
                                    boxDie.boxType = BoxType.small;
                                    ballCount = ballCount / 2;
                                }
                            }
                            else
                            {
                                boxDie.boxType = BoxType.small;
                            }
                            // ballCount is capped at Ball.getWillBalls(), and a result of 0
                            // switches the box to a small window paying 10 score.
                            if (ballCount >= Ball.getWillBalls())
                                ballCount = Ball.getWillBalls();
                            if (ballCount == 0)
                            {
                                boxDie.boxType = BoxType.small;
                                score = 10;
                            }
                        }

                    }
                    else if (PlayerData.Instance.hasVip.Value || AdMgr.Instance.IsRewardVideoAdLoaded)
                    {//如果高度未触及死线
                        boxDie.boxType = BoxType.big;
                        // The top rows count as crowded when row 8 holds 2 or more blocks with a
                        // count above 0, or one whose count reaches the total ball attack, or when
                        // row 8 has none and row 7 meets the same test; in that case the box
                        // clears the top row instead of paying balls or score.
                        if (line8BlockCount >= 2 || line8MaxScore >= ballAllAttack ||(line8BlockCount == 0 && (line7BlockCount >= 2 || line7MaxScore >= ballAllAttack )))
                        {
                            clearTopLine = true;
                            ballCount = 0;
                            score = 0;

                        }
                        else
                        {
                            ballCount = 0;
                            if (score < 1)
                                score = 1;
                        }

                    }
                    else
                    {
                        // Without VIP or a loaded ad, a box below the death line gives a small
                        // window with half the score and at least 1; a score of 5 becomes 2.
                        boxDie.boxType = BoxType.small;
                        ballCount = 0;
                        score = score / 2;
                        if (score < 1)
                            score = 1;
                    }


                    // Fallback: a result with no balls, no score and no top clear becomes a small
                    // window paying 10.
                    if ( ballCount == 0 && score == 0 && !clearTopLine )
                    {
                        ballCount = 0;
                        clearTopLine = false;
                        score = 10;
                        boxDie.boxType = BoxType.small;
                    }
                    // A big window is turned into a small one for VIP players, so big windows
                    // reach only non-VIP players with a loaded ad.
                    if (boxDie.boxType == BoxType.big && PlayerData.Instance.hasVip.Value)
                    {
                        boxDie.boxType = BoxType.small;
                    }
                    playBox(dieBlock.transform.position, dieBlock.transform.rotation, ballCount, score, clearTopLine,maxLine, boxDie.boxType);
                    // The box is returned to the pool after its animation is spawned, and only if
                    // it is still spawned.
                    if (PoolManager.Pools["p"].IsSpawned(dieBlock.transform))
                    {
                        PoolManager.Pools["p"].Despawn(dieBlock.transform);
                    }
                });
                break;
            }
        }
    }

    void initBallChance()
    {
        ballChance = GetBlockPosition.smallBoxBallChance;
    }


    /// <summary>
    /// Rolls Random.Range(0, 10000) % 100 / 100f, a value from 0.00 to 0.99 in steps of 0.01, and
    /// returns small when it is below ballChance; at ballChance 0.3, 30 of the 100 values give
    /// small. Each call then raises ballChance by smallBoxBallAddValueChance, so small grows
    /// likelier until initBallChance resets it.
    /// </summary>
    BoxType getBoxBallType()
    {
        BoxType type = BoxType.none;
        float random = Random.Range(0, 10000) % 100 / 100f;
        if (random < ballChance)
        {            
            type = BoxType.small;
        }
        else
        {
            type = BoxType.big;
        }
        ballChance += GetBlockPosition.smallBoxBallAddValueChance;
        return type;
    }

    /// <summary>
    /// Gathers field data for clearBox: the summed attack of all balls, the highest Block count,
    /// the number of blocks with a count above 0 on rows 7 and 8 and their highest counts, and
    /// maxLine from the highest Block's y. With no Block in gameObj, maxLine comes from the
    /// starting maxY of -10.
    /// </summary>
    private void getBlockInfo(out int line7BlockCount,
        out int line7MaxScore,
        out int line8BlockCount,
        out int line8MaxScore,
        out int ballAllAttack,
        out int maxLine,
        out int maxAttack)
    {
        line7BlockCount = 0;
        line8BlockCount = 0;
        line8MaxScore = 0;
        line7MaxScore = 0;
        ballAllAttack = 0;
        maxLine = 0;
        maxAttack = 0;
        float maxY = -10.0f;

        foreach (var ball in Ball.Balls)
        {
            ballAllAttack += ball.attack;
        }
        foreach (var blockObject in gameObj)
        {
            block1 = blockObject.GetComponent<Block>();
            if (block1 != null)
            {
                if (block1.getCount() >= maxAttack)
                    maxAttack = block1.getCount();
                if (blockObject.transform.position.y >= maxY)
                {                                                             
                    maxY = blockObject.transform.position.y;
                }

                if (GetBlockPosition.getCurrentLine(blockObject.transform.position.y, GetBlockPosition.line7))
                {                    
                    
                    if (block1 != null && block1.getCount() > 0)
                    {
                        line7BlockCount += 1;
                        if (block1.getCount() >= line7MaxScore)
                        {
                            line7MaxScore = block1.getCount();
                        }
                    }
                }
                if (GetBlockPosition.getCurrentLine(blockObject.transform.position.y, GetBlockPosition.line8))
                {                    
                    
                    if (block1 != null && block1.getCount() > 0)
                    {
                        line8BlockCount += 1;
                        if (block1.getCount() >= line8MaxScore)
                        {
                            line8MaxScore = block1.getCount();
                        }
                    }
                }

            }
        }

        maxLine = GetBlockPosition.getMaxLine(maxY);
    }

    /// <summary>
    /// Continues the box flow once the animation reports back. On complete it restores the player's
    /// time speed and starts whichever of addBall, addScore and waitClearTop the result calls for;
    /// on noThanks it moves on to the next broken box or back to shooting.
    /// </summary>
    private void boxAnimaCallback(BoxInfo info)
    {
        if(info.boxTask == BoxTask.complete)
        {
            Time.timeScale = PlayerData.Instance.currentTimeSpeed.Value;
            if (info.ballCount != 0)
            {
                StartCoroutine(addBall(ballCount));
            }
            if (info.score != 0)
            {
                
                    StartCoroutine(addScore(info.ballCount, info.score));
            }
            if(info.clearTopLine)
            {
                StartCoroutine(waitClearTop(info.maxLine));
            }
        }
        else if (info.boxTask == BoxTask.noThanks)
        {
            if (Block.dieBoxList.Count > 0)
            {
                clearBox();
            }
            else
            {
                BallProjector.Instance.setShooting();
            }
            inBoxAnimation = false;
        }
    }

    /// <summary>
    /// Waits a frame, spawns the blue or red top-row effect at that row's y according to the skin,
    /// plays the sound, and drains every Block on that row by its full count; after a pause of
    /// about 0.5 real seconds it hands back to clearBox or to shooting.
    /// </summary>
    IEnumerator waitClearTop(int line)
    {
        yield return null;
        float positionY = GetBlockPosition.getTopY(line);
        Vector3 vect = Vector3.up * positionY;
        if (PlayerData.Instance.gameSkin.Value == 1)
        {//蓝
            PoolManager.Pools["p"].Spawn(clearTopBlue, vect, Quaternion.identity);
        }
        else
        {//红
            PoolManager.Pools["p"].Spawn(clearTopRed, vect, Quaternion.identity);
        }       
        VibratorCtrl.instance.playSound("消除顶行");
        // ToArray iterates over a copy, so the foreach is not broken if gameObj changes inside the
        // loop; a row is matched by exact equality of y with getTopY.
        foreach (var blockObject in gameObj.ToArray())
        {
            if (blockObject.transform.position.y == positionY)
            {
                block1 = blockObject.GetComponent<Block>();
                if (block1 != null)
                {
                    block1.ReduceScore(block1.getCount());
                }
            }

        }        
        yield return null;
        yield return new WaitForSeconds(0.5f * Time.timeScale);
        if (Block.dieBoxList.Count > 0)
        {
            clearBox();
        }
        else
        {
            BallProjector.Instance.setShooting();
            inBoxAnimation = false;
        }
    }

    /// <summary>
    /// Filled by getBlockInfo from clearBox's fade callback.
    /// </summary>
    Block block1;
    int line7BlockCount;
    int line8BlockCount;
    int line7MaxScore;
    int line8MaxScore;
    int ballAllAttack;
    int maxLine;
    int maxAttack;
    public GameObject clearTopBlue,clearTopRed;
    /// <summary>
    /// True from clearBox until the reward chain ends in addBall, addScore, waitClearTop or a
    /// noThanks result.
    /// </summary>
    public static bool inBoxAnimation = false;

    /// <summary>
    /// The chance that getBoxBallType returns small; it starts at
    /// GetBlockPosition.smallBoxBallChance.
    /// </summary>
    float ballChance = GetBlockPosition.smallBoxBallChance;
    public Transform boxTargetTrans;
    public GameObject boxAnima;
    public GameObject reduceScoreBlueGO;
    public GameObject reduceScoreRedGO;



    Ball ball; // 球
    public Transform addBallTrans;

    /// <summary>
    /// Static, so it exists before any instance; Awake subscribes boxAnimaCallback and OnDestroy
    /// removes it.
    /// </summary>
    public static EventBox evtBox = new EventBox();
}
