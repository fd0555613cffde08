/*
 * These tests drive the work-area tuning view through a disposable harness. Each one picks the
 * "Work areas" menu and activates a unit, then reads property rows as value, second column and
 * unit. The tuning tests open a tune dialog and step the value with the plus button. They confirm
 * with the dialog's first menu item, then check the runtime output, the refreshed row and the
 * values stored in the project.
 */
using System.Windows.Forms;
using DRAVEVIO.Robotics.Processes.PickMaster;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;

namespace PmTune.Tests
{
    public class WorkAreaTests
    {
        [Fact]
        public void ActivatingAWorkAreaShowsOffsetsAndTheAngleOfItsQuaternion()
        {
            using (ViewHarness h = new ViewHarness())
            {
                h.Menu("Work areas").PerformClick();
                h.Activate(h.Units, "Outfeeder");
                // Under the "Work areas" filter only four rows appear, while the "All" filter
                // gives Cookie eight.
                Assert.Equal(4, h.Properties.Items.Count);
                Assert.Equal(new[] { "2.5", "0", "mm" }, h.Row("Offset X"));
                Assert.Equal(new[] { "-1", "0", "mm" }, h.Row("Offset Y"));
                Assert.Equal(new[] { "90", "90", "deg" }, h.Row("Angle Z"));
                h.Menu("All").PerformClick();
                h.Activate(h.Units, "Infeeder");
                Assert.Equal(new[] { "0", "0", "deg" }, h.Row("Angle Z"));
                h.Activate(h.Units, "Cookie");
                Assert.Equal(8, h.Properties.Items.Count);
            }
        }

        [Theory]
        [InlineData("Offset X", "PMRC_WORK_AREA_TUNE_OFFSET_OF_X", 0)]
        [InlineData("Offset Y", "PMRC_WORK_AREA_TUNE_OFFSET_OF_Y", 1)]
        [InlineData("Offset Z", "PMRC_WORK_AREA_TUNE_OFFSET_OF_Z", 2)]
        public void TuningAnOffsetSendsItsParameterAndStoresTheOffset(string property, string parameter, int axis)
        {
            using (ViewHarness h = new ViewHarness())
            {
                h.Menu("Work areas").PerformClick();
                TuneValueDialog dialog = h.OpenTune("Infeeder", property);
                Assert.Empty(ViewHarness.Open<GTPUMessageBox>());
                // For offsets the dialog shows no warning, and the range is symmetric: the minimum
                // is the negated maximum.
                Assert.Equal("-" + ViewHarness.Field(dialog, "textBoxMax"), ViewHarness.Field(dialog, "textBoxMin"));
                ((ComboBox)dialog.Controls["_comboIncrement"]).SelectedIndex = 3;
                // With increment index 3, one plus step gives 5, and the stored increment for that
                // axis is 3.
                ViewHarness.Step(dialog, "_bPlus", 1);
                dialog.MainMenu.MenuItems[0].PerformClick();
                Assert.Contains("work area 1 (index 0) " + parameter + " = 5", h.RuntimeOutput);
                Assert.Equal("5", h.Row(property)[0]);
                PmTuneValues trans = h.Project.TuningCollection.Item(0).TuningCollection.Item("trans");
                Assert.Equal(5, new[] { trans.TransX, trans.TransY, trans.TransZ }[axis]);
                Assert.Equal(3, new[] { trans.TransXIncr, trans.TransYIncr, trans.TransZIncr }[axis]);
            }
        }

        [Fact]
        public void TuningTheAngleWarnsOnAnOutfeederAndRebuildsTheRotation()
        {
            using (ViewHarness h = new ViewHarness())
            {
                h.Menu("Work areas").PerformClick();
                TuneValueDialog dialog = h.OpenTune("Outfeeder", "Angle Z");
                // The Outfeeder warning box must be dismissed with OK before the dialog fields are
                // read.
                Assert.Equal("Warning", ViewHarness.Open<GTPUMessageBox>()[0].Text);
                ViewHarness.Press(DialogResult.OK);
                Assert.Equal("80", ViewHarness.Field(dialog, "textBoxMin"));
                // Two plus steps take the angle from 90 to 92, so each step here adds 1.
                ViewHarness.Step(dialog, "_bPlus", 2);
                dialog.MainMenu.MenuItems[0].PerformClick();
                Assert.Contains("work area 2 (index 0) PMRC_WORK_AREA_TUNE_OFFSET_OF_ANGLE = 92", h.RuntimeOutput);
                // Switching away and back reloads the rows, so the stored 92 shows while the
                // second column stays 90.
                h.Activate(h.Units, "Infeeder");
                h.Activate(h.Units, "Outfeeder");
                Assert.Equal(new[] { "92", "90", "deg" }, h.Row("Angle Z"));
            }
        }
    }
}
