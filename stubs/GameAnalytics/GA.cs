// Stand-in for the analytics SDK that src/GA_User.cs and src/playerscript.cs call. Items are kept in
// GA_Queue in order with their category; sending them to the analytics server is not rebuilt.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static readonly GA_Design Design = new GA_Design();
        public static readonly GA_User User = new GA_User();
    }

    public static void LogWarning(string message) => Debug.LogWarning(message);
}

public class GA_Design
{
    public void NewEvent(string eventName, float value) =>
        GA_Queue.AddItem(new Hashtable { { "event_id", eventName }, { "value", value } }, GA_Submit.CategoryType.GA_Event, false);
}

public static class GA_Submit
{
    public enum CategoryType { GA_User, GA_Event }
}

public static class GA_Queue
{
    public static readonly List<(Hashtable item, GA_Submit.CategoryType category)> Items = new List<(Hashtable, GA_Submit.CategoryType)>();

    public static void AddItem(Hashtable item, GA_Submit.CategoryType category, bool stack) => Items.Add((item, category));
}

public static class GA_ServerFieldTypes
{
    public enum FieldType
    {
        Gender, Birth_year, Friend_Count, Ios_id, Android_id, Platform, Device, Os, OsVersion, Sdk,
        InstallPublisher, InstallSite, InstallCampaign, InstallAdgroup, InstallAd, InstallKeyword, FacebookID, AndroidAdID
    }

    // Each field's key is its name in lower case.
    public static readonly Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string>();

    static GA_ServerFieldTypes()
    {
        foreach (FieldType f in System.Enum.GetValues(typeof(FieldType))) Fields[f] = f.ToString().ToLowerInvariant();
    }
}
