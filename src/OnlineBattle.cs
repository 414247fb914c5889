/*
 * Holds the data shapes for battle opponents. BattleUsersInfo, BattleData and BattleUserInfo
 * mirror a response carrying a code, a message and a list of users. Competitor is the form the
 * game works with, and it can be built from a JSON node, from raw fields or from one
 * BattleUserInfo.
 */
using System.Collections.Generic;

public class BattleUsersInfo
{
    public int code { get; set; }
    public string msg { get; set; }
    public BattleData data { get; set; }
}

public class BattleUserInfo
{
    public int userId { get; set; }
    public string userNick { get; set; }
    public string avatar { get; set; }
}

public class BattleData
{
    public int total { get; set; }
    public List<BattleUserInfo> lists { get; set; }
}

public class Competitor
{
    public string ID { get; set; }
    public string Name { get; set; }
    public string Avatar { get; set; }

    public static Competitor Parse(SimpleJSON.JSONNode node)
    {
        return new Competitor((string)node["ID"], (string)node["Name"], (string)node["Avatar"]);
    }

    public Competitor()
    {

    }

    public Competitor(string Id, string name, string avatar)
    {
        ID = Id;
        Name = name;
        Avatar = avatar;
    }

    public Competitor(BattleUserInfo userInfo)
    {
        // The numeric user id is stored as text, so Competitor IDs are strings whichever
        // constructor built them.
        ID = userInfo.userId.ToString();
        Name = userInfo.userNick;
        Avatar = userInfo.avatar;
    }
}
