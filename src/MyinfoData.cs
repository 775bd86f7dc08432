using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Config tables, read once on first use from the text assets "config" and "texts"
/// (Resources/config.json and Resources/texts.json). Record fields hold the raw text of the data.
/// </summary>
public static class MyinfoData
{
    public class CreatConfigure { public string propBeginOdds, propRecedeTurn, propRecedeNum, propMinOdds; }
    public class BallConfigure { public string wallForce, blockForce, velocityMax, beginVelocity, velocityMin, deviationTurn, deviationMin, deviationMax, recede, forceMin; }
    public class BallNumConfigure { public string ballNum; }
    public class PriceConfigure { public string price; }
    public class DiamondAwardConfigure { public string awardMin, awardMax, extraMin, extraMax; }
    public class SpeedUpConfigure { public string scale; }

    static JSONNode config;
    static JSONNode texts;
    static List<ScoreStruct> scoreStructs;
    static readonly Dictionary<string, CreatConfigure> creat = new Dictionary<string, CreatConfigure>();
    static BallConfigure ball;
    static BallNumConfigure ballNum;
    static PriceConfigure price;
    static DiamondAwardConfigure diamondAward;
    static SpeedUpConfigure speedUp;

    static JSONNode Load(string name)
    {
        return JSONNode.Parse(Resources.Load<TextAsset>(name).text);
    }

    static JSONNode Config()
    {
        if (config is null) config = Load("config");
        return config;
    }

    /// <summary>
    /// Fills every public string field of T from the key of the same name; a missing key gives "".
    /// </summary>
    static T Read<T>(JSONNode node) where T : new()
    {
        T record = new T();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            field.SetValue(record, node[field.Name].Value);
        }
        return record;
    }

    /// <summary>
    /// "1" and "2" are the first and second prop of a new row. Odds are chances per row (0..1).
    /// </summary>
    public static CreatConfigure getCreatConfigure(string id)
    {
        CreatConfigure c;
        if (!creat.TryGetValue(id, out c))
        {
            c = Read<CreatConfigure>(Config()["creat"][id]);
            creat[id] = c;
        }
        return c;
    }

    public static BallConfigure getBallConfigure() { return ball ?? (ball = Read<BallConfigure>(Config()["ball"])); }
    public static BallNumConfigure getBallNumConfigure() { return ballNum ?? (ballNum = Read<BallNumConfigure>(Config()["ballNum"])); }
    public static PriceConfigure getPriceConfigure() { return price ?? (price = Read<PriceConfigure>(Config()["price"])); }
    public static DiamondAwardConfigure getDiamondAwardConfigure() { return diamondAward ?? (diamondAward = Read<DiamondAwardConfigure>(Config()["diamondAward"])); }
    public static SpeedUpConfigure getSpeedUpConfigure() { return speedUp ?? (speedUp = Read<SpeedUpConfigure>(Config()["speedUp"])); }

    static List<ScoreStruct> ScoreStructs()
    {
        if (scoreStructs == null)
        {
            JSONNode rows = Config()["scoreLines"];
            scoreStructs = new List<ScoreStruct>();
            for (int i = 0; i < rows.Count; i++)
            {
                scoreStructs.Add(new ScoreStruct { scoreLine = rows[i]["scoreLine"].AsInt, timeSpeed = rows[i]["timeSpeed"].AsFloat });
            }
        }
        return scoreStructs;
    }

    /// <summary>
    /// Score milestones in ascending order; index past the end throws.
    /// </summary>
    public static ScoreStruct getScoreStruct(int i) { return ScoreStructs()[i]; }
    public static bool isLessThanScoreStructLenght(int i) { return i < ScoreStructs().Count; }

    /// <summary>
    /// line: rows until the next scheduling (at least 1); boxLine: random offset from the current
    /// row, 0 <= boxLine < line; addBall: balls the box gives; reduce: points it takes off every
    /// block. Taken from the table row with the highest minimum score not above score.
    /// </summary>
    public static void getBigBoxInfo(int currentLine, int score, out int line, out int boxLine, out int addBall, out int reduce)
    {
        BoxInfo(Config()["bigBox"], score, out line, out boxLine, out addBall, out reduce);
    }

    public static void getSmallBoxInfo(int currentLine, int score, out int line, out int boxLine, out int addBall, out int reduce)
    {
        BoxInfo(Config()["smallBox"], score, out line, out boxLine, out addBall, out reduce);
    }

    static void BoxInfo(JSONNode rows, int score, out int line, out int boxLine, out int addBall, out int reduce)
    {
        JSONNode row = rows[0];
        for (int i = 1; i < rows.Count; i++)
        {
            if (rows[i]["score"].AsInt <= score) row = rows[i];
        }
        line = Math.Max(1, row["line"].AsInt);
        boxLine = UnityEngine.Random.Range(0, line);
        addBall = row["addBall"].AsInt;
        reduce = row["reduce"].AsInt;
    }

    /// <summary>
    /// The text in the current language, falling back to English when the language or the id is
    /// missing there (or PlayerData is not up yet). An unknown id gives "".
    /// </summary>
    public static string getTextContent(int id)
    {
        if (texts is null) texts = Load("texts");
        string key = id.ToString();
        PlayerData data = PlayerData.Instance;
        Language language = data != null && data.CurrentLanguage != null ? data.CurrentLanguage.Value : Language.English;
        JSONNode text = texts[language.ToString()][key];
        if (text.ToString() == "")
        {
            text = texts[Language.English.ToString()][key];
        }
        return text.Value;
    }
}
