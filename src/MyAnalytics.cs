/*
 * Sends custom events to Unity Analytics for game actions such as purchases, upgrades, deaths and
 * screen views. Every method returns early when the static logging flag is false. Otherwise it
 * packs its arguments into a fresh dictionary of named parameters and sends it under a fixed event
 * name, or under the given type for clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyAnalytics : MonoBehaviour {

    /// <summary>
    /// Shared by all callers, so setting it to false silences every Log method at once.
    /// </summary>
    public static bool logging = true;


    /// <summary>
    /// The type parameter picks the event name, so the same Button parameter can be sent under
    /// "Click" or under another category.
    /// </summary>
    public static void LogClick(string click,string type = "Click")
    {
        if (!logging) return;

        Dictionary<string,object> dict = new Dictionary<string,object>();
        dict.Add("Button", click);

        UnityEngine.Analytics.Analytics.CustomEvent(type, dict);
    }

    public static void LogCoinBuy(string item, int coinsLeft)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        
        dict.Add("Item", item);
        dict.Add("GemsLeft", coinsLeft);

        UnityEngine.Analytics.Analytics.CustomEvent("CoinBuy", dict);
    }

    public static void LogGemExchange(int coinsLeft, int gemsLeft)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict.Add("GemsLeft", gemsLeft);
        dict.Add("CoinsLeft", coinsLeft);

        UnityEngine.Analytics.Analytics.CustomEvent("CoinExchange", dict);
    }



    public static void LogEquip(string equipment,string id)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict.Add("Equip", equipment);
        // The id is prefixed with the equipment name, so "sword" and "3" give Id "sword_3", sent
        // next to Equip "sword".
        dict.Add("Id", equipment+"_"+id);

        UnityEngine.Analytics.Analytics.CustomEvent("Equip", dict);
    }

    public static void LogUpgrade(string type, string id)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string,object>();

        dict.Add("Type", type);
        // Same scheme as LogEquip: type "armor" with id "2" becomes "armor_2".
        dict.Add("Id", type+"_"+id);

        UnityEngine.Analytics.Analytics.CustomEvent("Upgrade", dict);
    }

    public static void LogCraft(string id)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        // Only the prefixed id is sent; for example, id "7" becomes "craft_7".
        dict.Add("Craft", "craft_"+id);
        
        UnityEngine.Analytics.Analytics.CustomEvent("Craft", dict);
    }

    public static void LogScreen(string screen)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Screen", screen);

        UnityEngine.Analytics.Analytics.CustomEvent("Screen", dict);
    }

    public static void LogFail(string fail)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Fail", fail);

        UnityEngine.Analytics.Analytics.CustomEvent("Fail", dict);
    }
    
    public static void LogDead(string level,string killedBy)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        // The level is sent as "lv_" plus its text, so level "4" is reported as "lv_4" alongside
        // the killer name.
        dict.Add("level", "lv_"+level);
        dict.Add("killedBy", killedBy);

        UnityEngine.Analytics.Analytics.CustomEvent("Dead", dict);
    }

    public static void LogAchievementClaim(string value)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("AchievementClaim", value);

        UnityEngine.Analytics.Analytics.CustomEvent("AchievementClaim", dict);
    }

    public static void LogSuccess(string success)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Success", success);

        UnityEngine.Analytics.Analytics.CustomEvent("Success", dict);
    }

    public static void LogFBPID(string other)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("PostID", other);

        UnityEngine.Analytics.Analytics.CustomEvent("FBPostID", dict);
    }


    /// <summary>
    /// The price is passed through as a string, unparsed, together with currency, title and
    /// platform under the Purchase event.
    /// </summary>
    public static void LogTransaction(string currency, string price,string title,string platform)
    {
        if (!logging) return;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Currency", currency);
        dict.Add("Price", price);
        dict.Add("Title", title);
        dict.Add("Platform", platform);

        UnityEngine.Analytics.Analytics.CustomEvent("Purchase", dict);
    }

    
}
