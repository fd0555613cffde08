/*
 * Shows a two-pane tuning view: the left list holds the project's products (tagged "Item") and
 * work areas (tagged "Workarea"), and activating one fills the right list with its tunable
 * properties, each with its current value, its greyed default and its unit. Activating a property
 * row enables the Tune Value menu, which opens a TuneValueDialog bounded by the project's limit
 * collections and seeded with the stored slider index. The form learns of new values through three
 * project events (work-area tune, product tune, reset), subscribed in the constructor and passed
 * through Invoke to the _UI handlers. Those handlers write into the row captured when the dialog
 * opened and into the project's tuning collections. Work-area rotation is stored as a quaternion
 * but shown and tuned only as its Z Euler angle, so the X and Y angles cached while filling the
 * list are needed to rebuild it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Windows;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using MenuItem = DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem;
using MainMenu = DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
using ColumnHeader = DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader;

namespace DRAVEVIO.Robotics.Processes.PickMaster
{
	/// <summary>
	/// Summary description for PmViewTune.
	/// Sets up the Tune dialog.
	/// </summary>
	public class PmViewTune : GTPUMasterDialog
	{
		#region Private fields
		/// <summary>
		/// Supplies every caption, column title and message, and also every property-name string
		/// that the handlers compare row texts against, so a row is identified by its localized
		/// text.
		/// </summary>
		private TpsResourceManager _ResMan;
		#endregion 

		#region Visual components declarations
		// Menu items.
		private MenuItem	_mitemView;
		private MenuItem	_mitemAll;
		private MenuItem	_mitemItems;
		private MenuItem	_mitemWorkArea;
		/// <summary>
		/// Created disabled and only added to the main menu on the first activation in the units
		/// list; it is enabled again only when a property row is activated.
		/// </summary>
		private MenuItem	_mitemTuneValue;
        private MenuItem	_mitemReset;
 
		// ListView items.
		private ListView		_lviewUnits;
		/// <summary>
		/// Right-hand list: column 0 is the property name, then current value, default and unit, so
		/// SubItems indices 0 to 3 are used in that order throughout.
		/// </summary>
		private ListView		_lviewProperty;
		/// <summary>
		/// Set by addWorkareas to the same instance as _lviewProperty, not to a separate list.
		/// </summary>
		private ListView		_lviewPropertyWorkArea;

		// ListView headers.
		private ColumnHeader	_columnHeaderUnits;
		private ColumnHeader	_columnHeaderProperty;
		private ColumnHeader	_columnHeaderValue;
		private ColumnHeader	_columnHeaderDefault;
		private ColumnHeader	_columnHeaderUnit;

		// ListView items.
		private ListViewItem [] _AllItems = null;
		/// <summary>
		/// Built once in DRAVEVIOInitialize from the project collections; the same instances are
		/// cleared from and re-added to the units list on every view change, so their index matches
		/// the collection index used by the reset handler.
		/// </summary>
		private ListViewItem [] _ItemItems = null;
		private ListViewItem [] _WorkAreaItems = null;
		#endregion 

		/// <summary>
		/// Holds the latest tune dialog; OnPmDialogClosing disposes a closing dialog but leaves
		/// this reference, which the update handlers read LastIndex from and which TuneValue_Click
		/// and Dispose dispose again before replacing or releasing it.
		/// </summary>
		private TuneValueDialog _pmTuneValueDialog;
		private PmProject _pmProject;

		#region Locals
		/// <summary>
		/// Fifteen row objects are allocated once and reused on every fill; addItems uses rows 0 to
		/// 7 and addWorkareas rows 0 to 3, overwriting their text in place.
		/// </summary>
		private ListViewItem [] _PropertyItem;
		private ListViewSubItem[] _ValueItem;
		private ListViewSubItem[] _DefaultItem;
		private ListViewSubItem[] _UnitItem;
		/// <summary>
		/// Text of the last View menu choice; only the work-area test in lviewUnitsItemActivate
		/// reads it, while the item and all tests read the column header text instead. It stays
		/// null until a View menu entry is clicked.
		/// </summary>
		private string selection;
		/// <summary>
		/// Only addItems assigns this (from the product's Tune_Index); the work-area path passes
		/// whatever value is left from the last product shown, or 0.
		/// </summary>
		private int _index;
		/// <summary>
		/// Id of the unit last shown in the property list, set by addItems or addWorkareas and
		/// passed to the TuneValueDialog.
		/// </summary>
		private int _id;
		/// <summary>
		/// SubItems of the property row selected when Tune Value was clicked; the _UI handlers
		/// write the confirmed value into index 1 and read the property name from index 0, so a
		/// later selection change does not redirect the update.
		/// </summary>
		private ListViewSubItemCollection _lastSelectedItem;
		#endregion 
		
		#region Constructors

		/// <summary>
		/// Default and only ctor. Initialises the Tune dialog
		/// with the specified project and resource manager.
		/// </summary>
		public PmViewTune(PmProject PmProj, TpsResourceManager ResMan)
		{
			// Any exception during setup is reported in a message box rather than thrown, so the
			// form can still be created partly set up.
			try
			{
            	// Assigned before anything that can throw, because the catch block needs the
            	// resource manager to build its message.
            	_ResMan = ResMan;
				_pmProject = PmProj;
				_id = 0;
				_index = 0;
            	// Must run before DRAVEVIOInitialize, which sets texts on the column headers and
            	// list views created here.
            	InitializeComponent();
            	DRAVEVIOInitialize();
				// Subscribed last, so project events only reach a form whose lists and arrays
				// exist; Dispose undoes this.
				Subscribe();
			}
			catch (Exception)
			{
			    GTPUMessageBox.Show(this, null, 
			        string.Format("PmViewTune: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
			        _ResMan.GetString("OPTPM_COMMON_APPERROR"), 
					MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
		}

        /// <summary>
        /// Builds captions, the menu tree, the list-view item arrays and the reusable property
        /// rows, then shows the product items as the initial view.
        /// </summary>
        private void DRAVEVIOInitialize()
        {
            //Texts and captions in columns
	        _columnHeaderUnits.Text = _ResMan.GetString("OPTPM_TUNE_ITEM_COL");
	        // Fixed per-column resource keys; the units column title is later replaced by
	        // View_Click with the Item, Workarea or All string.
	        _columnHeaderProperty.Text = _ResMan.GetString("OPTPM_TUNE_PROP_COL");
	        _columnHeaderValue.Text = _ResMan.GetString("OPTPM_TUNE_CURRENT");
	        _columnHeaderDefault.Text = _ResMan.GetString("OPTPM_TUNE_DEFAULT");
            _columnHeaderUnit.Text = _ResMan.GetString("OPTPM_TUNE_UNIT");

			//Dialog text
			this.Text = _pmProject.CaptionText(_ResMan.GetString("OPTPM_TUNE_TUNE"));
			
			// Create menu collection.
			base.Menu = new MainMenu();

			//Default button setup
			this.CancelItemEnabled = true;

			//Change button text
			CancelItem.Text = _ResMan.GetString("OPTPM_COMMON_CLOSE");

			// Add first-row menus.
			_mitemView = new MenuItem(_ResMan.GetString("OPTPM_IO_VIEW"));
			_mitemAll = new MenuItem(_ResMan.GetString("OPTPM_TUNE_ALL")); 
			_mitemItems = new MenuItem(_ResMan.GetString("OPTPM_TUNE_ITEM")); 
			_mitemWorkArea = new MenuItem(_ResMan.GetString("OPTPM_TUNE_WORKAREA")); 
			_mitemTuneValue = new MenuItem(_ResMan.GetString("OPTPM_TUNE_TUNEVALUE"));
			// Stays disabled until a property row is activated, because TuneValue_Click needs both
			// a unit and a property selection.
			_mitemTuneValue.Enabled = false; 
			_mitemReset = new MenuItem(_ResMan.GetString("OPTPM_TUNE_RESETALL")); 

			// The View submenu holds All, Items and Work area; Reset sits at top level, and Tune
			// Value is not added here but lazily by lviewUnitsItemActivate.
			_mitemView.MenuItems.Add(_mitemAll); 
			_mitemView.MenuItems.Add(_mitemItems); 
			_mitemView.MenuItems.Add(_mitemWorkArea); 
			this.Menu.MenuItems.Add(_mitemView); 
			this.Menu.MenuItems.Add(_mitemReset); 

			// Add Eventhandler to menu items.
			_mitemWorkArea.Click += new EventHandler(this.View_Click); 
			// All three view entries share one handler, which tells them apart by comparing the
			// clicked item's text with the resource strings.
			_mitemAll.Click += new EventHandler(this.View_Click); 
			_mitemItems.Click += new EventHandler(this.View_Click);   
			_mitemTuneValue.Click += new EventHandler(this.TuneValue_Click);
			_mitemReset.Click += new EventHandler(this.Reset_Click);

			//Collect all items
			ArrayList _arrlAllItems = new ArrayList();
			ArrayList _arrlItems = new ArrayList();
			ArrayList _arrlWorkAreas = new ArrayList();
 
			//Workareas
            _WorkAreaItems = new ListViewItem[_pmProject.TuningCollection.Count];
			// One item per work-area tuning entry, with the same index as in TuningCollection.
			for (int i = 0; i < _pmProject.TuningCollection.Count; i++)
			{
                _WorkAreaItems[i] = new ListViewItem();
               // The ItemName tag, not the text, decides in lviewUnitsItemActivate and
               // TuneValue_Click whether a selected unit is a work area or a product.
               _WorkAreaItems[i].ItemName = "Workarea";
				_WorkAreaItems[i].Text = _pmProject.TuningCollection.Item(i).Name; 
				_arrlWorkAreas.Add(_WorkAreaItems[i].Text);
			}

			//Items
            _ItemItems = new ListViewItem[_pmProject.ProductTuningCollection.Count];
			// Product entries mirror ProductTuningCollection index for index; the short counter
			// limits this loop to short.MaxValue entries.
			for (short i = 0; i < _pmProject.ProductTuningCollection.Count; i++)
			{
                _ItemItems[i] = new ListViewItem();
                 _ItemItems[i].ItemName = "Item";
                _ItemItems[i].Text = _pmProject.ProductTuningCollection.Item(i).Name; 
				_arrlItems.Add(_ItemItems[i].Text); 
			}

			//All items
            _AllItems = new ListViewItem[_pmProject.TuningCollection.Count + _pmProject.ProductTuningCollection.Count];
			// The combined array puts work areas first at 0..n-1 and products after them at n+i;
			// for example, 2 work areas and 3 products give indices 0-1 and 2-4.
			for (int i = 0; i < _pmProject.TuningCollection.Count; i++) 
			{
				_AllItems[i] = new ListViewItem();
                _AllItems[i].ItemName = "Workarea";
                _AllItems[i].Text = _pmProject.TuningCollection.Item(i).Name; 
				_arrlAllItems.Add(_AllItems[i].Text);
			}

			for (short i = 0; i < _pmProject.ProductTuningCollection.Count; i++)
			{
				// The offset is TuningCollection.Count, so product i lands right after the last
				// work area.
				_AllItems[_pmProject.TuningCollection.Count + i] = new ListViewItem();
                _AllItems[_pmProject.TuningCollection.Count + i].ItemName = "Item";
                _AllItems[_pmProject.TuningCollection.Count + i].Text = _pmProject.ProductTuningCollection.Item(i).Name; 
				_arrlAllItems.Add(_AllItems[_pmProject.TuningCollection.Count + i].Text); 
			}

			//Properties to tune
			_PropertyItem = new ListViewItem[15];
			// Subitem arrays are parallel to _PropertyItem: value, default and unit for row i all
			// live at index i.
			_ValueItem = new ListViewSubItem[15];
			_DefaultItem = new ListViewSubItem[15];
			_UnitItem = new ListViewSubItem[15];
			// Every one of the 15 slots gets an object, so the fill methods can set Text without
			// null checks.
			for (int i = 0; i <= 14; i++)
			{
				_PropertyItem[i] = new ListViewItem();
				_ValueItem[i] = new ListViewSubItem();
				_DefaultItem[i] = new ListViewSubItem();
				_UnitItem[i] = new ListViewSubItem();
			}
				
			//Add contents to listview
			foreach (ListViewItem _tempItem in _ItemItems)
			{
				// The initial view lists products only, matching no View menu choice, so selection
				// is still null at this point.
				_lviewUnits.Items.Add(_tempItem);
				_tempItem.Selected = false;
			}
		}
      
		#endregion

		#region Additional code
		/// <summary>
		/// Inits form.
		/// </summary>
		private void InitializeComponent()
		{
			//Init objects
			_lviewUnits = new ListView();
			_lviewProperty = new ListView();
			_columnHeaderUnits = new ColumnHeader();
			_columnHeaderProperty = new ColumnHeader();
			_columnHeaderValue = new ColumnHeader();
			_columnHeaderDefault = new ColumnHeader();
			_columnHeaderUnit = new ColumnHeader();

			//Configure columnheader format
			_columnHeaderUnits.Width = 212;
			_columnHeaderProperty.Width = 162;
			_columnHeaderValue.Width = 75;
			_columnHeaderDefault.Width = 75;
			_columnHeaderUnit.Width = 114;

			//Configure Items listview
			_lviewUnits.Location = new System.Drawing.Point(0, 0);
			_lviewUnits.Size = new System.Drawing.Size(215, 280);
            _lviewUnits.View = View.Details;
			_lviewUnits.Columns.Add(_columnHeaderUnits);	 
			_lviewUnits.ShowSelection = true; 
            _lviewUnits.ItemActivate += new EventHandler(lviewUnitsItemActivate);

			//Configure Properties listview
			_lviewProperty.Location = new System.Drawing.Point(215, 0);
			_lviewProperty.Size = new System.Drawing.Size(426, 280);
            _lviewProperty.View = View.Details;
			_lviewProperty.Columns.Add(_columnHeaderProperty);	 
			_lviewProperty.Columns.Add(_columnHeaderValue);	 
			_lviewProperty.Columns.Add(_columnHeaderDefault);	 
			_lviewProperty.Columns.Add(_columnHeaderUnit);	 
			_lviewProperty.ShowSelection = true;
			this._lviewProperty.ItemActivate += new EventHandler(lviewPropertyItemActivate);

			//Add to panel
			this.MainPanel.Controls.Add(_lviewUnits);
			this.MainPanel.Controls.Add(_lviewProperty);
		}

  		/// <summary>
  		/// Activating a property row is the only place that enables Tune Value.
  		/// </summary>
  		private void lviewPropertyItemActivate(object sender, EventArgs e)
		{
			// Stays enabled until the units list is activated again or the view changes, both of
			// which disable it.
			_mitemTuneValue.Enabled = true;
		}

		/// <summary>
		/// Clears and refills the property list for the activated unit; which fill method runs
		/// depends on the current view and, in the All view, on the unit's ItemName tag.
		/// </summary>
		private void lviewUnitsItemActivate(object sender, EventArgs e)
		{
			//Clear listview
			_lviewProperty.Items.Clear(); 
			// The Tune Value entry is added on the first activation; the Contains check keeps
			// later activations from adding it twice.
			if (!this.Menu.MenuItems.Contains(_mitemTuneValue)) 
			{
				Menu.MenuItems.Add(_mitemTuneValue);
			}
			// A new unit means no property row is selected yet, so tuning is blocked until one is
			// activated.
			_mitemTuneValue.Enabled = false; 
			try
			{
				// The work-area view is recognised by the stored selection string, while the two
				// tests below check whether the units column header text starts with the Item or
				// All string set by View_Click.
				if (selection == _ResMan.GetString("OPTPM_TUNE_WORKAREA"))
				{
					addWorkareas(); // see separate function
				}
				else if (_lviewUnits.Columns[0].Text.StartsWith(_ResMan.GetString("OPTPM_TUNE_ITEM")))
				{
					addItems(); // see separate function
				}
				else if (_lviewUnits.Columns[0].Text.StartsWith(_ResMan.GetString("OPTPM_TUNE_ALL")))
				{
					// In the All view both kinds are mixed, so the selected item's tag picks the
					// fill method; a missing selection throws here and ends in the error box
					// below.
					if (_lviewUnits.SelectedItem.ItemName=="Item")
					{
 						addItems(); // see separate function
					}
					else if (_lviewUnits.SelectedItem.ItemName=="Workarea")
					{
 						addWorkareas();
					}
					else
						throw new Exception("The method or operation is not implemented.");
					
				}
				else 
					throw new Exception("The method or operation is not implemented.");
			}
			catch (Exception)
			{
			    // Any failure, including an unknown view or tag, is shown as a generic error and
			    // leaves the property list empty.
			    GTPUMessageBox.Show(this, null, 
			        string.Format("PmViewTune.lviewUnitsItemActivate: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
			        _ResMan.GetString("OPTPM_COMMON_APPERROR"), 
					MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
		}
  
        /// <summary>
        /// Fills eight property rows for the selected product, found by display name; the first
        /// product whose Name matches wins, so duplicate names always show the first one.
        /// </summary>
        private void addItems()
        {
      // Linear search by name; if nothing matches, the property list stays empty because it was
      // cleared by the caller.
      for (int i = 0; i < _pmProject.ProductTuningCollection.Count; i++)
      {
        if(_lviewUnits.SelectedItem.Text == _pmProject.ProductTuningCollection.Item(i).Name)
        {
						// Caches the product's Id and Tune_Index for the TuneValueDialog that
						// TuneValue_Click opens next.
						_id=_pmProject.ProductTuningCollection.Item(i).Id;
						_index=_pmProject.ProductTuningCollection.Item(i).Tune_Index;
						PmProductTuneValuesCollection tuningCollection;
						tuningCollection = _pmProject.ProductTuningCollection.Item(i).TuningCollection;
						//ValueItem			
						_ValueItem[0].Text =Math.Round(tuningCollection.Item("Speed").Vtcp,3).ToString();
						_ValueItem[1].Text =(Math.Round(tuningCollection.Item("Speed").Vori,3)).ToString();
						_ValueItem[2].Text =Math.Round(tuningCollection.Item("Acceleration").Acc,3).ToString();
						_ValueItem[3].Text =Math.Round(tuningCollection.Item("Dwell").Picktime,3).ToString();
						_ValueItem[4].Text =Math.Round(tuningCollection.Item("Dwell").Placetime,3).ToString();
						_ValueItem[5].Text =Math.Round(tuningCollection.Item("Size").SizeZ,3).ToString();
						// A null "Activate" entry makes rows 6 and 7 show "N/A" instead of a
						// number.
						if (tuningCollection.Item("Activate")!=null) //Only exist when activations exist in pmitemdata object (i.e new in 1.3)
						{
							_ValueItem[6].Text =Math.Round(tuningCollection.Item("Activate").Pickactivation,3).ToString(); 
							_ValueItem[7].Text =Math.Round(tuningCollection.Item("Activate").Placeactivation,3).ToString(); 
						} 
						else
						{
							// These rows are still added to the list, so a user can select them;
							// TuneValue_Click then falls back to a fixed 100..100 range when the
							// limits lack "Activate".
							_ValueItem[6].Text = "N/A";
							_ValueItem[7].Text = "N/A"; 
						}
						//ColumnItems
						_PropertyItem[0].Text = _ResMan.GetString("OPTPM_TUNE_SPEED"); 
						_PropertyItem[1].Text = _ResMan.GetString("OPTPM_TUNE_ORISPEED"); 
						_PropertyItem[2].Text = _ResMan.GetString("OPTPM_TUNE_ACC"); 
						_PropertyItem[3].Text = _ResMan.GetString("OPTPM_TUNE_PICK"); 
						_PropertyItem[4].Text = _ResMan.GetString("OPTPM_TUNE_PLACE"); 
						_PropertyItem[5].Text = _ResMan.GetString("OPTPM_TUNE_SIZE_Z"); 
						_PropertyItem[6].Text = _ResMan.GetString("OPTPM_TUNE_PICK_ACTIVATION"); 
						_PropertyItem[7].Text = _ResMan.GetString("OPTPM_TUNE_PLACE_ACTIVATION");  
						//DefaultItem
						_DefaultItem[0].Text =(Math.Round(tuningCollection.Item("Speed_default").Vtcpdef,3)).ToString();
						_DefaultItem[1].Text =(Math.Round(tuningCollection.Item("Speed_default").Voridef,3)).ToString();
						_DefaultItem[2].Text =(Math.Round(tuningCollection.Item("Acceleration_default").Accdef,3)).ToString();
						_DefaultItem[3].Text =(Math.Round(tuningCollection.Item("Dwell_default").Picktimedef,3)).ToString();
						_DefaultItem[4].Text =(Math.Round(tuningCollection.Item("Dwell_default").Placetimedef,3)).ToString();
						_DefaultItem[5].Text =(Math.Round(tuningCollection.Item("Size_default").SizedefZ,3)).ToString();
						// Checked on its own, so the default columns can show "N/A" even when the
						// current values exist.
						if (tuningCollection.Item("Activate_default") != null)
						{
							_DefaultItem[6].Text =(Math.Round(tuningCollection.Item("Activate_default").Pickactivationdef,3)).ToString();
							_DefaultItem[7].Text =(Math.Round(tuningCollection.Item("Activate_default").Placeactivationdef,3)).ToString();
						}
						else
						{
							_DefaultItem[6].Text = "N/A";
							_DefaultItem[7].Text = "N/A"; 
						}
						//Graying default values
						_DefaultItem[0].ForeColor = System.Drawing.Color.Gray ;
						_DefaultItem[1].ForeColor = System.Drawing.Color.Gray ;
						_DefaultItem[2].ForeColor = System.Drawing.Color.Gray ;
						_DefaultItem[3].ForeColor = System.Drawing.Color.Gray ;
						_DefaultItem[4].ForeColor = System.Drawing.Color.Gray ;
						_DefaultItem[5].ForeColor = System.Drawing.Color.Gray ;
						_DefaultItem[6].ForeColor = System.Drawing.Color.Gray; 
						_DefaultItem[7].ForeColor = System.Drawing.Color.Gray ; 
						//UnitItem
						_UnitItem[0].Text =_ResMan.GetString("OPTPM_TUNE_MM_PER_S"); 
						_UnitItem[1].Text =_ResMan.GetString("OPTPM_TUNE_DEG_PER_S"); 
						_UnitItem[2].Text =_ResMan.GetString("OPTPM_TUNE_M_PER_S"); 
						_UnitItem[3].Text =_ResMan.GetString("OPTPM_TUNE_S"); 
						_UnitItem[4].Text =_ResMan.GetString("OPTPM_TUNE_S"); 
						_UnitItem[5].Text =_ResMan.GetString("OPTPM_TUNE_MM"); 
						_UnitItem[6].Text =_ResMan.GetString("OPTPM_TUNE_S");
						_UnitItem[7].Text =_ResMan.GetString("OPTPM_TUNE_S");
						
						
						//Ad values to listview
						for (int i1 = 0; i1 < 8; i1++)
						{
							//Add Subitems to properyitem
							_PropertyItem[i1].SubItems.Add(_ValueItem[i1]);
							// The order value, default, unit makes them SubItems 1, 2 and 3, the
							// indices the reset handler and _lastSelectedItem rely on.
							_PropertyItem[i1].SubItems.Add(_DefaultItem[i1]);
							_PropertyItem[i1].SubItems.Add(_UnitItem[i1]);
						
							//Add propertyitems to listview
							_lviewProperty.Items.Add(_PropertyItem[i1]);
							// Rows are added unselected so Tune Value stays disabled until the
							// user activates one.
							_PropertyItem[i1].Selected = false; 
						} 
						// Stops at the first matching product.
						return; 
					}
        		}
		}

		/// <summary>
		/// Fills four rows for the selected work area: X, Y and Z displacement and the rotation
		/// about Z, found by display name.
		/// </summary>
		private void addWorkareas()
		{
			// Same first-match-by-name search as addItems; no match leaves the list empty.
			for (int i = 0; i < _pmProject.TuningCollection.Count; i++)
			{
				if(_lviewUnits.SelectedItem.Text == _pmProject.TuningCollection.Item(i).Name)
				{
					// Only the Id is cached here; _index keeps its previous value.
					_id=_pmProject.TuningCollection.Item(i).Id;
					PmTuneValuesCollection tuningCollection;
					tuningCollection = _pmProject.TuningCollection.Item(i).TuningCollection;
					//ValueItem
					_ValueItem[0].Text =Math.Round(tuningCollection.Item("trans").TransX,3).ToString();
					_ValueItem[1].Text =(Math.Round(tuningCollection.Item("trans").TransY,3)).ToString();
					_ValueItem[2].Text =Math.Round(tuningCollection.Item("trans").TransZ,3).ToString();
					// The stored rotation is a quaternion (Q1..Q4); it is converted to Euler
					// angles because only the Z angle is offered for tuning.
					Orient tempOrient = new Orient();
					tempOrient.Q1 = tuningCollection.Item("rot").Rotq1;
					tempOrient.Q2 = tuningCollection.Item("rot").Rotq2;
					tempOrient.Q3 = tuningCollection.Item("rot").Rotq3;
					tempOrient.Q4 = tuningCollection.Item("rot").Rotq4;
					double temp1;
					double temp2;
					double temp3;
					// The out parameters are filled in X, Y, Z order, and temp3 is the Z angle
					// shown in row 3.
					tempOrient.ToEulerAngles(out temp1, out temp2, out temp3);
					// Only the Z angle is displayed; X and Y are kept out of view but still
					// needed.
					_ValueItem[3].Text = Math.Round(temp3,3).ToString();
					//Update the values in orientcollection
					tuningCollection.Item("rot").x_angle = temp1;
					tuningCollection.Item("rot").y_angle = temp2 ;
					tuningCollection.Item("rot").z_angle = temp3;

					//ColumnItems
					_PropertyItem[0].Text = _ResMan.GetString("OPTPM_TUNE_DISPX");
					_PropertyItem[1].Text = _ResMan.GetString("OPTPM_TUNE_DISPY");
					_PropertyItem[2].Text = _ResMan.GetString("OPTPM_TUNE_DISPZ");
					_PropertyItem[3].Text = _ResMan.GetString("OPTPM_TUNE_DISPANGLEZ");
					//DefaultItem
					_DefaultItem[0].Text =(Math.Round(tuningCollection.Item("trans_default").TransX,3)).ToString();
					_DefaultItem[1].Text =(Math.Round(tuningCollection.Item("trans_default").TransY,3)).ToString();
					_DefaultItem[2].Text =(Math.Round(tuningCollection.Item("trans_default").TransZ,3)).ToString();
					// A fresh Orient keeps the default conversion separate from the current one;
					// the temp variables are reused and only temp3 is shown.
					tempOrient = new Orient();
					tempOrient.Q1 = tuningCollection.Item("rot_default").Rotq1;
					tempOrient.Q2 = tuningCollection.Item("rot_default").Rotq2;
					tempOrient.Q3 = tuningCollection.Item("rot_default").Rotq3;
					tempOrient.Q4 = tuningCollection.Item("rot_default").Rotq4;
					tempOrient.ToEulerAngles(out temp1, out temp2, out temp3);
					// Only the default Z angle is shown.
					_DefaultItem[3].Text = Math.Round(temp3,3).ToString();
					//Graying default values
					_DefaultItem[0].ForeColor = System.Drawing.Color.Gray ;
					_DefaultItem[1].ForeColor = System.Drawing.Color.Gray ;
					_DefaultItem[2].ForeColor = System.Drawing.Color.Gray ;
					_DefaultItem[3].ForeColor = System.Drawing.Color.Gray ;
					//UnitItem
					_UnitItem[0].Text =_ResMan.GetString("OPTPM_TUNE_MM"); 
					_UnitItem[1].Text =_ResMan.GetString("OPTPM_TUNE_MM"); 
					_UnitItem[2].Text =_ResMan.GetString("OPTPM_TUNE_MM"); 
					_UnitItem[3].Text =_ResMan.GetString("OPTPM_TUNE_DEGREES");

					//Ad values to listview
					for (int i1 = 0; i1 < 4; i1++)
					{
						//Add Subitems to properyitem
						_PropertyItem[i1].SubItems.Add(_ValueItem[i1]);
						_PropertyItem[i1].SubItems.Add(_DefaultItem[i1]);
						_PropertyItem[i1].SubItems.Add(_UnitItem[i1]);

						//Add propertyitems to listview
						_lviewProperty.Items.Add(_PropertyItem[i1]);
						_PropertyItem[i1].Selected = false; 
					}
					
					//Store temporarily object with dispx-dispangleez value of all workareas, because delete/add 
					//in each lviewPropertyItemActivate().
					_lviewPropertyWorkArea = _lviewProperty;
					_lviewPropertyWorkArea.Name = _ResMan.GetString("OPTPM_TUNE_WORKAREA"); 
					// Stops at the first matching work area.
					return; 
				}
			}
		}

		/// <summary>
		/// Opens the tune dialog for the selected unit and property, first looking up the allowed
		/// range and the stored slider position that match the property's row text.
		/// </summary>
		private void TuneValue_Click(object sender, EventArgs e)
		{
			// Only one tune dialog is kept; the previous one is disposed before a new one is
			// built.
			if (_pmTuneValueDialog != null)
			{
				_pmTuneValueDialog.Dispose();
				_pmTuneValueDialog = null;
			}

			//Init local min and max variables
			double _min = 0;
			double _max = 0;
			int _sliderIndex = 0;

			try
			{
				// Captured before the dialog opens, so the later update event writes into this row
				// even if the selection has changed meanwhile; with no property row selected this
				// throws and ends in the error box.
				_lastSelectedItem = _lviewProperty.SelectedItem.SubItems;
				// The unit's tag, not the current view, decides which limit collections are used.
				if (_lviewUnits.SelectedItem.ItemName == "Item")
				{
					//Select current item and corresponding min and max value for the selected property.
					for (int i = 0; i < _pmProject.ProductTuningCollection.Count; i++)
					{
						// Matching by display name mirrors addItems, so the same first product is
						// used for limits and for display.
						if(_lviewUnits.SelectedItem.Text == _pmProject.ProductTuningCollection.Item(i).Name)
						{
							PmProductTuneValuesCollection tuningCollection;
							tuningCollection = _pmProject.ProductTuningCollection.Item(i).TuningCollection; 

							// The property is identified by its localized row text; for example, a
							// row reading the OPTPM_TUNE_SPEED string takes its range from the
							// "Speed" limits' V_tcp_min and V_tcp_max and its slider position from
							// TcpIncr.
							if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_SPEED"))
							{
								_min = _pmProject.TuningProdLimitsCollection.Item("Speed").V_tcp_min;
								_max = _pmProject.TuningProdLimitsCollection.Item("Speed").V_tcp_max;
								_sliderIndex = tuningCollection.Item("Speed").TcpIncr; 
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_ORISPEED"))
							{
								_min = _pmProject.TuningProdLimitsCollection.Item("Speed").V_ori_min;
								_max = _pmProject.TuningProdLimitsCollection.Item("Speed").V_ori_max;
								_sliderIndex = tuningCollection.Item("Speed").OriIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_ACC"))
							{
								_min = _pmProject.TuningProdLimitsCollection.Item("Acceleration").Accmax_min;
								_max = _pmProject.TuningProdLimitsCollection.Item("Acceleration").Accmax_max;
								_sliderIndex = tuningCollection.Item("Acceleration").AccIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_PICK"))
							{
								_min = _pmProject.TuningProdLimitsCollection.Item("Dwell").PickTime_min;
								_max = _pmProject.TuningProdLimitsCollection.Item("Dwell").PickTime_max;
								_sliderIndex = tuningCollection.Item("Dwell").PickIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_PLACE"))
							{
								_min = _pmProject.TuningProdLimitsCollection.Item("Dwell").PlaceTime_min;
								_max = _pmProject.TuningProdLimitsCollection.Item("Dwell").PlaceTime_max;
								_sliderIndex = tuningCollection.Item("Dwell").PlaceIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_SIZE_Z"))
							{
								_min = _pmProject.TuningProdLimitsCollection.Item("Size").z_min;
								_max = _pmProject.TuningProdLimitsCollection.Item("Size").z_max;
								_sliderIndex = tuningCollection.Item("Size").SizeIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_PICK_ACTIVATION"))
							{
								// Activation limits may be absent, matching the "N/A" rows built
								// in addItems.
								if (_pmProject.TuningProdLimitsCollection.Item("Activate") != null)
								{
									_min = _pmProject.TuningProdLimitsCollection.Item("Activate").PickActivation_min;
									_max = _pmProject.TuningProdLimitsCollection.Item("Activate").PickActivation_max;
									_sliderIndex =  tuningCollection.Item("Activate").PickActivationIncr;
								}
								else
								{
									// Without activation limits the range collapses to 100..100
									// with slider index 0.
									_min = 100;
									_max = 100;
									_sliderIndex =  0;
								}
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_PLACE_ACTIVATION"))
							{
								if (_pmProject.TuningProdLimitsCollection.Item("Activate") != null)
								{
									_min = _pmProject.TuningProdLimitsCollection.Item("Activate").PlaceActivation_min;
									_max = _pmProject.TuningProdLimitsCollection.Item("Activate").PlaceActivation_max;
									_sliderIndex =  tuningCollection.Item("Activate").PlaceActivationIncr;
								}
								else
								{
									_min = 100;
									_max = 100;
									_sliderIndex = 0;
								}
							}
							else
								throw new Exception("The method or operation is not implemented.");
							
						}
					}
					// The unit kind is passed as the localized Item string along with the range,
					// slider index and the cached _id and _index.
					_pmTuneValueDialog = new TuneValueDialog(_ResMan, _pmProject,
						_lviewUnits.SelectedItem.Text,_lviewProperty.SelectedItem.SubItems, _id,_index,
						_ResMan.GetString("OPTPM_TUNE_ITEM"), _min, _max, _sliderIndex); 
					// Closing is routed to OnPmDialogClosing, which unhooks, closes and disposes
					// the dialog.
					_pmTuneValueDialog.Closing += new CancelEventHandler(this.OnPmDialogClosing);
					_pmTuneValueDialog.ShowMe(this);
				}
				else if (_lviewUnits.SelectedItem.ItemName=="Workarea")
				{
					//Select current item and corresponding min and max value for the selected property.
					PmTuneValuesCollection tuningCollection_temp = null;
					// Starts from the enum's default value and is only replaced when a work area
					// with the selected name is found.
					PmProject.Workareas _wa = new PmProject.Workareas();

					for (int i = 0; i < _pmProject.TuningCollection.Count; i++)
					{
						if(_lviewUnits.SelectedItem.Text == _pmProject.TuningCollection.Item(i).Name)
						{
							
							tuningCollection_temp = _pmProject.TuningCollection.Item(i).TuningCollection; 
							// The work-area type is captured here and checked only after the
							// dialog is shown, to decide on the outfeeder warning.
							_wa = (PmProject.Workareas)_pmProject.TuningCollection.Item(i).WorkareaType; 

							// Work-area ranges come from TuningLimitsCollection: displacements
							// from the "trans" entry and the angle from the "Angle" entry.
							if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPX"))
							{
								_min = _pmProject.TuningLimitsCollection.Item("trans").x_min;
								_max = _pmProject.TuningLimitsCollection.Item("trans").x_max;
								_sliderIndex = tuningCollection_temp.Item("trans").TransXIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPY"))
							{
								_min = _pmProject.TuningLimitsCollection.Item("trans").y_min;
								_max = _pmProject.TuningLimitsCollection.Item("trans").y_max;
								_sliderIndex = tuningCollection_temp.Item("trans").TransYIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPZ"))
							{
								_min = _pmProject.TuningLimitsCollection.Item("trans").z_min;
								_max = _pmProject.TuningLimitsCollection.Item("trans").z_max;
								_sliderIndex = tuningCollection_temp.Item("trans").TransZIncr;
								break;
							}
							else if(_lviewProperty.SelectedItem.SubItems[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPANGLEZ"))
							{
								// The angle's slider position is stored on the "trans" entry as
								// TransZAngleIncr; the work-area update handler writes it back to
								// the same place.
								_min = _pmProject.TuningLimitsCollection.Item("Angle").angle_z_min;
								_max = _pmProject.TuningLimitsCollection.Item("Angle").angle_z_max;
								_sliderIndex = tuningCollection_temp.Item("trans").TransZAngleIncr;
								break;
							}
							else
								throw new Exception("The method or operation is not implemented.");
						}
					}			
					// Same constructor as for products but with the Workarea string; _index here
					// is the value left over from addItems or 0.
					_pmTuneValueDialog = new TuneValueDialog(_ResMan, _pmProject,
						_lviewUnits.SelectedItem.Text,_lviewProperty.SelectedItem.SubItems, _id, _index,
						_ResMan.GetString("OPTPM_TUNE_WORKAREA"), _min, _max, _sliderIndex); 
					_pmTuneValueDialog.Closing += new CancelEventHandler(this.OnPmDialogClosing);
					// The warning is shown after the dialog is opened, so both are up at once for
					// outfeeder-type work areas.
					_pmTuneValueDialog.ShowMe(this);
					//Give warning if workarea is of type outfeeders
					if(_wa == PmProject.Workareas.OUTFEEDER || _wa == PmProject.Workareas.OUTFEED_SEP_TR
						|| _wa == PmProject.Workareas.OUTFEED_SEP_RV || _wa == PmProject.Workareas.OUTFEED_TRIGGER_ONLY)
					{
						GTPUMessageBox.Show(this, null, 
						string.Format("{0}\n\n{1}", _ResMan.GetString("OPTPM_TUNE_NOT_OUTFEEDER1"), _ResMan.GetString("OPTPM_TUNE_NOT_OUTFEEDER2")), 
						_ResMan.GetString("OPTPM_COMMON_WARNING"), 
						MessageBoxIcon.Warning, MessageBoxButtons.OK);
					}
				}
				else 
					throw new Exception("The method or operation is not implemented.");

			}
			catch (Exception)
			{
			    // Any failure, including an unknown property text or unit tag, ends here with a
			    // generic error.
			    GTPUMessageBox.Show(this, null,
			        string.Format("PmViewTune.TuneValue_Click: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
			        _ResMan.GetString("OPTPM_COMMON_APPERROR"),
					MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// Only asks for confirmation; the actual reset is started in OnResetConfirm.
		/// </summary>
		private void Reset_Click(object sender, EventArgs e)
		{
			// OnResetConfirm receives the Yes/No answer, so nothing is reset when the user
			// declines.
			GTPUMessageBox.Show(this, new MessageBoxEventHandler(OnResetConfirm), 
				string.Format("{0}\n\n{1}", _ResMan.GetString("OPTPM_TUNE_RESET1"), _ResMan.GetString("OPTPM_TUNE_RESET2")), 
				_ResMan.GetString("OPTPM_TUNE_RESETALL"), 
				MessageBoxIcon.Warning, MessageBoxButtons.YesNo);  
		}

		/// <summary>
		/// Rebuilds the units list for the chosen view and clears the property list, since the
		/// earlier unit selection no longer applies.
		/// </summary>
		private void View_Click(object sender, EventArgs e)
		{
			// The sender is assumed to be one of the three View menu items wired in
			// DRAVEVIOInitialize.
			MenuItem item = (MenuItem)sender; 
			// Clearing and re-adding reuses the prebuilt item objects, so their ItemName tags
			// survive every view change.
			_lviewUnits.Items.Clear(); 
			_lviewProperty.Items.Clear(); 
			_mitemTuneValue.Enabled = false; 

			//if Item is pressed, show items regardless of what is shown
			if (item.Text == _ResMan.GetString("OPTPM_TUNE_ITEM"))
			{
				// Both the selection field and the header text are set, because
				// lviewUnitsItemActivate reads the header for the item and all views.
				selection = _ResMan.GetString("OPTPM_TUNE_ITEM");
				foreach (ListViewItem _tempItem in _ItemItems)
				{
					_lviewUnits.Items.Add(_tempItem);
					_tempItem.Selected = false;
				}
				this._columnHeaderUnits.Text = _ResMan.GetString("OPTPM_TUNE_ITEM");  
			}
			//if Workarea is pressed, show workareas regardless of what is shown
			else if (item.Text == _ResMan.GetString("OPTPM_TUNE_WORKAREA"))
			{
				// The work-area view is the one lviewUnitsItemActivate identifies by this field.
				selection = _ResMan.GetString("OPTPM_TUNE_WORKAREA");
				foreach (ListViewItem _tempItem in _WorkAreaItems)
				{
					_lviewUnits.Items.Add(_tempItem);
					_tempItem.Selected = false;
				}
				this._columnHeaderUnits.Text = _ResMan.GetString("OPTPM_TUNE_WORKAREA");  
			}
			else
			{
				// Any other sender, in practice the All entry, falls into this branch.
				selection = _ResMan.GetString("OPTPM_TUNE_ALL");
				foreach (ListViewItem _tempItem in _ItemItems)
				{
					_lviewUnits.Items.Add(_tempItem);
					_tempItem.Selected = false;
				}
				// In the All view products come first, then work areas, unlike the order used in
				// _AllItems.
				foreach (ListViewItem _tempItem in _WorkAreaItems)
				{
					_lviewUnits.Items.Add(_tempItem);
					_tempItem.Selected = false;
				}
				// The header must start with the All string for lviewUnitsItemActivate to pick the
				// tag-based branch.
				this._columnHeaderUnits.Text = _ResMan.GetString("OPTPM_TUNE_ALL");  
			}
		}

		/// <summary>
		/// Closing handler for the tune dialog: unhooks itself, closes and disposes the dialog. The
		/// _pmTuneValueDialog field is not cleared, so the update handlers can still read LastIndex
		/// from it.
		/// </summary>
		private void OnPmDialogClosing(Object sender, CancelEventArgs args)
		{
			// The cast throws for a sender that is not a TpsForm, so this check only filters out a
			// null sender.
			if (((TpsForm)sender) != null)
			{
				TpsForm dlg = (TpsForm)sender;
				// Removing with a new delegate instance works because delegates compare by target
				// and method.
				dlg.Closing -= new System.ComponentModel.CancelEventHandler(this.OnPmDialogClosing);
				// CloseMe is called from inside the Closing handler, after the handler has
				// unhooked itself.
				dlg.CloseMe();
				if (dlg != null)
				{
					// The dialog is disposed here as well as in TuneValue_Click and Dispose.
					dlg.Dispose();
					dlg = null;
				}
			}
		}

		/// <summary>
		/// Forwards the work-area tune event through Invoke to the UI handler; a failure in the
		/// invoke is shown as an error box.
		/// </summary>
		private void PmProject_WATuneData(object sender, PmProject.WATuneEventArgs e)
		{
            try
            {
                // The original sender and event args are passed on unchanged; the UI handler casts
                // them back to WATuneEventArgs.
                this.Invoke(new EventHandler(PmProject_WATuneDataChanged_UI), new object[] { sender, e });
            }
            catch (Exception)
            {
                GTPUMessageBox.Show(this, null,
					string.Format("PmViewTune.PmProject_WATuneData: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
					 MessageBoxIcon.Error, MessageBoxButtons.OK);
            }
		}

		/// <summary>
		/// Forwards the product tune event through Invoke in the same way, but without its own
		/// try/catch.
		/// </summary>
		private void PmProject_ProductTuneData(object sender, PmProject.ProductTuneEventArgs e)
		{
			this.Invoke(new EventHandler(PmProject_ProductTuneDataChanged_UI), new object[] {sender, e});
		}

		/// <summary>
		/// Forwards the reset event through Invoke; failures during the call are reported in a
		/// message box.
		/// </summary>
		private void PmProject_ResetTuneData(object sender, PmProject.ResetTuneEventArgs e)
		{
            try
            {
			    this.Invoke(new EventHandler(PmProject_ResetTuneDataChanged_UI), new object[]{sender, e});
            }
            catch (Exception)
            {
                GTPUMessageBox.Show(this, null,
                string.Format("PmViewTune.PmProject_ResetTuneData: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
                 MessageBoxIcon.Error, MessageBoxButtons.OK);
            }
		}

		/// <summary>
		/// Applies a confirmed work-area tune result: updates the value column of the row captured
		/// in TuneValue_Click and writes the value and the dialog's slider index into the selected
		/// work area's collection.
		/// </summary>
		private void PmProject_WATuneDataChanged_UI(object sender, EventArgs e)
		{
			// The cast relies on PmProject_WATuneData passing its WATuneEventArgs on unchanged.
			PmProject.WATuneEventArgs _args = (PmProject.WATuneEventArgs) e; 
			try
			{
				// Any status other than SUCCESS leaves both the list and the collections
				// untouched.
				if (_args.Status == PMRC_STATUS.SUCCESS)
				{
					// Written before the model update, and shown rounded to 3 decimals, e.g.
					// 12.34567 becomes "12.346".
					_lastSelectedItem[1].Text = Math.Round(_args.Value, 3).ToString();
	
					// The work area is found by the name currently selected in the units list, so
					// the update relies on that selection not having changed since the dialog was
					// opened.
					for (int i = 0; i < _pmProject.TuningCollection.Count; i++)
					{
						// First-match-by-name, the same search as addWorkareas.
						if(_lviewUnits.SelectedItem.Text == _pmProject.TuningCollection.Item(i).Name)
						{
							PmTuneValuesCollection tuningCollection;
							tuningCollection = _pmProject.TuningCollection.Item(i).TuningCollection;

							// The property is identified by the row text captured earlier, not by
							// row index.
							if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPX"))
							{
								tuningCollection.Item("trans").TransX = _args.Value;
								tuningCollection.Item("trans").TransXIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPY"))
							{
								tuningCollection.Item("trans").TransY = _args.Value;
								tuningCollection.Item("trans").TransYIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPZ"))
							{
								tuningCollection.Item("trans").TransZ = _args.Value;
								tuningCollection.Item("trans").TransZIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPANGLEZ"))
							{
								// The angle's slider index is stored on the "trans" entry, where
								// TuneValue_Click reads it.
								tuningCollection.Item("trans").TransZAngleIncr = this._pmTuneValueDialog.LastIndex;
								Orient _tempOrient = new Orient();
								double z_angle = Convert.ToDouble(_lastSelectedItem[1].Text);
								// X and Y come from the angles cached by addWorkareas or the reset
								// handler, so only the rotation about Z changes.
								_tempOrient.FillFromEulerAngles(tuningCollection.Item("rot").x_angle, tuningCollection.Item("rot").y_angle, z_angle);
								
								// The new quaternion replaces the stored rotation, while the
								// cached z_angle field on "rot" is left unchanged.
								tuningCollection.Item("rot").Rotq1 = _tempOrient.Q1;
								tuningCollection.Item("rot").Rotq2 = _tempOrient.Q2;
								tuningCollection.Item("rot").Rotq3 = _tempOrient.Q3;
								tuningCollection.Item("rot").Rotq4 = _tempOrient.Q4;
								break;
							}
							else
								throw new Exception("The method or operation is not implemented.");
						}
					}
				}
			}
			catch (Exception)
			{
			    GTPUMessageBox.Show(this, null, 
			        string.Format("PmViewTune.PmProject_WATuneDataChanged_UI: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
			        _ResMan.GetString("OPTPM_COMMON_APPERROR"), 
					MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
		} 

	/// <summary>
	/// Product counterpart of the work-area handler: on success it updates the captured row and
	/// stores the value and the dialog's LastIndex in the matching field of the selected product's
	/// collection.
	/// </summary>
	private void PmProject_ProductTuneDataChanged_UI(object sender, EventArgs e)
		{
			// The cast relies on PmProject_ProductTuneData passing its ProductTuneEventArgs on
			// unchanged.
			PmProject.ProductTuneEventArgs _args = (PmProject.ProductTuneEventArgs) e; 
			try
			{
				if (_args.Status == PMRC_STATUS.SUCCESS)
				{
					// The displayed value is rounded to 3 decimals, while the collection below
					// stores the unrounded _args.Value.
					_lastSelectedItem[1].Text = Math.Round(_args.Value, 3).ToString();
	
					// The product is found by the currently selected name, first match winning.
					for (int i = 0; i < _pmProject.ProductTuningCollection.Count; i++)
					{
						if(_lviewUnits.SelectedItem.Text == _pmProject.ProductTuningCollection.Item(i).Name)
						{
							PmProductTuneValuesCollection tuningCollection;
							tuningCollection = _pmProject.ProductTuningCollection.Item(i).TuningCollection;

							if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_SPEED"))
							{
								// Each branch writes the value and the slider index as a pair, so
								// the next TuneValue_Click opens the slider where it was left.
								tuningCollection.Item("Speed").Vtcp = _args.Value;
								tuningCollection.Item("Speed").TcpIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_ORISPEED"))
							{
								tuningCollection.Item("Speed").Vori = _args.Value;
								tuningCollection.Item("Speed").OriIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_ACC"))
							{
								tuningCollection.Item("Acceleration").Acc = _args.Value;
								tuningCollection.Item("Acceleration").AccIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_PICK"))
							{
								tuningCollection.Item("Dwell").Picktime = _args.Value;
								tuningCollection.Item("Dwell").PickIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_PLACE"))
							{
								tuningCollection.Item("Dwell").Placetime = _args.Value;
								tuningCollection.Item("Dwell").PlaceIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_SIZE_Z"))
							{
								tuningCollection.Item("Size").SizeZ = _args.Value;
								tuningCollection.Item("Size").SizeIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_PICK_ACTIVATION"))
							{
								// This branch assumes the "Activate" entry exists; when it is
								// null, the exception ends in the error box.
								tuningCollection.Item("Activate").Pickactivation = _args.Value;
								tuningCollection.Item("Activate").PickActivationIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else if(_lastSelectedItem[0].Text == _ResMan.GetString("OPTPM_TUNE_PLACE_ACTIVATION"))
							{
								tuningCollection.Item("Activate").Placeactivation = _args.Value;
								tuningCollection.Item("Activate").PlaceActivationIncr = this._pmTuneValueDialog.LastIndex;
								break;
							}
							else
								throw new Exception("The method or operation is not implemented.");
						}
					}
				}
			}
			catch (Exception)
			{
			    GTPUMessageBox.Show(this, null, 
			        string.Format("PmViewTune.PmProject_ProductTuneDataChanged_UI: \n{0}", _ResMan.GetString("OPTPM_COMMON_UNEXPERROR")),
			        _ResMan.GetString("OPTPM_COMMON_APPERROR"), 
					MessageBoxIcon.Error, MessageBoxButtons.OK);
			}
		} 

		/// <summary>
		/// Applies a successful reset: copies each visible row's default text into its
		/// current-value column, then resets every product and work-area tuning collection to its
		/// stored defaults.
		/// </summary>
		private void PmProject_ResetTuneDataChanged_UI(object sender, EventArgs e)
		{
			// The cast relies on PmProject_ResetTuneData passing its ResetTuneEventArgs on
			// unchanged.
			PmProject.ResetTuneEventArgs _args = (PmProject.ResetTuneEventArgs) e; 
			// Any status other than SUCCESS leaves the display and the collections as they were.
			if (_args.Status == PMRC_STATUS.SUCCESS)
			{
				//Update listview
				for (int i = 0; i < _lviewProperty.Items.Count; i++)
				{
					// SubItems[2] is the default column and SubItems[1] the current value,
					// matching the order rows were built in.
					_lviewProperty.Items[i].SubItems[1].Text = _lviewProperty.Items[i].SubItems[2].Text; 
				}

				//Update productcollection
				for (int i = 0; i < _ItemItems.Length; i++)
				{
					//Set productcollections default values.
					PmProductTuneValuesCollection temp = _pmProject.ProductTuningCollection.Item(i).TuningCollection;
					// Only the values are reset; the slider index fields (TcpIncr and the rest)
					// keep their last positions.
					temp.Item("Speed").Vtcp = temp.Item("Speed_default").Vtcpdef;
					temp.Item("Speed").Vori = temp.Item("Speed_default").Voridef;
					temp.Item("Acceleration").Acc = temp.Item("Acceleration_default").Accdef;
					temp.Item("Dwell").Picktime = temp.Item("Dwell_default").Picktimedef;
					temp.Item("Dwell").Placetime = temp.Item("Dwell_default").Placetimedef;
					temp.Item("Size").SizeZ = temp.Item("Size_default").SizedefZ;
					// Activation values are reset only when the "Activate" entry exists; the
					// default entry is then assumed to exist too.
					if (temp.Item("Activate") != null)
					{
						temp.Item("Activate").Pickactivation = temp.Item("Activate_default").Pickactivationdef;
						temp.Item("Activate").Placeactivation = temp.Item("Activate_default").Placeactivationdef;
					}
				}

				//Update workareacollection
				for (int i = 0; i < _WorkAreaItems.Length; i++)
				{
					//Set workareacollections default values.
					PmTuneValuesCollection temp = _pmProject.TuningCollection.Item(i).TuningCollection;
					// Indexing by _WorkAreaItems position works because that array was built in
					// TuningCollection order.
					temp.Item("trans").TransX = temp.Item("trans_default").TransX;
					temp.Item("trans").TransY = temp.Item("trans_default").TransY;
					temp.Item("trans").TransZ = temp.Item("trans_default").TransZ;
					// The default quaternion is converted to Euler angles so the cached x, y and z
					// angles agree with the restored rotation.
					Orient tempOrient = new Orient();
					tempOrient.Q1 = temp.Item("rot_default").Rotq1;
					tempOrient.Q2 = temp.Item("rot_default").Rotq2;
					tempOrient.Q3 = temp.Item("rot_default").Rotq3;
					tempOrient.Q4 = temp.Item("rot_default").Rotq4;
					double temp1;
					double temp2;
					double temp3;
					// The out parameters are filled in X, Y, Z order, as in addWorkareas.
					tempOrient.ToEulerAngles(out temp1, out temp2, out temp3);
					// The stored quaternion is copied straight from the defaults rather than
					// rebuilt from the angles.
					temp.Item("rot").Rotq1 = temp.Item("rot_default").Rotq1; 
					temp.Item("rot").Rotq2 = temp.Item("rot_default").Rotq2; 
					temp.Item("rot").Rotq3 = temp.Item("rot_default").Rotq3; 
					temp.Item("rot").Rotq4 = temp.Item("rot_default").Rotq4; 
					// Caching the angles here keeps a later Z-angle tune consistent with the reset
					// rotation even before addWorkareas runs again.
					temp.Item("rot").x_angle = temp1;
					temp.Item("rot").y_angle = temp2 ;
					temp.Item("rot").z_angle = temp3;
				}
			}
		} 

		/// <summary>
		/// Callback for the reset confirmation box.
		/// </summary>
		private void OnResetConfirm(Object sender, MessageBoxEventArgs e)
		{
			// Any answer other than Yes, including closing the box, does nothing.
			if (e.DialogResult == DialogResult.Yes)
			{
				// Starts the reset in the project; the display and collections change only when
				// the project's reset event arrives with SUCCESS.
				_pmProject.ResetTuneValues();
			}
		}
		#endregion 

		#region Public methods
		/// <summary>
		/// Hooks the three project tune events; called once from the constructor and undone by
		/// UnSubscribe in Dispose.
		/// </summary>
		public void Subscribe()
		{
			// Calling this twice would register each handler twice, so every update would be
			// applied twice.
			_pmProject.WATuneData += new WATuneEventHandler(PmProject_WATuneData);
			_pmProject.ProductTuneData += new ProductTuneEventHandler(PmProject_ProductTuneData);
			_pmProject.ResetTuneData += new ResetTuneEventHandler(PmProject_ResetTuneData);
		} 

		/// <summary>
		/// Removes the handlers added by Subscribe, so the project no longer calls into this form.
		/// </summary>
		public void UnSubscribe()
		{
			// A new delegate instance removes the registered one because delegates compare by
			// target and method.
			_pmProject.WATuneData -= new WATuneEventHandler(PmProject_WATuneData);
			_pmProject.ProductTuneData -= new ProductTuneEventHandler(PmProject_ProductTuneData);
			_pmProject.ResetTuneData -= new ResetTuneEventHandler(PmProject_ResetTuneData);
		}
		#endregion 

		#region Overridden methods

        /// <summary>
        /// Releases project event subscriptions and the tune dialog; the IsDisposed guard makes a
        /// second call do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call skips everything, including base.Dispose.
            if (this.IsDisposed == false)
            {
                if (disposing == true)
                {
		        	// Unsubscribing first stops project events from invoking on a form that is
		        	// being torn down.
		        	UnSubscribe();
			        if (_pmTuneValueDialog != null)
			        {
				        _pmTuneValueDialog.Dispose();
				        _pmTuneValueDialog = null;
			        }
                }
                // Runs for both disposing and finalizer calls, as long as the form is not yet
                // disposed.
                base.Dispose(disposing);
            }
        }

		#endregion
	
	}
}
