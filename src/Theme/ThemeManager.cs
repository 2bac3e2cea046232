/*
 * Keeps the single MaterialTheme that controls read when they paint, starting from a light theme
 * built once from the neutral palette, hex colour literals and a secondary palette given as hex
 * strings. Replacing or editing Theme notifies nothing by itself. RefreshTheme then walks the
 * control tree of each open form depth-first. It calls ThemeChanged on every IMaterialControl it
 * meets and invalidates it, so the next paint uses the new colours.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EMR.Winform.Theme
{
    /// <summary>
    /// Holds the one theme that all controls read, and tells the open controls when it changes.
    /// </summary>
    public class ThemeManager
    {
        /// <summary>
        /// Created once, when ThemeManager is first used; controls reach the theme through this
        /// instance.
        /// </summary>
        public static ThemeManager Instance { get; } = new ThemeManager();

        /// <summary>
        /// A plain auto-property set to the light theme when Instance is built. Assigning it tells
        /// no control, so follow an assignment with RefreshTheme.
        /// </summary>
        public MaterialTheme Theme { get; set; } = CreateLightTheme();

        /// <summary>
        /// Calls ThemeChanged on every IMaterialControl of the open forms and repaints it.
        /// </summary>
        public void RefreshTheme()
        {
            // Only controls inside an open Form are reached. A ToolStripDropDown such as
            // PopupHandler's is not a Form, so the control it hosts is not visited here.
            foreach (Form form in Application.OpenForms)
            {
                RefreshTheme(form);
            }
        }

        private static void RefreshTheme(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is IMaterialControl materialControl)
                {
                    // ThemeChanged runs before Invalidate, so whatever it updates is in place when
                    // the queued repaint runs later from the message loop.
                    materialControl.ThemeChanged();
                    control.Invalidate();
                }
                // Recurses into every child, material or not, so a material control nested in a
                // plain panel or in another material control is still reached; parents are
                // refreshed before their children.
                RefreshTheme(control);
            }
        }

        /// <summary>
        /// Called only by the Theme initializer. Primary and Link use the same literal but are
        /// separate values, so changing one leaves the other as it is.
        /// </summary>
        private static MaterialTheme CreateLightTheme()
        {
            return new MaterialTheme
            {
                BaseLine = new BaseLine
                {
                    FormHeader = NeutralColorPalette.LightColor01,
                    Background = NeutralColorPalette.LightColor03,
                    Surface = NeutralColorPalette.LightColor01,
                    Hover = NeutralColorPalette.LightColor04,
                    // Painted over a disabled control, so it must let the control show through.
                    Disabled = Color.FromArgb(128, NeutralColorPalette.LightColor03),
                    Line = NeutralColorPalette.LightColor05,
                    Seperator = NeutralColorPalette.LightColor04,
                    TableHeader = NeutralColorPalette.LightColor03
                },
                TextColor = new TextColor
                {
                    Title = NeutralColorPalette.LightColor09,
                    TitleReverse = NeutralColorPalette.LightColor01,
                    PrimaryText = NeutralColorPalette.LightColor09,
                    PrimaryTextReverse = NeutralColorPalette.LightColor01,
                    SecondaryText = NeutralColorPalette.LightColor08,
                    SecondaryTextReverse = NeutralColorPalette.LightColor03,
                    PromptText = NeutralColorPalette.LightColor07
                },
                ThemeColor = new ThemeColor
                {
                    Primary = 0x1976D2.ToColor(),
                    PrimaryLight = 0x63A4FF.ToColor(),
                    PrimaryDark = 0x004BA0.ToColor(),
                    Secondary = 0x26A69A.ToColor(),
                    SecondaryLight = 0x64D8CB.ToColor(),
                    SecondaryDark = 0x00766C.ToColor()
                },
                FunctionColor = new FunctionColor
                {
                    Warning = 0xFFA000.ToColor(),
                    Error = 0xE53935.ToColor(),
                    Success = 0x43A047.ToColor(),
                    Link = 0x1976D2.ToColor()
                },
                SecondaryColorPalette = new ColorPaletteSheme
                {
                    Color01 = "F2FBFA",
                    Color02 = "E0F2F1",
                    Color03 = "CCEBE8",
                    Color04 = "B2DFDB",
                    Color05 = "80CBC4",
                    Color06 = "4DB6AC",
                    Color07 = "26A69A",
                    Color08 = "009688",
                    Color09 = "00796B",
                    Color10 = "004D40"
                }.ToColorPalette()
            };
        }
    }
}
