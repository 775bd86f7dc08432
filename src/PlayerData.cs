/*
 * Keeps the player's persistent game state in PlayerPrefs and mirrors the values other code
 * watches in UniRx ReactiveProperty fields, reached through a static Instance that survives scene
 * loads. Awake must run first: it sets Instance, builds each reactive property from its stored key
 * (writing defaults when a key is absent), then rolls over the calendar-day counters, the
 * once-a-day high-score prompt state and the VIP login state. Many static setters dereference
 * Instance and its properties, so they need Awake to have run. Setters usually update the reactive
 * value and the stored key together, so subscribers and saved data stay in step. VIP status is
 * read from IAPCtrl.isVip on each check and grants or revokes up to three ball skins.
 */
using ZALNERIO;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; static members that read Instance need a live object,
    /// and only setBallCount checks it for null first.
    /// </summary>
    public static PlayerData Instance;
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install reads a normal score of
    /// 0; Start also writes that 0 explicitly.
    /// </summary>
    public static int GetNormalScore() { return PlayerPrefs.GetInt("NormalScore"); }
    public static void SetNormalScore(int _int) { PlayerPrefs.SetInt("NormalScore", _int); }

    public ReactiveProperty<int> turboHighScore { get; private set; }
    /// <summary>
    /// Updates the reactive value before persisting, so subscribers see the new turbo score at
    /// once; Awake calls this right after creating the property so the loaded score is written
    /// back.
    /// </summary>
    public static void SetTurboScore(int _int) { Instance.turboHighScore.Value = _int; PlayerPrefs.SetInt("TurboScore", _int); }
    public static int GetTurboScore()
    {
        // turboHighScore is still null while Awake reads the stored score, so that call takes the
        // PlayerPrefs branch.
        if (Instance.turboHighScore != null)
        {
            return Instance.turboHighScore.Value;
        }
        return PlayerPrefs.GetInt("TurboScore");
    }

    public static void SetCurBallSkin(int _int) { PlayerPrefs.SetInt("CurBallSkin", _int); }
    public static int GetCurBallSkin() { return PlayerPrefs.GetInt("CurBallSkin"); }

    /// <summary>
    /// Ownership is one key per skin index, "ball_N", holding 1 for owned and 0 for locked.
    /// </summary>
    public static void SetHasBallSkin(int _int) { PlayerPrefs.SetInt("ball_" + _int.ToString(), 1); }
    /// <summary>
    /// Locks a skin and, if it was the equipped one, equips the lowest-numbered owned skin instead.
    /// Example: equipped 7 with owned {0, 7}; locking 7 leaves {0}, so the equipped skin becomes 0.
    /// </summary>
    public static void setLockBallSkin(int _int)
    {
        PlayerPrefs.SetInt("ball_" + _int.ToString(), 0);
        if (_int == GetCurBallSkin())
        {
            SetCurBallSkin(GetHasBallSkin()[0]);
        }
    }
    /// <summary>
    /// Scans the fixed 21 slots, indices 0 to 20, in ascending order and keeps only those stored as
    /// exactly 1, so the result is sorted.
    /// </summary>
    public static List<int> GetHasBallSkin()
    {
        List<int> hasBallSkins = new List<int>();
        for (int i = 0; i < 21; i++)
        {
            if (PlayerPrefs.GetInt("ball_" + i.ToString()) == 1)
            {
                hasBallSkins.Add(i);
            }
        }
        return hasBallSkins;
    }

    /// <summary>
    /// Complement of GetHasBallSkin over the same 21 slots: a slot counts as not owned when its key
    /// is absent or holds anything but 1, so slots Start hasn't written yet still qualify.
    /// </summary>
    public static List<int> getNotHasBallSkin()
    {
        List<int> notHasBallSkins = new List<int>();
        for (int i = 0; i < 21; i++)
        {
            if (!PlayerPrefs.HasKey("ball_" + i.ToString())
                || (PlayerPrefs.HasKey("ball_" + i.ToString()) && PlayerPrefs.GetInt("ball_" + i.ToString()) != 1))
            {
                notHasBallSkins.Add(i);
            }
        }
        return notHasBallSkins;
    }

    public static void SetDiamond(int _int) { PlayerPrefs.SetInt("Diamond", _int); }
    public static int GetDiamond() { return PlayerPrefs.GetInt("Diamond"); }
    public ReactiveProperty<int> diamond { get; private set; }
    /// <summary>
    /// Adds to the reactive balance and persists the new total; a negative count spends. Example:
    /// balance 40, addDiamond(-15) stores 25.
    /// </summary>
    public static void addDiamond(int count)
    {
        Instance.diamond.Value += count;
        PlayerPrefs.SetInt("Diamond", Instance.diamond.Value);
    }

    public ReactiveProperty<int> balls { get; private set; }
    /// <summary>
    /// In memory only: balls starts at 0 in each Awake and is never written to PlayerPrefs; the
    /// null check lets callers run while no instance exists.
    /// </summary>
    public static void setBallCount(int count)
    {
        if (Instance == null) { return; }
        Instance.balls.Value = count;
    }

    public ReactiveProperty<int> gameSkin { get; private set; }
    /// <summary>
    /// gameSkin defaults to 1 in Awake, unlike the equipped ball skin, which Start defaults to 0.
    /// </summary>
    public static void setGameSkin(int skin)
    {
        Instance.gameSkin.Value = skin;
        PlayerPrefs.SetInt("gameSkin", Instance.gameSkin.Value);
    }

    public ReactiveProperty<bool> musicTrigger { get; private set; }
    /// <summary>
    /// Stored as 1 or 0 because PlayerPrefs has no bool type; Awake reads only 1 back as true.
    /// </summary>
    public static void setMusicTrigger(bool istrue)
    {
        Instance.musicTrigger.Value = istrue;
        PlayerPrefs.SetInt("musicTrigger", istrue ? 1 : 0);
    }

    public ReactiveProperty<bool> vibratorTrigger { get; private set; }
    public static void setVibratorTrigger(bool istrue)
    {
        Instance.vibratorTrigger.Value = istrue;
        PlayerPrefs.SetInt("vibratorTrigger", istrue ? 1 : 0);
    }

    public static void SetDayBall(int _int) { PlayerPrefs.SetInt("Day_ball", _int); }
    public static int GetDayBall() { return PlayerPrefs.GetInt("Day_ball"); }

    public static void SetDayExtraAward(int _int) { PlayerPrefs.SetInt("Day_extraAward", _int); }
    public static int GetDayExtraAward() { return PlayerPrefs.GetInt("Day_extraAward"); }

    /// <summary>
    /// Longs are stored as decimal strings because PlayerPrefs holds only int, float and string;
    /// GetLastTime returns 0 for a missing key, while the other two getters parse whatever is
    /// stored.
    /// </summary>
    public static void SetLastTime(long _long) { PlayerPrefs.SetString("LastTime", _long.ToString()); }
    public static long GetLastTime() { if (!PlayerPrefs.HasKey("LastTime")) { return 0; }; return long.Parse(PlayerPrefs.GetString("LastTime")); }
    public static void SetStartGameTime(long _long) { PlayerPrefs.SetString("StartGameTime", _long.ToString()); }
    public static long GetStartGameTime() { return long.Parse(PlayerPrefs.GetString("StartGameTime")); }

    public static void SetPauseTime(long _long) { PlayerPrefs.SetString("PauseTime", _long.ToString()); }
    public static long GetPauseTime() { return long.Parse(PlayerPrefs.GetString("PauseTime")); }

    public ReactiveProperty<Language> CurrentLanguage { get; private set; }
    /// <summary>
    /// Sets the reactive value and then persists it through setLanguage, which is why Awake calls
    /// this right after creating CurrentLanguage.
    /// </summary>
    public static void SetCurrentLanguage(Language language)
    {
        Instance.CurrentLanguage.Value = language;
        Instance.setLanguage(language);
    }
    /// <summary>
    /// Drops the player's choice and reapplies the language derived from
    /// Application.systemLanguage.
    /// </summary>
    public static void resetLanguage()
    {
        SetCurrentLanguage(Instance.getSystemLanguage());
    }
    public void setLanguage(Language language)
    {
        // The enum's integer value is what getLanguage later maps back through its switch.
        PlayerPrefs.SetInt("languege", (int)language);
    }
    /// <summary>
    /// Chinese and ChineseSimplified both give CNSimple, and any device language not listed falls
    /// back to English.
    /// </summary>
    Language getSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
                {
                    return Language.CNSimple;
                }
               
            case SystemLanguage.ChineseSimplified:
                {
                    return Language.CNSimple;
                }
               
            case SystemLanguage.ChineseTraditional:
                {
                    return Language.CNTrad;
                }
               
            case SystemLanguage.English:
                {
                    return Language.English;
                }
              
            case SystemLanguage.Japanese:
                {
                    return Language.Japanese;
                }
              
            case SystemLanguage.Korean:
                {
                    return Language.Korean;
                }
             
            default:
                {
                    return Language.English;
                }
               
        }
    }
    /// <summary>
    /// Resolves the language in priority order: a non-none value already in CurrentLanguage, else
    /// the system language when nothing was stored, else the stored integer decoded by the switch.
    /// In Awake CurrentLanguage is still null here, so only the last two branches apply at startup.
    /// </summary>
    Language getLanguage()
    {
        Language _Language = Language.none;

        if (CurrentLanguage != null && CurrentLanguage.Value != Language.none)
        {
            _Language = CurrentLanguage.Value;
        }
        else if (!PlayerPrefs.HasKey("languege"))
        {
            _Language = getSystemLanguage();
        }
        else
        {
            int language = PlayerPrefs.GetInt("languege");
            // Any stored integer without a case here resolves to English.
            switch (language)
            {
                case 1:
                    _Language = Language.CNSimple;
                    break;
                case 2:
                    _Language = Language.CNTrad;
                    break;
                case 3:
                    _Language = Language.English;
                    break;
                case 4:
                    _Language = Language.Japanese;
                    break;
                case 5:
                    _Language = Language.German;
                    break;
                case 7:
                    _Language = Language.Korean;
                    break;
                case 9:
                    _Language = Language.Thai;
                    break;
                case 11:
                    _Language = Language.Portuguese;
                    break;
                case 12:
                    _Language = Language.French;
                    break;
                default:
                    _Language = Language.English;
                    break;
            }
        }

        return _Language;
    }

    /// <summary>
    /// Base speed used for both time-speed properties at startup and restored by resetTimeSpeed.
    /// </summary>
    float initSpeed = 3;
    /// <summary>
    /// Requested speed; Awake subscribes to it, so each change is forwarded to setcurrentTimeSpeed
    /// and from there to Time.timeScale.
    /// </summary>
    public ReactiveProperty<float> timeSpeed { get; private set; }
    public static void setTimeSpeed(float speed)
    {
        Instance.timeSpeed.Value = speed;
    }
    public static void resetTimeSpeed()
    {
        Instance.timeSpeed.Value = Instance.initSpeed;
    }
    public ReactiveProperty<float> currentTimeSpeed { get; private set; }
    public static void setcurrentTimeSpeed(float speed)
    {
        // Writes Time.timeScale directly, so a direct call bypasses timeSpeed; ReactiveProperty
        // doesn't notify on an equal value, so setting timeSpeed to the value it already holds
        // won't restore the scale.
        Instance.currentTimeSpeed.Value = speed;
        Time.timeScale = speed;
    }

    string noAdsTag = "noAds";
    public ReactiveProperty<bool> noAds { get; private set; }
    /// <summary>
    /// Persisted as 1 or 0 under noAdsTag; Awake reads a missing key as false.
    /// </summary>
    public static void setNoAds(bool noAds)
    {
        Instance.noAds.Value = noAds;
        if (noAds)
        {
            PlayerPrefs.SetInt(Instance.noAdsTag, 1);
        }
        else
        {
            PlayerPrefs.SetInt(Instance.noAdsTag, 0);
        }
    }




    void Awake()
    {
        // Keeps this object, and the reactive properties other objects subscribe to, alive across
        // scene loads.
        DontDestroyOnLoad(gameObject);
        // Assigned before any static setter below runs, since those setters reach their properties
        // through Instance.
        Instance = this;
        int diamond_Int = 0;
        // On first launch writes 0 so the key exists for later reads.
        if (!PlayerPrefs.HasKey("Diamond"))
        {
            PlayerPrefs.SetInt("Diamond", 0);
            diamond_Int = 0;
        }
        else
        {
            diamond_Int = PlayerPrefs.GetInt("Diamond");
        }
        diamond = new ReactiveProperty<int>(diamond_Int);

        balls = new ReactiveProperty<int>(0);

        bool musicBool = true;
        int musicInt = 1;
        if (!PlayerPrefs.HasKey("musicTrigger"))
        {
            PlayerPrefs.SetInt("musicTrigger", 1);
            musicBool = true;
            musicInt = 1;
        }
        else
        {
            musicInt = PlayerPrefs.GetInt("musicTrigger");
        }

        // Any stored value other than 1 reads as off.
        musicBool = (musicInt == 1) ? true : false;
        musicTrigger = new ReactiveProperty<bool>(musicBool);

        bool vibratorBool = true;
        int vibratorInt = 1;
        if (!PlayerPrefs.HasKey("vibratorTrigger"))
        {
            PlayerPrefs.SetInt("vibratorTrigger", 1);
            vibratorBool = true;
            vibratorInt = 1;
        }
        else
        {
            vibratorInt = PlayerPrefs.GetInt("vibratorTrigger");
        }
        vibratorBool = (vibratorInt == 1) ? true : false;
        vibratorTrigger = new ReactiveProperty<bool>(vibratorBool);

        int gameSkinInt = 1;
        if (!PlayerPrefs.HasKey("gameSkin"))
        {
            PlayerPrefs.SetInt("gameSkin", 1);
            gameSkinInt = 1;
        }
        else
        {
            gameSkinInt = PlayerPrefs.GetInt("gameSkin");
        }
        gameSkin = new ReactiveProperty<int>(gameSkinInt);

        Language language = Language.none;
        // CurrentLanguage is still null here, so getLanguage decides from PlayerPrefs or the
        // system language.
        language = getLanguage();
        CurrentLanguage = new ReactiveProperty<Language>(language);
        // Writes the resolved language back, so a first launch stores the language derived from
        // the device.
        SetCurrentLanguage(language);

        timeSpeed = new ReactiveProperty<float>(initSpeed);
        currentTimeSpeed = new ReactiveProperty<float>(initSpeed);
        // A UniRx ReactiveProperty pushes its current value on subscribe, so Time.timeScale
        // becomes initSpeed (3) during Awake, and later changes go through the same callback.
        timeSpeed.Subscribe(x =>
        {
            setcurrentTimeSpeed(x);
        });

        bool noAdsBool = false;
        if (PlayerPrefs.HasKey(noAdsTag))
        {
            int noadsInt = PlayerPrefs.GetInt(noAdsTag);
            if (noadsInt == 1)
            {
                noAdsBool = true;
            }
            else
            {
                noAdsBool = false;
            }
        }
        noAds = new ReactiveProperty<bool>(noAdsBool);
        // Persists the loaded flag, turning a missing key into an explicit 0.
        setNoAds(noAdsBool);

        int turboInt = 0;
        if (!PlayerPrefs.HasKey("TurboScore"))
        {
            turboInt = 0;
        }
        else
        {
            turboInt = GetTurboScore();
        }
        turboHighScore = new ReactiveProperty<int>(turboInt);
        // Ensures the key exists, writing 0 on first launch.
        SetTurboScore(turboInt);


        // Order matters: initDay stamps today's date on the first install so isOtherDay returns
        // false that day, and isOtherDayValue must be read before init overwrites the stored date
        // with today.
        initDay();
        isOtherDayValue = isOtherDay();
        init();
        // Creates the prompt and VIP properties; it calls isVIP, which may change skin ownership
        // before Start runs.
        initAleadyScore();
    }

    /// <summary>
    /// Fills defaults for keys Awake doesn't handle, makes sure all 21 skin slots exist, then
    /// flushes PlayerPrefs to disk with Save.
    /// </summary>
    public void Start()
    {
        if (!PlayerPrefs.HasKey("LastTime"))
        {
            SetLastTime(0);
        }
        if (!PlayerPrefs.HasKey("PauseTime"))
        {
            SetPauseTime(0);
        }
        if (!PlayerPrefs.HasKey("CurBallSkin"))
        {
            SetCurBallSkin(0);
        }
        if (!PlayerPrefs.HasKey("Day_ball"))
        {
            SetDayBall(0);
        }
        if (!PlayerPrefs.HasKey("Day_extraAward"))
        {
            SetDayExtraAward(0);
        }
        if (!PlayerPrefs.HasKey("NormalScore"))
        {
            SetNormalScore(0);
        }
        for (int i = 0; i < 21; i++)
        {
            // Slot 0 is rewritten as owned on every start; other slots keep any stored value and
            // get 0 only when their key is absent.
            if (i == 0)
            {
                PlayerPrefs.SetInt("ball_" + i.ToString(), 1);
            }
            else
            {
                if (!PlayerPrefs.HasKey("ball_" + i.ToString()))
                {
                    if (i != 0)
                    {
                        PlayerPrefs.SetInt("ball_" + i.ToString(), 0);
                    }
                }
            }
        }
        PlayerPrefs.Save();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    #region 每日相关
    public List<Sprite> ballSkinList = new List<Sprite>();
    string playCount = "PlayCount";
    /// <summary>
    /// Adds to the stored total rather than replacing it. Example: stored 4, setPlayCount() stores
    /// 5.
    /// </summary>
    public static void setPlayCount(int count = 1) { PlayerPrefs.SetInt(Instance.playCount, getPlayCount() + count); }
    public static int getPlayCount()
    {
        if (PlayerPrefs.HasKey(Instance.playCount))
        {
            return PlayerPrefs.GetInt(Instance.playCount);
        }
        return 0;
    }

    string openGame = "OpenGame";
    /// <summary>
    /// Only the key's presence matters: the first call writes it, and getFirstInUI returns false
    /// from then on.
    /// </summary>
    public static void setFirstInUI()
    {
        if (getFirstInUI())
        {
            PlayerPrefs.SetInt(Instance.openGame, 1);
        }
    }
    public static bool getFirstInUI()
    {
        if (PlayerPrefs.HasKey(Instance.openGame))
        {
            return false;
        }
        return true;
    }
    string enterGame = "EnterGame";
    /// <summary>
    /// Same one-shot flag as setFirstInUI, on its own key.
    /// </summary>
    public static void setFirstInGame()
    {
        if (getFirstInGame())
        {
            PlayerPrefs.SetInt(Instance.enterGame, 1);
        }
    }
    public static bool getFirstInGame()
    {
        if (PlayerPrefs.HasKey(Instance.enterGame))
        {
            return false;
        }
        return true;
    }

    string highOpinion = "highOpinion";
    /// <summary>
    /// Same one-shot flag: getHighOpinion stays true until this has been called once.
    /// </summary>
    public static void setHighOpinion()
    {
        if (getHighOpinion())
        {
            PlayerPrefs.SetInt(Instance.highOpinion, 1);
        }
    }
    public static bool getHighOpinion()
    {
        if (PlayerPrefs.HasKey(Instance.highOpinion))
        {
            return false;
        }
        return true;
    }







    /// <summary>
    /// Returns true when no install time is stored, since t stays 0; otherwise compares
    /// AdMgr.GetSecondsByCurrentTime minus the stored value with 86400 (24 * 3600). Example: stored
    /// 1000, current 90000 gives 89000, so false.
    /// </summary>
    public bool isFirstDay()
    {
        long t = 0;
        if (PlayerPrefs.HasKey("HW_InstallTime"))
        {
            t = AdMgr.GetSecondsByCurrentTime() - long.Parse(PlayerPrefs.GetString("HW_InstallTime"));
        }
        if (t >= 24 * 3600)
        {
            return false;
        }
        return true;
    }




    #endregion

    #region 判断是否是第二天
    string installYear = "installYear";
    string installMonth = "installMonth";
    string installDay = "installDay";

    string yeartag = "yeartag";
    string monthtag = "monthtag";
    string daytag = "daytag";

    string allTimeDay = "allTimeDay";
    string allGameCountDay= "allGameCountDay";
    string musicTag = "musicTag";
    string vibratorTag = "vibratorTag";
    string languageTag = "languageTag";
    string resetNoADSTag = "resetNoADSTag";
    string skinTag = "skinTag";

    string allAwardVideoCount = "allAwardVideoCount";
    string allReviveVideoCount = "allReviveVideoCount";
    string allBoxVideoCount = "allBoxVideoCount";
    string allGiftVideoCount = "allGiftVideoCount";




    /// <summary>
    /// Computed once in Awake, so it doesn't change if the game stays open past midnight.
    /// </summary>
    public bool isOtherDayValue;
    bool newDay;
    /// <summary>
    /// Acts only on the first run, when the install date and the last-seen date are both set to
    /// today.
    /// </summary>
    public void initDay()
    {
        if (!PlayerPrefs.HasKey(installYear))
        {
            System.DateTime now = System.DateTime.Now;
            PlayerPrefs.SetInt(installYear, now.Year);
            PlayerPrefs.SetInt(installMonth, now.Month);
            PlayerPrefs.SetInt(installDay, now.Day);

            PlayerPrefs.SetInt(yeartag, now.Year);
            PlayerPrefs.SetInt(monthtag, now.Month);
            PlayerPrefs.SetInt(daytag, now.Day);
        }
    }

    /// <summary>
    /// Compares the last-seen date with the local date and returns false when no date was ever
    /// stored; any difference in day, month or year counts, so a clock set back a day also reads as
    /// a new day.
    /// </summary>
    public bool isOtherDay()
    {
        bool istrue = false;
        if (PlayerPrefs.HasKey(yeartag))
        {
            int year = PlayerPrefs.GetInt(yeartag);
            int month = PlayerPrefs.GetInt(monthtag);
            int day = PlayerPrefs.GetInt(daytag);
            System.DateTime now = System.DateTime.Now;
            if (now.Year == year && now.Month == month && now.Day == day)
            {
                istrue = false;
            }
            else
            {
                istrue = true;
            }
        }
        return istrue;
    }

    /// <summary>
    /// On a new day, zeroes the six per-day counters (only if allTimeDay was ever written) and
    /// moves the stored date to today; the music, vibration, language, no-ads and skin counters
    /// aren't reset here.
    /// </summary>
    void init()
    {
        if (PlayerPrefs.HasKey(allTimeDay) && isOtherDayValue)
        {
            PlayerPrefs.SetInt(allTimeDay, 0);
            PlayerPrefs.SetInt(allGameCountDay, 0);
            PlayerPrefs.SetInt(allAwardVideoCount, 0);
            PlayerPrefs.SetInt(allReviveVideoCount, 0);
            PlayerPrefs.SetInt(allBoxVideoCount, 0);
            PlayerPrefs.SetInt(allGiftVideoCount, 0);
        }
        if (isOtherDayValue)
        {
            System.DateTime now = System.DateTime.Now;
            PlayerPrefs.SetInt(yeartag, now.Year);
            PlayerPrefs.SetInt(monthtag, now.Month);
            PlayerPrefs.SetInt(daytag, now.Day);
        }
    }

    /// <summary>
    /// 设置当天游戏时间
    /// </summary>
    /// <param name="second"></param>
    public void setAllTimeDay(int second)
    {
        // GetInt gives 0 for a missing key, so the first call starts from 0; later calls add to
        // the total.
        PlayerPrefs.SetInt(allTimeDay, PlayerPrefs.GetInt(allTimeDay) + second);
    }

    /// <summary>
    /// 获取当天游戏时间
    /// </summary>
    public int getAllTimeDay()
    {
        return PlayerPrefs.GetInt(allTimeDay);
    }

    /// <summary>
    /// 设置当天进入游戏次数
    /// </summary>
    /// <param name="count"></param>
    public void setAllGameCountDat(int count = 1)
    {
        PlayerPrefs.SetInt(allGameCountDay, PlayerPrefs.GetInt(allGameCountDay) + count);
    }

    /// <summary>
    /// 获取当天进入次数
    /// </summary>
    public int getAllGameCountDay()
    {
        return PlayerPrefs.GetInt(allGameCountDay);
    }

    /// <summary>
    /// 设置音乐 打开 关闭 次数
    /// </summary>
    public void setMusicCount(int count = 1)
    {
        // The HasKey branch gives the same result as adding to GetInt's default of 0; either way
        // the counter grows by count and is never reset by init.
        if (PlayerPrefs.HasKey(musicTag))
        {
            PlayerPrefs.SetInt(musicTag, PlayerPrefs.GetInt(musicTag) + count);
        }
        else
        {
            PlayerPrefs.SetInt(musicTag, count);
        }
    }

    /// <summary>
    /// 获取音乐 打开 关闭 次数
    /// </summary>
    public int getMusicCount()
    {
        return PlayerPrefs.GetInt(musicTag);
    }

    /// <summary>
    /// 设置振动 打开 关闭 次数
    /// </summary>
    public void setvibratorCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(vibratorTag))
        {
            PlayerPrefs.SetInt(vibratorTag, PlayerPrefs.GetInt(vibratorTag) + count);
        }
        else
        {
            PlayerPrefs.SetInt(vibratorTag, count);
        }
    }

    /// <summary>
    /// 获取振动 打开 关闭 次数
    /// </summary>
    public int getvibratorCount()
    {
        return PlayerPrefs.GetInt(vibratorTag);
    }

    /// <summary>
    /// 设置修改语言次数
    /// </summary>
    public void setlanguageCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(languageTag))
        {
            PlayerPrefs.SetInt(languageTag, PlayerPrefs.GetInt(languageTag) + count);
        }
        else
        {
            PlayerPrefs.SetInt(languageTag, count);
        }

    }

    /// <summary>
    /// 获取语言修改次数
    /// </summary>
    public int getlanguageCount()
    {
        return PlayerPrefs.GetInt(languageTag);
    }

    /// <summary>
    ///设置重置无广告次数
    /// </summary>
    /// <param name="count"></param>
    public void setresetNoADSCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(resetNoADSTag))
        {
            PlayerPrefs.SetInt(resetNoADSTag, PlayerPrefs.GetInt(resetNoADSTag) + count);
        }
        else
        {
            PlayerPrefs.SetInt(resetNoADSTag, count);
        }
    }

    /// <summary>
    /// 获取重置无广告次数
    /// </summary>
    public int getresetNoADSCount()
    {
        return PlayerPrefs.GetInt(resetNoADSTag);
    }

    /// <summary>
    /// 设置皮肤次数
    /// </summary>
    /// <param name="count"></param>
    public void setskinCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(skinTag))
        {
            PlayerPrefs.SetInt(skinTag, PlayerPrefs.GetInt(skinTag) + count);
        }
        else
        {
            PlayerPrefs.SetInt(skinTag, count);
        }
    }

    /// <summary>
    /// 获取皮肤次数
    /// </summary>
    public int getskinCount()
    {
        return PlayerPrefs.GetInt(skinTag);
    }

    /// <summary>
    /// 设置 看看视频领取排行榜奖励个数
    /// </summary>
    /// <param name="count"></param>
    public void setAwardVideoCount(int count = 1)
    {
        // This and the revive, box and gift video counters are zeroed by init on each new day.
        if (PlayerPrefs.HasKey(allAwardVideoCount))
        {
            PlayerPrefs.SetInt(allAwardVideoCount, PlayerPrefs.GetInt(allAwardVideoCount) + count);
        }
        else
        {
            PlayerPrefs.SetInt(allAwardVideoCount, count);
        }
    }

    /// <summary>
    /// 获取 看看视频领取排行榜奖励个数
    /// </summary>
    public int getAwardVideoCount()
    {
        return PlayerPrefs.GetInt(allAwardVideoCount);
    }

    /// <summary>
    /// 设置看看视频 关闭次数
    /// </summary>
    public void setReviveVideoCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(allReviveVideoCount))
        {
            PlayerPrefs.SetInt(allReviveVideoCount, PlayerPrefs.GetInt(allReviveVideoCount) + count);
        }
        else
        {
            PlayerPrefs.SetInt(allReviveVideoCount, count);
        }
    }

    /// <summary>
    /// 获取看看视频 关闭次数 
    /// </summary>
    public int getReviveVideoCount()
    {
        return PlayerPrefs.GetInt(allReviveVideoCount);
    }

    /// <summary>
    /// 设置 宝箱视频乐园个数
    /// </summary>
    public void setBoxVideoCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(allBoxVideoCount))
        {
            PlayerPrefs.SetInt(allBoxVideoCount, PlayerPrefs.GetInt(allBoxVideoCount) + count);
        }
        else
        {
            PlayerPrefs.SetInt(allBoxVideoCount, count);
        }
    }

    /// <summary>
    ///  获取 宝箱视频乐园个数
    /// </summary>
    public int getBoxVideoCount()
    {
        return PlayerPrefs.GetInt(allBoxVideoCount);
    }

    /// <summary>
    /// 设置 看视频领取礼物个数
    /// </summary>
    /// <param name="count"></param>
    public void setGiftVideoCount(int count = 1)
    {
        if (PlayerPrefs.HasKey(allGiftVideoCount))
        {
            PlayerPrefs.SetInt(allGiftVideoCount, PlayerPrefs.GetInt(allGiftVideoCount) + count);
        }
        else
        {
            PlayerPrefs.SetInt(allGiftVideoCount, count);
        }
    }

    /// <summary>
    ///  获取 看视频领取礼物个数
    /// </summary>
    public int getGiftVideoCount()
    {
        return PlayerPrefs.GetInt(allGiftVideoCount);
    }


    #endregion
    #region 判断最高分弹窗
    string yearTag = "vipYear";
    string monthTag = "vipMonth";
    string dayTag = "vipDay";
    string hourTag = "vipHour";
    string minuteTag = "vipMinute";
    string secondTag = "vipSecond";


    string oneVipBallTag = "oneVipBall";
    string twoVipBallTag = "twoVipBall";

    string threeVipBallTag = "threeVipBall";
    /// <summary>
    /// Diamond multiplier set by setHasVip: 2 for VIP, 1 otherwise.
    /// </summary>
    public float vipGetDiamondValue = 1;
    /// <summary>
    /// Realtime timestamp from initAleadyScore; isShowHighScore and showVIPUI measure session time
    /// from it.
    /// </summary>
    double inTime;
    public ReactiveProperty<bool> aleadyScore;
    public ReactiveProperty<bool> oneDayAleadyShow;
    public static void setAleadyScore(bool istrue)
    {
        Instance.aleadyScore.Value = istrue;
        // Once stored as true, isShowHighScore never returns true again.
        PlayerPrefs.SetInt(Instance.aleadyScoreStr, istrue ? 1 : 0);
    }

    public static void setOneDayAleadyShow(bool istrue)
    {
        Instance.oneDayAleadyShow.Value = istrue;
        PlayerPrefs.SetInt(Instance.oneDayAleadyShowStr, istrue ? 1 : 0);
    }
    string aleadyScoreStr = "aleadyScore";
    string oneDayAleadyShowStr = "oneDayAleadyShow";

    string year = "oneYear";
    string month = "oneMonth";
    string day = "oneDay";
    /// <summary>
    /// Loads both prompt flags, then resets oneDayAleadyShow to false on the first launch of each
    /// new day using its own date keys; the very first launch sets it to true, so no prompt appears
    /// on install day. It then builds the VIP properties and the login-day counter.
    /// </summary>
    void initAleadyScore()
    {
        int aleadyScoreInt = PlayerPrefs.GetInt(aleadyScoreStr, 0);
        bool aleadyScoreBool = aleadyScoreInt == 1 ? true : false;
        aleadyScore = new ReactiveProperty<bool>(aleadyScoreBool);

        int oneDayAleadyShowInt = PlayerPrefs.GetInt(oneDayAleadyShowStr, 0);
        bool oneDayAleadyShowBool = oneDayAleadyShowInt == 1 ? true : false;
        oneDayAleadyShow = new ReactiveProperty<bool>(oneDayAleadyShowBool);

        System.DateTime now = System.DateTime.Now;
        if (!PlayerPrefs.HasKey(day))
        {
            PlayerPrefs.SetInt(year, now.Year);
            PlayerPrefs.SetInt(day, now.Day);
            PlayerPrefs.SetInt(month, now.Month);
            setOneDayAleadyShow(true);
        }
        else
        {
            if (PlayerPrefs.GetInt(year) == now.Year && PlayerPrefs.GetInt(month) == now.Month && PlayerPrefs.GetInt(day) == now.Day)
            {
            }
            else
            {
                PlayerPrefs.SetInt(year, now.Year);
                PlayerPrefs.SetInt(day, now.Day);
                PlayerPrefs.SetInt(month, now.Month);
                setOneDayAleadyShow(false);
            }
        }
        inTime = Time.realtimeSinceStartup;

        int hasVipInt = PlayerPrefs.GetInt(hasVipTag, 0);
        bool hasVipBool = hasVipInt == 1 ? true : false;
        hasVip = new ReactiveProperty<bool>(hasVipBool);
        // Runs after hasVip exists, because isVIP writes to it through setHasVip; it also grants
        // or revokes the VIP skins.
        isVIP();
        int hasOneDayVipInt = PlayerPrefs.GetInt(oneDayVipAleadyShowTag, 0);
        bool hasOneDayVipBool = hasOneDayVipInt == 1 ? true : false;
        hasOneDayVipAleady = new ReactiveProperty<bool>(hasOneDayVipBool);

        int vipShowCountInt = PlayerPrefs.GetInt(vipShowCountTag, 0);
        vipShowCount = new ReactiveProperty<int>(vipShowCountInt);

        int loginInCountInt = PlayerPrefs.GetInt(loginInCountTag, 0);
        loginInCount = new ReactiveProperty<int>(loginInCountInt);
        // The VIP date keys are separate from the prompt date keys, so each feature rolls over on
        // its own.
        if (!PlayerPrefs.HasKey(oneYearVipTag))
        {
            PlayerPrefs.SetInt(oneYearVipTag, now.Year);
            PlayerPrefs.SetInt(oneDayVipTag, now.Day);
            PlayerPrefs.SetInt(oneMonthVipTag, now.Month);
            // First launch: loginInCount becomes 1 and today's VIP offer is marked not yet shown.
            setLoginInCount();
            setHasOneDayVipAleady(false);
        }
        else
        {
            if (PlayerPrefs.GetInt(oneYearVipTag) == now.Year && PlayerPrefs.GetInt(oneMonthVipTag) == now.Month && PlayerPrefs.GetInt(oneDayVipTag) == now.Day)
            {
            }
            else
            {
                setLoginInCount();
                PlayerPrefs.SetInt(oneYearVipTag, now.Year);
                PlayerPrefs.SetInt(oneDayVipTag, now.Day);
                PlayerPrefs.SetInt(oneMonthVipTag, now.Month);
                // Each new day raises loginInCount by one, and only the 2nd, 3rd and 5th such days
                // reopen the daily VIP offer. Example: the third day played gives 3, so the offer
                // reopens; the fourth gives 4 and keeps it closed.
                if (loginInCount.Value == 2 || loginInCount.Value == 3 || loginInCount.Value == 5)
                {
                    setHasOneDayVipAleady(false);
                }
                else
                {
                    setHasOneDayVipAleady(true);
                }
            }
        }
    }

    /// <summary>
    /// Needs no recorded high score, no prompt shown today and at least 300 seconds (5 * 60) of
    /// realtime since inTime; returning true also marks today as shown, so it fires once per day.
    /// Example: 290 s gives false with no change, 301 s gives true.
    /// </summary>
    public static bool isShowHighScore()
    {
        bool istrue = false;

        if (Instance.aleadyScore.Value == false && Instance.oneDayAleadyShow.Value == false)
        {
            if ((Time.realtimeSinceStartup - Instance.inTime) >= 5 * 60)
            {
                istrue = true;
                setOneDayAleadyShow(true);
            }
        }

        return istrue;
    }
    #endregion

    #region 是否是VIP以及相关领取数据

    /// <summary>
    /// Key for the 0/1 VIP flag written by setHasVip.
    /// </summary>
    string hasVipTag = "vipStartTime";
    string oneDayVipAleadyShowTag = "oneDayVipAleadyShow";
    string vipShowCountTag = "VipShowCount";

    string loginInCountTag = "loginInCount";

    string oneYearVipTag = "oneYearVipTag";
    string oneMonthVipTag = "oneMonthVipTag";
    string oneDayVipTag = "oneDayVipTag";

    public ReactiveProperty<bool> hasVip;
    public bool isfirst = false;

    public ReactiveProperty<int> vipShowCount;

    public ReactiveProperty<int> loginInCount;

    public ReactiveProperty<bool> hasOneDayVipAleady;

    public List<int> vipBalls;
    /// <summary>
    /// Keeps the reactive flag, the diamond multiplier and the stored 0/1 in step.
    /// </summary>
    public static void setHasVip(bool istrue)
    {
        Instance.hasVip.Value = istrue;
        Instance.vipGetDiamondValue = istrue ? 2 : 1;
        PlayerPrefs.SetInt(Instance.hasVipTag, istrue ? 1 : 0);
    }

    public static void setVipShowCount(int count = 1)
    {
        // Adds to a running total that persists across days; showVIPUI stops offering once it
        // reaches 4.
        Instance.vipShowCount.Value = Instance.vipShowCount.Value + count;
        PlayerPrefs.SetInt(Instance.vipShowCountTag, (int)Instance.vipShowCount.Value);
    }

    public static void setLoginInCount(int count  =1)
    {
        // Counts new days; initAleadyScore uses the value to choose which days reopen the VIP
        // offer.
        Instance.loginInCount.Value = Instance.loginInCount.Value + count;
        PlayerPrefs.SetInt(Instance.loginInCountTag, (int)Instance.loginInCount.Value);
    }

    public static void setHasOneDayVipAleady(bool istrue)
    {
        Instance.hasOneDayVipAleady.Value = istrue;
        PlayerPrefs.SetInt(Instance.oneDayVipAleadyShowTag, istrue ? 1 : 0);
    }

    /// <summary>
    /// Grants up to three random unowned skins, one per VIP slot key, and does nothing when any
    /// slot already holds a skin, so repeated isVIP calls don't grant more. Each pick is marked
    /// owned before the list is rebuilt, so the picks differ; with first true the unlock UI isn't
    /// shown.
    /// </summary>
    void getVipBalls(bool first = false)
    {
        int oneBall = -1;
        int twoBall = -1;
        int threeBall = -1;

        if (PlayerPrefs.GetInt(oneVipBallTag, -1) != -1 ||
            PlayerPrefs.GetInt(twoVipBallTag, -1) != -1 ||
            PlayerPrefs.GetInt(threeVipBallTag, -1) != -1)
        {
            return;
        }

        List<int> nohasBallTemps = getNotHasBallSkin();
        List<int> vipBalls = new List<int>();
        if (nohasBallTemps.Count > 0)
        {
            // The index is a roll in 0..999 taken modulo the list size. Example: 5 unowned skins
            // and a roll of 712 give index 2, the third entry.
            int randBall = UnityEngine.Random.Range(0, 1000) % nohasBallTemps.Count;
            oneBall = nohasBallTemps[randBall];
            SetHasBallSkin(oneBall);
            PlayerPrefs.SetInt(oneVipBallTag, oneBall);
            vipBalls.Add(oneBall);
        }
        nohasBallTemps.Clear();
        nohasBallTemps = getNotHasBallSkin();
        if (nohasBallTemps.Count > 0)
        {
            int randBall = UnityEngine.Random.Range(0, 1000) % nohasBallTemps.Count;
            twoBall = nohasBallTemps[randBall];
            SetHasBallSkin(twoBall);
            PlayerPrefs.SetInt(twoVipBallTag, twoBall);
            vipBalls.Add(twoBall);
        }
        nohasBallTemps.Clear();
        nohasBallTemps = getNotHasBallSkin();
        if (nohasBallTemps.Count > 0)
        {
            int randBall = UnityEngine.Random.Range(0, 1000) % nohasBallTemps.Count;
            threeBall = nohasBallTemps[randBall];
            SetHasBallSkin(threeBall);
            PlayerPrefs.SetInt(threeVipBallTag, threeBall);
            vipBalls.Add(threeBall);
        }
        if (!first)
        {
            UnlockSkinUI.instance.vipShow(vipBalls);
        }
    }

    /// <summary>
    /// Reverses getVipBalls: each slot holding a skin index is locked again and cleared to -1, so a
    /// later grant starts fresh; locking may switch the equipped skin if it was a VIP one.
    /// </summary>
    void lockVipBalls()
    {
        int oneBall = PlayerPrefs.GetInt(oneVipBallTag, -1);
        if (oneBall != -1)
        {
            setLockBallSkin(oneBall);
            PlayerPrefs.SetInt(oneVipBallTag, -1);
        }
        int twoBall = PlayerPrefs.GetInt(twoVipBallTag, -1);
        if (twoBall != -1)
        {
            setLockBallSkin(twoBall);
            PlayerPrefs.SetInt(twoVipBallTag, -1);
        }
        int threeBall = PlayerPrefs.GetInt(threeVipBallTag, -1);
        if (threeBall != -1)
        {
            setLockBallSkin(threeBall);
            PlayerPrefs.SetInt(threeVipBallTag, -1);
        }
    }

    public void Buy()
    {
        // The result reaches BuyVIPCallBack as a bool.
        IAPCtrl.BuyProduct("1002", BuyVIPCallBack);
    }

    /// <summary>
    /// On success records the event, turns VIP on and grants the VIP skins with the unlock UI; on
    /// failure only records the event.
    /// </summary>
    void BuyVIPCallBack(bool istrue)
    {
        if (istrue)
        {
            GA_Ctrl.GA_EVENT("HomeScreen", "VIPPay", "true");
            setHasVip(true);
            getVipBalls();
        }
        else
        {
            GA_Ctrl.GA_EVENT("HomeScreen", "VIPPay", "false");
        }

    }

    /// <summary>
    /// Offers VIP only to players without no-ads or VIP, at most 4 times in all and once per
    /// reopened day. Returning true marks today's offer used and counts it. isVIP runs only when
    /// noAds is false, and that call can grant or revoke skins.
    /// </summary>
    public bool showVIPUI()
    {
        bool istrue = false;
        if (!noAds.Value && !isVIP())
        {
            if (vipShowCount.Value < 4)
            {
                if (!hasOneDayVipAleady.Value)
                {
                    // On the first login day the offer waits for 600 seconds (10 * 60) of session
                    // time; on other reopened days it shows at once.
                    if (loginInCount.Value == 1)
                    {
                        if (Time.realtimeSinceStartup - inTime >= 10 * 60)
                        {
                            istrue = true;
                            setHasOneDayVipAleady(true);
                            setVipShowCount(1);
                        }
                    }
                    else
                    {
                        istrue = true;
                        setHasOneDayVipAleady(true);
                        setVipShowCount();
                    }
                }
            }
        }
        else
        {
            istrue = false;
        }

        return istrue;
    }

    /// <summary>
    /// Takes the VIP state from IAPCtrl.isVip on every call and syncs the flag and skins to it:
    /// active VIP grants the skins without UI when no slot is filled, and lapsed VIP locks them
    /// again.
    /// </summary>
    public bool isVIP()
    {
        bool istrue = IAPCtrl.isVip();

        if (istrue)
        {
            setHasVip(true);
            getVipBalls(true);
        }
        else
        {
            setHasVip(false);
            lockVipBalls();
        }
        return istrue;
    }
    #endregion
}
