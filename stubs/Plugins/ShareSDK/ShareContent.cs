// Stand-in for ShareSDK's share content: the fields set on it are kept in a table.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        private Hashtable m_Content = new Hashtable();
        private Hashtable m_Customize = new Hashtable();

        public void SetText(string text)
        {
            m_Content["text"] = text;
        }

        public void SetTitle(string title)
        {
            m_Content["title"] = title;
        }

        public void SetComment(string comment)
        {
            m_Content["comment"] = comment;
        }

        public void SetUrl(string url)
        {
            m_Content["url"] = url;
        }

        public void SetUrlDescription(string description)
        {
            m_Content["urlDescription"] = description;
        }

        public void SetImagePath(string imagePath)
        {
            m_Content["imagePath"] = imagePath;
        }

        public void SetShareType(int shareType)
        {
            m_Content["shareType"] = shareType;
        }

        public void SetContentType(int contentType)
        {
            m_Content["contentType"] = contentType;
        }

        public void SetShareContentCustomize(PlatformType platform, ShareContent content)
        {
            m_Customize[(int)platform] = content;
        }

        internal Hashtable GetContent(PlatformType platform)
        {
            ShareContent custom = (ShareContent)m_Customize[(int)platform];
            return (Hashtable)(custom != null ? custom.m_Content : m_Content).Clone();
        }
    }
}
