/*
 * A WinForms user control that shows and edits the two counter channels and the input filter of a
 * module by sending CFProtocol get and set calls through the CIO object it is given. The
 * constructor builds the controls and, in auto-config online mode, disables the ones that write
 * configuration. LoadCntConfig, called directly or through UpdateTT, reads the module's state into
 * the controls and then sets the activated flag. Once that flag is set, user events send new
 * settings, and most handlers read the value back so the control shows what the module holds.
 * ReadCnt refreshes the count boxes each time it is called. Most calls are skipped when gIO.TT is
 * 0x51.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The per-channel handlers put their controls into two-element arrays indexed by channel, so
    /// every loop over gIO.module.cfCh needs cfCh to be at most 2.
    /// </summary>
    public class i7080Ctrl : UserControl
    {
        /// <summary>
        /// Designer-created child controls, built and laid out in InitializeComponent. The Tag
        /// values "0" and "1" on the per-channel buttons, check boxes and combo boxes give the
        /// channel index that the shared handlers parse.
        /// </summary>
        TextBox txtCnt0;
        CheckBox ckCh0;
        Button btnClr0;
        ComboBox cboSignal0;
        TextBox txtMax0;
        TextBox txtPreset0;
        Button btnSetCF0;
        Button btnSetCF1;
        TextBox txtPreset1;
        TextBox txtMax1;
        ComboBox cboSignal1;
        Button btnClr1;
        CheckBox ckCh1;
        TextBox txtCnt1;
        Panel panel1;
        TrackBar tkWidth1;
        TrackBar tkWidth0;
        TrackBar tkVoltage1;
        TrackBar tkVoltage0;
        CheckBox ckEnableFilter;
        Button btnFilter;
        TextBox txtWidth1;
        TextBox txtWidth0;
        TextBox txtLevelV1;
        TextBox txtLevelV0;
        Label lbLoWidth;
        Label lbHiWidth;
        Label lbLoLevel;
        Label lbHiLevel;
        ComboBox cboGateMode;
        Label lbGateMode;
        Label lbSignal;
        Label lbPreset;
        Label lbMax;
        Label lbCntValue;
        Label lbV0;
        Label lbUs1;
        Label lbUs0;
        Label lbV1;
        Label lbCH0;
        Label lbCH1;

        #region "variable"
        private System.ComponentModel.IContainer components = null;
        private CIO gIO;
        private byte[] enBit;
        /// <summary>
        /// Set from the constructor argument. It is checked together with gIO.isOffline, and the
        /// auto-config lock applies only when both are false.
        /// </summary>
        private bool OffLineFlag = false;//set by Form Load
        private AutoConfigStruct offlineConfig = new AutoConfigStruct();
        /// <summary>
        /// When true, GetCntStatus does nothing, so the enable check boxes are not read from the
        /// module.
        /// </summary>
        private bool isFreq = false;
        /// <summary>
        /// Gates every handler that writes to the module. It is cleared while the code changes
        /// controls itself, so the change events this raises do not send commands back.
        /// </summary>
        private bool activated = false;//wait for tt initialized
        public string assemName = String.Empty;
        public string assemVer = String.Empty;
        private static short useTT = -1;
        #endregion

        // Constructor 
        public i7080Ctrl(CIO io, bool ifOffline)
        {
            //get version
            System.Reflection.AssemblyName name = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            this.assemName = name.Name;
            this.assemVer = name.Version.ToString();

            // InitializeComponent must run before InitUI, because InitUI changes the Enabled state
            // of the controls it creates.
            this.gIO = io;
            this.OffLineFlag = ifOffline;
            InitializeComponent();
            // One byte per counter channel, filled by GetCntStatus with the raw enable value read
            // from the module.
            this.enBit = new byte[io.module.cfCh];
            InitUI();
        }

        //init UI
        private void InitUI()
        {
            // Auto-config applies only when the module requests it and neither this control nor
            // the CIO is offline. The clear buttons and the filter track bars are left enabled
            // here.
            if (gIO.module.autoConfig && !OffLineFlag && !gIO.isOffline)
            {
                cboGateMode.Enabled = false;
                ckCh0.Enabled = false;
                ckCh1.Enabled = false;
                cboSignal0.Enabled = false;
                cboSignal1.Enabled = false;
                btnSetCF0.Enabled = false;
                btnSetCF1.Enabled = false;
                btnFilter.Enabled = false;
            }
        } // init UI

        /// <summary>
        /// called by main form unload
        /// </summary>
        public void Release()
        {
            // Clearing the flag first stops handlers from sending commands while the child
            // controls are torn down. Component.Dispose() then calls Dispose(true) below.
            this.activated = false;
            base.Dispose();
        }

        /// <summary>
        /// Get Counter Config from module
        /// </summary>
        public void LoadCntConfig()
        {
            // Reads the gate mode first, then for each channel its input mode, preset and max, and
            // enable state, then the filter flag and filter levels. Setting the gate mode's
            // SelectedIndex raises its change event, which is ignored until activated is set at
            // the end. The per-channel arrays used below need cfCh to be at most 2.
            GetCFGateMode();
            for (short i = 0; i < gIO.module.cfCh; i++)
            {
                //get signal mode
                GetInputMode(i);
                //get preset, max value
                GetCntConfig(i);
                //get enable status
                GetCntStatus(i);
            }
            //get enable filter
            GetCntFilter();
            //get min width and high/low level voltage
            GetFilterSettings();
            // From here on, user edits are sent to the module.
            this.activated = true;
        }// get counter config

        /// <summary>
        /// Read Counter Data
        /// </summary>
        public void ReadCnt()
        {
            Int16 e;
            Int32 cnt;
            TextBox[] txtCntVal = new TextBox[2]{
                this.txtCnt0,
                this.txtCnt1
            };
            // Updates each channel's box only when the read returns 0. A failed read leaves the
            // previous text in place.
            for (Int16 i = 0; i < gIO.module.cfCh; i++)
            {
                e = 0;
                cnt = 0;
                CmdDebug debug = new CmdDebug("Read Counter Frequency " + i);
                // A moduleType of -1 always requests mode 2. Otherwise gIO.FF & 3 keeps only the
                // low two bits, so the mode passed is 0 to 3. For example, FF 0x07 gives 3.
                if ( gIO.module.moduleType == -1)  
                    e = CFProtocol.GetCounter_Freq_CF(gIO, ref debug, i, 2, ref cnt);
                else 
                    e = CFProtocol.GetCounter_Freq_CF(gIO, ref debug, i, (short)(gIO.FF & 3), ref cnt);

                if (e == 0)
                {
                    // Shows decimal and eight-digit hex. For example, cnt 255 gives "255
                    // [000000FF]", and cnt -1 gives "-1 [FFFFFFFF]".
                    txtCntVal[i].Text = String.Format("{0} [{1:X8}]", cnt, cnt);
                }
            }
        }//ReadCnt

        /// <summary>
        /// Counter Gate Mode Changed
        /// </summary>
        private void cboGateMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            short e1;
            CmdDebug debug;
            if (this.activated)
            {
                // When TT is 0x51, selecting a gate mode sends nothing.
                if (gIO.TT != 0x51)
                {
                    e1 = 0;
                    debug = new CmdDebug("Set Counter Gate Mode");
                    e1 = CFProtocol.SetGateMode_CF(gIO, ref debug, (short)this.cboGateMode.SelectedIndex);
                    // Reading back puts the combo box on the mode the module reports. The
                    // selection the user made is not kept.
                    GetCFGateMode();
                }
            }
        } // cboGateMode_SelectedIndexChanged

        /// <summary>
        /// get gate mode
        /// </summary>
        private void GetCFGateMode()
        {
            if (gIO.TT != 0x51)
            {
                short e = 0;
                short mode = 0;
                CmdDebug deb = new CmdDebug("Get Counter Gate Mode");
                e = CFProtocol.GetGateMode_CF(gIO, ref deb, ref mode);
                // The module's value becomes the list index directly: 0 Low Active, 1 High Active,
                // 2 None. It must therefore be -1 to 2.
                cboGateMode.SelectedIndex = mode;
            }
        }

        /// <summary>
        /// clear counter value
        /// </summary>
        private void ClearCntVal(object sender, EventArgs e)
        {
            short e1, index;
            CmdDebug debug;
            if (this.activated)
            {
                if (gIO.TT != 0x51)
                {
                    e1 = 0;
                    // The button's Tag holds the channel: btnClr0 is "0" and btnClr1 is "1".
                    index = short.Parse(((Button)sender).Tag.ToString());
                    debug = new CmdDebug("Clear Counter " + index);
                    e1 = CFProtocol.ClearCounter_CF(gIO, ref debug, index);
                }
            }
        } // ClearCntVal

        /// <summary>
        /// set counter preset and max value
        /// </summary>
        private void SetCntConfig(object sender, EventArgs e)
        {
            short e1 = 0;
            // The channel comes from the Set button's Tag. This parse runs even when activated is
            // false.
            short i = short.Parse(((Button)sender).Tag.ToString());
            CmdDebug cd;
            if (this.activated)
            {
                if (gIO.TT != 0x51)
                {
                    TextBox[] txtPreset = new TextBox[2]{
                        this.txtPreset0,
                        this.txtPreset1
                    };
                    TextBox[] txtMax = new TextBox[2]{
                        this.txtMax0,
                        this.txtMax1
                    };
                    UInt32 preset, max;
                    // TryParse rejects blanks, negative numbers and values above 4294967295. If
                    // either box fails, nothing is sent, so preset and max are never sent apart.
                    if (!UInt32.TryParse(txtPreset[i].Text, out preset) || !UInt32.TryParse(txtMax[i].Text, out max))
                        return;
                    // The preset is written before the max value. The results are not read back,
                    // so the boxes keep what the user typed.
                    cd = new CmdDebug("Set Preset Value " + i);
                    e1 = CFProtocol.SetPresetCounterValue_CF(gIO, ref cd, i, preset);

                    cd = new CmdDebug("Set Max Value " + i);
                    e1 = CFProtocol.SetMaxCounter_CF(gIO, ref cd, i, max);
                }
            }
        } // SetCntConfig

        /// <summary>
        /// enable counter
        /// </summary>
        private void EnableCounterStatus(object sender, EventArgs e)
        {
            short e1 = 0;
            short i;
            CmdDebug cd;
            if (this.activated)
            {
                i = short.Parse(((CheckBox)sender).Tag.ToString());
                if (gIO.TT != 0x51)
                {
                    CheckBox[] ckBox = new CheckBox[2]{
                        this.ckCh0,
                        this.ckCh1
                    };
                    cd = new CmdDebug("EnableCntStatus " + i);
                    // When Click is raised, the check box already shows its toggled state, so
                    // Checked is the state the user wants. It is sent as 1 or 0.
                    if (ckBox[i].Checked)
                        e1 = CFProtocol.SetCounterStatus_CF(gIO, ref cd, i, 1);
                    else
                        e1 = CFProtocol.SetCounterStatus_CF(gIO, ref cd, i, 0);

                    // The read-back runs only when the write returns 0. After a failed write, the
                    // box keeps the user's toggle.
                    if (e1 == 0)
                        GetCntStatus(i);
                }
            }
        }// EnableCounterStatus    


        /// <summary>
        /// get counter status
        /// </summary>
        private void GetCntStatus(short chIndex)
        {
            // In frequency mode, neither the check box nor enBit is touched.
            if (this.isFreq == false)
            {
                short e = 0;
                short en = 0;
                CheckBox[] ckBox = new CheckBox[2]{
                    this.ckCh0,
                    this.ckCh1
                };
                CmdDebug deb = new CmdDebug("GetEnableCntStatus " + chIndex);
                e = CFProtocol.GetCounterStatus_CF(gIO, ref deb, chIndex, ref en);
                // On a failed read, enBit and the check box keep their old values. Any positive
                // value counts as enabled.
                if (e == 0)
                {
                    this.enBit[chIndex] = (byte)en;
                    if (en > 0)
                        ckBox[chIndex].Checked = true;
                    else
                        ckBox[chIndex].Checked = false;
                }
            }
        }// GetCntStatus

        /// <summary>
        /// get counter config
        /// </summary>
        private void GetCntConfig(short chIndex)
        {
            short e = 0;
            CmdDebug deb = new CmdDebug("Get Input Signal " + chIndex);
            TextBox[] txtPreset;
            UInt32 val;
            TextBox[] txtMax;
            UInt32 maxVal;
            // When TT is 0x51, the preset and max boxes are not filled. Each box is updated only
            // when its own read returns 0.
            if (gIO.TT != 0x51)
            {
                txtPreset = new TextBox[2]{
                    this.txtPreset0,
                    this.txtPreset1
                };
                val = 0;
                deb = new CmdDebug("Get Preset Value " + chIndex);
                e = CFProtocol.GetPresetCounterValue_CF(gIO, ref deb, chIndex, ref val);
                if (e == 0)
                    txtPreset[chIndex].Text = val.ToString();
                txtMax = new TextBox[2]{
                    this.txtMax0,
                    this.txtMax1
                };
                maxVal = 0;
                deb = new CmdDebug("Get Max Value " + chIndex);
                e = CFProtocol.GetMaxCounter_CF(gIO, ref deb, chIndex, ref maxVal);
                if (e == 0)
                    txtMax[chIndex].Text = maxVal.ToString();
            }
        } // GetCntConfig

        /// <summary>
        /// isFreq
        /// </summary>
        public bool FrequencyMode
        {
            get { return this.isFreq; }
            set { this.isFreq = value; }
        }

        /// <summary>
        /// update TT
        /// </summary>
        public void UpdateTT(Byte tt)
        {
            try
            {
                // Cleared for the whole update so that the Enabled changes and the reload below do
                // not trigger writes. It is set again at the end and in the catch block.
                this.activated = false;
                // With TT 0x51, the configuration controls are always disabled and no config is
                // reloaded. The auto-config case also locks the filter button and the voltage
                // bars.
                if (tt == 0x51)
                {
                    if (gIO.module.autoConfig && !OffLineFlag && !gIO.isOffline)
                    {
                        cboGateMode.Enabled = false;
                        ckCh0.Enabled = false;
                        ckCh1.Enabled = false;

                        btnClr0.Enabled = false;
                        btnClr1.Enabled = false;

                        btnSetCF0.Enabled = false;
                        btnSetCF1.Enabled = false;

                        tkWidth0.Enabled = false;
                        tkWidth1.Enabled = false;
                        ckEnableFilter.Enabled = false;
                        btnFilter.Enabled = false;

                        tkVoltage0.Enabled = false;
                        tkVoltage1.Enabled = false;
                        tkWidth0.Enabled = false;
                        tkWidth1.Enabled = false;
                    }
                    else
                    {
                        cboGateMode.Enabled = false;
                        ckCh0.Enabled = false;
                        ckCh1.Enabled = false;

                        btnClr0.Enabled = false;
                        btnClr1.Enabled = false;

                        btnSetCF0.Enabled = false;
                        btnSetCF1.Enabled = false;

                        ckEnableFilter.Enabled = false;

                        tkWidth0.Enabled = false;
                        tkWidth1.Enabled = false;
                    }
                }
                else
                {
                    // The auto-config lock leaves the clear buttons in whatever state they had. In
                    // the other branch, btnFilter and the voltage bars are not changed here and
                    // keep the state InitUI or an earlier call gave them.
                    if (gIO.module.autoConfig && !OffLineFlag && !gIO.isOffline)
                    {
                        cboGateMode.Enabled = false;
                        ckCh0.Enabled = false;
                        ckCh1.Enabled = false;

                        btnSetCF0.Enabled = false;
                        btnSetCF1.Enabled = false;

                        tkWidth0.Enabled = false;
                        tkWidth1.Enabled = false;
                        ckEnableFilter.Enabled = false;
                        btnFilter.Enabled = false;

                        tkVoltage0.Enabled = false;
                        tkVoltage1.Enabled = false;
                        tkWidth0.Enabled = false;
                        tkWidth1.Enabled = false;
                    }
                    else
                    {
                        cboGateMode.Enabled = true;
                        ckCh0.Enabled = true;
                        ckCh1.Enabled = true;

                        btnClr0.Enabled = true;
                        btnClr1.Enabled = true;

                        btnSetCF0.Enabled = true;
                        btnSetCF1.Enabled = true;

                        tkWidth0.Enabled = true;
                        tkWidth1.Enabled = true;
                        ckEnableFilter.Enabled = true;

                    }
                    // Reloads every setting into the controls. This sets activated to true before
                    // this method does.
                    LoadCntConfig();
                }
                useTT = tt;
                this.activated = true;
            }
            catch (Exception ex)
            {
                // Handlers are re-enabled even after a failure, so the control stays usable. The
                // error only goes to the console.
                this.activated = true;
                System.Console.WriteLine("Exception at OnUpdateIO of i7080Ctrl.dll" + ex.Message);
            }
        }


        /// <summary>
        /// Level Voltage low track bar track
        /// </summary>
        private void tkVoltage0_ValueChanged(object sender, EventArgs e)
        {
            // The bar's range is 0 to 50 in tenths of a volt. For example, 37 shows as 3.7, and 50
            // shows as 5.0.
            this.txtLevelV0.Text = String.Format("{0}", Utility.Float2Str(tkVoltage0.Value / 10f, 1, 1));
        }

        /// <summary>
        /// Level Voltage high track bar track
        /// </summary>
        private void tkVoltage1_ValueChanged(object sender, EventArgs e)
        {
            this.txtLevelV1.Text = String.Format("{0}", Utility.Float2Str(tkVoltage1.Value / 10f, 1, 1));
        }

        /// <summary>
        /// low level minimum signal width track
        /// </summary>
        private void tkWidth0_ValueChanged(object sender, EventArgs e)
        {
            // The width bars run from 2 to 65535, and the box shows the raw bar value.
            this.txtWidth0.Text = String.Format("{0}", tkWidth0.Value);
        }
        /// <summary>
        /// high level minimum signal width track
        /// </summary>
        private void tkWidth1_ValueChanged(object sender, EventArgs e)
        {
            this.txtWidth1.Text = String.Format("{0}", tkWidth1.Value);
        }

        /// <summary>
        /// set filter settings
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            Int16 Err = 0;
            float hiVolt, loVolt;
            uint loWidth = 0, hiWidth = 0;
            // The voltages are always parsed. The widths are parsed only when TT is not 0x51. Any
            // parse failure returns before a command is sent.
            try
            {
                hiVolt = Utility.Str2Float(this.txtLevelV1.Text);
                loVolt = Utility.Str2Float(this.txtLevelV0.Text);
                if (gIO.TT != 0x51)
                {
                    loWidth = Convert.ToUInt32(this.txtWidth0.Text);
                    hiWidth = Convert.ToUInt32(this.txtWidth1.Text);
                }
            }
            catch (Exception)
            {
                return;
            }
            CmdDebug debug = new CmdDebug("Set High Level Voltage ");
            // Index 1 is the high level and index 0 is the low level. Both voltages are sent
            // before either width.
            Err = CFProtocol.SetTriggerLevelVolt_CF(this.gIO, ref debug, 1, hiVolt);
            debug = new CmdDebug("Set Low Level Voltage ");
            Err = CFProtocol.SetTriggerLevelVolt_CF(this.gIO, ref debug, 0, loVolt);
            if (gIO.TT != 0x51)
            {
                debug = new CmdDebug("Set Low Level Minimum Signal Width");
                Err = CFProtocol.SetMinSignalWidth_CF(this.gIO, ref debug, 0, loWidth);
                debug = new CmdDebug("Set High Level Minimum Signal Width");
                Err = CFProtocol.SetMinSignalWidth_CF(this.gIO, ref debug, 1, hiWidth);
            }
            // Reading back puts the text boxes and bars on the values the module now holds.
            GetFilterSettings();
        }

        /// <summary>
        /// get filter settings
        /// </summary>
        private void GetFilterSettings()
        {
            float hiVolt = 0, LoVolt = 0;
            uint hiWidth = 0, LoWidth = 0;
            short e;

            //get low level voltage
            CmdDebug deb = new CmdDebug("Get Low Level Voltage ");
            // The read result is not checked. If the read fails, LoVolt stays 0, so the control
            // shows 0.0 V.
            e = CFProtocol.GetTriggerLevelVolt_CF(this.gIO, ref deb, 0, ref LoVolt);
            this.txtLevelV0.Text = String.Format("{0}", Utility.Float2Str(LoVolt, 1, 1));
            // Volts become bar tenths by truncation. For example, 2.5 gives 25 and 2.49 gives 24.
            // Setting Value raises ValueChanged when it differs, and that rewrites the text box
            // from the bar.
            SetTrackValue(tkVoltage0, (int)(LoVolt * 10));

            //get high level voltage
            deb = new CmdDebug("Get High Level Voltage ");
            e = CFProtocol.GetTriggerLevelVolt_CF(this.gIO, ref deb, 1, ref hiVolt);
            this.txtLevelV1.Text = String.Format("{0}", Utility.Float2Str(hiVolt, 1, 1));
            SetTrackValue(tkVoltage1, (int)(hiVolt * 10));

            // When TT is 0x51, the width boxes and bars keep their previous values.
            if (gIO.TT != 0x51)
            {
                //get low level min signal width
                deb = new CmdDebug("Get Low Level Minimum Signal Width");
                e = CFProtocol.GetMinSignalWidth_CF(this.gIO, ref deb, 0, ref LoWidth);
                this.txtWidth0.Text = String.Format("{0}", LoWidth);
                // A width outside the bar's 2 to 65535 range is clamped on the bar. For example, 1
                // shows the bar at 2, and 70000 shows it at 65535.
                SetTrackValue(tkWidth0, (int)LoWidth);

                //get high level min signal width
                deb = new CmdDebug("Get High Level Minimum Signal Width");
                e = CFProtocol.GetMinSignalWidth_CF(this.gIO, ref deb, 1, ref hiWidth);
                this.txtWidth1.Text = String.Format("{0}", hiWidth);
                SetTrackValue(tkWidth1, (int)hiWidth);
            }
        }

        /// <summary>
        /// show a value read from the module on a track bar, held within the bar's range
        /// </summary>
        private static void SetTrackValue(TrackBar tk, int value)
        {
            // TrackBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so the
            // value is clamped first. With range 0 to 50, a value of 60 sets the bar to 50, and -3
            // sets it to 0.
            tk.Value = Math.Max(tk.Minimum, Math.Min(tk.Maximum, value));
        }

        /// <summary>
        /// enable filter
        /// </summary>
        private void ckEnableFilter_Click(object sender, EventArgs e)
        {
            short Filter = 0;
            short Err = 0;
            if (this.activated)
            {
                // The box has already toggled when Click is raised, so its state is sent as 1 or 0
                // without reading back.
                if (ckEnableFilter.Checked == true)
                    Filter = 1;
                else
                    Filter = 0;
                CmdDebug debug = new CmdDebug("Enable Counter Filter Status");
                Err = CFProtocol.SetFilterStatus_CF(this.gIO, ref debug, Filter);
            }
        }

        /// <summary>
        /// get enable filter
        /// </summary>
        private void GetCntFilter()
        {
            short Filter = 0;
            short Err = 0;
            CmdDebug debug = new CmdDebug("Enable Counter Filter Status");
            Err = CFProtocol.GetFilterStatus_CF(this.gIO, ref debug, ref Filter);
            // Only the value 1 checks the box. Any other value unchecks it, and so does a failed
            // read, because Filter stays 0. Setting Checked in code does not raise Click, so
            // nothing is sent back.
            if (Filter == 1)
                ckEnableFilter.Checked = true;
            else
                ckEnableFilter.Checked = false;
        }

        /// <summary>
        /// get input mode
        /// </summary>
        private void GetInputMode(short chIndex)
        {
            // Setting the combo boxes raises ConfigInputSignal, which this flag makes a no-op. The
            // method always ends with activated true, even if it was false when called.
            activated = false;
            short e = 0;
            ComboBox[] cboSignal = new ComboBox[2]{
                this.cboSignal0,
                this.cboSignal1
            };
            short mode = 0;
            CmdDebug deb = new CmdDebug("Get Input Signal " + chIndex);
            e = CFProtocol.GetInputSignalMode_CF(gIO, ref deb, chIndex, ref mode);

            // The single mode value sets both channels' combo boxes, not only chIndex's: 0 is
            // TTL/TTL, 1 is Photo/Photo, 2 is TTL/Photo and 3 is Photo/TTL. Any other value leaves
            // both selections unchanged.
            switch (mode)
            {
                case 0:
                    cboSignal[0].SelectedIndex = 0;
                    cboSignal[1].SelectedIndex = 0;
                    break;
                case 1:
                    cboSignal[0].SelectedIndex = 1;
                    cboSignal[1].SelectedIndex = 1;
                    break;
                case 2:
                    cboSignal[0].SelectedIndex = 0;
                    cboSignal[1].SelectedIndex = 1;
                    break;
                case 3:
                    cboSignal[0].SelectedIndex = 1;
                    cboSignal[1].SelectedIndex = 0;
                    break;
            }
            activated = true;
        }// GetInputMode

        /// <summary>
        /// config input mapping signal
        /// </summary>
        private void ConfigInputSignal(object sender, EventArgs e)
        {
            short e1 = 0;
            if (this.activated)
            {
                short cfMode = 0;
                short idx = short.Parse(((ComboBox)sender).Tag.ToString());
                ComboBox[] cbo = new ComboBox[2]{
                    this.cboSignal0,
                    this.cboSignal1
                };
                // This is the inverse of the mapping in GetInputMode. For example, CH0 TTL (0)
                // with CH1 Photo (1) gives mode 2. If either box has no selection (-1), cfMode
                // stays 0.
                if (cbo[0].SelectedIndex == 0 && cbo[1].SelectedIndex == 0)//TTL,TTL no map
                    cfMode = 0;
                else if (cbo[0].SelectedIndex == 1 && cbo[1].SelectedIndex == 1)//photo, photo no map
                    cfMode = 1;
                else if (cbo[0].SelectedIndex == 0 && cbo[1].SelectedIndex == 1)//TTL toCLK SPTR or SPTR LP
                    cfMode = 2;
                else if (cbo[0].SelectedIndex == 1 && cbo[1].SelectedIndex == 0)//SPTR toCLK SPTR or TTL toCLK LP
                    cfMode = 3;

                //set input
                CmdDebug debug = new CmdDebug("Set Input Signal " + idx);
                // The combined mode is sent for the channel whose box changed. Reading it back
                // then resets both boxes to the module's state.
                e1 = CFProtocol.SetInputSignalMode_CF(this.gIO, ref debug, idx, cfMode);
                GetInputMode(idx);
            }
        }


        /// <summary>
        ///Component Designer generated code
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCnt0 = new System.Windows.Forms.TextBox();
            this.ckCh0 = new System.Windows.Forms.CheckBox();
            this.btnClr0 = new System.Windows.Forms.Button();
            this.cboSignal0 = new System.Windows.Forms.ComboBox();
            this.txtMax0 = new System.Windows.Forms.TextBox();
            this.txtPreset0 = new System.Windows.Forms.TextBox();
            this.btnSetCF0 = new System.Windows.Forms.Button();
            this.btnSetCF1 = new System.Windows.Forms.Button();
            this.txtPreset1 = new System.Windows.Forms.TextBox();
            this.txtMax1 = new System.Windows.Forms.TextBox();
            this.cboSignal1 = new System.Windows.Forms.ComboBox();
            this.btnClr1 = new System.Windows.Forms.Button();
            this.ckCh1 = new System.Windows.Forms.CheckBox();
            this.txtCnt1 = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbUs1 = new System.Windows.Forms.Label();
            this.lbUs0 = new System.Windows.Forms.Label();
            this.lbV1 = new System.Windows.Forms.Label();
            this.lbV0 = new System.Windows.Forms.Label();
            this.lbLoWidth = new System.Windows.Forms.Label();
            this.lbHiWidth = new System.Windows.Forms.Label();
            this.lbLoLevel = new System.Windows.Forms.Label();
            this.lbHiLevel = new System.Windows.Forms.Label();
            this.ckEnableFilter = new System.Windows.Forms.CheckBox();
            this.btnFilter = new System.Windows.Forms.Button();
            this.txtWidth1 = new System.Windows.Forms.TextBox();
            this.txtWidth0 = new System.Windows.Forms.TextBox();
            this.txtLevelV1 = new System.Windows.Forms.TextBox();
            this.txtLevelV0 = new System.Windows.Forms.TextBox();
            this.tkWidth1 = new System.Windows.Forms.TrackBar();
            this.tkWidth0 = new System.Windows.Forms.TrackBar();
            this.tkVoltage1 = new System.Windows.Forms.TrackBar();
            this.tkVoltage0 = new System.Windows.Forms.TrackBar();
            this.cboGateMode = new System.Windows.Forms.ComboBox();
            this.lbGateMode = new System.Windows.Forms.Label();
            this.lbSignal = new System.Windows.Forms.Label();
            this.lbPreset = new System.Windows.Forms.Label();
            this.lbMax = new System.Windows.Forms.Label();
            this.lbCntValue = new System.Windows.Forms.Label();
            this.lbCH0 = new System.Windows.Forms.Label();
            this.lbCH1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtCnt0
            // 
            this.txtCnt0.Location = new System.Drawing.Point(129, 72);
            this.txtCnt0.Name = "txtCnt0";
            this.txtCnt0.Size = new System.Drawing.Size(126, 23);
            this.txtCnt0.TabIndex = 1;
            this.txtCnt0.Tag = "0";
            // 
            // ckCh0
            // 
            this.ckCh0.Location = new System.Drawing.Point(4, 75);
            this.ckCh0.Name = "ckCh0";
            this.ckCh0.Size = new System.Drawing.Size(63, 19);
            this.ckCh0.TabIndex = 2;
            this.ckCh0.Tag = "0";
            this.ckCh0.Text = "CH:0";
            this.ckCh0.Click += new System.EventHandler(this.EnableCounterStatus);
            // 
            // btnClr0
            // 
            this.btnClr0.Location = new System.Drawing.Point(261, 72);
            this.btnClr0.Name = "btnClr0";
            this.btnClr0.Size = new System.Drawing.Size(45, 22);
            this.btnClr0.TabIndex = 3;
            this.btnClr0.Tag = "0";
            this.btnClr0.Text = "Clear";
            this.btnClr0.Click += new System.EventHandler(this.ClearCntVal);
            // 
            // cboSignal0
            // 
            this.cboSignal0.Items.Add("TTL");
            this.cboSignal0.Items.Add("Photo");
            this.cboSignal0.Location = new System.Drawing.Point(64, 71);
            this.cboSignal0.Name = "cboSignal0";
            this.cboSignal0.Size = new System.Drawing.Size(59, 23);
            this.cboSignal0.TabIndex = 4;
            this.cboSignal0.Tag = "0";
            this.cboSignal0.SelectedIndexChanged += new System.EventHandler(this.ConfigInputSignal);
            // 
            // txtMax0
            // 
            this.txtMax0.Location = new System.Drawing.Point(172, 174);
            this.txtMax0.Name = "txtMax0";
            this.txtMax0.Size = new System.Drawing.Size(74, 23);
            this.txtMax0.TabIndex = 5;
            // 
            // txtPreset0
            // 
            this.txtPreset0.Location = new System.Drawing.Point(64, 174);
            this.txtPreset0.Name = "txtPreset0";
            this.txtPreset0.Size = new System.Drawing.Size(74, 23);
            this.txtPreset0.TabIndex = 6;
            // 
            // btnSetCF0
            // 
            this.btnSetCF0.Location = new System.Drawing.Point(261, 174);
            this.btnSetCF0.Name = "btnSetCF0";
            this.btnSetCF0.Size = new System.Drawing.Size(45, 25);
            this.btnSetCF0.TabIndex = 7;
            this.btnSetCF0.Tag = "0";
            this.btnSetCF0.Text = "Set";
            this.btnSetCF0.Click += new System.EventHandler(this.SetCntConfig);
            // 
            // btnSetCF1
            // 
            this.btnSetCF1.Location = new System.Drawing.Point(261, 205);
            this.btnSetCF1.Name = "btnSetCF1";
            this.btnSetCF1.Size = new System.Drawing.Size(45, 23);
            this.btnSetCF1.TabIndex = 14;
            this.btnSetCF1.Tag = "1";
            this.btnSetCF1.Text = "Set";
            this.btnSetCF1.Click += new System.EventHandler(this.SetCntConfig);
            // 
            // txtPreset1
            // 
            this.txtPreset1.Location = new System.Drawing.Point(64, 205);
            this.txtPreset1.Name = "txtPreset1";
            this.txtPreset1.Size = new System.Drawing.Size(74, 23);
            this.txtPreset1.TabIndex = 13;
            // 
            // txtMax1
            // 
            this.txtMax1.Location = new System.Drawing.Point(172, 203);
            this.txtMax1.Name = "txtMax1";
            this.txtMax1.Size = new System.Drawing.Size(74, 23);
            this.txtMax1.TabIndex = 12;
            // 
            // cboSignal1
            // 
            this.cboSignal1.Items.Add("TTL");
            this.cboSignal1.Items.Add("Photo");
            this.cboSignal1.Location = new System.Drawing.Point(64, 100);
            this.cboSignal1.Name = "cboSignal1";
            this.cboSignal1.Size = new System.Drawing.Size(59, 23);
            this.cboSignal1.TabIndex = 11;
            this.cboSignal1.Tag = "1";
            this.cboSignal1.SelectedIndexChanged += new System.EventHandler(this.ConfigInputSignal);
            // 
            // btnClr1
            // 
            this.btnClr1.Location = new System.Drawing.Point(261, 99);
            this.btnClr1.Name = "btnClr1";
            this.btnClr1.Size = new System.Drawing.Size(45, 23);
            this.btnClr1.TabIndex = 10;
            this.btnClr1.Tag = "1";
            this.btnClr1.Text = "Clear";
            this.btnClr1.Click += new System.EventHandler(this.ClearCntVal);
            // 
            // ckCh1
            // 
            this.ckCh1.Location = new System.Drawing.Point(4, 100);
            this.ckCh1.Name = "ckCh1";
            this.ckCh1.Size = new System.Drawing.Size(63, 19);
            this.ckCh1.TabIndex = 9;
            this.ckCh1.Tag = "1";
            this.ckCh1.Text = "CH:1";
            this.ckCh1.Click += new System.EventHandler(this.EnableCounterStatus);
            // 
            // txtCnt1
            // 
            this.txtCnt1.Location = new System.Drawing.Point(129, 100);
            this.txtCnt1.Name = "txtCnt1";
            this.txtCnt1.Size = new System.Drawing.Size(126, 23);
            this.txtCnt1.TabIndex = 8;
            this.txtCnt1.Tag = "1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lbUs1);
            this.panel1.Controls.Add(this.lbUs0);
            this.panel1.Controls.Add(this.lbV1);
            this.panel1.Controls.Add(this.lbV0);
            this.panel1.Controls.Add(this.lbLoWidth);
            this.panel1.Controls.Add(this.lbHiWidth);
            this.panel1.Controls.Add(this.lbLoLevel);
            this.panel1.Controls.Add(this.lbHiLevel);
            this.panel1.Controls.Add(this.ckEnableFilter);
            this.panel1.Controls.Add(this.btnFilter);
            this.panel1.Controls.Add(this.txtWidth1);
            this.panel1.Controls.Add(this.txtWidth0);
            this.panel1.Controls.Add(this.txtLevelV1);
            this.panel1.Controls.Add(this.txtLevelV0);
            this.panel1.Controls.Add(this.tkWidth1);
            this.panel1.Controls.Add(this.tkWidth0);
            this.panel1.Controls.Add(this.tkVoltage1);
            this.panel1.Controls.Add(this.tkVoltage0);
            this.panel1.Location = new System.Drawing.Point(312, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(339, 294);
            // 
            // lbUs1
            // 
            this.lbUs1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbUs1.Location = new System.Drawing.Point(303, 198);
            this.lbUs1.Name = "lbUs1";
            this.lbUs1.Size = new System.Drawing.Size(30, 16);
            this.lbUs1.Text = "us";
            // 
            // lbUs0
            // 
            this.lbUs0.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbUs0.Location = new System.Drawing.Point(304, 138);
            this.lbUs0.Name = "lbUs0";
            this.lbUs0.Size = new System.Drawing.Size(30, 16);
            this.lbUs0.Text = "us";
            // 
            // lbV1
            // 
            this.lbV1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbV1.Location = new System.Drawing.Point(307, 78);
            this.lbV1.Name = "lbV1";
            this.lbV1.Size = new System.Drawing.Size(21, 16);
            this.lbV1.Text = "V";
            // 
            // lbV0
            // 
            this.lbV0.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lbV0.Location = new System.Drawing.Point(307, 18);
            this.lbV0.Name = "lbV0";
            this.lbV0.Size = new System.Drawing.Size(21, 16);
            this.lbV0.Text = "V";
            // 
            // lbLoWidth
            // 
            this.lbLoWidth.Location = new System.Drawing.Point(20, 199);
            this.lbLoWidth.Name = "lbLoWidth";
            this.lbLoWidth.Size = new System.Drawing.Size(175, 18);
            this.lbLoWidth.Text = "Low Level Width(2~65535us)";
            // 
            // lbHiWidth
            // 
            this.lbHiWidth.Location = new System.Drawing.Point(20, 139);
            this.lbHiWidth.Name = "lbHiWidth";
            this.lbHiWidth.Size = new System.Drawing.Size(204, 19);
            this.lbHiWidth.Text = "High Level Width(2~65535us)";
            // 
            // lbLoLevel
            // 
            this.lbLoLevel.Location = new System.Drawing.Point(20, 79);
            this.lbLoLevel.Name = "lbLoLevel";
            this.lbLoLevel.Size = new System.Drawing.Size(178, 21);
            this.lbLoLevel.Text = "Low Level Voltage (0 ~5V)";
            // 
            // lbHiLevel
            // 
            this.lbHiLevel.Location = new System.Drawing.Point(20, 19);
            this.lbHiLevel.Name = "lbHiLevel";
            this.lbHiLevel.Size = new System.Drawing.Size(179, 21);
            this.lbHiLevel.Text = "High Level Voltage (0 ~5V)";
            // 
            // ckEnableFilter
            // 
            this.ckEnableFilter.Location = new System.Drawing.Point(10, 259);
            this.ckEnableFilter.Name = "ckEnableFilter";
            this.ckEnableFilter.Size = new System.Drawing.Size(104, 25);
            this.ckEnableFilter.TabIndex = 25;
            this.ckEnableFilter.Text = "Enable Filter";
            this.ckEnableFilter.Click += new System.EventHandler(this.ckEnableFilter_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(187, 259);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(115, 25);
            this.btnFilter.TabIndex = 24;
            this.btnFilter.Text = "Set Filters ";
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // txtWidth1
            // 
            this.txtWidth1.Location = new System.Drawing.Point(231, 134);
            this.txtWidth1.Name = "txtWidth1";
            this.txtWidth1.Size = new System.Drawing.Size(59, 23);
            this.txtWidth1.TabIndex = 23;
            // 
            // txtWidth0
            // 
            this.txtWidth0.Location = new System.Drawing.Point(231, 194);
            this.txtWidth0.Name = "txtWidth0";
            this.txtWidth0.Size = new System.Drawing.Size(59, 23);
            this.txtWidth0.TabIndex = 22;
            // 
            // txtLevelV1
            // 
            this.txtLevelV1.Location = new System.Drawing.Point(231, 14);
            this.txtLevelV1.Name = "txtLevelV1";
            this.txtLevelV1.Size = new System.Drawing.Size(59, 23);
            this.txtLevelV1.TabIndex = 21;
            // 
            // txtLevelV0
            // 
            this.txtLevelV0.Location = new System.Drawing.Point(231, 74);
            this.txtLevelV0.Name = "txtLevelV0";
            this.txtLevelV0.Size = new System.Drawing.Size(59, 23);
            this.txtLevelV0.TabIndex = 20;
            // 
            // tkWidth1
            // 
            this.tkWidth1.Location = new System.Drawing.Point(12, 157);
            this.tkWidth1.Maximum = 65535;
            this.tkWidth1.Minimum = 2;
            this.tkWidth1.Name = "tkWidth1";
            this.tkWidth1.Size = new System.Drawing.Size(321, 15);
            this.tkWidth1.TabIndex = 19;
            this.tkWidth1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tkWidth1.Value = 2;
            this.tkWidth1.ValueChanged += new System.EventHandler(this.tkWidth1_ValueChanged);
            // 
            // tkWidth0
            // 
            this.tkWidth0.Location = new System.Drawing.Point(12, 217);
            this.tkWidth0.Maximum = 65535;
            this.tkWidth0.Minimum = 2;
            this.tkWidth0.Name = "tkWidth0";
            this.tkWidth0.Size = new System.Drawing.Size(319, 15);
            this.tkWidth0.TabIndex = 18;
            this.tkWidth0.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tkWidth0.Value = 2;
            this.tkWidth0.ValueChanged += new System.EventHandler(this.tkWidth0_ValueChanged);
            // 
            // tkVoltage1
            // 
            this.tkVoltage1.Location = new System.Drawing.Point(12, 37);
            this.tkVoltage1.Maximum = 50;
            this.tkVoltage1.Name = "tkVoltage1";
            this.tkVoltage1.Size = new System.Drawing.Size(321, 15);
            this.tkVoltage1.TabIndex = 17;
            this.tkVoltage1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tkVoltage1.ValueChanged += new System.EventHandler(this.tkVoltage1_ValueChanged);
            // 
            // tkVoltage0
            // 
            this.tkVoltage0.LargeChange = 1;
            this.tkVoltage0.Location = new System.Drawing.Point(12, 97);
            this.tkVoltage0.Maximum = 50;
            this.tkVoltage0.Name = "tkVoltage0";
            this.tkVoltage0.Size = new System.Drawing.Size(321, 15);
            this.tkVoltage0.TabIndex = 16;
            this.tkVoltage0.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tkVoltage0.ValueChanged += new System.EventHandler(this.tkVoltage0_ValueChanged);
            // 
            // cboGateMode
            // 
            this.cboGateMode.Items.Add("[0]Low Active");
            this.cboGateMode.Items.Add("[1]High Active");
            this.cboGateMode.Items.Add("[2]None");
            this.cboGateMode.Location = new System.Drawing.Point(157, 18);
            this.cboGateMode.Name = "cboGateMode";
            this.cboGateMode.Size = new System.Drawing.Size(123, 23);
            this.cboGateMode.TabIndex = 17;
            this.cboGateMode.SelectedIndexChanged += new System.EventHandler(this.cboGateMode_SelectedIndexChanged);
            // 
            // lbGateMode
            // 
            this.lbGateMode.Location = new System.Drawing.Point(9, 18);
            this.lbGateMode.Name = "lbGateMode";
            this.lbGateMode.Size = new System.Drawing.Size(124, 23);
            this.lbGateMode.Text = "Counter Gate Mode";
            // 
            // lbSignal
            // 
            this.lbSignal.Location = new System.Drawing.Point(64, 48);
            this.lbSignal.Name = "lbSignal";
            this.lbSignal.Size = new System.Drawing.Size(85, 23);
            this.lbSignal.Text = "Input Signal";
            // 
            // lbPreset
            // 
            this.lbPreset.Location = new System.Drawing.Point(64, 148);
            this.lbPreset.Name = "lbPreset";
            this.lbPreset.Size = new System.Drawing.Size(85, 23);
            this.lbPreset.Text = "Preset Value";
            // 
            // lbMax
            // 
            this.lbMax.Location = new System.Drawing.Point(172, 148);
            this.lbMax.Name = "lbMax";
            this.lbMax.Size = new System.Drawing.Size(74, 23);
            this.lbMax.Text = "Max. Value";
            // 
            // lbCntValue
            // 
            this.lbCntValue.Location = new System.Drawing.Point(147, 48);
            this.lbCntValue.Name = "lbCntValue";
            this.lbCntValue.Size = new System.Drawing.Size(85, 23);
            this.lbCntValue.Text = "Counter Data";
            // 
            // lbCH0
            // 
            this.lbCH0.Location = new System.Drawing.Point(13, 172);
            this.lbCH0.Name = "lbCH0";
            this.lbCH0.Size = new System.Drawing.Size(40, 23);
            this.lbCH0.Text = "CH:0";
            // 
            // lbCH1
            // 
            this.lbCH1.Location = new System.Drawing.Point(13, 203);
            this.lbCH1.Name = "lbCH1";
            this.lbCH1.Size = new System.Drawing.Size(40, 23);
            this.lbCH1.Text = "CH:1";
            // 
            // i7080Ctrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lbCH1);
            this.Controls.Add(this.lbCH0);
            this.Controls.Add(this.lbCntValue);
            this.Controls.Add(this.lbMax);
            this.Controls.Add(this.lbPreset);
            this.Controls.Add(this.lbSignal);
            this.Controls.Add(this.lbGateMode);
            this.Controls.Add(this.cboGateMode);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnSetCF1);
            this.Controls.Add(this.txtPreset1);
            this.Controls.Add(this.txtMax1);
            this.Controls.Add(this.cboSignal1);
            this.Controls.Add(this.btnClr1);
            this.Controls.Add(this.ckCh1);
            this.Controls.Add(this.txtCnt1);
            this.Controls.Add(this.btnSetCF0);
            this.Controls.Add(this.txtPreset0);
            this.Controls.Add(this.txtMax0);
            this.Controls.Add(this.cboSignal0);
            this.Controls.Add(this.btnClr0);
            this.Controls.Add(this.ckCh0);
            this.Controls.Add(this.txtCnt0);
            this.Name = "i7080Ctrl";
            this.Size = new System.Drawing.Size(654, 300);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this normally disposes only the base
            // control and its children.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
