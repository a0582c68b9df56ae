/*
 * Checks MSAManager's board pins for each device family, the CDB status byte and replies, the
 * firmware image round trip, licence refusal and its string helpers, all against the in-memory
 * CMISAPIWrapper.
 */
using System.Linq;
using Xunit;

namespace SELDELIN.Tests
{
    public class PinAndCDBTests
    {
        private static MSAManager Connected(DEVICETYPE type)
        {
            MSAManager msa = new MSAManager(type, 0);
            msa.Connect();
            return msa;
        }

        /// <summary>
        /// Each family reads presence from its own port and bit, and the pin is active low: 0 means
        /// present, setting the bit means absent.
        /// </summary>
        [Theory]
        [InlineData(DEVICETYPE.QDD, 1, BITS.BIT0)]
        [InlineData(DEVICETYPE.OSFP, 1, BITS.BIT4)]
        [InlineData(DEVICETYPE.SFP_DD, 3, BITS.BIT3)]
        public void IsModulePresentReadsTheFamilysActiveLowPin(DEVICETYPE type, byte port, BITS presencePin)
        {
            MSAManager msa = Connected(type);
            msa.SetPort(port, 0);
            Assert.True(msa.IsModulePresent());
            msa.SetPort(port, (int)presencePin);
            Assert.False(msa.IsModulePresent());
        }

        [Fact]
        public void SelectModuleSetsTheFamilysPort()
        {
            // The wrapper keeps port values as written, so GetPort shows what SelectModule wrote:
            // 1 on port 1 for OSFP, 10 on port 3 for QDD.
            MSAManager osfp = Connected(DEVICETYPE.OSFP);
            osfp.SelectModule();
            Assert.Equal(1, osfp.GetPort(1));

            MSAManager qdd = Connected(DEVICETYPE.QDD);
            qdd.SelectModule();
            Assert.Equal(10, qdd.GetPort(3));
        }

        [Fact]
        public void InterruptsReadPort1AndByte2()
        {
            MSAManager msa = Connected(DEVICETYPE.QDD);
            // A port never set reads 0 in the wrapper, so neither interrupt shows until BIT1 of
            // port 1 or of byte 2 is set.
            Assert.False(msa.SWInterrupt());
            msa.SetPort(1, (int)BITS.BIT1);
            Assert.True(msa.SWInterrupt());

            Assert.False(msa.HWInterrupt());
            msa.I2CWrite(2, (int)BITS.BIT1);
            Assert.True(msa.HWInterrupt());
        }

        [Fact]
        public void GetCDBStatusReadsByte37()
        {
            MSAManager msa = Connected(DEVICETYPE.QDD);
            byte[] status = null;

            msa.I2CWrite(37, 0x00);
            // Byte 37 is expected to give 0 for 0x00, 1 for 0x40 and 2 for 0x80, and status is
            // replaced with an array starting with that byte.
            Assert.Equal(0, msa.GetCDBStatus(100, ref status));
            msa.I2CWrite(37, 0x40);
            Assert.Equal(1, msa.GetCDBStatus(100, ref status));
            msa.I2CWrite(37, 0x80);
            Assert.Equal(2, msa.GetCDBStatus(100, ref status));
            Assert.Equal(0x80, status[0]);
        }

        [Fact]
        public void CDBCommandReturnsTheModulesReply()
        {
            MSAManager msa = Connected(DEVICETYPE.QDD);
            msa.I2CWrite(127, 0x9F);
            msa.I2CSequentialWrite(136, new byte[] { 1, 2, 3 });

            // The wrapper copies at most 120 bytes from page 9Fh byte 136, and the manager is
            // expected to return them in a 255-byte array.
            byte[] reply = msa.ModuleFeatures();
            Assert.Equal(255, reply.Length);
            Assert.Equal(new byte[] { 1, 2, 3, 0 }, reply.Take(4));
        }

        [Fact]
        public void FirmwareImageWrittenThenReadBack()
        {
            MSAManager msa = Connected(DEVICETYPE.QDD);
            byte[] image = { 9, 8, 7, 6 };
            byte[] readBack = new byte[4];

            // The wrapper keeps the first image_size bytes and copies them back, so the four bytes
            // return unchanged.
            Assert.True(msa.WriteFirmwareImageLPL(image, 4, new byte[8]));
            Assert.True(msa.ReadFirmwareImageLPL(4, readBack, new byte[8], new byte[8]));
            Assert.Equal(image, readBack);
        }

        [Fact]
        public void LicenceChecksAreRefused()
        {
            MSAManager msa = Connected(DEVICETYPE.QDD);
            msa.I2CWrite(127, 0x9F);
            // The reply area is made non-zero, yet both results are expected as 255 zero bytes
            // with false passed to the callback, because the wrapper refuses without filling the
            // buffer.
            msa.I2CWrite(136, 0x01);
            bool? licensed = null;
            msa.cn.OnLicenseChecked = ok => licensed = ok;

            Assert.Equal(new byte[255], msa.CheckCDBLicense(new byte[16], 0, 16));
            Assert.False(licensed);
            licensed = null;
            Assert.Equal(new byte[255], msa.PILicense(new byte[16], 0, 16));
            Assert.False(licensed);
        }

        [Fact]
        public void HelpersConvertAndCheckInput()
        {
            MSAManager msa = new MSAManager();
            Assert.Equal("10100101", msa.hex2binary("A5"));

            string address = "";
            // VerifyAddress is expected to reject an empty string, 256 (above one byte) and "1a"
            // (not decimal), and to accept "12".
            Assert.False(msa.VerifyAddress(ref address));
            address = "256";
            Assert.False(msa.VerifyAddress(ref address));
            address = "1a";
            Assert.False(msa.VerifyAddress(ref address));
            address = "12";
            Assert.True(msa.VerifyAddress(ref address));

            // ReturnStringWithSpecificLength pads with leading zeros or keeps the leftmost
            // characters; HexString turns each non-hex character into '0'.
            Assert.Equal("005", msa.ReturnStringWithSpecificLength("5", 3));
            Assert.Equal("AB", msa.ReturnStringWithSpecificLength("ABCD", 2));
            Assert.Equal("1F0", msa.HexString("1Fz"));
            Assert.Equal("A00", msa.HexString("A:G"));
        }
    }
}
