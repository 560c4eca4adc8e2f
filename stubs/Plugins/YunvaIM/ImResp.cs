// Stand-in for the Yunva IM SDK's reply and notification classes: the fields the game reads.
using System.Collections.Generic;

namespace YunvaIM
{
    public class ImThirdLoginResp
    {
        public int result;
        public string msg;
        public uint userId;
        public string nickName;
    }

    public class ImChannelLoginResp
    {
        public int result;
        public string msg;
    }

    public class ImChannelMotifyResp
    {
        public int result;
        public string msg;
        public List<string> wildcard = new List<string>();
    }

    public class ImRecordStopResp
    {
        public int result;
        public uint time;
        public string strfilepath;
    }

    public class ImDownLoadFileResp
    {
        public int result;
        public string msg;
        public string filename;
    }

    public class ImRecordFinishPlayResp
    {
        public int result;
    }

    public class ImChannelSendMsgResp
    {
        public int result;
        public string msg;
        public string expand;
        public string flag;
    }

    public class ImChannelMessageNotify
    {
        public uint userId;
        public string messageBody;
        public string nickname;
        public string ext1;
        public int channel;
        public string wildcard;
        public int messageType;
        public int voiceDuration;
        public string attach;
    }
}
