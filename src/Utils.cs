/*
 * Static extension helpers used across the game: time and money text formatting, typed reads from
 * string-keyed dictionaries that warn instead of throwing, an in-place shuffle, an MD5 hex digest,
 * space stripping, and a recursive shader refresh for a GameObject tree. The int time overloads
 * convert through gcDictionary.ToFloat and reuse the float formatters, and Get<T> forwards to the
 * two-type Get.
 */
using UnityEngine;
using System.Collections;
using welralia;
using System.Collections.Generic;
using System;
using System.Threading;
using System.Text;
using com.torlabex;
using System.Security.Cryptography;

public static class Utils
{
    public const string KEY_PLAYERPREFS = "keydefault";

    /// <summary>
    /// 
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetTimeFormat(this float time)
    {
        int intTime = Mathf.FloorToInt(time);
        if (time <= 0)
        {
            return "00:00";
        }

        // Fractions are floored, so 59.9 shows as "00:59". For example, 90061 gives day 1, hour 1,
        // minute 1, second 1, which prints "1 day 01:01:01". Hours are left out when zero, so 125
        // gives "02:05", while minutes and seconds always appear.
        int day = intTime / 3600 / 24;    // get day
        int hour = intTime / 3600 % 24;    // get hour
        int minute = intTime % 3600 / 60;  // get minute
        int second = intTime % 60;     // get second

        // print the time in the required format
        return (day > 0 ? day + " day " : string.Empty) + (hour > 0 ? (hour < 10 ? "0" + hour + ":" : hour + ":") : string.Empty) + (minute > 0 ? (minute < 10 ? "0" + minute + ":" : minute + ":") : "00:") + (second > 0 ? (second < 10 ? "0" + second : string.Empty + second) : "00");
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetShortTimeFormat(this float time)
    {
        int intTime = Mathf.FloorToInt(time);
        if (time <= 0)
        {
            return "00:00";
        }

        int day = intTime / 3600 / 24;    // get day
        int hour = intTime / 3600 % 24;    // get hour
        int minute = intTime % 3600 / 60;  // get minute
        int second = intTime % 60;     // get second

        // From one day up, only the whole day count is shown, so 90061 gives "1 ngày" and the
        // remaining hours are dropped. Below a day, the text matches GetTimeFormat.
        if (day > 0)
        {
            return day + " ngày";
        }

        // print the time in the required format
        return (hour > 0 ? (hour < 10 ? "0" + hour + ":" : hour + ":") : string.Empty) + (minute > 0 ? (minute < 10 ? "0" + minute + ":" : minute + ":") : "00:") + (second > 0 ? (second < 10 ? "0" + second : string.Empty + second) : "00");
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetShortTimeFormat(this int time)
    {
        return gcDictionary.ToFloat(time, 0).GetShortTimeFormat();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string GetTimeFormat(this int time)
    {
        return gcDictionary.ToFloat(time, 0).GetTimeFormat();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="minuend"></param>
    /// <param name="subtrahend"></param>
    /// <returns></returns>
    public static int GetSignOfDifference(int minuend, int subtrahend)
    {
        // For example, (5, 3) gives 1, (3, 5) gives -1, and equal values give 0.
        int diff = minuend - subtrahend;
        return diff > 0 ? 1 : (diff < 0 ? -1 : 0);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="h"></param>
    /// <param name="key"></param>
    /// <param name="useDefaultIfNotExist"></param>
    /// <returns></returns>
    public static T Get<T>(this Dictionary<string, object> h, string key, bool useDefaultIfNotExist = true)
    {
        return Get<T, object>(h, key, useDefaultIfNotExist);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="T1"></typeparam>
    /// <param name="h"></param>
    /// <param name="key"></param>
    /// <param name="useDefaultIfNotExist"></param>
    /// <returns></returns>
    public static T Get<T, T1>(this Dictionary<string, T1> h, string key, bool useDefaultIfNotExist = true)
    {
        // Lookup failures return default(T) rather than throw. A null dictionary always logs a
        // warning, a missing key logs only when useDefaultIfNotExist is false, and a null value
        // returns silently.
        if (h == null)
        {
            Debug.LogWarning(string.Format("Dictionary.Get<{0}> error - Can not get key={1} from a null Hashtable", typeof(T), key));
            return default(T);
        }

        if (!h.ContainsKey(key))
        {
            if (!useDefaultIfNotExist)
            {
                Debug.LogWarning(string.Format("Dictionary.Get<{0}> error - Hashtable does not contains key={1}", typeof(T), key));
            }
            return default(T);
        }

        T1 val = h[key];
        if (val == null)
        {
            return default(T);
        }

        Type valueType = val.GetType();
        // An exact type match is unboxed directly. Otherwise a conversion is tried only when
        // gcType.CanCast allows the pair, using Convert.ChangeType with T's type code, such as a
        // stored long 5 read as int. A failed or disallowed conversion logs a warning and returns
        // default(T).
        if (valueType == typeof(T))
        {
            return (T)(object)val;
        }

        // try cast value
        if (gcType.CanCast(valueType, typeof(T)))
        {
            try
            {
                return (T)Convert.ChangeType(val, Type.GetTypeCode(typeof(T)));
            }
            catch (Exception ex)
            {
                Debug.LogWarning(string.Concat("Convert Error - Get<", valueType, ">(key = ", key, ")", ex));
            }
        }

        Debug.LogWarning(string.Format("Dictionary.Get<{0}> Error - Can not cast from a value of type {1} with key {2}", typeof(T), val.GetType(), key));
        return default(T);
    }

    public static string GetMoneyFormat(this int value)
    {
        return GetMoneyFormat((long)value);
    }

    public static string GetMoneyFormat(this long val)
    {
        // Dots are inserted every three digits from the right, working on the absolute value and
        // adding the sign last. For 1234567, i goes 7, 4, 1, giving "1.234.567"; -1500 gives
        // "-1.500".
        long newVal = val;

        bool isMinus = false;
        if (newVal < 0)
        {
            isMinus = true;
            newVal *= -1;
        }
        string s = newVal.ToString();
        int i = s.Length;
        while (i > 3)
        {
            i -= 3;

            if (newVal < 0 && i == 1)
            {
                return s;
            }
            s = s.Insert(i, ".");
        }
        if (isMinus)
        {
            s = "-" + s;
        }

        return s;
    }

    public static string GetMoneyFormatWithString(this long value)
    {
        string result = value.ToString();
        // A minus sign is not a digit: -999 stays "-999" and -123000 gives "-123K".
        if (result.Length < (value < 0 ? 5 : 4))
        {
            return result;
        }

        // The last three digits are cut, not rounded: 1999 gives "1K", and 1234567 becomes "1234"
        // and then "1.234K".
        result = result.Substring(0, result.Length - 3);
        int i = result.Length;
        while (i > (value < 0 ? 4 : 3))
        {
            i -= 3;
            result = result.Insert(i, ".");
        }

        return result + "K";
    }

    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    public static void Shuffle<T>(this IList<T> list)
    {
        // Fisher–Yates: as n walks down, each slot swaps with a random index at or below it, and
        // lists of zero or one item are left unchanged. Each call seeds a new generator from the
        // tick count and the thread id.
        int n = list.Count;
        System.Random random = new System.Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId);
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="strToEncrypt"></param>
    /// <returns></returns>
    public static string EncryptMd5(this string strToEncrypt)
    {
        // Hashes the UTF-8 bytes and writes each of the 16 hash bytes as two lowercase hex digits,
        // giving 32 characters. PadLeft turns a byte of value 10 into "0a".
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string ReplaceSpace(this string text)
    {
        // Only the plain space character is removed; tabs and other whitespace stay.
        return text.Replace(" ", string.Empty);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="go"></param>
    public static void ResetShader(this GameObject go)
    {
        if (go == null)
        {
            return;
        }

        // Looks each shader up again by name and assigns it to the shared material, which affects
        // every object using that material. The Image's material is tried only when there is no
        // Renderer with a shared material. Children are handled recursively, so the whole
        // hierarchy below go is covered.
        Renderer renderer = go.GetComponent<Renderer>();
        if (renderer != null && renderer.sharedMaterial != null)
        {
            renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);
        }
        else
        {
            UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
            if (image != null && image.material != null)
            {
                image.material.shader = Shader.Find(image.material.shader.name);
            }
        }

        for (int i = 0, length = go.transform.childCount; i < length; i++)
        {
            ResetShader(go.transform.GetChild(i).gameObject);
        }
    }
}
