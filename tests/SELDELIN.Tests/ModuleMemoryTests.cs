/*
 * Exercises MSAManager's writes, reads and decoding of the module memory map held by the in-memory
 * CMISAPIWrapper. xUnit builds a new instance for each test, so each test starts with a freshly
 * connected manager and all-zero memory. Page selection persists: once a test writes byte 127,
 * later reads and writes of bytes 128-255 go to that page until it is written again, while bytes
 * 0-127 are the same on every page.
 */
using System.Linq;
using Xunit;

namespace SELDELIN.Tests
{
    public class ModuleMemoryTests
    {
        private readonly MSAManager msa = new MSAManager(DEVICETYPE.QDD, 0);

        public ModuleMemoryTests()
        {
            msa.Connect();
        }

        /// <summary>
        /// The page goes into byte 127 first because the wrapper maps bytes 128-255 through
        /// whatever byte 127 holds at the moment of the write.
        /// </summary>
        private void Write(int page, int address, params byte[] values)
        {
            msa.I2CWrite(127, page);
            msa.I2CSequentialWrite(address, values);
        }

        [Fact]
        public void I2CWriteThenRead()
        {
            Assert.True(msa.I2CWrite(5, 0xAB));
            Assert.Equal(0xAB, msa.I2CRead(5)[0]);
            Assert.Equal(0xAB, msa.ReadAddress(5, 0));

            Assert.True(msa.I2CSequentialWrite(10, new byte[] { 1, 2, 3 }));
            // Byte 13 was never written, so the fourth byte read is 0; ReadAddress(10, 1) is
            // expected to give the byte one past 10.
            Assert.Equal(new byte[] { 1, 2, 3, 0 }, msa.I2CRead(10).Take(4));
            Assert.Equal(2, msa.ReadAddress(10, 1));
        }

        [Fact]
        public void UpperBytesBelongToThePageSelectedInByte127()
        {
            // Page 1 byte 130 lands at memory index 130 + 128 = 258 and page 2 byte 130 at 386,
            // while byte 20 is index 20 whatever the page.
            Write(1, 130, 0x11);
            Write(2, 130, 0x22);
            msa.I2CWrite(20, 0x33);

            msa.I2CWrite(127, 1);
            Assert.Equal(0x11, msa.ReadAddress(130, 0));
            Assert.Equal(0x33, msa.ReadAddress(20, 0));
            msa.I2CWrite(127, 2);
            Assert.Equal(0x22, msa.ReadAddress(130, 0));
            Assert.Equal(0x33, msa.ReadAddress(20, 0));
        }

        [Fact]
        public void ModuleIDNamesTheIdentifier()
        {
            // Byte 128 of page 0 is expected to give QSFP_DD for 0x18, the name of Identifier.CXP
            // for 30 and VENDOR_SPECIFIC for 200.
            Write(0, 128, 0x18);
            Assert.Equal("QSFP_DD", msa.ModuleID());
            Write(0, 128, 30);
            Assert.Equal(Identifier.CXP.ToString(), msa.ModuleID());
            Write(0, 128, 200);
            Assert.Equal("VENDOR_SPECIFIC", msa.ModuleID());
        }

        [Fact]
        public void ConnectorIDNamesTheConnector()
        {
            Write(0, 203, 0x07);
            Assert.Equal("LC", msa.ConnectorID());
            Write(0, 203, 20);
            Assert.Equal("Reserved", msa.ConnectorID());
            Write(0, 203, 0x90);
            Assert.Equal("Vendor_specific", msa.ConnectorID());
        }

        [Fact]
        public void BitrateValReadsByte222When140Is255()
        {
            // Both settings give "1000", so the second assertion only shows that a 255 in byte 140
            // does not stop the result.
            Write(0, 140, 10);
            Assert.Equal("1000", msa.BitrateVal());
            Write(0, 140, 255);
            Write(0, 222, 4);
            Assert.Equal("1000", msa.BitrateVal());
        }

        [Fact]
        public void IdentityFieldsOfPages00And01()
        {
            // The three OUI bytes come back as six hex digits with leading zeros kept.
            Write(0, 145, 0x00, 0x90, 0x65);
            Assert.Equal("009065", msa.vendorOUI());

            // Of the five bytes read, the NUL and the trailing space are expected to be dropped,
            // leaving "ML4".
            Write(0, 129, (byte)'M', (byte)'L', 0x00, (byte)'4', 0x20, 0x20);
            Assert.Equal("ML4", msa.AscciiDisplay(129, 5, 0));

            // Page 1 stays selected: 0x6658 is 26200, a twentieth of which is 1310, and 0x03E8 is
            // 1000, a two-hundredth of which is 5; ReadxByte gives the raw two bytes as hex.
            Write(1, 138, 0x66, 0x58, 0x03, 0xE8);
            Assert.Equal("1310", msa.CenteredWavelength());
            Assert.Equal("5", msa.WavelengthTolerance());
            Assert.Equal("6658", msa.ReadxByte(138, 1, 2));

            Write(0, 223, 0xAB);
            Write(0, 254, 0xCD);
            // Bytes 223-254 are 32 bytes, so 64 hex digits: AB, 30 zero bytes as 60 zeros, then
            // CD.
            Assert.Equal("AB" + new string('0', 60) + "CD", msa.VendorSpecific());
        }

