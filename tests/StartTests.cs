/*
 * Checks the view as it first opens: its caption includes the project name, the unit list shows
 * the items, and the main and View menus hold their entries in the expected order.
 */
using System.Linq;
using Xunit;

namespace PmTune.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheViewOpensOnTheProjectWithItsItemsAndMenus()
        {
            using (ViewHarness h = new ViewHarness())
            {
                Assert.Contains("Sample cell", h.View.Text);
                Assert.Equal("Items to tune", h.Units.Columns[0].Text);
                Assert.Equal(new[] { "Cookie", "Chocolate box" }, ViewHarness.Texts(h.Units));
                // Order matters here: Equal compares the menu texts in sequence.
                Assert.Equal(new[] { "Close", "View", "Reset all" }, h.View.Menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().Select(m => m.Text));
                Assert.Equal(new[] { "All", "Items", "Work areas" }, h.Menu("View").MenuItems.Cast<System.Windows.Forms.MenuItem>().Select(m => m.Text));
            }
        }
    }
}
