/*
 * Defines the bit masks and code enums used with the module, and the main window that connects the
 * user controls to one shared MSAManager. The window connects the manager when it is built and
 * disconnects it when it closes. Each control event goes to a handler, which reads or writes
 * module bytes through the manager and shows the result in the controls. Writing address 127
 * selects which page later reads see, so the order of writes and reads in the handlers matters.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace SELDELIN
{
    /// <summary>
    /// Each member is a single-bit mask equal to 1 &lt;&lt; n. This lets ShowFlag build one from a
    /// bit index, and it lets callers combine masks. The uint base type is what allows BIT31
    /// (0x80000000) to fit.
    /// </summary>
    public enum BITS : uint
    {
        BIT0 = 0x00000001,
        BIT1 = 0x00000002,
        BIT2 = 0x00000004,
        BIT3 = 0x00000008,
        BIT4 = 0x00000010,
        BIT5 = 0x00000020,
        BIT6 = 0x00000040,
        BIT7 = 0x00000080,
        BIT8 = 0x00000100,
        BIT9 = 0x00000200,
        BIT10 = 0x00000400,
        BIT11 = 0x00000800,
        BIT12 = 0x00001000,
        BIT13 = 0x00002000,
        BIT14 = 0x00004000,
        BIT15 = 0x00008000,
        BIT16 = 0x00010000,
        BIT17 = 0x00020000,
        BIT18 = 0x00040000,
        BIT19 = 0x00080000,
        BIT20 = 0x00100000,
        BIT21 = 0x00200000,
        BIT22 = 0x00400000,
        BIT23 = 0x00800000,
        BIT24 = 0x01000000,
        BIT25 = 0x02000000,
        BIT26 = 0x04000000,
        BIT27 = 0x08000000,
        BIT28 = 0x10000000,
        BIT29 = 0x20000000,
        BIT30 = 0x40000000,
        BIT31 = 0x80000000,
    }

    public struct FWInfo
    {
        public int FWDeviceID;
        public int FWRev;
        public string DateAndTime;
    }

    /// <summary>
    /// Members are numbered implicitly from 0, so QDD is 0, OSFP is 1 and ML4062_CNT is 8.
    /// Inserting a member shifts every value after it.
    /// </summary>
    public enum DEVICETYPE
    {
        QDD = 0,
        OSFP,
        ML4064_TR,
        ML4064_112,
        SFP_DD,
        QSFP,
        ML4062_TR,
        DSFP,
        ML4062_CNT,
    }

    /// <summary>
    /// The codes are bytes with gaps. No member covers 0x0F to 0x1F or 0x25 to 0x7F, so casting
    /// such a byte gives an unnamed value that ToString prints as a number.
    /// </summary>
    public enum Connector : byte
    {
        Unknown = 0x00,             // unknown or unspecified
        SC = 0x01,                  // SC
        FC_Style_1 = 0x02,          // Fibre Channel Style 1 copper connector
        FC_Style_2 = 0x03,          // Fibre Channel Style 2 copper connector
        BNC_TNC = 0x04,             // BNC/TNC
        FC_coax_headers = 0x05,     // Fibre Channel coaxial headers
        Fiberjack = 0x06,           // FiberJack
        LC = 0x07,                  // LC
        MT_RJ = 0x08,               // MT-RJ
        MU = 0x09,                  // MU
        SG = 0x0A,                  // SG
        Optical_Pigtail = 0x0B,     // Optical pigtail
        MPO_1x12 = 0x0C,            // MPO Parallel Optic - 1x12
        MPO_2x16 = 0x0D,            // MPO Parallel Optic - 2x16
        Reserved = 0x0E,            // Reserved
        HSSDC_II = 0x20,            // HSSDC II
        Copper_pigtail = 0x21,      // Copper pigtail
        RJ45 = 0x22,                // RJ45
        No_separable_connector = 0x23,    // No separable connector
        MXC_2x16 = 0x24,            // MXC 2x16
        Vendor_specific = 0x80,     // Vendor specific
    }

    /// <summary>
    /// The numeric order is not the speed order: 0 is 100K and 2 is 10K. Any code that passes a
    /// rate as an integer must use these exact numbers.
    /// </summary>
    public enum I2CRate
    {
        I2C_100K = 0,
        I2C_400K = 1,
        I2C_10K = 2,
        I2C_50K = 3,
        I2C_200K = 4,
        I2C_300K = 5
    }


    /// <summary>
    /// Byte codes as read from the module. A byte without a member casts to an unnamed value that
    /// prints as a number.
    /// </summary>
    public enum Identifier : byte
    {
        UNKOWN = 0x00,
        GBIC = 0x01,                // GBIC
        MODULE_SOLDERED = 0x02,     // Module/connector soldered to motherboard
        SFP = 0x03,                 // SFP
        XB1_300= 0x04,              // 300 pin XBI
        XENPAK = 0x05,              // XENPAK
        XFP = 0x06,                 // XFP
        XFF = 0x07,                 // XFF
        XFP_E = 0x08,               // XFP-E
        XPAK = 0x09,                // XPAK
        X2 = 0x0A,                  // X2
        DWDM_SFP = 0x0B,            // DWDM-SFP
        QSFP = 0x0C,                // QSFP
        QSFP_Plus = 0x0D,           // QSFP+
        CXP = 0x0E,                 // CXP
        HD_4X = 0x0F,               // Shielded Mini Multilane HD 4X
        HD_8X = 0x10,               // Shielded Mini Multilane HD 8X
        QSFP_28 = 0x11,             // QSFP28
        CXP_28 = 0x12,              // CXP2
        CDFP_Style_1_2 = 0x13,      // CDFP (Style 1/Style 2)
        HD_4X_Fanout = 0x14,        // Shielded Mini Multilane HD 4X, Fanout
        HD_8X_Fanout = 0x15,        // Shielded Mini Multilane HD 8X, Fanout
        CDFP_Style_3 = 0x16,        // CDFP (Style 3)
        microQSFP = 0x17,           // microQSFP
        QSFP_DD = 0x18,             // QSFP-DD
        RESERVED = 0x0E,            // RESERVED
        VENDOR_SPECIFIC = 0x80,     // VENDOR_SPECIFIC
    }

    /// <summary>
    /// Interaction logic for ML_MSA.xaml: the main window, which receives the events of the user controls
    /// and serves them through MSAManager.
    /// </summary>
    public partial class ML_MSA : Window
    {
        /// <summary>
        /// This is the only manager instance, and every handler below uses it. It is connected in
        /// the constructor and disconnected in Window_Closed.
        /// </summary>
        private MSAManager msaManager = new MSAManager();

        public ML_MSA()
        {
            InitializeComponent();
            // Connect runs before any handler is attached, so no control event can reach the
            // manager before it is connected.
            msaManager.Connect();

            controlSignalControls.OnSignalChanged += controlSignalControls_OnSignalChanged;
            controlSignalControls.OnSignalRefreshed += controlSignalControls_OnSignalRefreshed;
            controlSignalControls.OnRateChanged += rate => msaManager.I2CConfig(rate);

            // The page number is written to address 127. That selects the page that later reads
            // return, just as the monitoring refresh does with page 11h.
            i2cRWControls.OnMemoryPageChange += page => msaManager.I2CWrite(127, page);
            i2cRWControls.OnRefreshTriggered += i2cRWControls_OnRefreshTriggered;
            i2cRWControls.OnReadTriggered += i2cRWControls_OnReadTriggered;
            // This is a single-byte write with no read-back. The panel shows nothing new until the
            // next read.
            i2cRWControls.OnWriteTriggered += (address, value) => msaManager.I2CWrite(address, value);
            i2cRWControls.OnMultiReadTriggered += i2cRWControls_OnMultiReadTriggered;
            i2cRWControls.OnMultiWriteTriggered += i2cRWControls_OnMultiWriteTriggered;

            monitoringControls.OnRefreshPressed += monitoringControls_OnRefreshPressed;
            monitoringControls.OnRefreshMCBPressed += monitoringControls_OnRefreshMCBPressed;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            msaManager.Disconnect();
        }

        /// <summary>
        /// R/W control pins: LPWn, RSTn and ModSelL are BIT0, BIT1 and BIT2 of port 0.
        /// </summary>
        private void controlSignalControls_OnSignalChanged(string name)
        {
            // The name must belong to a Slider inside controlSignalControls. Otherwise the lookup
            // yields null and reading slider.Value fails.
            Slider slider = (Slider)controlSignalControls.FindName(name);
            // Any name other than s_lpWn and s_rstn maps to BIT2, the ModSelL pin.
            BITS bit = name == "s_lpWn" ? BITS.BIT0 : (name == "s_rstn" ? BITS.BIT1 : BITS.BIT2);
            // This is a read-modify-write, so the other pins of port 0 keep their state. For
            // example, with port 0 at 0x05, moving s_rstn to 1 sets BIT1 and writes 0x07.
            int portValue = msaManager.GetPort(0);
            if (slider.Value == 1)
                msaManager.SetBit(ref portValue, bit);
            else
                msaManager.ClearBit(ref portValue, bit);
            msaManager.SetPort(0, portValue);
        }

        private void controlSignalControls_OnSignalRefreshed(string name)
        {
            // btn_getOSFP_RW reads back the three writable pins. Any other button refreshes the
            // read-only PRSn and Int pins.
            if (name == "btn_getOSFP_RW")
            {
                int portValue = msaManager.GetPort(0);
                controlSignalControls.s_lpWn.Value = msaManager.IsBitSet(portValue, BITS.BIT0) ? 1 : 0;
                controlSignalControls.s_rstn.Value = msaManager.IsBitSet(portValue, BITS.BIT1) ? 1 : 0;
                controlSignalControls.s_modSelL.Value = msaManager.IsBitSet(portValue, BITS.BIT2) ? 1 : 0;
            }
            else
            {
                //PRSn is active low: a present module reads 0
                controlSignalControls.s_prsn.Value = msaManager.IsModulePresent() ? 0 : 1;
                // Int shows 1 when SWInterrupt returns true.
                controlSignalControls.s_int.Value = msaManager.SWInterrupt() ? 1 : 0;
            }
        }

        private void i2cRWControls_OnRefreshTriggered(byte address)
        {
            // The byte read at the given address is taken as the current page. Pages 0 to 3 check
            // their radio button. Any other value checks rb_none and prints the page in decimal,
            // so page 0x11 shows "17".
            int page = msaManager.ReadAddress(address, 0);
            switch (page)
            {
                case 0:
                    i2cRWControls.rb_UpperPage00.IsChecked = true;
                    break;
                case 1:
                    i2cRWControls.rb_UpperPage01.IsChecked = true;
                    break;
                case 2:
                    i2cRWControls.rb_UpperPage02.IsChecked = true;
                    break;
                case 3:
                    i2cRWControls.rb_UpperPage03.IsChecked = true;
                    break;
                default:
                    i2cRWControls.rb_none.IsChecked = true;
                    i2cRWControls.tbox_pageNum.Text = page.ToString();
                    break;
            }
        }

        private void i2cRWControls_OnReadTriggered(byte address)
        {
            // The same byte is shown three ways: two hex digits, binary through hex2binary, and
            // one character. Values below 0x20 give non-printing characters.
            int value = msaManager.ReadAddress(address, 0);
            i2cRWControls.tb_SingleByteHexadecimal.Text = value.ToString("X2");
            i2cRWControls.tb_SingleByteMEmoryContentbinary.Text = msaManager.hex2binary(value.ToString("X2"));
            i2cRWControls.tb_SingleByteASCII.Text = Convert.ToChar(value).ToString();
        }

        private void i2cRWControls_OnMultiReadTriggered(byte[] address)
        {
            // The table is cleared first so rows from an earlier read do not stay. The range is
            // inclusive, so 128 to 131 gives four rows, and a start above the end gives none.
            // Column order is Address, Hex, binary, ASCII; the multi-write looks up the Hex and
            // Address columns by name.
            i2cRWControls.msaTableMultiRW.Rows.Clear();
            for (int i = address[0]; i <= address[1]; i++)
            {
                int value = msaManager.ReadAddress(i, 0);
                i2cRWControls.msaTableMultiRW.Rows.Add(i, value.ToString("X2"), msaManager.hex2binary(value.ToString("X2")), Convert.ToChar(value).ToString());
            }
            // The grid is bound to a copy of the table. The multi-write reads msaTableMultiRW
            // itself, not the copy.
            i2cRWControls.msaGridMultiRW.DataSource = i2cRWControls.msaTableMultiRW.Copy();
        }

        private void i2cRWControls_OnMultiWriteTriggered(bool isSequential)
        {
            DataRowCollection rows = i2cRWControls.msaTableMultiRW.Rows;
            try
            {
                // Every row is parsed before any write. A bad row raises before anything is sent,
                // so nothing is written at all.
                byte[] values = new byte[rows.Count];
                int[] addresses = new int[rows.Count];
                for (int i = 0; i < rows.Count; i++)
                {
                    // Hex is parsed in base 16. A value such as "1FF" overflows a byte and lands
                    // in the catch below.
                    values[i] = Convert.ToByte(rows[i]["Hex"].ToString(), 16);
                    addresses[i] = Convert.ToInt32(rows[i]["Address"]);
                }
                // Single-byte writes happen only when isSequential is false, because the loop
                // condition stops at once otherwise.
                for (int i = 0; i < rows.Count && !isSequential; i++)
                    msaManager.I2CWrite(addresses[i], values[i]);
                // The sequential write sends every value starting at the first row's address, so
                // it relies on the rows being in address order. The other rows' addresses are not
                // used. The Count check keeps addresses[0] from failing on an empty table.
                if (isSequential && rows.Count > 0)
                    msaManager.I2CSequentialWrite(addresses[0], values);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
            {
                System.Windows.MessageBox.Show("Error: Each row needs a decimal Address and a Hex value (00 to FF)");
            }
        }

        /// <summary>
        /// Module flags of the lower page (bytes 9 to 11) and lane flags of page 11h (bytes 134 to 152).
        /// </summary>
        private void monitoringControls_OnRefreshPressed()
        {
            // There are 24 names, eight per byte. Name i maps to byte 9 + i / 8, bit i % 8. For
            // example, elps_vccHA (i = 4) is byte 9, bit 4, and elps_AUX_HA1 (i = 8) is byte 10,
            // bit 0.
            string[] moduleFlags = { "elps_tempHA", "elps_tempLA", "elps_tempHW", "elps_tempLW", "elps_vccHA", "elps_vccLA", "elps_vccHW", "elps_vccLW",
                                     "elps_AUX_HA1", "elps_AUX_LA1", "elps_AUX_HW1", "elps_AUX_LW1", "elps_AUX_HA2", "elps_AUX_LA2", "elps_AUX_HW2", "elps_AUX_LW2",
                                     "elps_AUX_HA3", "elps_AUX_LA3", "elps_AUX_HW3", "elps_AUX_LW3", "elps_vendorHA", "elps_vendorLA", "elps_vendorHW", "elps_vendorLW" };
            // There is one base name per byte, starting at byte 134, and the eight bits of each
            // byte are lanes. The ellipse name is the base name plus the lane digit, so
            // elps_txLOS3 is byte 136, bit 3. The null entry skips byte 138.
            string[] laneFlags = { "elps_sttch", "elps_txFault", "elps_txLOS", "elps_txLOL", null, "elps_txpwrHA", "elps_txpwrLA", "elps_txpwrHW", "elps_txpwrLW",
                                   "elps_txBHA", "elps_txBLA", "elps_txBHW", "elps_txBLW", "elps_rxLOS", "elps_rxLOL", "elps_rxpwrHA", "elps_rxpwrLA", "elps_rxpwrHW", "elps_rxpwrLW" };

            // The returned array is indexed from the start address. Here flags[9] is byte 9, and
            // after the second read flags[0] is byte 134.
            byte[] flags = msaManager.I2CRead(0);
            for (int i = 0; i < moduleFlags.Length; i++)
            {
                ShowFlag(moduleFlags[i], flags[9 + i / 8], i % 8);
            }
            // Page 11h must be selected before the lane read. It stays selected afterwards, so the
            // page seen by the R/W panel changes too.
            msaManager.I2CWrite(127, 0x11);
            flags = msaManager.I2CRead(134);
            // There are 19 bytes × 8 bits, so i runs over 152 bits: i / 8 picks the byte and i % 8
            // picks the lane.
            for (int i = 0; i < laneFlags.Length * 8; i++)
            {
                if (laneFlags[i / 8] != null)
                    ShowFlag(laneFlags[i / 8] + (i % 8), flags[i / 8], i % 8);
            }

            monitoringControls.txt_temp.Text = msaManager.TemperatureMeasurement(14, 2).ToString();
            monitoringControls.txt_supply3_3.Text = msaManager.SupplyVoltageMeasurements(16).ToString();
            monitoringControls.txt_TECsupplyCurr1.Text = msaManager.TECSuplyCurrent1().ToString();
            monitoringControls.txt_TECsupplyCurr2.Text = msaManager.TECSuplyCurrent2().ToString();
            monitoringControls.txt_LaserTemp.Text = msaManager.TemperatureMeasurement(22, 2).ToString();
        }

        /// <summary>
        /// A set flag fills its ellipse red, a clear one light gray.
        /// </summary>
        private void ShowFlag(string ellipseName, byte flags, int bit)
        {
            Ellipse ellipse = (Ellipse)monitoringControls.FindName(ellipseName);
            // Shifting 1 by the bit index gives the mask, so bit 3 becomes BIT3 (0x08).
            ellipse.Fill = msaManager.IsBitSet(flags, (BITS)(1u << bit)) ? Brushes.Red : Brushes.LightGray;
        }

        private void monitoringControls_OnRefreshMCBPressed()
        {
            monitoringControls.val_vcc.Text = msaManager.Get_VCC().ToString();
            monitoringControls.val_vccTx.Text = msaManager.Get_VCCTX().ToString();
            monitoringControls.val_vccRx.Text = msaManager.Get_VCCRX().ToString();
            // The integer argument picks the current sensor and the temperature sensor. Indexes 0,
            // 1 and 2 fill the total, Tx and Rx current fields.
            monitoringControls.val_current.Text = msaManager.GetCurrent_sens(0).ToString();
            monitoringControls.val_currentTx.Text = msaManager.GetCurrent_sens(1).ToString();
            monitoringControls.val_currentRx.Text = msaManager.GetCurrent_sens(2).ToString();
            monitoringControls.val_temp1.Text = msaManager.Get_temperature(0).ToString();
            monitoringControls.val_temp2.Text = msaManager.Get_temperature(1).ToString();
        }
    }
}
