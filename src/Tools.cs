/*
 * Static helpers for three jobs: joining and splitting nicknames of the form name#id, picking the
 * place name to show from a ';'-separated location, and uploading a local picture. An upload reads
 * the file and sends its bytes as an image/jpeg body to PictureUploadUrl plus the file name, then
 * reports through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class Tools
{
    /// <summary>
    /// 图片上传地址(对象存储的目录地址)，由启动时设置；为空时上传失败
    /// </summary>
    public static string PictureUploadUrl = string.Empty;

    // 云娃昵称 = 角色名 + 分隔符 + 用户id
    private const char YaYaNameSeparator = '#';

    /// <summary>
    /// IP 所在地：country, area, region, city, county。没有可查询的来源时各项为空
    /// </summary>
    public static Dictionary<string, string> getRegionWithIP(string ip)
    {
        // The ip argument is unused. All five keys are always present with empty values, so
        // callers can index them without checking.
        Dictionary<string, string> res = new Dictionary<string, string>();
        res.Add("country", string.Empty);
        res.Add("area", string.Empty);
        res.Add("region", string.Empty);
        res.Add("city", string.Empty);
        res.Add("county", string.Empty);
        return res;
    }

    public static string SplitNameForYaYa(string roleName, int userId)
    {
        // For example, role "Tom" with id 42 gives "Tom#42".
        return string.Format("{0}{1}{2}", roleName, YaYaNameSeparator, userId);
    }

    public static void GetRealNameAndId(string nick, out string name, out int id)
    {
        name = nick;
        id = 0;
        if (string.IsNullOrEmpty(nick))
        {
            return;
        }
        // The split is at the last '#', so "a#b#42" gives name "a#b" and id 42. With no '#', or a
        // tail that is not an int as in "Tom#x", name stays the whole nick and id is 0.
        int index = nick.LastIndexOf(YaYaNameSeparator);
        if (index >= 0 && int.TryParse(nick.Substring(index + 1), out id))
        {
            name = nick.Substring(0, index);
        }
    }

    /// <summary>
    /// 所在地 "国家;地区" 中显示的地名：有地区显示地区，否则显示国家
    /// </summary>
    public static string GetCityName(string location)
    {
        if (string.IsNullOrEmpty(location))
        {
            return string.Empty;
        }
        // Parts are scanned from the end, so "A;B" gives "B", "A;" gives "A", and ";;" gives
        // empty.
        string[] parts = location.Split(';');
        for (int i = parts.Length - 1; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(parts[i]))
            {
                return parts[i];
            }
        }
        return string.Empty;
    }

    public static string GetFormatName()
    {
        // Two calls by one user within the same millisecond produce the same file name.
        return string.Format("{0}_{1}.jpg", PlayerSelf.Instance.m_PlayerInfo.UserId, DateTime.Now.ToString("yyyyMMddHHmmssfff"));
    }

    /// <summary>
    /// 上传图片，回调(是否成功, 图片地址, 错误码)
    /// </summary>
    public static void UploadPicture(string path, string name, Action<bool, string, string> callback)
    {
        // StartCoroutine runs the body up to its first yield at once. On a missing URL or an
        // unreadable file the callback therefore fires before this returns, and it never fires if
        // GameLogic's game object is deactivated or destroyed before the request ends.
        GameLogic.Instance.StartCoroutine(DoUploadPicture(path, name, callback));
    }

    private static IEnumerator DoUploadPicture(string path, string name, Action<bool, string, string> callback)
    {
        if (string.IsNullOrEmpty(PictureUploadUrl))
        {
            callback(false, name, "NoUploadUrl");
            yield break;
        }
        byte[] bytes;
        try
        {
            bytes = File.ReadAllBytes(path);
        }
        catch (Exception e)
        {
            CLogger.LogError(string.Format("读取图片失败 {0} {1}", path, e.Message));
            callback(false, name, "ReadFileFailed");
            yield break;
        }

        // TrimEnd leaves exactly one slash before the name, however many slashes end the base.
        string url = PictureUploadUrl.TrimEnd('/') + "/" + name;
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "image/jpeg");
        WWW www = new WWW(url, bytes, headers);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            callback(true, url, string.Empty);
        }
        else
        {
            // 存储服务的错误体为 XML：<Error><Code>RequestTimeTooSkewed</Code>...</Error>
            Match code = Regex.Match(www.text ?? string.Empty, "<Code>(.*?)</Code>");
            // The first <Code> value in the error body is preferred, else the WWW error text.
            // Failures pass back the name; success passes the full URL.
            callback(false, name, code.Success ? code.Groups[1].Value : www.error);
        }
    }
}
