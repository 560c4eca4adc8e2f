namespace cn.sharesdk.unity3d
{
    /**
	 * 分享内容类型
 	 */
    public class ContentType
    {
        /**自动类型,当分享过程中APP未指定分享类型时，将使用此类型。SDK会根据传入的内容，自动使用合适的类型进行分享*/
        public const int Auto = 0;
        /**文本*/
        public const int Text = 1;
        /**图片*/
        public const int Image = 2;
        /**海报*/
        public const int Webpage = 4;
        /**音乐*/
        public const int Music = 5;
        /**视频*/
        public const int Video = 6;
        /**应用*/
        public const int App = 7;
        /**文件*/
        public const int File = 8;
        /**emoji表情*/
        public const int Emoji = 9;
	}
}
