/*
 * Describes a user profile, its player record and owned items as serializable classes, each with a
 * static helper that parses JSON through Unity's JsonUtility. Because PlayerData and Items are
 * serializable, parsing a Value also fills its nested player and items.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class Value{
    public string nickname;
    public string avatarUrl;
    public string email;
    public int score;
    public int xp;
    public int gold;
    public int floos;
    public Achievements[] achievements;
    public Items[] items;
    public PlayerData player;
    public string accessToken;
    public string refreshToken;

    static public Value Deserlize(string data){
     // JSON keys must match field names exactly; missing numeric fields stay 0.
     return JsonUtility.FromJson<Value>(data);
    }
}


[System.Serializable]
public class PlayerData{
    public string nickname;
    public bool merged;

    static public PlayerData Deserlize(string data){
     return JsonUtility.FromJson<PlayerData>(data);
    }
}
[System.Serializable]
public class Items{
    public string name;
    public string nickname;
    public string type;
    public int score;
    public int quantity;
    public bool isConsumable;
    public bool isApplied;
    public string createdAt;

    static public Items Deserlize(string data){
     return JsonUtility.FromJson<Items>(data);
    }
}
