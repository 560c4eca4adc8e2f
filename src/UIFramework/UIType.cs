/*
 * UI kinds numbered 0 to 7; None is 0, the default.
 */
namespace UIFramework
{
    public enum UIType
    {
        None,
        Fixed,
        Normal,
        TopBar,
        Dialog,
        Guide,
        SystemTip,
        SystemDlg,
    }
}
