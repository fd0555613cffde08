/*
 * Checks the view-wide paths. Reset all asks first: No sends nothing, and Yes makes the runtime
 * reset and returns rows and stored values to their defaults for items and work areas alike. Close
 * disposes the view, after which project events must reach nothing. Tune value on an N/A row shows
 * an "Application error" box naming the handler, and the view keeps working afterwards.
 */
using System.Windows.Forms;
using DRAVEVIO.Robotics.Processes.PickMaster;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;

namespace PmTune.Tests
{
    public class ResetAndCloseTests
    {
        [Fact]
        public void ResetAllAsksAndOnYesReturnsEveryValueToItsDefault()
        {
            using (ViewHarness h = new ViewHarness())
            {
                TuneValueDialog dialog = h.OpenTune("Cookie", "Speed");
                ViewHarness.Step(dialog, "_bPlus", 1);
                dialog.MainMenu.MenuItems[0].PerformClick();
                h.Menu("Reset all").PerformClick();
                ViewHarness.Press(DialogResult.No);
                // The runtime's reset line contains a lowercase "reset" and the earlier tune line
                // does not, so this shows that No sent nothing.
                Assert.DoesNotContain("reset", h.RuntimeOutput);
                // 1010 is 1000 plus one default step of 10 mm/s, still in place after the refused
                // reset.
                Assert.Equal("1010", h.Row("Speed")[0]);

                h.Menu("Reset all").PerformClick();
                ViewHarness.Press(DialogResult.Yes);
                Assert.Contains("Runtime: reset all tune values", h.RuntimeOutput);
                Assert.Equal("1000", h.Row("Speed")[0]);
                Assert.Equal(1000, h.Project.ProductTuningCollection.Item(0).TuningCollection.Item("Speed").Vtcp);
                h.Menu("Work areas").PerformClick();
                h.Activate(h.Units, "Outfeeder");
                // Work area values are also restored; the Outfeeder's Angle Z default in the
                // sample is 90.
                Assert.Equal(new[] { "0", "0", "mm" }, h.Row("Offset X"));
                Assert.Equal(new[] { "90", "90", "deg" }, h.Row("Angle Z"));
            }
        }

        [Fact]
        public void CloseEndsTheViewAndItHearsNoMoreProjectEvents()
        {
            using (ViewHarness h = new ViewHarness())
            {
                h.Menu("Close").PerformClick();
                Assert.True(h.View.IsDisposed);
                // These calls raise project events after the view is disposed; the test passes
                // only if neither throws, so the view must no longer react to them.
                h.Project.SetProductTune(0, 1100, 1, false, PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_MAX_SPPED);
                h.Project.ResetTuneValues();
            }
        }

        [Fact]
        public void TuneValueOnANotAvailableRowShowsTheUnexpectedErrorAndTheViewGoesOn()
        {
            using (ViewHarness h = new ViewHarness())
            {
                // Null means no tune dialog opened for the N/A row.
                Assert.Null(h.OpenTune("Chocolate box", "Pick activation"));
                GTPUMessageBox box = ViewHarness.Open<GTPUMessageBox>()[0];
                Assert.Equal("Application error", box.Text);
                // The stub message box adds its label first, so Controls[0] holds the message
                // text.
                Assert.Contains("TuneValue_Click", box.Controls[0].Text);
                ViewHarness.Press(DialogResult.OK);
                // A normal row still opens the dialog after the error box is dismissed.
                Assert.NotNull(h.OpenTune("Chocolate box", "Speed"));
            }
        }
    }
}
