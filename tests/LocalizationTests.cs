/*
 * Checks that the shared translation table reaches controls that are already shown and plain text
 * lookups, and how later sources replace earlier ones. Each test loads an empty source in a
 * finally block, so the static table is emptied again and no translation carries into another
 * test.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EMR.Winform.Controls.DataGridView;
using Xunit;

namespace EMR.Winform.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LoadedTranslationsReachTheShownControls()
        {
            var pager = new MaterialDataGridViewPager();
            using (Ui.Show(pager))
            {
                try
                {
                    LocalizationManager.AddTranslationSource(new Dictionary<string, string> { { "首页", "First" }, { "今天", "Today" } });
                    Assert.Equal("First", Ui.Field<Button>(pager, "btnFirst").Text);
                    // This key has no entry in the loaded source, so the button keeps its own
                    // text; only keys in the source change.
                    Assert.Equal("上页", Ui.Field<Button>(pager, "btnPre").Text);
                    Assert.Equal("Today", LocalizationManager.GetText("今天"));
                }
                finally
                {
                    LocalizationManager.AddTranslationSource(new Dictionary<string, string>());
                }
                // This runs after the finally block has loaded the empty source, so it checks that
                // the shown button goes back to its untranslated text.
                Assert.Equal("首页", Ui.Field<Button>(pager, "btnFirst").Text);
            }
        }

        [Fact]
        public void ANewSourceReplacesTheSetAndTheLastValueOfAKeyWins()
        {
            try
            {
                LocalizationManager.AddTranslationSource(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } });
                // A null source leaves the current set in place, so "a" still maps to "1".
                LocalizationManager.AddTranslationSource(null);
                Assert.Equal("1", LocalizationManager.GetText("a"));

                LocalizationManager.AddTranslationSource(new Dictionary<string, string> { { "b", "3" } });
                // The new source replaces the whole set rather than merging with it, so "a" is no
                // longer present and comes back as its own key.
                Assert.Equal("a", LocalizationManager.GetText("a"));
                Assert.Equal("3", LocalizationManager.GetText("b"));

                // AddTranslation changes one key in the current set, and the last value given for
                // a key is the one returned.
                LocalizationManager.AddTranslation("b", "4");
                Assert.Equal("4", LocalizationManager.GetText("b"));
            }
            finally
            {
                LocalizationManager.AddTranslationSource(new Dictionary<string, string>());
            }
        }
    }
}
