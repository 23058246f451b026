/*
 * Wraps PlayerPrefs in a lazily created singleton. It stores booleans as 0/1 ints and longs as
 * decimal strings, and can add a delta to ints and floats. String lists are joined with '#' into
 * one pref and split again on read.
 */
using System;
using UnityEngine;

public class JGSQL
{
    private static JGSQL instant = null;
    /// <summary>
    /// Created on the first call and reused after that.
    /// </summary>
    public static JGSQL getInstant() {
        if (instant == null)
        {
            instant = new JGSQL();
        }
        return instant;
    }

    public void SetBool(string key,bool value) {
        PlayerPrefs.SetInt(key, value == true ? 1 : 0);
    }

    /// <summary>
    /// Example: with an unset key and default true, it reads true and writes 0.
    /// </summary>
    public void SwitchBool(string key,bool defaultValue) {
        bool value = GetBool(key, defaultValue);
        SetBool(key, !value);
    }

    /// <summary>
    /// Any stored int other than 1 reads as false.
    /// </summary>
    public bool GetBool(string key,bool defaultValue) {
        int default_int = defaultValue == true ? 1 : 0;
        return PlayerPrefs.GetInt(key, default_int)==1?true:false;
    }

    /// <summary>
    /// Adds differValue to the current value rather than overwriting it. Example: a missing key,
    /// default 5 and differ 2 stores 7.
    /// </summary>
    public void SetInt(string key, int defaultValue, int differValue)
    {
        int storageValue = PlayerPrefs.GetInt(key, defaultValue);
        PlayerPrefs.SetInt(key, storageValue + differValue);
    }
    public void SetFloat(string key, float defaultValue, float differValue)
    {
        float storageValue = PlayerPrefs.GetFloat(key, defaultValue);
        PlayerPrefs.SetFloat(key, storageValue + differValue);
    }






    /// <summary>
    /// PlayerPrefs has no long type, so the value goes in as text. GetLong parses it back and
    /// throws if the key holds non-numeric text.
    /// </summary>
    public void SetLong(string key, long l) {
        PlayerPrefs.SetString(key, l.ToString());
    }

    public long GetLong(string key,long defaultValue) {
        return Int64.Parse(PlayerPrefs.GetString(key, defaultValue.ToString()));
    }

    /// <summary>
    /// Example: ["a","b"] is stored as "a#b". An item that contains '#' reads back as two items.
    /// </summary>
    public void SetStringArray(string key,string[] array) {
        string s = string.Empty;
        for (int i = 0; i < array.Length; i++)
        {
            s += array[i];
            if (i!=array.Length-1) {
                s += "#";
            }
        }
        PlayerPrefs.SetString(key, s);
    }

    public void StringArrayAddAItem(string key,string s) {
        string string_array = PlayerPrefs.GetString(key, string.Empty);
        // The separator is added only after existing text, so the first item gets no leading '#'.
        if (string_array!=string.Empty) {
            string_array += "#";
        }
        string_array += s;
        PlayerPrefs.SetString(key, string_array);
    }

    public string[] GetStringArray(string key) {
        string s = PlayerPrefs.GetString(key, string.Empty);
        // An empty pref gives a zero-length array, so a list saved as one empty item reads back as
        // empty.
        if (s==string.Empty) {
            return new string[0];
        }
        return s.Split('#');
    }

    public int GetStringArrayLen(string key) {
        string[] array = GetStringArray(key);
        return array.Length;
    }
    public string GetStringInArray(string key,int index) {
        string[] array = GetStringArray(key);
        // An index past the end gives string.Empty.
        if (index<array.Length) {
            return array[index];
        }
        return string.Empty;
    }

    public bool IsStringInArray(string key,string s) {
        string[] array = GetStringArray(key);
        for (int i = 0; i < array.Length; i++)
        {
            // Matches with string.Equals, so "a" and "A" are different items.
            if (array[i].Equals(s)) {
                return true;
            }
        }
        return false;
    }

}
