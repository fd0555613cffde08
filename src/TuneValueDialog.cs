/*
 * A touch-panel dialog that steps one tune value of an item or work area up or down within
 * computed limits and then writes it to the project. The constructor reads the property name,
 * current value, default and unit from one list-view row and derives the limits from the default.
 * It then builds the controls and fills the step combo with steps that suit the property. The plus
 * and minus buttons move _tuneValue by the chosen step and refuse any step that would leave the
 * limits. Apply maps the property name to a work-area or product parameter and calls the matching
 * project setter, while Apply, Cancel and the Z-size answer handler each close the dialog by
 * disposing it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DRAVEVIO.Robotics.Processes.PickMaster
{
    /// <summary>
    /// Holds the value being tuned in _tuneValue and changes only that field until Apply hands it
    /// to _pmProject, so closing any other way writes nothing.
    /// </summary>
    public class TuneValueDialog : TpsForm
    {
        /// <summary>
        /// Set only when Apply is pressed, to the step combo's selected index, so a caller can pass
        /// it back as lastIndex to reopen with the same step.
        /// </summary>
        public int LastIndex { get; set; }

        public enum TuneValues
        {
            ITEMS,
            WORKAREAS,
            ALL
        }

        private TpsLabel tpsLabelValue;//provides visual feedback to user about current tune value
        private PmProject _pmProject;//PmProject instance. Is used to call functions setting tunes
        private TpsResourceManager _ResMan;
        private string _tuneProperty;//Which property is tuned. Used when storing tune
        private double _tuneValue;//the current tune value

        private string _tuneSel;//item or workarea

        /// <summary>
        /// Both are passed unchanged to SetWorkAreaTune or SetProductTune, _index as the first
        /// argument and _id as the third.
        /// </summary>
        private int _id, _index;//id of task
        private double _min;//minimun value of tune
        private TextBox textBox1;
        private TextBox textName;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _bMinus;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _bPlus;
        private ComboBox _comboIncrement;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem _mItemCancel;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem _mItemApply;
        private TextBox textBox2;
        private TextBox textBoxMin;
        private TextBox textBoxMax;
        private TextBox textBox3;
        private TextBox textBoxDefault;
        private TextBox textBox5;
        private TextBox textProperty;
        private TextBox textBoxUnit;
        private double _max;//maximum value


        public TuneValueDialog(TpsResourceManager ResMan, PmProject PmProj, string Flow, ListViewSubItemCollection lviewPropertyTune, int Id, int Index, string tuneSel, double min, double max, int lastIndex)
        {
            _ResMan = ResMan;
            _pmProject = PmProj;
            _tuneValue = Convert.ToDouble(lviewPropertyTune[1].Text);
            _id = Id;
            _index = Index;
            _tuneProperty = lviewPropertyTune[0].Text;
            _tuneSel = tuneSel;

            // Item tunes other than the two activation properties treat min and max as percentages
            // of the default: default 200, min 50, max 150 gives limits 100 to 300. Every other
            // case adds them as offsets: default 10, min -5, max 5 gives limits 5 to 15.
            if (_tuneSel == _ResMan.GetString("OPTPM_TUNE_ITEM") && _tuneProperty != _ResMan.GetString("OPTPM_TUNE_PICK_ACTIVATION") && _tuneProperty != _ResMan.GetString("OPTPM_TUNE_PLACE_ACTIVATION"))
            {
                _min = Convert.ToDouble(lviewPropertyTune[2].Text) * min / 100;
                _max = Convert.ToDouble(lviewPropertyTune[2].Text) * max / 100;
            }
            else
            {
                _min = Convert.ToDouble(lviewPropertyTune[2].Text) + min;
                _max = Convert.ToDouble(lviewPropertyTune[2].Text) + max;
            }
            // _min and _max must be set before DRAVEVIOInitialize, because it writes them into the
            // limit boxes.
            InitializeComponent();
            DRAVEVIOInitialize(lviewPropertyTune);
            if (textName != null)
            {

                textName.Text = Flow;
            }
            // Must come after DRAVEVIOInitialize, which fills the combo. An index outside the
            // filled items throws ArgumentOutOfRangeException.
            _comboIncrement.SelectedIndex = lastIndex;

        }


        #region Destructor

        /// <summary>
        /// Apply, Cancel and the answer handler all call Dispose, so the IsDisposed check makes any
        /// later call do nothing. The finally block runs the base disposal even if disposing a menu
        /// item throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (_mItemApply != null)
                        {
                            _mItemApply.Dispose();
                            _mItemApply = null;
                        }



                        if (_mItemCancel != null)
                        {
                            _mItemCancel.Dispose();
                            _mItemCancel = null;
                        }
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion

        #region Initializing

        /// <summary>
        /// Designer layout in fixed pixels on a 640 by 390 form. Only the plus and minus click
        /// handlers are attached here; the menu item handlers and all resource texts are set later
        /// in DRAVEVIOInitialize.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TuneValueDialog));
            this._bMinus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            this._bPlus = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textName = new System.Windows.Forms.TextBox();
            this._comboIncrement = new System.Windows.Forms.ComboBox();
            this._mItemCancel = new DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem();
            this._mItemApply = new DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBoxDefault = new System.Windows.Forms.TextBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.textProperty = new System.Windows.Forms.TextBox();
            this.tpsLabelValue = new DRAVEVIO.Robotics.Tps.Windows.Forms.TpsLabel();
            this.textBoxUnit = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _bMinus
            // 
            this._bMinus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_bMinus.BackgroundImage")));
            this._bMinus.Font = new DRAVEVIO.Robotics.Tps.Windows.Forms.DesignerFont("Font12b").Font;
            this._bMinus.Location = new System.Drawing.Point(114, 131);
            this._bMinus.Size = new System.Drawing.Size(45, 41);
            this._bMinus.TabIndex = 2;
            this._bMinus.Text = "";
            this._bMinus.TextAlign = DRAVEVIO.Robotics.Tps.Windows.Forms.ContentAlignmentDRAVEVIO.TopLeft;
            this._bMinus.Click += new System.EventHandler(this.bMinus_Click);
            // 
            // _bPlus
            // 
            this._bPlus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_bPlus.BackgroundImage")));
            this._bPlus.Font = new DRAVEVIO.Robotics.Tps.Windows.Forms.DesignerFont("Font12b").Font;
            this._bPlus.Location = new System.Drawing.Point(417, 131);
            this._bPlus.Size = new System.Drawing.Size(45, 41);
            this._bPlus.TabIndex = 3;
            this._bPlus.Text = "";
            this._bPlus.TextAlign = DRAVEVIO.Robotics.Tps.Windows.Forms.ContentAlignmentDRAVEVIO.TopLeft;
            this._bPlus.Click += new System.EventHandler(this.bPlus_Click);
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBox1.Location = new System.Drawing.Point(47, 209);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(141, 35);
            this.textBox1.TabIndex = 4;
            // 
            // textName
            // 
            this.textName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textName.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.textName.Location = new System.Drawing.Point(47, 31);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(326, 39);
            this.textName.TabIndex = 7;
            // 
            // _comboIncrement
            // 
            this._comboIncrement.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this._comboIncrement.Location = new System.Drawing.Point(233, 205);
            this._comboIncrement.Name = "_comboIncrement";
            this._comboIncrement.Size = new System.Drawing.Size(219, 35);
            this._comboIncrement.TabIndex = 8;
            // 
            // _mItemCancel
            // 
            this._mItemCancel.Checked = false;
            this._mItemCancel.DockToRight = false;
            this._mItemCancel.Enabled = true;
            this._mItemCancel.Image = null;
            this._mItemCancel.ImageSelected = null;
            this._mItemCancel.Index = 1;
            this._mItemCancel.Pressed = false;
            this._mItemCancel.Width = 128;
            // 
            // _mItemApply
            // 
            this._mItemApply.Checked = false;
            this._mItemApply.DockToRight = true;
            this._mItemApply.Enabled = true;
            this._mItemApply.Image = null;
            this._mItemApply.ImageSelected = null;
            this._mItemApply.Index = 0;
            this._mItemApply.Pressed = false;
            this._mItemApply.Width = 128;
            // 
            // textBox2
            // 
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBox2.Location = new System.Drawing.Point(47, 255);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(74, 35);
            this.textBox2.TabIndex = 10;
            // 
            // textBoxMin
            // 
            this.textBoxMin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMin.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBoxMin.Location = new System.Drawing.Point(233, 255);
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(100, 35);
            this.textBoxMin.TabIndex = 11;
            // 
            // textBoxMax
            // 
            this.textBoxMax.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMax.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBoxMax.Location = new System.Drawing.Point(381, 251);
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(100, 35);
            this.textBoxMax.TabIndex = 12;
            // 
            // textBox3
            // 
            this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.textBox3.Location = new System.Drawing.Point(340, 264);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(22, 26);
            this.textBox3.TabIndex = 13;
            this.textBox3.Text = "-";
            // 
            // textBoxDefault
            // 
            this.textBoxDefault.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxDefault.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBoxDefault.Location = new System.Drawing.Point(233, 303);
            this.textBoxDefault.Name = "textBoxDefault";
            this.textBoxDefault.Size = new System.Drawing.Size(231, 35);
            this.textBoxDefault.TabIndex = 15;
            // 
            // textBox5
            // 
            this.textBox5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox5.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBox5.Location = new System.Drawing.Point(47, 303);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(170, 35);
            this.textBox5.TabIndex = 14;
            // 
            // textProperty
            // 
            this.textProperty.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textProperty.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.textProperty.Location = new System.Drawing.Point(47, 76);
            this.textProperty.Name = "textProperty";
            this.textProperty.Size = new System.Drawing.Size(519, 35);
            this.textProperty.TabIndex = 16;
            // 
            // tpsLabelValue
            // 
            this.tpsLabelValue.BackColor = System.Drawing.Color.White;
            this.tpsLabelValue.Font = new DRAVEVIO.Robotics.Tps.Windows.Forms.DesignerFont("Font20b").Font;
            this.tpsLabelValue.Location = new System.Drawing.Point(180, 126);
            this.tpsLabelValue.Size = new System.Drawing.Size(219, 46);
            this.tpsLabelValue.TabIndex = 17;
            this.tpsLabelValue.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            this.tpsLabelValue.Title = "tpsLabel1";
            // 
            // textBoxUnit
            // 
            this.textBoxUnit.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxUnit.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.textBoxUnit.Location = new System.Drawing.Point(489, 251);
            this.textBoxUnit.Name = "textBoxUnit";
            this.textBoxUnit.Size = new System.Drawing.Size(142, 35);
            this.textBoxUnit.TabIndex = 18;
            // 
            // TuneValueDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.textBoxUnit);
            this.Controls.Add(this.tpsLabelValue);
            this.Controls.Add(this.textProperty);
            this.Controls.Add(this.textBoxDefault);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this._comboIncrement);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this._bPlus);
            this.Controls.Add(this._bMinus);
            this.MainMenu.MenuItems.Add(this._mItemApply);
            this.MainMenu.MenuItems.Add(this._mItemCancel);
            this.Size = new System.Drawing.Size(640, 390);
            this.Text = "Tune value";
            this.Controls.SetChildIndex(this._bMinus, 0);
            this.Controls.SetChildIndex(this._bPlus, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.textName, 0);
            this.Controls.SetChildIndex(this._comboIncrement, 0);
            this.Controls.SetChildIndex(this.textBox2, 0);
            this.Controls.SetChildIndex(this.textBoxMin, 0);
            this.Controls.SetChildIndex(this.textBoxMax, 0);
            this.Controls.SetChildIndex(this.textBox3, 0);
            this.Controls.SetChildIndex(this.textBox5, 0);
            this.Controls.SetChildIndex(this.textBoxDefault, 0);
            this.Controls.SetChildIndex(this.textProperty, 0);
            this.Controls.SetChildIndex(this.tpsLabelValue, 0);
            this.Controls.SetChildIndex(this.textBoxUnit, 0);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fills captions from the resource manager and the list row, then chooses the step list by
        /// comparing the property name with localized strings. Each step item must keep the shape
        /// "number space unit", with a '.' decimal point. The plus and minus handlers split it on
        /// the space, parse the first part with the invariant culture and show the second part as
        /// the unit.
        /// </summary>
        private void DRAVEVIOInitialize(ListViewSubItemCollection lviewPropertyTune)
        {
            this.Text = _pmProject.CaptionText("Tune");

            _mItemCancel.Text = _ResMan.GetString("OPTPM_COMMON_CANCEL");
            _mItemApply.Text = _ResMan.GetString("OPTPM_TUNEVALUE_APPLY");

            textBox2.Text = _ResMan.GetString("OPTPM_TUNEVALUE_LIMITS");
            textBox5.Text = _ResMan.GetString("OPTPM_TUNEVALUE_DEFAULT");
            textBox1.Text = _ResMan.GetString("OPTPM_TUNEVALUE_INCREMENT");

            this._mItemCancel.Click += new System.EventHandler(mitemCancel_Click);
            this._mItemApply.Click += new System.EventHandler(mitemApply_Click);

            textProperty.Text = lviewPropertyTune[0].Text;

            if (tpsLabelValue != null)
            {
                tpsLabelValue.Text = lviewPropertyTune[1].Text + " " + lviewPropertyTune[3].Text;
            }
            textBoxDefault.Text = lviewPropertyTune[2].Text;

            // A property name that matches none of these branches leaves the combo empty, and item
            // 0 is selected right after the branches.
            if (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_SPEED"))
            {
                _comboIncrement.Items.Add("1 " + _ResMan.GetString("OPTPM_TUNE_MM_PER_S"));
                _comboIncrement.Items.Add("5 " + _ResMan.GetString("OPTPM_TUNE_MM_PER_S"));
                _comboIncrement.Items.Add("10 " + _ResMan.GetString("OPTPM_TUNE_MM_PER_S"));
                _comboIncrement.Items.Add("20 " + _ResMan.GetString("OPTPM_TUNE_MM_PER_S"));
                _comboIncrement.Items.Add("100 " + _ResMan.GetString("OPTPM_TUNE_MM_PER_S"));
            }
            else if (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_ORISPEED"))
            {
                _comboIncrement.Items.Add("1 " + _ResMan.GetString("OPTPM_TUNE_DEG_PER_S"));
                _comboIncrement.Items.Add("5 " + _ResMan.GetString("OPTPM_TUNE_DEG_PER_S"));
                _comboIncrement.Items.Add("10 " + _ResMan.GetString("OPTPM_TUNE_DEG_PER_S"));
                _comboIncrement.Items.Add("50 " + _ResMan.GetString("OPTPM_TUNE_DEG_PER_S"));
            }
                //must be possible to tune with small numbers, as acceleration is often small compared to speed
            else if (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_ACC"))
            {
                _comboIncrement.Items.Add("0.1 " + _ResMan.GetString("OPTPM_TUNE_M_PER_S"));
                _comboIncrement.Items.Add("0.5 " + _ResMan.GetString("OPTPM_TUNE_M_PER_S"));
                _comboIncrement.Items.Add("1 " + _ResMan.GetString("OPTPM_TUNE_M_PER_S"));
                _comboIncrement.Items.Add("2 " + _ResMan.GetString("OPTPM_TUNE_M_PER_S"));
                _comboIncrement.Items.Add("5 " + _ResMan.GetString("OPTPM_TUNE_M_PER_S"));
            }
            else if (
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_PICK")) ||
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_PLACE")) ||
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_PICK_ACTIVATION")) ||
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_PLACE_ACTIVATION"))
                )
            {
                _comboIncrement.Items.Add("0.001 " + _ResMan.GetString("OPTPM_TUNE_S"));
                _comboIncrement.Items.Add("0.01 " + _ResMan.GetString("OPTPM_TUNE_S"));
                _comboIncrement.Items.Add("0.05 " + _ResMan.GetString("OPTPM_TUNE_S"));
                _comboIncrement.Items.Add("0.1 " + _ResMan.GetString("OPTPM_TUNE_S"));
                _comboIncrement.Items.Add("0.5 " + _ResMan.GetString("OPTPM_TUNE_S"));
                _comboIncrement.Items.Add("1 " + _ResMan.GetString("OPTPM_TUNE_S"));
            }
            else if (
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPX")) ||
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPY")) ||
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPZ")) ||
                (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_SIZE_Z"))
                )
            {
                _comboIncrement.Items.Add("0.1 " + _ResMan.GetString("OPTPM_TUNE_MM"));
                _comboIncrement.Items.Add("0.5 " + _ResMan.GetString("OPTPM_TUNE_MM"));
                _comboIncrement.Items.Add("1 " + _ResMan.GetString("OPTPM_TUNE_MM"));
                _comboIncrement.Items.Add("5 " + _ResMan.GetString("OPTPM_TUNE_MM"));
                _comboIncrement.Items.Add("10 " + _ResMan.GetString("OPTPM_TUNE_MM"));
            }
            else if (lviewPropertyTune[0].Text == _ResMan.GetString("OPTPM_TUNE_DISPANGLEZ"))
            {
                _comboIncrement.Items.Add("0.01 " + _ResMan.GetString("OPTPM_TUNE_DEGREES"));
                _comboIncrement.Items.Add("0.1 " + _ResMan.GetString("OPTPM_TUNE_DEGREES"));
                _comboIncrement.Items.Add("0.5 " + _ResMan.GetString("OPTPM_TUNE_DEGREES"));
                _comboIncrement.Items.Add("1 " + _ResMan.GetString("OPTPM_TUNE_DEGREES"));
                _comboIncrement.Items.Add("5 " + _ResMan.GetString("OPTPM_TUNE_DEGREES"));
            }
            // Gives a first step by default; the constructor then replaces it with the caller's
            // lastIndex.
            _comboIncrement.SelectedIndex = 0;

            // Shows the limits as derived, unrounded and formatted with the current culture.
            textBoxMin.Text = _min.ToString();
            textBoxMax.Text = _max.ToString();
            textBoxUnit.Text = lviewPropertyTune[3].Text;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Only one of the two parameter variables is used, chosen by _tuneSel, so the other keeps
        /// its starting value. The Z-size property is not written here; it goes through a yes/no
        /// message box and is written in OnApplyToLowerLayers.
        /// </summary>
        protected void mitemApply_Click(object sender, System.EventArgs e)
        {
            bool BeginMoveDialogResult = true;

            LastIndex = _comboIncrement.SelectedIndex;
            PMRC_WORK_AREA_TUNE_PARAMETER workAreaParameter = PMRC_WORK_AREA_TUNE_PARAMETER.PMRC_WORK_AREA_TUNE_SIZE_Z;
            PMRC_PRODUCT_TUNE_PARAMETER productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_UNDEFINED;

            //set the correct parameter to set. Either Product or WorkArea
            if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_DISPX"))
            {
                workAreaParameter = PMRC_WORK_AREA_TUNE_PARAMETER.PMRC_WORK_AREA_TUNE_OFFSET_OF_X;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_DISPY"))
            {
                workAreaParameter = PMRC_WORK_AREA_TUNE_PARAMETER.PMRC_WORK_AREA_TUNE_OFFSET_OF_Y;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_DISPZ"))
            {
                workAreaParameter = PMRC_WORK_AREA_TUNE_PARAMETER.PMRC_WORK_AREA_TUNE_OFFSET_OF_Z;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_DISPANGLEZ"))
            {
                workAreaParameter = PMRC_WORK_AREA_TUNE_PARAMETER.PMRC_WORK_AREA_TUNE_OFFSET_OF_ANGLE;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_SPEED"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_MAX_SPPED;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_ORISPEED"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_MAX_ORI_SPEED;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_ACC"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_ACC;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_PICK"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_DELAY_PICK;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_PLACE"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_DELAY_PLACE;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_SIZE_Z"))
            {
                // Clearing the flag skips the write and Dispose below, because the answer handler
                // does both once the user replies.
                BeginMoveDialogResult = false;

                GTPUMessageBox.Show(
                 this,
                 new MessageBoxEventHandler(this.OnApplyToLowerLayers),
                 string.Format("\n{0}", _ResMan.GetString("OPTPM_TUNE_APPLY_ON_LAYERS1")),
                 _ResMan.GetString("OPTPM_TUNE_APPLY_ON_LAYERS2"),
                 MessageBoxIcon.Question,
                 MessageBoxButtons.YesNo);
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_PICK_ACTIVATION"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_TIMEOUT_PICK;
            }
            else if (_tuneProperty == _ResMan.GetString("OPTPM_TUNE_PLACE_ACTIVATION"))
            {
                productParameter = PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_TIMEOUT_PLACE;
            }

            // If _tuneSel matches neither string, nothing is written but the dialog is still
            // closed.
            if (BeginMoveDialogResult)
            {
                //Tune workareas
                if (_tuneSel == _ResMan.GetString("OPTPM_TUNE_WORKAREA"))
                {
                    // The double tune value is narrowed to float for the project call.
                    _pmProject.SetWorkAreaTune(_index, (float)_tuneValue, _id, workAreaParameter);
                }
                else if (_tuneSel == _ResMan.GetString("OPTPM_TUNE_ITEM"))
                {
                    // The fourth argument is false on this path; only the Z-size answer handler
                    // can pass true.
                    _pmProject.SetProductTune(_index, (float)_tuneValue, _id, false, productParameter);
                }

                Dispose();
            }
        }

        /// <summary>
        /// Yes writes the Z-size tune with the fourth argument true and No writes it with false.
        /// Any other result writes nothing and leaves the dialog open. This path always uses the
        /// product setter, even when the dialog was opened for a work area.
        /// </summary>
        private void OnApplyToLowerLayers(object sender, MessageBoxEventArgs e)
        {
            bool isTunSizeZ = false;
            if (e.DialogResult == DialogResult.Yes)
            {
                isTunSizeZ = true;
            }

            if (e.DialogResult == DialogResult.Yes || e.DialogResult == DialogResult.No)
            {
                _pmProject.SetProductTune(_index, (float)_tuneValue, _id, isTunSizeZ, PMRC_PRODUCT_TUNE_PARAMETER.PMRC_PRODUCT_TUNE_SIZE_Z);
                Dispose();
            }
        }

        /// <summary>
        /// Any steps taken with plus or minus are discarded, since only Apply passes _tuneValue on.
        /// </summary>
        protected void mitemCancel_Click(object sender, System.EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// An item "0.5 mm" splits into "0.5" and "mm", so the step is 0.5. With value 1.0 and min
        /// 0.8, 0.5 is below the limit, so the error box appears and the value stays 1.0. The test
        /// is strict, so landing exactly on min is allowed.
        /// </summary>
        private void bMinus_Click(object sender, EventArgs e)
        {
            string IncrementStr = _comboIncrement.SelectedItem.ToString();
            char[] charseparator = new char[] { ' ' };
            string[] incr = IncrementStr.Split(charseparator);

            double increment = Convert.ToDouble(incr[0], System.Globalization.NumberFormatInfo.InvariantInfo);

            double nyttVarde = _tuneValue - increment;
            if (nyttVarde < _min)
            {
                GTPUMessageBox.Show(
                  this, null, _ResMan.GetString("OPTPM_TUNEVALUE_ERR_LIMIT"), _ResMan.GetString("OPTPM_TUNEVALUE_ERR_TITLE"), MessageBoxIcon.Error, MessageBoxButtons.OK);
                return;
            }
            _tuneValue = nyttVarde;
            // Rounding to three decimals affects only the label; _tuneValue keeps the unrounded
            // sum. The unit shown comes from the step item, not from the list row.
            tpsLabelValue.Text = System.Math.Round(_tuneValue, 3).ToString() + " " + incr[1];
        }

        /// <summary>
        /// Mirrors bMinus_Click against _max: with value 9.5, step 1 and max 10 the result 10.5 is
        /// refused, while a step of 0.5 reaching exactly 10 is accepted.
        /// </summary>
        private void bPlus_Click(object sender, EventArgs e)
        {
            string IncrementStr = _comboIncrement.SelectedItem.ToString();
            char[] charseparator = new char[] { ' ' };
            string[] incr = IncrementStr.Split(charseparator);

            double increment = Convert.ToDouble(incr[0], System.Globalization.NumberFormatInfo.InvariantInfo);
            double nyttVarde = _tuneValue + increment;
            if (nyttVarde > _max)
            {
                GTPUMessageBox.Show(
                this, null, _ResMan.GetString("OPTPM_TUNEVALUE_ERR_LIMIT"), _ResMan.GetString("OPTPM_TUNEVALUE_ERR_TITLE"), MessageBoxIcon.Error, MessageBoxButtons.OK);
                return;
            }
            _tuneValue = nyttVarde;
            tpsLabelValue.Text = System.Math.Round(_tuneValue, 3).ToString() + " " + incr[1];
        }

        #endregion
    }

}
