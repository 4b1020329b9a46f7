/*
 * Stores key-to-object pairs in an asset. The serialized entries array is what Unity saves, and
 * after each load OnAfterDeserialize rebuilds a dictionary from it for lookups. GetEntry looks up
 * by string or by an enum's name, and the static Find checks several such assets in turn.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Database", menuName = "Database")]
public class Database : ScriptableObject, ISerializationCallbackReceiver
{
    public string enumModel = null;
    public string enumPath = null;
    public string componentType = null;

    public Entry[] Entries
    {
        get
        {
            return entries;
        }
    }

    [SerializeField]
    private Entry[] entries;
    /// <summary>
    /// Not serialized, so it exists only after BuildDict runs; entries changed at runtime are not
    /// seen by GetEntry until BuildDict runs again.
    /// </summary>
    private Dictionary<string, Object> entriesDict;

    public void OnBeforeSerialize() {}

    public void OnEnable()
    {
    }

    public void OnAfterDeserialize()
    {
        BuildDict();
    }

    public Object GetEntry(string key)
    {
        Object result;
        if (entriesDict.TryGetValue(key, out result))
            return result;

        return null;
    }

    public Object GetEntry<T>(T enumKey) where T : struct, System.IComparable, System.IFormattable, System.IConvertible
    {
        return GetEntry(enumKey.ToString());
    }

    #region Static Methods

    public static Object Find<T>(T enumKey, Database[] databases) where T : struct, System.IComparable, System.IFormattable, System.IConvertible
    {
        Object result = null;
        foreach(Database db in databases)
        {
            result = db.GetEntry(enumKey);
            // An entry stored with a null value looks the same as a missing key, so the search
            // moves on to the next asset.
            if(result != null)
                return result;
        }
        return null;
    }

    #endregion

    #region Private Methods

    public void BuildDict()
    {
        entriesDict = new Dictionary<string, Object> ();
        foreach(var entry in Entries)
            entriesDict[entry.key] = entry.value;
    }

    #endregion
}

[System.Serializable]
public struct Entry
{
    public string key;
    public Object value;

    public Entry(string key, Object value)
    {
        this.key = key;
        this.value = value;
    }
}
