namespace EMR.Winform.Theme
{
    /// <summary>
    /// The colour groups every control reads from ThemeManager.Instance.Theme.
    /// </summary>
    public class MaterialTheme
    {
        public BaseLine BaseLine { get; set; }

        public TextColor TextColor { get; set; }

        public ThemeColor ThemeColor { get; set; }

        public FunctionColor FunctionColor { get; set; }

        public ColorPalette SecondaryColorPalette { get; set; }
    }
}