        [Fact]
        public void CheckSumsAddUpTheirBytes()
        {
            Write(0, 128, 0x10);
            Write(0, 190, 0x20);
            Write(0, 191, 0x40);
            // 0x10 + 0x20 = 0x30; the 0x40 at byte 191 is outside the range 128-190.
            Assert.Equal("30", msa.CheckSum128190Val());

            Write(0, 221, 0x05);
            // 0x10 + 0x20 + 0x40 + 0x05 = 0x75, which store writes to byte 222 of page 0.
            Assert.Equal("75", msa.calc_CheckSum128_221val());
            msa.store_CheckSum128_221val();
            Assert.Equal(0x75, msa.ReadAddress(222, 0));

            Write(1, 128, 0xFF, 0xFF, 0x01);
            Write(1, 254, 0x02);
            // The range starts at 130, so only 0x01 + 0x02 = 3 counts and the two 0xFF bytes at
            // 128-129 are left out.
            Assert.Equal("03", msa.calc_CheckSum130_254valPage01());
            Assert.Equal(3, msa.store_CheckSum130_254valPage01());
            Assert.Equal(0x03, msa.ReadAddress(255, 0));

            Write(2, 128, 0xF0);
            Write(2, 254, 0x20);
            Assert.Equal("10", msa.calc_CheckSum128_254valPage02());
            // 0xF0 + 0x20 = 0x110: the string and byte 255 keep the low byte 0x10, while store
            // returns the full sum.
            Assert.Equal(0x110, msa.store_CheckSum128_254valPage02());
            Assert.Equal(0x10, msa.ReadAddress(255, 0));
        }

        [Fact]
        public void MeasurementsScaleTheirWords()
        {
            Write(0, 14, 0xE7, 0x00, 0x80, 0xE8, 0x7F, 0xFF, 0x80, 0x01);
            // 0xE700 read as signed is -6400, and -6400 / 256 = -25; 0x80E8 is 33000, expected as
            // 3.3.
            Assert.Equal(-25f, msa.TemperatureMeasurement(14, 2));
            Assert.Equal(3.3f, msa.SupplyVoltageMeasurements(16), 4);
            // The next two words are 0x7FFF (32767) and 0x8001 (-32767), expected to give 100 and
            // -100.
            Assert.Equal(100f, msa.TECSuplyCurrent1(), 3);
            Assert.Equal(-100f, msa.TECSuplyCurrent2(), 3);

            Write(0, 28, 0x01, 0xF4);
            // 0x01F4 is 500, expected as 0.5.
            Assert.Equal(0.5f, msa.SuplyCurrent(), 4);
        }

        [Fact]
        public void ControlBitsAreSetAndCleared()
        {
            msa.RxTxTempVccCheckBox(26, BITS.BIT3, true);
            Assert.Equal(0x08, msa.ReadAddress(26, 0));
            msa.RxTxTempVccCheckBox(26, BITS.BIT3, false);
            Assert.Equal(0x00, msa.ReadAddress(26, 0));

            // The extra argument is expected to select page 0x10 in byte 127 before setting bit 1
            // of byte 130.
            msa.RxTxTempVccCheckBox(130, BITS.BIT1, true, 0x10);
            Assert.Equal(0x10, msa.ReadAddress(127, 0));
            Assert.Equal(0x02, msa.ReadAddress(130, 0));

            // Byte 26 starts at 0. LimitedPower true sets both bits (0x50) and false clears only
            // BIT6; FullPower true sets BIT6 and clears BIT4, and false sets both again.
            msa.LimitedPower(26, BITS.BIT6, BITS.BIT4, true);
            Assert.Equal(0x50, msa.ReadAddress(26, 0));
            msa.LimitedPower(26, BITS.BIT6, BITS.BIT4, false);
            Assert.Equal(0x10, msa.ReadAddress(26, 0));
            msa.FullPower(26, BITS.BIT6, BITS.BIT4, true);
            Assert.Equal(0x40, msa.ReadAddress(26, 0));
            msa.FullPower(26, BITS.BIT6, BITS.BIT4, false);
            Assert.Equal(0x50, msa.ReadAddress(26, 0));

            // Page 0x10 is still selected, so "5" lands in byte 145 of that page.
            msa.RxApplicationSelect(145, "5");
            Assert.Equal(0x05, msa.ReadAddress(145, 0));

            Write(0, 131, 0xF0);
            msa.I2CWrite(127, 3);
            // The value sits on page 0 while page 3 is selected, yet 0xF0 is expected, so
            // ReadSquelch does not depend on the page left in byte 127.
            Assert.Equal(0xF0, msa.ReadSquelch(131));
        }

        [Fact]
        public void RateSelectReadsBytes195221And141()
        {
            // Expected: 0x20 in byte 195 means no rate selected; 0x08 in byte 221 means extended
            // rate only when byte 141 has bit 0 set; 0x04 in byte 221 means rate by application.
            Write(0, 195, 0x20);
            Assert.True(msa.NoRateSelected());
            Write(0, 195, 0x00);
            Assert.False(msa.NoRateSelected());

            Write(0, 221, 0x08);
            Assert.False(msa.ExtendedRateSelected());
            Write(0, 141, 0x01);
            Assert.True(msa.ExtendedRateSelected());
            Assert.False(msa.RateByApplicationSelected());

            Write(0, 221, 0x04);
            Assert.False(msa.ExtendedRateSelected());
            Assert.True(msa.RateByApplicationSelected());
        }
    }
}
