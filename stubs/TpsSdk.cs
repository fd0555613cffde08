// Stand-in for the teach pendant's UI SDK (the host program's forms, menus, lists and message
// boxes). It is not the SDK: each type is built on the Windows Forms class it stands for and holds
// only the members this project calls.
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Text.RegularExpressions;
using WinForms = System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Resources
{
    /// <summary>Reads the pendant's strings from a resource; GetString comes from ResourceManager.</summary>
    public class TpsResourceManager : ResourceManager
    {
        public TpsResourceManager(string baseName, Assembly assembly) : base(baseName, assembly) { }
    }
}

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public class MenuItem : WinForms.MenuItem
    {
        public MenuItem() { }
        public MenuItem(string text) : base(text) { }

        // Pendant layout only.
        public bool DockToRight { get; set; }
        public Image Image { get; set; }
        public Image ImageSelected { get; set; }
        public bool Pressed { get; set; }
        public int Width { get; set; }
    }

    public class MainMenu : WinForms.MainMenu { }

    /// <summary>A pendant form: its menu, shown over a parent without blocking.</summary>
    public class TpsForm : WinForms.Form
    {
        public TpsForm()
        {
            Menu = new MainMenu();
        }

        public MainMenu MainMenu
        {
            get { return (MainMenu)Menu; }
        }

        public void ShowMe(WinForms.Control parent)
        {
            Owner = parent.FindForm();
            StartPosition = WinForms.FormStartPosition.Manual;
            Location = Owner.Location;
            Show();
        }

        public void CloseMe()
        {
            Close();
        }
    }

    /// <summary>A full pendant view: a main panel for its controls and a Cancel menu entry that closes it.</summary>
    public class GTPUMasterDialog : TpsForm
    {
        public GTPUMasterDialog()
        {
            MainPanel = new WinForms.Panel { Dock = WinForms.DockStyle.Fill };
            Controls.Add(MainPanel);
            CancelItem = new MenuItem();
            CancelItem.Click += delegate { Close(); };
            ClientSize = new Size(641, 280);
        }

        public WinForms.Panel MainPanel { get; private set; }

        public MenuItem CancelItem { get; private set; }

        public bool CancelItemEnabled
        {
            get { return Menu.MenuItems.Contains(CancelItem); }
            set
            {
                if (value && !CancelItemEnabled)
                    Menu.MenuItems.Add(CancelItem);
                else if (!value)
                    Menu.MenuItems.Remove(CancelItem);
            }
        }
    }

    public class MessageBoxEventArgs : EventArgs
    {
        public MessageBoxEventArgs(WinForms.DialogResult result)
        {
            DialogResult = result;
        }

        public WinForms.DialogResult DialogResult { get; private set; }
    }

    public delegate void MessageBoxEventHandler(object sender, MessageBoxEventArgs e);

    /// <summary>
    /// The pendant's message box: shown over its owner without blocking; the pressed button closes
    /// it and is handed to the callback.
    /// </summary>
    public class GTPUMessageBox : WinForms.Form
    {
        public static void Show(WinForms.Control owner, MessageBoxEventHandler callback, string text, WinForms.MessageBoxIcon icon, WinForms.MessageBoxButtons buttons)
        {
            Show(owner, callback, text, "", icon, buttons);
        }

        public static void Show(WinForms.Control owner, MessageBoxEventHandler callback, string text, string caption, WinForms.MessageBoxIcon icon, WinForms.MessageBoxButtons buttons)
        {
            GTPUMessageBox box = new GTPUMessageBox { Text = caption, ClientSize = new Size(420, 170) };
            box.Controls.Add(new WinForms.Label { Text = text, Bounds = new Rectangle(10, 10, 400, 110) });
            WinForms.DialogResult[] results = buttons == WinForms.MessageBoxButtons.YesNo
                ? new[] { WinForms.DialogResult.Yes, WinForms.DialogResult.No }
                : new[] { WinForms.DialogResult.OK };
            for (int i = 0; i < results.Length; i++)
            {
                WinForms.Button button = new WinForms.Button { Text = results[i].ToString(), DialogResult = results[i], Bounds = new Rectangle(10 + i * 110, 130, 100, 30) };
                button.Click += delegate(object sender, EventArgs e)
                {
                    box.Close();
                    if (callback != null)
                        callback(owner, new MessageBoxEventArgs(((WinForms.Button)sender).DialogResult));
                };
                box.Controls.Add(button);
            }
            WinForms.Form form = owner == null ? null : owner.FindForm();
            box.StartPosition = WinForms.FormStartPosition.CenterScreen;
            if (form != null && form.Visible)
                box.Owner = form;
            box.Show();
        }
    }

    public class ColumnHeader : WinForms.ColumnHeader { }

    public class ListView : WinForms.ListView
    {
        public ListViewItem SelectedItem
        {
            get { return SelectedItems.Count > 0 ? (ListViewItem)SelectedItems[0] : null; }
        }

        public bool ShowSelection
        {
            get { return !HideSelection; }
            set { HideSelection = !value; FullRowSelect = value; }
        }
    }

    public class ListViewItem : WinForms.ListViewItem
    {
        public ListViewItem()
        {
            UseItemStyleForSubItems = false;
        }

        /// <summary>A tag string the view sets and tests.</summary>
        public string ItemName { get; set; }

        public new Forms.ListViewSubItemCollection SubItems
        {
            get { return new Forms.ListViewSubItemCollection(base.SubItems); }
        }
    }

    public class ListViewSubItem : WinForms.ListViewItem.ListViewSubItem { }

    /// <summary>A view over one list item's own sub-items.</summary>
    public class ListViewSubItemCollection
    {
        private readonly WinForms.ListViewItem.ListViewSubItemCollection _items;

        public ListViewSubItemCollection(WinForms.ListViewItem.ListViewSubItemCollection items)
        {
            _items = items;
        }

        public WinForms.ListViewItem.ListViewSubItem this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(ListViewSubItem item)
        {
            _items.Add(item);
        }
    }

    public enum ContentAlignmentDRAVEVIO
    {
        TopLeft = ContentAlignment.TopLeft
    }

    public class Button : WinForms.Button
    {
        public new ContentAlignmentDRAVEVIO TextAlign
        {
            get { return (ContentAlignmentDRAVEVIO)base.TextAlign; }
            set { base.TextAlign = (ContentAlignment)value; }
        }
    }

    /// <summary>A pendant font by name: "Font12b" is 12 pt bold.</summary>
    public class DesignerFont
    {
        public DesignerFont(string name)
        {
            Match match = Regex.Match(name, @"^Font(\d+)(b?)$");
            Font = new Font("Tahoma", float.Parse(match.Groups[1].Value), match.Groups[2].Value == "b" ? FontStyle.Bold : FontStyle.Regular);
        }

        public Font Font { get; private set; }
    }

    public class TpsLabel : WinForms.Label
    {
        // Pendant layout only.
        public string Title { get; set; }

        public ContentAlignment TextAlignment
        {
            get { return TextAlign; }
            set { TextAlign = value; }
        }
    }
}
