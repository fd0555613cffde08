/*
 * Builds the sample project and view as Program does, shows the view, and redirects Console output
 * so the stub runtime's printed lines can be asserted. It reaches the two lists by position in the
 * view's main panel, private buttons through reflection, and activation through ListView's
 * protected OnItemActivate. Open forms are found by scanning Application.OpenForms for visible
 * ones. Dispose disposes every open form and restores the console, so each harness must be
 * disposed before the next one starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Processes.PickMaster;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using MenuItem = System.Windows.Forms.MenuItem;

// Windows Forms under Mono wants one UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PmTune.Tests
{
    /// <summary>
    /// The Tune view on the sample project, joined as Program joins it, shown, with a user's hands:
    /// menus, activations, the tune dialog, message boxes and the runtime's printed lines.
    /// </summary>
    public sealed class ViewHarness : IDisposable
    {
        public readonly PmProject Project;
        public readonly PmViewTune View;
        private readonly StringWriter _runtimeOutput = new StringWriter();
        /// <summary>
        /// Saved before the redirect so that Dispose can put the original writer back.
        /// </summary>
        private readonly TextWriter _console = Console.Out;

        public ViewHarness()
        {
            // The redirect comes before the project is built, so every runtime line printed during
            // this harness's life lands in the writer.
            Console.SetOut(_runtimeOutput);
            // SampleProject.xml must sit beside the test assembly.
            Project = new PmProject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleProject.xml"), new CellRuntime());
            View = Program.CreateView(Project);
            // Shown so the view is visible: Open counts only visible forms, and the stub message
            // box takes an owner only when that form is visible.
            View.Show();
        }

        /// <summary>
        /// The view's main panel must hold the unit list as its first control and the property list
        /// as its second.
        /// </summary>
        public ListView Units { get { return (ListView)View.MainPanel.Controls[0]; } }
        public ListView Properties { get { return (ListView)View.MainPanel.Controls[1]; } }
        public string RuntimeOutput { get { return _runtimeOutput.ToString(); } }

        public static string[] Texts(ListView list)
        {
            return list.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text).ToArray();
        }

        public MenuItem Menu(string text)
        {
            return Find(View.Menu.MenuItems, text);
        }

        /// <summary>
        /// Searches depth-first, so "Tune value" is found inside a submenu. The first match wins,
        /// and it returns null when no entry has the text.
        /// </summary>
        private static MenuItem Find(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem item in items)
            {
                if (item.Text == text)
                    return item;
                MenuItem found = Find(item.MenuItems, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>Selects the row with the text and activates it, as a double tap does.</summary>
        public void Activate(ListView list, string text)
        {
            // Exactly one row ends up selected, or none if no text matches.
            foreach (System.Windows.Forms.ListViewItem item in list.Items)
                item.Selected = item.Text == text;
            // OnItemActivate is protected, so it is invoked by reflection to raise ItemActivate as
            // a double tap would.
            typeof(System.Windows.Forms.ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(list, new object[] { EventArgs.Empty });
        }

        /// <summary>The current value, default and unit of a property row.</summary>
        public string[] Row(string property)
        {
            // Single throws unless exactly one row has the text; sub-item 0 is the property name.
            System.Windows.Forms.ListViewItem row = Properties.Items.Cast<System.Windows.Forms.ListViewItem>().Single(i => i.Text == property);
            return new[] { row.SubItems[1].Text, row.SubItems[2].Text, row.SubItems[3].Text };
        }

        /// <summary>Activates the unit and the property row, then clicks Tune value.</summary>
        public TuneValueDialog OpenTune(string unit, string property)
        {
            Activate(Units, unit);
            Activate(Properties, property);
            Menu("Tune value").PerformClick();
            // Null when the click opened no dialog, as for an N/A row; more than one visible
            // dialog throws.
            return Open<TuneValueDialog>().SingleOrDefault();
        }

        public static T[] Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Where(f => f.Visible).ToArray();
        }

        public static string Field(TuneValueDialog dialog, string name)
        {
            // The string indexer finds a direct child by its Name.
            return dialog.Controls[name].Text;
        }

        public static void Step(TuneValueDialog dialog, string button, int times)
        {
            for (int i = 0; i < times; i++)
                ((System.Windows.Forms.Button)typeof(TuneValueDialog).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
        }

        public static string Value(TuneValueDialog dialog)
        {
            // The dialog's single TpsLabel shows the current value with its unit, such as "1020
            // mm/s".
            return dialog.Controls.OfType<TpsLabel>().Single().Text;
        }

        /// <summary>Presses the button of the open message box.</summary>
        public static void Press(DialogResult result)
        {
            // Last picks the most recently opened visible box, and the button is chosen by the
            // DialogResult the stub gives each button.
            Open<GTPUMessageBox>().Last().Controls.OfType<System.Windows.Forms.Button>().Single(b => b.DialogResult == result).PerformClick();
        }

        public void Dispose()
        {
            // ToList copies the list first, because disposing a form removes it from OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            Console.SetOut(_console);
        }
    }
}
