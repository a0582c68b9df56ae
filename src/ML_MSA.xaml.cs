using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace SELDELIN
{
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

    public enum I2CRate
    {
        I2C_100K = 0,
        I2C_400K = 1,
        I2C_10K = 2,
        I2C_50K = 3,
        I2C_200K = 4,
        I2C_300K = 5
    }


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
}
