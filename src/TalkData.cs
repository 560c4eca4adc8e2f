/*
 * Holds one chat message: sender, text, send time and head image.
 */
using System;
public class TalkData
{
    public int UserId;
    public string Content;
    public string RoleName;
    public DateTime SendTime;

    public string HeadImg;
    public int HeadImgIndex;
}
