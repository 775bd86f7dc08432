/*
 * Runs each bouncing ball: it keeps a static list of active balls, reloads its physics tuning from
 * the ball configuration each time it is enabled, and reacts to changes of its layer value. Start
 * subscribes to MyLayer, so setting the layer moves the GameObject to that physics layer; the fire
 * layer hides the ball, stops its simulation and hands it to BallProjector. Update limits speed on
 * the normal ball layer. The collision callbacks replace the physics bounce with a reflected
 * velocity scaled by a force that weakens as the ball's collision count grows.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UniRx;
using System.Globalization;

public class Ball : MonoBehaviour
{
    #region 基本
    /// <summary>
    /// 全局球数量
    /// </summary>
    public static int allCount = 100;
    /// <summary>
    /// When true, switching to the fire layer neither hides the ball nor queues it in
    /// BallProjector.
    /// </summary>
    public static bool isNotDuiji = false;

    /// <summary>
    /// Set in OnEnable to the current clock second, so it is always 0 to 59.
    /// </summary>
    public int ballNum;

    public int type = 1;
    /// <summary>
    /// 是否可操作
    /// </summary>
    public static bool isOK()
    {
        // With the default of 100, this turns false once 100 balls are enabled at the same time.
        return Balls.Count < allCount;
    }

    public static int getWillBalls()
    {
        // With allCount 100 and 40 balls this gives 59; it becomes negative once Balls.Count
        // reaches allCount.
        return allCount - 1 - Balls.Count;
    }

    public CircleCollider2D circleCollider;
    public Rigidbody2D rigid;

    //攻击次数
    public int attack = 1;

    //是不是场景按钮
    public bool addBtn = false;
    /// <summary>
    /// Shared by every ball: OnEnable adds to it and OnDisable removes from it, and PlayerData's
    /// ball count is updated after each change.
    /// </summary>
    public static List<Ball> Balls = new List<Ball>();
    // 引力
    public static float gravityScale = 1f;
    // 弹墙力
    public float wallForce;
    // 弹砖力
    public float blockForce;

    /// <summary>
    /// Start subscribes to this, and every change is applied to gameObject.layer. Because a UniRx
    /// ReactiveProperty sends its current value to a new subscriber, the layer set in OnEnable
    /// before the first Start still takes effect.
    /// </summary>
    public ReactiveProperty<int> MyLayer = new ReactiveProperty<int>(0);

    public int getMyLayer()
    {
        return MyLayer.Value;
    }

    public void setMyLayer(int Layer)
    {
        MyLayer.Value = Layer;
    }

    /// <summary>
    /// 设置球片大小
    /// </summary>
    public void setScale(float scale)
    {
        // The collider radius changes only when the scale equals 0.14 or 0.18 exactly; any other
        // value only resizes the sprite and keeps the previous radius.
        if (scale == 0.14f)
            circleCollider.radius = 0.128f;
        else if (scale == 0.18f)
            circleCollider.radius = 0.16457145f;
        SR.transform.localScale = Vector3.one * scale;
    }

    public SpriteRenderer SR;
    #endregion

    void Awake()
    {
        
    }

    /// <summary>
    /// Holds the force multiplier from the last wall or brick bounce.
    /// </summary>
    private float curForce = 1f;

    void Start()
    {
        MyLayer.Subscribe(x =>
            {
                // While the object is inactive, layer changes are ignored entirely, including the
                // switch of gameObject.layer.
                if (gameObject.activeSelf)
                {
                    gameObject.layer = x;
                    if (x == LayerCtrl.Instance.ballLayer)
                    {
                        setRenderer(true);
                        SR.color = Color.white;
                        isDown = false;
                    }
                    else if (x == LayerCtrl.Instance.revertballLayer)
                    {
                        VibratorCtrl.instance.playSound("弹球归位");
                    }
                    else if (x == LayerCtrl.Instance.revertBallSelfCollideLayer)
                    {
                    }
                    else if (x == LayerCtrl.Instance.selectedProjectBallLayer)
                    {
                    }
                    else if (x == LayerCtrl.Instance.ballFireLayer && !isNotDuiji)
                    {
                        // Physics stops and the ball is hidden before it is queued, so it neither
                        // moves nor shows while it waits to be fired.
                        rigid.simulated = false;
                        setRenderer(false);
                        BallProjector.Instance.AddWaitForProjectBall(this);
                    }
                }
            });
    }

    void OnEnable()
    {
        // A ball that is already registered skips the whole reset, including the reload of the
        // configuration.
        if (Balls.Contains(this))
        {
            return;
        }
        type = 1;
        Balls.Add(this);
        PlayerData.setBallCount(Balls.Count);
        count = 0;
        attack = 1;
        setScale(0.14f);
        // Gravity stays off until the first counted collision sets it from the static
        // gravityScale.
        rigid.gravityScale = 0;
        rigid.simulated = true;
        MyLayer.Value = LayerCtrl.Instance.ballLayer;
        // The configuration writes decimals with a dot whatever the locale; float.Parse throws on
        // non-numeric text.
        wallForce = float.Parse(MyinfoData.getBallConfigure().wallForce, CultureInfo.InvariantCulture);
        blockForce = float.Parse(MyinfoData.getBallConfigure().blockForce, CultureInfo.InvariantCulture);
        velocityMax = float.Parse(MyinfoData.getBallConfigure().velocityMax, CultureInfo.InvariantCulture);
        beginVelocity = float.Parse(MyinfoData.getBallConfigure().beginVelocity, CultureInfo.InvariantCulture);
        velocityMin = float.Parse(MyinfoData.getBallConfigure().velocityMin, CultureInfo.InvariantCulture);
        deviationTurn = float.Parse(MyinfoData.getBallConfigure().deviationTurn, CultureInfo.InvariantCulture);
        deviationMin = float.Parse(MyinfoData.getBallConfigure().deviationMin, CultureInfo.InvariantCulture);
        deviationMax = float.Parse(MyinfoData.getBallConfigure().deviationMax, CultureInfo.InvariantCulture);
        recede = float.Parse(MyinfoData.getBallConfigure().recede, CultureInfo.InvariantCulture);
        forceMin = float.Parse(MyinfoData.getBallConfigure().forceMin, CultureInfo.InvariantCulture);
        ballNum = DateTime.Now.Second;
        // The index must lie within ballSkinList, or this line throws.
        SR.sprite = PlayerData.Instance.ballSkinList[PlayerData.GetCurBallSkin()];
    }

    void OnDisable()
    {
        if (Balls.Contains(this))
        {
            Balls.Remove(this);
            PlayerData.setBallCount(Balls.Count);
        }
    }

    /// <summary>
    /// 设置是否显示 球
    /// </summary>
    public void setRenderer(bool istrue)
    {
        if (SR != null)
        {
            SR.enabled = istrue;
        }
    }

    public bool logTrigger = false;

    void Update()
    {
        // Captured every frame so that OnCollisionEnter2D reflects the direction of travel from
        // the last Update and not the velocity after contact.
        indirect = rigid.velocity.normalized;
        if (getMyLayer() == LayerCtrl.Instance.ballLayer)
        {
            //限制最大速度
            if (rigid.velocity.magnitude > velocityMax * gravityScale)
            {
                // For example, with velocityMax 8 and gravityScale 1, a speed of 10 drops to 8 in
                // the same direction.
                rigid.velocity = indirect * velocityMax * gravityScale;
            }
            //速度接近0时，重新给一个随机方向的速度
            else if (rigid.velocity.magnitude < 0.03f)
            {
                // Random.Range with ints excludes the maximum, so this is -1, 0 or 1: up-left at 45
                // degrees, straight up or up-right.
                Vector2 indir = new Vector2(Vector2.up.x, Vector2.up.y) + new Vector2(Vector2.right.x, Vector2.right.y) * UnityEngine.Random.Range(-1, 2);
                // A stalled ball restarts at the full speed cap, not at beginVelocity.
                rigid.velocity = indir.normalized * velocityMax * gravityScale;
            }
        }
        else if (rigid.velocity.magnitude < 0.1f && getMyLayer() == LayerCtrl.Instance.revertballLayer)
        {
            isDown = false;
        }

        // Counts time since the last counted collision; OnCollisionEnter2D resets it to zero.
        collider_time += Time.deltaTime;
    }

    private string enterName = "";
    private string stayName = "";
    private string exitName = "";

    void OnCollisionEnter2D(Collision2D other)
    {
        enterName = other.gameObject.name;
        // Contact with this object returns before any state changes, so the count, timer and last
        // collider stay as they were.
        if (other.gameObject.name == "Wall (5)")
        {
            return;
        }
        float force_blockForce = blockForce;
        float force_wallForce = wallForce;
        //已被发射并且还未开始碰撞的球禁止碰撞
        if (MyLayer.Value == LayerCtrl.Instance.selectedProjectBallLayer)
            return;

        // Without a contact point there is no normal to reflect about.
        if (other.contacts.Length <= 0)
        {
            return;
        }
        rigid.gravityScale = gravityScale;
        Vector2 rebounceDirect = Vector2.Reflect(indirect, other.contacts[0].normal).normalized;
        //如果与上一次碰撞的间隔不超过 0.01 秒且是另一次碰撞，
        //反弹方向取两次碰撞法线之和的方向
        if (collider_time <= 0.01f && last_collider != null && other != last_collider)
        {
            // For example, normals (1,0) and (0,1) within 0.01 seconds add to (1,1), which
            // normalizes to about (0.707, 0.707), a diagonal exit from the corner.
            rebounceDirect = new Vector2(other.contacts[0].normal.x + last_collider.contacts[0].normal.x,
                other.contacts[0].normal.y + last_collider.contacts[0].normal.y).normalized;
        }
        collider_time = 0f;
        last_collider = other;
        if (other.gameObject.layer == LayerCtrl.Instance.bounceWallLayer)
        {
            // The force falls linearly with the bounce count: wallForce 1.2, recede 0.05 and count
            // 6 give 0.9, and it never goes below forceMin.
            force_wallForce = wallForce - recede * count;
            if (force_wallForce <= forceMin)
            {
                force_wallForce = forceMin;
            }
            curForce = force_wallForce;
            // With beginVelocity 10, force 0.9 and gravityScale 1, the new speed is 9; Update then
            // limits it to velocityMax.
            rigid.velocity = rebounceDirect * beginVelocity * curForce * gravityScale;
        }
        else if (other.gameObject.layer == LayerCtrl.Instance.brickLayer)
        {
            force_blockForce = blockForce - recede * count;
            if (force_blockForce <= forceMin)
            {
                force_blockForce = forceMin;
            }
            curForce = force_blockForce;
            // Once the count passes deviationTurn, each axis gets random jitter: a value between
            // deviationMin and 0 for a negative component, and between 0 and deviationMax
            // otherwise. The direction is not normalized again, so jitter also changes the speed.
            // For example, (0.6,0.8) plus (0.1,0.1) has a length of about 1.14.
            if (count > deviationTurn)
            {
                float _deviationX = 0;
                float _deviationY = 0;
                if (rebounceDirect.x < 0)
                {
                    _deviationX = UnityEngine.Random.Range(deviationMin, 0);
                }
                if (rebounceDirect.x >= 0)
                {
                    _deviationX = UnityEngine.Random.Range(0, deviationMax);
                }
                if (rebounceDirect.y < 0)
                {
                    _deviationY = UnityEngine.Random.Range(deviationMin, 0);
                }
                if (rebounceDirect.y >= 0)
                {
                    _deviationY = UnityEngine.Random.Range(0, deviationMax);
                }
                rebounceDirect = new Vector2(rebounceDirect.x + _deviationX, rebounceDirect.y + _deviationY);
            }
            rigid.velocity = rebounceDirect * beginVelocity * curForce * gravityScale;
        }
        // Any collision that gets past the early returns counts, whatever the other object's
        // layer.
        count++;
    }
    private float collider_time = 0;
    /// <summary>
    /// Kept so that the next collision can read its contact normal for the corner case.
    /// </summary>
    private Collision2D last_collider = null;

    public bool isDown = false;
    public bool istrue = false;
    /// <summary>
    /// 速度上限
    /// </summary>
    private float velocityMax;
    /// <summary>
    /// 球起始速度
    /// </summary>
    private float beginVelocity;
    /// <summary>
    /// 速度下限
    /// </summary>
    private float velocityMin;
    /// <summary>
    /// 达到多少次碰撞--就开始反射随机
    /// </summary>
    private float deviationTurn;
    /// <summary>
    /// 反射随机的最小值
    /// </summary>
    private float deviationMin;
    /// <summary>
    /// 反射随机的最大值
    /// </summary>
    private float deviationMax;
    /// <summary>
    /// 后退系数
    /// </summary>
    private float recede;
    /// <summary>
    /// 球最小碰撞力
    /// </summary>
    private float forceMin;
    /// <summary>
    /// Total contact time with bricks or walls, reset whenever any contact ends.
    /// </summary>
    public float time = 0;
    /// <summary>
    /// 碰撞次数
    /// </summary>
    public int count = 0;
    public Vector2 indirect;

    /// <summary>
    /// Can be run from the component's context menu in the inspector; it logs at error level so the
    /// names stand out.
    /// </summary>
    [ContextMenu("打印log")]
    void setLog()
    {
        Debug.LogError("enterName: " + enterName + "       stayName: " + stayName + "          exitName: " + exitName);
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        stayName = collision.gameObject.name;
        if (getMyLayer() == LayerCtrl.Instance.ballLayer)
        {
            if ((collision.gameObject.layer == LayerCtrl.Instance.brickLayer) || (collision.gameObject.layer == LayerCtrl.Instance.bounceWallLayer))
            {
                time += Time.deltaTime;
                // After 0.25 seconds of contact, every later stay callback sets a new random
                // velocity until a contact ends. insideUnitCircle has a length of at most 1, so
                // the speed may come out near zero, in which case Update restarts the ball.
                if (time >= 0.25f)
                {
                    Vector2 indir = UnityEngine.Random.insideUnitCircle;
                    rigid.velocity = indir * velocityMax * gravityScale;
                    
                }
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        exitName = collision.gameObject.name;
        // Any exit clears the timer, even while the ball still touches another collider.
        time = 0;
    }
}
