namespace EMR.Winform.Font
{
    /// <summary>
    /// Shared "Microsoft Yahei" fonts, created once and used by every control.
    /// </summary>
    public static class FontProvider
    {
        public static System.Drawing.Font MsYahei08 { get; } = new System.Drawing.Font("Microsoft Yahei", 8f);

        public static System.Drawing.Font MsYahei09 { get; } = new System.Drawing.Font("Microsoft Yahei", 9f);

        public static System.Drawing.Font MsYahei10 { get; } = new System.Drawing.Font("Microsoft Yahei", 10f);

        public static System.Drawing.Font MsYahei12 { get; } = new System.Drawing.Font("Microsoft Yahei", 12f);
    }
}
