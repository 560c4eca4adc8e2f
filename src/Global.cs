/*
 * Shared static settings: country display names, network text, test and live server addresses, the
 * log level and the screen orientation, plus two getters that return the main or the test address
 * depending on GameVersion.IsFormalVersion. The test addresses start from defaults and are
 * replaced by GameVersion.UpdateVersionInfo. Vector2List is a fixed-capacity list of points that
 * keeps its backing array and marks cleared slots with (-10,-10).
 */
using UnityEngine.Networking;
using UnityEngine;

public class Global
{
    public const string DefaultCountry = "中国";

    public const string ChinaName = "中国";
    public const string AmericaName = "美国";
    public const string RussianName = "俄罗斯";
    public const string KoreaName = "韩国";
    public const string JapanName = "日本";

    public const string NetworkFailed = "网络连接失败!";

    public static bool YaYaValid = false;
    public static string TrueString = "true";
    public static string FalseString = "false";

    public static string TestRoomServerIp = "192.168.1.111";
    public static int TestRoomServerPort = 9206;

    public static string CheckUpdateServer = "http://dld.example:8801/default.ashx";
    public static string ManagerServer = "dld.example:10010";

    public static string PlayServer = "dld.example:10010";
    public static string LoginServer = "http://dld.example:8801/default.ashx";
    /// <summary>
    /// Overwritten by GameVersion.UpdateVersionInfo, so once that has run the getters below return
    /// the server-supplied value.
    /// </summary>
    public static string IosTestPlayServer = "http://iostestplay.example:9001/Service.aspx";
    public static string IosTestLoginServer = "http://iostestplay.example:8801/default.ashx";

    public static LogFilter.FilterLevel loglevel = LogFilter.FilterLevel.Fatal;

    public static int PropRoomEnterLevel = 5;   //道具房进入等级限制
    /// <summary>
    /// Reads the version status at call time, so call it after UpdateVersionInfo to get the address
    /// that matches the current status.
    /// </summary>
    public static string GetLoginServerAddress()
    {
        string ret = string.Empty;
        if (GameVersion.IsFormalVersion())
        {
            ret = LoginServer;
        }
        else
        {
            ret = IosTestLoginServer;
        }

        return ret;
    }

    public static string GetServerAddress()
    {
        string ret = string.Empty;
        if (GameVersion.IsFormalVersion())
        {
            ret = PlayServer;
        }
        else
        {
            ret = IosTestPlayServer;
        }

        return ret;
    }

    public static ScreenOrientation GameOrient = ScreenOrientation.LandscapeLeft;
}

public class Vector2List
{
    public Vector2[] list;
    int maxCount;
    public int Count;
    /// <summary>
    /// Allocates the whole array up front; Count marks how many leading slots hold live points.
    /// </summary>
    public Vector2List(int maxCount)
    {
        this.maxCount = maxCount;
        Count = 0;
        list = new Vector2[maxCount];
    }
    public bool Add(Vector2 b)
    {
        // When the list is full the point is dropped and false is returned; the array never grows.
        if (Count < maxCount)
        {
            list[Count++] = b;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool remove(Vector2 b)
    {
        int index = -1;
        for (int i = 0; i < Count; i++)
        {
            // Matches by hash code and removes the first hit, then shifts later entries down one
            // slot so the order is kept.
            if (list[i].GetHashCode() == b.GetHashCode())
            {
                index = i;
                break;
            }
        }
        if (index == -1)
        {
            return false;
        }
        else
        {
            if (Count == 1)
            {
                list[0] = Vector2.one * -10f;
                Count = 0;
            }
            else
            {
                for (int i = index + 1; i < Count; i++)
                {
                    list[i - 1] = list[i];
                }
                Count--;
            }
            return true;
        }
    }


    public void RemoveLast()
    {
        if (Count > 0)
        {
            list[--Count] = Vector2.one * -10f;
        }
    }

    /// <summary>
    /// Expects start + count to be at most Count. Example: Count 5, start 1, count 2 clears slots 1
    /// and 2, moves slots 3 and 4 down to 1 and 2, and leaves Count at 3.
    /// </summary>
    public void RemoveRange(int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            list[i] = Vector2.one * -10f;
        }
        if (start + count < Count)
        {
            for (int i = start + count; i < Count; i++)
            {
                list[i - count] = list[i];
            }
        }
        Count -= count;
    }

    public Vector2[] ToArray()
    {
        // Copies only the first Count points into a new array, so callers can change the result
        // without touching the list.
        Vector2[] ret = new Vector2[Count];
        for (int i = 0; i < Count; i++)
        {
            ret[i] = list[i];
        }
        return ret;
    }
}
