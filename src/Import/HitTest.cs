/*
 * Each member names the window part that a WM_NCHITTEST handler reports for the cursor.
 */
namespace EMR.Winform.Import
{
    /// <summary>
    /// WM_NCHITTEST的返回值，指示光标所在的窗口部位。
    /// </summary>
    public enum HitTest
    {
        HTERROR = -2,
        HTTRANSPARENT = -1,
        HTNOWHERE = 0,
        HTCLIENT = 1,
        HTCAPTION = 2,
        HTSYSMENU = 3,
        HTGROWBOX = 4,
        HTMENU = 5,
        HTHSCROLL = 6,
        HTVSCROLL = 7,
        HTMINBUTTON = 8,
        HTMAXBUTTON = 9,
        /// <summary>
        /// HTLEFT to HTBOTTOMRIGHT (10 to 17) are the sizing edges and corners; reporting one lets
        /// the user resize from that point.
        /// </summary>
        HTLEFT = 10,
        HTRIGHT = 11,
        HTTOP = 12,
        HTTOPLEFT = 13,
        HTTOPRIGHT = 14,
        HTBOTTOM = 15,
        HTBOTTOMLEFT = 16,
        HTBOTTOMRIGHT = 17,
        HTBORDER = 18,
        HTCLOSE = 20,
        HTHELP = 21
    }
}
