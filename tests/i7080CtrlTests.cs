/*
 * Tests drive the I-7080 control as a user would, through the form ExampleHost.Open builds,
 * talking over loopback TCP to an in-memory I7080Module, and then check either the module's fields
 * or the form's controls. Each test calls Connect first, may set module fields before Open so the
 * form loads them, then acts on controls found by name. xUnit builds a new instance for each test,
 * so module, io and form belong to one test, and Dispose closes them afterwards. Most tests use 0
 * Hz so counts stay where the test puts them.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LANNOTRA.Stubs;
using Xunit;

namespace LANNOTRA.Tests
{
    /// <summary>
    /// the control's jobs, on a stand-in module, joined as the example host joins them
    /// </summary>
    public class i7080CtrlTests : IDisposable
    {
        private I7080Module module;
        private CIO io;
        private Form form;

        /// <summary>
        /// a stand-in module at address 01 on a free port, and a CIO on it
        /// </summary>
        private CIO Connect(byte tt, int hz, byte address = 1)
        {
            // The module always sits at address 01, so a CIO with another address gets no reply
            // and each command times out. Port 0 lets Start pick a free port, which it returns for
            // the host:port name.
            this.module = new I7080Module(1, tt, hz);
            this.io = new CIO("127.0.0.1:" + this.module.Start(0), address);
            return this.io;
        }

        /// <summary>
        /// the form that the example host opens on the module
        /// </summary>
        private void Open()
        {
            this.form = ExampleHost.Open(this.io);
            this.form.Show();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too and takes the first match; an unknown name throws
            // rather than giving null.
            return (T)this.form.Controls.Find(name, true)[0];
        }

        private i7080Ctrl Ctrl
        {
            // Looked up on each access, so it reads whichever control the current form holds.
            get { return Find<i7080Ctrl>("i7080Ctrl"); }
        }

        /// <summary>
        /// a click on a check box, as the user's: it toggles, then raises Click
        /// </summary>
        private void Click(string name)
        {
            // OnClick is protected, hence the reflection call; CheckBox has no PerformClick as
            // Button has.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<CheckBox>(name), new object[] { EventArgs.Empty });
        }

        public void Dispose()
        {
            if (this.form != null)
                this.form.Dispose();
            this.io.Close();
        }

        [Fact]
        public void LoadingFillsTheFormFromTheModule()
        {
            Connect(0x50, 0);
            this.module.gateMode = 1;
            // Mode 3 is photo on channel 0 and TTL on channel 1, hence indexes 1 and 0 in the two
            // signal boxes below.
            this.module.inputMode = 3;
            this.module.channels[0].preset = 7;
            this.module.channels[1].max = 65535;
            this.module.channels[1].running = 0;
            this.module.filter = 1;
            // Levels are in 0.1 V: 7 shows as 0.7 and 31 as 3.1.
            this.module.level = new uint[] { 7, 31 };
            this.module.width = new uint[] { 20, 300 };
            Open();
            Assert.Equal(1, Find<ComboBox>("cboGateMode").SelectedIndex);
            Assert.Equal(1, Find<ComboBox>("cboSignal0").SelectedIndex);
            Assert.Equal(0, Find<ComboBox>("cboSignal1").SelectedIndex);
            Assert.Equal("7", Find<TextBox>("txtPreset0").Text);
            Assert.Equal("65535", Find<TextBox>("txtMax1").Text);
            Assert.True(Find<CheckBox>("ckCh0").Checked);
            Assert.False(Find<CheckBox>("ckCh1").Checked);
            Assert.True(Find<CheckBox>("ckEnableFilter").Checked);
            Assert.Equal("0.7", Find<TextBox>("txtLevelV0").Text);
            Assert.Equal(7, Find<TrackBar>("tkVoltage0").Value);
            Assert.Equal("3.1", Find<TextBox>("txtLevelV1").Text);
            Assert.Equal(20, Find<TrackBar>("tkWidth0").Value);
            Assert.Equal("300", Find<TextBox>("txtWidth1").Text);

            // Level 60 (6.0 V) and width 0 lie outside what the trackbars show; they are expected
            // at 50 and 2, while the module keeps its own values.
            this.module.level = new uint[] { 7, 60 };
            this.module.width = new uint[] { 0, 300 };
            Ctrl.LoadCntConfig();
            Assert.Equal(50, Find<TrackBar>("tkVoltage1").Value);
            Assert.Equal(2, Find<TrackBar>("tkWidth0").Value);
        }

        [Fact]
        public void ReadCntShowsBothChannels()
        {
            // At 1000 Hz channel 0 gains about 100 counts over the 100 ms sleep, while stopped
            // channel 1 holds its count.
            Connect(0x50, 1000);
            this.module.channels[1].running = 0;
            // 0x10000 is shown as 65536 in decimal and 00010000 in hex.
            this.module.channels[1].count = 0x10000;
            Open();
            Ctrl.ReadCnt();
            string first = Find<TextBox>("txtCnt0").Text;
            Thread.Sleep(100);
            Ctrl.ReadCnt();
            int cnt = int.Parse(Find<TextBox>("txtCnt0").Text.Split(' ')[0]);
            Assert.True(cnt > int.Parse(first.Split(' ')[0]), first);
            Assert.Equal(String.Format("{0} [{0:X8}]", cnt), Find<TextBox>("txtCnt0").Text);
            Assert.Equal("65536 [00010000]", Find<TextBox>("txtCnt1").Text);
        }

        [Fact]
        public void SetGateMode()
        {
            Connect(0x50, 0);
            Open();
            // Setting the index alone must send the command; no button is pressed.
            Find<ComboBox>("cboGateMode").SelectedIndex = 0;
            Assert.Equal(0u, this.module.gateMode);
        }

        [Fact]
        public void ClearCounterGoesBackToPreset()
        {
            Connect(0x50, 0);
            this.module.channels[1].preset = 5;
            // With 0 Hz both counts stay at 1234 until the clear, so only channel 1 falls to its
            // preset of 5.
            this.module.channels[0].count = 1234;
            this.module.channels[1].count = 1234;
            Open();
            Find<Button>("btnClr1").PerformClick();
            Assert.Equal(5u, this.module.channels[1].count);
            Assert.Equal(1234u, this.module.channels[0].count);
        }

        [Fact]
        public void SetPresetAndMaxValues()
        {
            Connect(0x50, 0);
            Open();
            Find<TextBox>("txtPreset1").Text = "100";
            Find<TextBox>("txtMax1").Text = "5000";
            Find<Button>("btnSetCF1").PerformClick();
            Assert.Equal(100u, this.module.channels[1].preset);
            Assert.Equal(5000u, this.module.channels[1].max);
            // Channel 0 keeps its default max, so the button touches only its own channel.
            Assert.Equal(0xFFFFFFFF, this.module.channels[0].max);

            Find<TextBox>("txtPreset1").Text = "200";
            // -1 is not a valid max; the preset staying 100 shows that nothing is sent when either
            // box does not read.
            Find<TextBox>("txtMax1").Text = "-1";
            Find<Button>("btnSetCF1").PerformClick();
            Assert.Equal(100u, this.module.channels[1].preset);
        }

        [Fact]
        public void StopAndStartCounter()
        {
            Connect(0x50, 0);
            Open();
            Click("ckCh1");
            Assert.Equal(0u, this.module.channels[1].running);
            Assert.False(Find<CheckBox>("ckCh1").Checked);
            Click("ckCh1");
            Assert.Equal(1u, this.module.channels[1].running);
            Assert.Equal(1u, this.module.channels[0].running);
        }

        [Fact]
        public void ChooseInputSignals()
        {
            Connect(0x50, 0);
            Open();
            // From mode 0 (TTL/TTL), photo on channel 0 alone gives mode 3 (photo/TTL); photo on
            // both then gives mode 1.
            Find<ComboBox>("cboSignal0").SelectedIndex = 1;
            Assert.Equal(3u, this.module.inputMode);
            Find<ComboBox>("cboSignal1").SelectedIndex = 1;
            Assert.Equal(1u, this.module.inputMode);
        }

        [Fact]
        public void SwitchFilter()
        {
            Connect(0x50, 0);
            Open();
            Click("ckEnableFilter");
            Assert.Equal(1u, this.module.filter);
            Click("ckEnableFilter");
            Assert.Equal(0u, this.module.filter);
        }

        [Fact]
        public void SetTriggerLevelsAndWidths()
        {
            Connect(0x50, 0);
            Open();
            // 3.5 V and 1.2 V go out as 35 and 12 tenths.
            Find<TextBox>("txtLevelV1").Text = "3.5";
            Find<TextBox>("txtLevelV0").Text = "1.2";
            Find<TextBox>("txtWidth0").Text = "40";
            Find<TextBox>("txtWidth1").Text = "500";
            Find<Button>("btnFilter").PerformClick();
            Assert.Equal(new uint[] { 12, 35 }, this.module.level);
            Assert.Equal(new uint[] { 40, 500 }, this.module.width);

            Find<TextBox>("txtLevelV1").Text = "5.5";
            Find<Button>("btnFilter").PerformClick();
            Assert.Equal(35u, this.module.level[1]);
            Assert.Equal("3.5", Find<TextBox>("txtLevelV1").Text);

            Find<TextBox>("txtLevelV1").Text = "4.0";
            // An empty width must stop the whole set, so the 4.0 V level is not written either.
            Find<TextBox>("txtWidth1").Text = "";
            Find<Button>("btnFilter").PerformClick();
            Assert.Equal(35u, this.module.level[1]);
        }

        [Fact]
        public void FrequencyModeLocksCounterSettings()
        {
            Connect(0x51, 2500);
            Open();
            foreach (string name in new string[] { "cboGateMode", "ckCh0", "ckCh1", "btnClr0", "btnClr1", "btnSetCF0", "btnSetCF1", "ckEnableFilter", "tkWidth0", "tkWidth1" })
                Assert.False(Find<Control>(name).Enabled, name);
            // The level and width Set button stays enabled while the width trackbars are locked.
            Assert.True(Find<Button>("btnFilter").Enabled);
            Ctrl.ReadCnt();
            Assert.Equal("2500 [000009C4]", Find<TextBox>("txtCnt1").Text);
        }

        [Fact]
        public void AutoConfiguredModuleIsLocked()
        {
            // autoConfig is set on the CIO's ModuleInfo before Open, so the control sees it when
            // it is built.
            Connect(0x50, 0).module.autoConfig = true;
            Open();
            foreach (string name in new string[] { "cboGateMode", "ckCh0", "cboSignal1", "btnSetCF0", "ckEnableFilter", "btnFilter", "tkVoltage0", "tkWidth1" })
                Assert.False(Find<Control>(name).Enabled, name);
            Assert.Equal(2, Find<ComboBox>("cboGateMode").SelectedIndex);
        }

        [Fact]
        public void ReleaseDisposesTheControl()
        {
            Connect(0x50, 0);
            Open();
            i7080Ctrl ctrl = Ctrl;
            ctrl.Release();
            Assert.True(ctrl.IsDisposed);
        }

        [Fact]
        public void ModuleErrorsGiveNonZeroAndKeepTheValue()
        {
            // CIO at 02 while the module is at 01: no reply comes, the call waits out the 300 ms
            // read time-out and returns 1.
            Connect(0x50, 0, 2);
            CmdDebug debug = new CmdDebug("Get Counter Gate Mode");
            short mode = 7;
            Assert.NotEqual(0, CFProtocol.GetGateMode_CF(this.io, ref debug, ref mode));
            Assert.Equal(7, mode);
            Assert.Null(ExampleHost.Open(this.io));

            this.io.address = 1;
            Assert.NotEqual(0, CFProtocol.SetGateMode_CF(this.io, ref debug, 3));
            Assert.Equal(2u, this.module.gateMode);
        }

        [Fact]
        public void CounterReadsHexOrDecimal()
        {
            Connect(0x50, 0);
            this.module.channels[0].count = 0x30;
            this.module.channels[1].count = 0x1E;
            CmdDebug debug = new CmdDebug("Read Counter Frequency 0");
            int cnt = -1;
            Assert.Equal(0, CFProtocol.GetCounter_Freq_CF(this.io, ref debug, 0, 2, ref cnt));
            Assert.Equal(48, cnt);
            Assert.Equal(0, CFProtocol.GetCounter_Freq_CF(this.io, ref debug, 0, 0, ref cnt));
            Assert.Equal(30, cnt);
            Assert.NotEqual(0, CFProtocol.GetCounter_Freq_CF(this.io, ref debug, 1, 0, ref cnt));
            Assert.Equal(30, cnt);
        }
    }
}
