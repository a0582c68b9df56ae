/*
 * Checks how MSAManager tracks the board connection and what its calls return after Disconnect,
 * run against the in-memory CMISAPIWrapper.
 */
using Xunit;

namespace SELDELIN.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void ConnectAndDisconnectTheBoard()
        {
            MSAManager msa = new MSAManager(DEVICETYPE.QDD, 0);
            Assert.False(msa.IsConnected());

            Assert.True(msa.Connect());
            Assert.True(msa.IsConnected());
            // The second Connect is expected to fail even though the wrapper's own Connect always
            // answers true, and the second Disconnect below is expected to fail too.
            Assert.False(msa.Connect());

            Assert.True(msa.Disconnect());
            Assert.False(msa.IsConnected());
            Assert.False(msa.Disconnect());
        }

        [Fact]
        public void CallsAnswerFalseAndReadsZerosWhileNotConnected()
        {
            MSAManager msa = new MSAManager(DEVICETYPE.QDD, 0);
            msa.Connect();
            msa.I2CWrite(5, 0xAB);
            msa.SetPort(0, 7);
            msa.Disconnect();

            Assert.False(msa.I2CWrite(5, 0x11));
            Assert.False(msa.SetPort(0, 1));
            // The wrapper still holds 0xAB and 7, but the test expects them hidden after
            // Disconnect: GetPort gives -1, GetPortExtend 0, and I2CRead and ModuleFeatures give
            // zero buffers of 32 and 255 bytes, since the wrapper's read and CDB reply leave the
            // buffer untouched when not connected.
            Assert.Equal(-1, msa.GetPort(0));
            Assert.Equal(0, msa.GetPortExtend(0));
            Assert.Equal(new byte[32], msa.I2CRead(5));
            Assert.Equal(new byte[255], msa.ModuleFeatures());
        }

        [Fact]
        public void BoardSupplyAndSettingsReadBack()
        {
            MSAManager msa = new MSAManager(DEVICETYPE.QDD, 0);
            msa.Connect();

            Assert.True(msa.Set_Module_VCC(3.3f));
            // The tolerance is 3 decimal places because 3.3f widened to double is not exactly 3.3;
            // the wrapper's Get_VCCTX returns the same stored supply as Get_VCC.
            Assert.Equal(3.3, msa.Get_VCC(), 3);
            Assert.Equal(3.3, msa.Get_VCCTX(), 3);

            byte data = 0;
            Assert.True(msa.EEPROM_Write(12, 0x5A));
            Assert.True(msa.EEPROM_Read(12, ref data));
            Assert.Equal(0x5A, data);

            Assert.True(msa.SetPE(3));
            Assert.True(msa.GetPE(ref data));
            Assert.Equal(3, data);
        }
    }
}
