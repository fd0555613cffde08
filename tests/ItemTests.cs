/*
 * Drives the Tune view through ViewHarness on the sample project, checking item behaviour. The
 * tests cover the View menu's filters on the unit list, the property rows an item shows, and the
 * tune dialog's limits, increments and stepping. They also check what the runtime prints and what
 * the project stores after sending, cancelling, answering the Size Z question or receiving a
 * failure status. Each test makes and disposes its own harness, so open forms and console output
 * never carry over between tests.
 */
using System.Windows.Forms;
using DRAVEVIO.Robotics.Processes.PickMaster;
using Xunit;

namespace PmTune.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Item(0) is the first Item element of the sample, which these tests treat as Cookie; a
        /// missing key gives null.
        /// </summary>
        private static PmProductTuneValues Stored(ViewHarness h, string key)
        {
            return h.Project.ProductTuningCollection.Item(0).TuningCollection.Item(key);
        }

        [Fact]
        public void ViewMenuFillsTheUnitListAndEmptiesThePropertyList()
        {
            using (ViewHarness h = new ViewHarness())
            {
                // An item is activated first so that the property list is filled, and the next
                // assertion can show that changing the view empties it.
                h.Activate(h.Units, "Cookie");
                h.Menu("Work areas").PerformClick();
                Assert.Equal(new[] { "Infeeder", "Outfeeder" }, ViewHarness.Texts(h.Units));
                Assert.Empty(h.Properties.Items);
                h.Menu("All").PerformClick();
                Assert.Equal(new[] { "Cookie", "Chocolate box", "Infeeder", "Outfeeder" }, ViewHarness.Texts(h.Units));
                h.Menu("Items").PerformClick();
                Assert.Equal(new[] { "Cookie", "Chocolate box" }, ViewHarness.Texts(h.Units));
            }
        }

        [Fact]
        public void ActivatingAnItemShowsItsValuesAndNotAvailableActivations()
        {
            using (ViewHarness h = new ViewHarness())
            {
                h.Activate(h.Units, "Cookie");
                // An item shows eight property rows; each Row gives the current value, the default
                // and the unit.
                Assert.Equal(8, h.Properties.Items.Count);
                Assert.Equal(new[] { "1000", "1000", "mm/s" }, h.Row("Speed"));
                Assert.Equal(new[] { "0.2", "0.2", "s" }, h.Row("Place activation"));
                h.Activate(h.Units, "Chocolate box");
                Assert.Equal(new[] { "45", "45", "mm" }, h.Row("Size Z"));
                // Chocolate box has no activation values, so both columns read N/A while the unit
                // is still shown.
                Assert.Equal(new[] { "N/A", "N/A", "s" }, h.Row("Pick activation"));
                Assert.Equal(new[] { "N/A", "N/A", "s" }, h.Row("Place activation"));
            }
        }

        [Fact]
        public void TuningAnItemValueSendsItAndStoresValueAndIncrement()
        {
            using (ViewHarness h = new ViewHarness())
            {
                TuneValueDialog dialog = h.OpenTune("Cookie", "Speed");
                Assert.Equal("500", ViewHarness.Field(dialog, "textBoxMin"));
                Assert.Equal("1500", ViewHarness.Field(dialog, "textBoxMax"));
                Assert.Equal("1000", ViewHarness.Field(dialog, "textBoxDefault"));
                Assert.Equal("mm/s", ViewHarness.Field(dialog, "textBoxUnit"));
                ComboBox increment = (ComboBox)dialog.Controls["_comboIncrement"];
                // Speed opens at an increment of 10 mm/s. Index 3 then gives the steps that
                // follow: 1000 + 2 steps - 1 step = 1020, so that step is 20 mm/s.
                Assert.Equal("10 mm/s", increment.SelectedItem);
                increment.SelectedIndex = 3;
                ViewHarness.Step(dialog, "_bPlus", 2);
                ViewHarness.Step(dialog, "_bMinus", 1);
                Assert.Equal("1020 mm/s", ViewHarness.Value(dialog));
                // The dialog's first menu entry sends the value;
                // CancelClosesTheDialogAndSendsNothing uses the second entry.
                dialog.MainMenu.MenuItems[0].PerformClick();
                Assert.Contains("PMRC_PRODUCT_TUNE_MAX_SPPED = 1020, lower layers False", h.RuntimeOutput);
                Assert.Equal("1020", h.Row("Speed")[0]);
                // The project stores the increment's index (3) along with the value, not the step
                // size.
                Assert.Equal(1020, Stored(h, "Speed").Vtcp);
                Assert.Equal(3, Stored(h, "Speed").TcpIncr);
                Assert.Empty(ViewHarness.Open<TuneValueDialog>());
            }
        }

        [Fact]
        public void SizeZAsksAboutLowerLayersAndSendsTheAnswer()
        {
            using (ViewHarness h = new ViewHarness())
            {
                // Each pass opens a fresh dialog and adds one step: Yes sends 21 with lower layers
                // True, then No sends 22 from the stored 21. This shows that each dialog starts
                // from the last stored value.
                foreach (DialogResult answer in new[] { DialogResult.Yes, DialogResult.No })
                {
                    TuneValueDialog dialog = h.OpenTune("Cookie", "Size Z");
                    ViewHarness.Step(dialog, "_bPlus", 1);
                    dialog.MainMenu.MenuItems[0].PerformClick();
                    // The send happens only after the lower-layers question is answered, which is
                    // why the answer is pressed inside the loop.
                    ViewHarness.Press(answer);
                }
                Assert.Contains("PMRC_PRODUCT_TUNE_SIZE_Z = 21, lower layers True", h.RuntimeOutput);
                Assert.Contains("PMRC_PRODUCT_TUNE_SIZE_Z = 22, lower layers False", h.RuntimeOutput);
                Assert.Equal("22", h.Row("Size Z")[0]);
                Assert.Equal(22, Stored(h, "Size").SizeZ);
            }
        }

        [Fact]
        public void CancelClosesTheDialogAndSendsNothing()
        {
            using (ViewHarness h = new ViewHarness())
            {
                TuneValueDialog dialog = h.OpenTune("Cookie", "Speed");
                ViewHarness.Step(dialog, "_bPlus", 1);
                dialog.MainMenu.MenuItems[1].PerformClick();
                Assert.Empty(ViewHarness.Open<TuneValueDialog>());
                // Nothing at all was printed, so Cancel made no runtime call.
                Assert.Equal("", h.RuntimeOutput);
                Assert.Equal("1000", h.Row("Speed")[0]);
            }
        }

        [Fact]
        public void ActivationLimitsAreOffsetsFromTheDefault()
        {
            using (ViewHarness h = new ViewHarness())
            {
                TuneValueDialog dialog = h.OpenTune("Cookie", "Pick activation");
                // The sample's pick activation default is 0.2, so limits of 0.1 and 0.3 follow the
                // offset rule the test name states.
                Assert.Equal("0.1", ViewHarness.Field(dialog, "textBoxMin"));
                Assert.Equal("0.3", ViewHarness.Field(dialog, "textBoxMax"));
            }
        }

        [Fact]
        public void StepsMayLandOnALimitButNotPassIt()
        {
            using (ViewHarness h = new ViewHarness())
            {
                TuneValueDialog dialog = h.OpenTune("Cookie", "Speed");
                ((ComboBox)dialog.Controls["_comboIncrement"]).SelectedIndex = 4;
                // At index 4, five steps go from 1000 to exactly 1500, a step of 100, and reaching
                // the limit opens no message box.
                ViewHarness.Step(dialog, "_bPlus", 5);
                Assert.Empty(ViewHarness.Open<DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox>());
                ViewHarness.Step(dialog, "_bPlus", 1);
                // The box's Text is its caption; the value stays at 1500 instead of going past it.
                Assert.Equal("Limit reached", ViewHarness.Open<DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox>()[0].Text);
                Assert.Equal("1500 mm/s", ViewHarness.Value(dialog));
                // The first box is dismissed so that Single below counts only the box from the
                // lower limit.
                ViewHarness.Press(DialogResult.OK);
                ViewHarness.Step(dialog, "_bMinus", 10);
                Assert.Empty(ViewHarness.Open<DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox>());
                // Ten steps down reach 500 exactly; the eleventh is refused.
                ViewHarness.Step(dialog, "_bMinus", 1);
                Assert.Single(ViewHarness.Open<DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox>());
                Assert.Equal("500 mm/s", ViewHarness.Value(dialog));
            }
        }

        [Fact]
        public void AFailedTuneLeavesTheRowAndTheStoredValue()
        {
            using (ViewHarness h = new ViewHarness())
            {
                h.OpenTune("Cookie", "Speed");
                // The stub runtime answers FAILURE for the undefined parameter, so the view must
                // leave both the row and the stored value at 1000 although the event carries 1100.
                h.Project.SetProductTune(0, 1100, 1, false, PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_UNDEFINED);
                Assert.Equal("1000", h.Row("Speed")[0]);
                Assert.Equal(1000, Stored(h, "Speed").Vtcp);
            }
        }
    }
}
