using System;
using System.Threading;

namespace SELDELIN
{
    /// <summary>
    /// Wraps one ConnectionManager and adds register-level helpers on top of it. The methods share
    /// the scratch fields below, so calls on one instance must not overlap.
    /// </summary>
    public class MSAManager
    {
        /// <summary>
        /// Definition and inclusion of local variables  
        /// </summary>
        public ConnectionManager cn = null;
        /// <summary>
        /// Selects the presence pin and port writes in IsModulePresent and SelectModule. The
        /// parameterless constructor and any type not listed in the switch leave it at 0, the same
        /// as QDD.
        /// </summary>
        public int DeviceId = 0;
        private int tempPort = 0;
        private string tempReadString = null;
        private int tempInterval = 0;
        private float tempFloat = 0;
        private int tempInt = 0;
        public ushort MSAUsbInstance = 0;

        /// <summary>
        /// Declaration of local variable arrays
        /// </summary>
        byte[] tempReadBuff1 = new byte[32];
        /// <summary>
        /// Readers replace these with whatever I2CRead returns, so the initial 32-byte size is not
        /// kept.
        /// </summary>
        byte[] tempReadBuff2 = new byte[32];
        private string ReadString = "";
        private string asciiResult = "";


        /// <summary>
        /// Instances of module and ID selection in the controller
        /// </summary>
        /// <param name="type"></param>
        /// <param name="usbInst"></param>
        public MSAManager(DEVICETYPE type, ushort usbInst)
        {
            // The per-type DeviceId values below are what IsModulePresent and SelectModule test,
            // so renumbering them changes which port and bit those methods use.
            cn = new ConnectionManager(type, usbInst);
            MSAUsbInstance = usbInst;

            switch (type)
            {
                case DEVICETYPE.QDD:
                    DeviceId = 0;
                    break;

                case DEVICETYPE.OSFP:
                    DeviceId = 1;
                    break;

                case DEVICETYPE.ML4064_TR:
                    DeviceId = 2;
                    break;

                case DEVICETYPE.SFP_DD:
                    DeviceId = 3;
                    break;

                case DEVICETYPE.QSFP:
                    DeviceId = 4;
                    break;

                case DEVICETYPE.ML4062_TR:
                    DeviceId = 5;
                    break;

                case DEVICETYPE.DSFP:
                    DeviceId = 6;
                    break;

                case DEVICETYPE.ML4064_112:
                    DeviceId = 7;
                    break;
            }

        }
        public MSAManager()
        {
            cn = new ConnectionManager();
        }

        /// <summary>
        /// Connection check.
        /// Connect MSA Module .
        /// Disconnect MSA module.
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            return cn.IsConnected();
        }
        public bool Connect()
        {
            return cn.Connect();
        }
        public bool Disconnect()
        {
            return cn.Disconnect();
        }

        /// <summary>
        /// Sets value of respective port in MSA.
        /// </summary>
        /// <param name="port"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetPort(byte port, int value)
        {
            return cn.SetPort(port, value);
        }

        ///Gets value of respective port from MSA.
        public int GetPort(byte port)
        {
            return cn.GetPort(port);
        }

        ///Gets value of respective port from MSA.
        public int GetPortExtend(byte port)
        {
            return cn.GetPortExtend(port);
        }

        /// <summary>
        /// Reads and writes data from respective registers.
        /// </summary>
        /// <param name="registerAdress"></param>
        /// <returns></returns>
        public byte[] I2CRead(int registerAdress)
        {
            return cn.I2CRead(registerAdress);
        }
        public bool I2CWrite(int registerAdress, int registerValue)
        {
            return cn.I2CWrite(registerAdress, registerValue);
        }
        public bool I2CSequentialWrite(int registerAddress, byte[] Value)
        {
            return cn.I2CSequentialWrite(registerAddress, Value);
        }

        // Gets HCB api version number
        public bool GetApiVersion(int[] version)
        {
            return cn.GetApiVersion(version);
        }


        /// <summary>
        /// Functions related to query status, Enabling password protection, Enter password , change password and abort processing though I2C
        /// </summary>
        /// <param name="delay"></param>
        /// <returns></returns>
        public byte[] QueryStatus(ushort delay)
        {
            return cn.QueryStatus(delay);
        }

        public byte[] EnterPassword(UInt32 password)
        {
            return cn.EnterPassword(password);
        }

        public byte[] ChangePassword(UInt32 new_password)
        {
            return cn.ChangePassword(new_password);
        }

        public byte[] EnableDisablePasswordPotection(byte enable_disable_protection)
        {
            return cn.EnableDisablePasswordProtection(enable_disable_protection);
        }

        public byte[] AbortProcessing()
        {
            return cn.AbortProcessing();
        }

        /// <summary>
        /// Functions related to getting module features, Firmware Update features, PM and BERT features from gMSA module
        /// </summary>
        /// <returns></returns>
        public byte[] ModuleFeatures()
        {
            return cn.ModuleFeatures();
        }

        public byte[] FirmwareUpdateFeatures()
        {
            return cn.FirmwareUpdateFeatures();
        }
        public byte[] PerformanceDataMonitoringFeatures()
        {
            return cn.PerformanceDataMonitoringFeatures();
        }
        public byte[] BertDiagnosticsFeatures()
        {
            return cn.BertDiagnosticsFeatures();
        }

        /// <summary>
        /// Functions related to get firmware info, start firmware download, abort firmware download,checking LPL and EPL,Write to LPL and EPL
        /// </summary>
        /// <returns></returns>
        public byte[] GetFirmwareInfo()
        {
            return cn.GetFirmwareInfo();
        }

        public byte[] StartFirmwareDownload(byte[] image, UInt32 image_size)
        {
            return cn.StartFirmwareDownload(image, image_size);
        }

        public byte[] AbortFirmwareDownload()
        {
            return cn.AbortFirmwareDownload();
        }

        public byte GetEPLPages()
        {
            return cn.GetEPLPages();
        }

        public UInt32 GetTWIMaxWrites()
        {
            return cn.GetTWIMaxWrites();
        }

        public bool WriteFirmwareImageLPL(byte[] image, UInt32 image_size, byte[] receive_status_flag)
        {
            return cn.WriteFirmwareImageLPL(image, image_size, receive_status_flag);
        }

        public bool WriteFirmwareImageEPL(byte[] image, UInt32 image_size, byte[] receive_status_flag)
        {
            return cn.WriteFirmwareImageEPL(image, image_size, receive_status_flag);
        }

        public byte[] FirmwareDownloadComplete()
        {
            return cn.FirmwareDownloadComplete();
        }

        public byte[] RunImage(byte reset_mode, ushort delay)
        {
            return cn.RunImage(reset_mode, delay);
        }

        public byte[] CommitImage()
        {
            return cn.CommitImage();
        }

        public byte[] CopyFirmwareImage(byte copy_direction)
        {
            return cn.CopyFirmwareImage(copy_direction);
        }

        public bool ReadFirmwareImageLPL(UInt32 image_size, byte[] receive_image, byte[] receive_addr, byte[] receive_status_flag)
        {
            return cn.ReadFirmwareImageLPL(image_size, receive_image, receive_addr, receive_status_flag);
        }

        public bool ReadFirmwareImageEPL(UInt32 image_size, byte[] receive_image, byte[] receive_status_flag)
        {
            return cn.ReadFirmwareImageEPL(image_size, receive_image, receive_status_flag);
        }

        public UInt32 GetImageArraySize(UInt32 read_back_file_size)
        {
            return cn.GetImageArraySize(read_back_file_size);
        }

        public UInt32 GetAddressOfBlockArraySize(UInt32 read_back_file_size)
        {
            return cn.GetAddressOfBlockArraySize(read_back_file_size);
        }

        public UInt32 GetStatusFlagArraySize(UInt32 read_back_file_size)
        {
            return cn.GetStatusFlagArraySize(read_back_file_size);
        }

        /// <summary>
        /// Functions related to getting data from PM, BERT, loop backs from gMSA module
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="clear_latches"></param>
        /// <returns></returns>
        public byte[] PMControls(byte mode, byte clear_latches)
        {
            return cn.PMControls(mode, clear_latches);
        }
        public byte[] PMAdditionalFeatures()
        {
            return cn.PMAdditionalFeatures();
        }
        public byte[] ModulePMUsingLPL(byte clear_latch, byte selected_PM_data)
        {
            return cn.ModulePMUsingLPL(clear_latch, selected_PM_data);
        }
        public bool ModulePMUsingEPL(byte clear_latch, byte selected_PM_data, byte[] receive_buffer)
        {
            return cn.ModulePMUsingEPL(clear_latch, selected_PM_data, receive_buffer);
        }
        public byte[] PMHostSideLaneLPL(byte clear_latch, UInt32 bitmask, byte selected_PM_data)
        {
            return cn.PMHostSideLaneLPL(clear_latch, bitmask, selected_PM_data);
        }
        public bool PMHostSideLaneEPL(byte clear_latch, UInt32 bitmask, byte selected_PM_data, byte[] receive_buffer)
        {
            return cn.PMHostSideLaneEPL(clear_latch, bitmask, selected_PM_data, receive_buffer);
        }
        public byte[] PMMediaSideLaneLPL(byte clear_latch, UInt32 bitmask, UInt16 selected_PM_data)
        {
            return cn.PMMediaSideLaneLPL(clear_latch, bitmask, selected_PM_data);
        }
        public bool PMMediaSideLaneEPL(byte clear_latch, UInt32 bitmask, UInt16 selected_PM_data, byte[] receive_buffer)
        {
            return cn.PMMediaSideLaneEPL(clear_latch, bitmask, selected_PM_data, receive_buffer);
        }
        public byte[] DataPathRelatedLPL(byte clear_latch, UInt32 bitmask, byte selected_PM_data)
        {
            return cn.DataPathRelatedLPL(clear_latch, bitmask, selected_PM_data);
        }
        public bool DataPathRelatedEPL(byte clear_latch, UInt32 bitmask, byte selected_PM_data, byte[] receive_buffer)
        {
            return cn.DataPathRelatedEPL(clear_latch, bitmask, selected_PM_data, receive_buffer);
        }
        public byte[] DataMonitoringRecordingControls(byte mode, byte clear_latches)
        {
            return cn.DataMonitoringRecordingControls(mode, clear_latches);
        }
        public byte[] DataMonitoringRecordingAdvertisement()
        {
            return cn.DataMonitoringRecordingAdvertisement();
        }
        public byte[] TemperatureHistogram(byte selected_PM_data)
        {
            return cn.TemperatureHistogram(selected_PM_data);
        }
        public byte[] Loopbacks()
        {
            return cn.Loopbacks();
        }

        /// <summary>
        /// Functions releated to CDB license check, PI license check, HW Revision, set power, setting power consumption
        /// </summary>
        /// <param name="license"></param>
        /// <param name="checksum"></param>
        /// <param name="license_size"></param>
        /// <returns></returns>
        public byte[] CheckCDBLicense(byte[] license, UInt32 checksum, ushort license_size)
        {
            return cn.CheckCDBLicense(license, checksum, license_size);
        }

        public byte[] PILicense(byte[] license, UInt32 checksum, ushort licenseSize)
        {
            return cn.PILicense(license, checksum, licenseSize);
        }

        public byte[] GetHwRev(byte[] revBuff)
        {
            return cn.GetHWRev(revBuff);
        }

        public bool SetPE(byte Val)
        {
            return cn.SetPE(Val);
        }

        public bool GetPE(ref byte Val)
        {
            return cn.GetPE(ref Val);
        }

        public bool EEPROM_Write(uint Address, byte Data)
        {
            return cn.EEPROM_Write(Address, Data);
        }

        public bool EEPROM_Read(uint Address, ref byte Data)
        {
            return cn.EEPROM_Read(Address, ref Data);
        }

        public bool SetPower(byte rate)
        {
            return cn.SetPower(rate);
        }

        public double GetCurrent_sens(ushort Address)
        {
            // The result flag of the cn call is dropped. Callers see only the value, which starts
            // at 0.
            double tempValue = 0;
            cn.Get_currentSense(Address, ref tempValue);
            return tempValue;
        }

        public double Get_VCC()
        {
            double tempValue = 0;
            cn.Get_VCC(ref tempValue);
            return tempValue;
        }

        public double Get_VCC1()
        {
            double tempValue = 0;
            cn.Get_VCC1(ref tempValue);
            return tempValue;
        }

        public double Get_VCCTX()
        {
            double tempValue = 0;
            cn.Get_VCCTX(ref tempValue);
            return tempValue;
        }

        public double Get_VCCRX()
        {
            double tempValue = 0;
            cn.Get_VCCRX(ref tempValue);
            return tempValue;
        }

        public double Get_temperature(byte select)
        {
            double tempValue = 0;
            cn.Get_temperature(select, ref tempValue);
            return tempValue;
        }

        public bool Set_Module_VCC(float voltage)
        {
            return cn.Set_Module_VCC(voltage);
        }

        public bool Set_Noise_Amplitude(byte amp)
        {
            return cn.Set_VCC_Noise_Amplitude(amp);
        }

        public bool Set_VCC_Noise_frequency(int Frequency)
        {
            return cn.Set_VCC_Noise_Frequency(Frequency);
        }

        /// <summary>
        /// Stores the read data in x array and converts the data to hex and stores it in int variable
        /// </summary>
        /// <param name="tempReadBuff"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public int ReadBuffer(byte[] tempReadBuff, int index)
        {
            // Formatting to two hex digits and parsing back gives the byte's own value, 0 to 255.
            // For example, 0xA5 becomes "A5", which becomes 165.
            tempReadString = tempReadBuff[index].ToString("X2");
            return StringIntoValue(tempReadString);
        }

        /// <summary>
        /// Converts the passed hex string into an integer value
        /// </summary>
        /// <param name="textvalue"></param>
        /// <returns></returns>
        public int StringIntoValue(string textvalue)
        {
            // Throws on empty or non-hex text. A leading "0x" is not accepted.
            return int.Parse(textvalue, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Setting the bit of the passed value.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="bitToSet"></param>
        public void SetBit(ref int val, BITS bitToSet)
        {
            // Only the low eight bits of the enum value take part, because it is cast to byte.
            val = val | (byte)bitToSet;
        }

        /// <summary>
        ///Clearing the bit of the passed value.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="bitToClr"></param>
        public void ClearBit(ref int val, BITS bitToClr)
        {
            val = val & ~((byte)bitToClr);
        }

        /// <summary>
        /// Checking that the bit is set or not.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="bitToCheck"></param>
        /// <returns></returns>
        public bool IsBitSet(int val, BITS bitToCheck)
        {
            // Returns true only when every bit in the mask is set, not just one of them.
            if ((val & (byte)bitToCheck) == (byte)bitToCheck)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Function to convert hex value to binary.
        /// </summary>
        /// <param name="hexvalue"></param>
        /// <returns></returns>
        public string hex2binary(string hexvalue)
        {
            // Leading zeros are dropped, so "0A" gives "1010", not "00001010". Throws on non-hex
            // text.
            tempReadString = Convert.ToString(Convert.ToInt32(hexvalue, 16), 2);
            return tempReadString;
        }

        /// <summary>
        /// Function to check the validity of the address entered
        /// </summary>
        /// <param name="textEntry"></param>
        /// <returns></returns>
        public bool VerifyAddress(ref string textEntry)
        {
            int address = 0;
            if (textEntry.Length < 1)
                return false;

            // Parsed as decimal, not hex, so "FF" fails while "255" passes. Surrounding white
            // space and a leading sign are allowed. The text is never changed despite being passed
            // by ref. Null text throws at the Length check.
            if (!int.TryParse(textEntry, out address))
                return false;
            if (address < 0 || address > 255)
                return false;
            return true;
        }

        /// <summary>
        /// To set the required Length of the string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public string ReturnStringWithSpecificLength(string str, int length)
        {
            if (str.Length > length)
            {
                // Keeps the leftmost characters, so ("ABC", 2) gives "AB". Shorter input is padded
                // with zeros on the left, so ("5", 2) gives "05".
                str = str.Remove(length, str.Length - length);
            }
            else if (str.Length < length)
            {
                for (int i = str.Length; i < length; i++)
                    str = str.Insert(0, "0");
            }
            return str;
        }

        /// <summary>
        /// To replace only 0 if the user enters other characters than F's
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string HexString(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (!Uri.IsHexDigit(str[i]))
                    str = str.Replace(str[i], '0');
            }
            return str;
        }

        public bool IsModulePresent()
        {
            //OSFP, ML4064_TR, DSFP
            if (DeviceId == 1 || DeviceId == 2 || DeviceId == 6)
            {
                // The presence line is active low: a clear bit means a module is in. OSFP,
                // ML4064_TR and DSFP use port 1 bit 4, SFP_DD uses port 3 bit 3, and every other
                // id uses port 1 bit 0.
                tempPort = cn.GetPort(1);
                return !IsBitSet(tempPort, BITS.BIT4);
            }
            else if (DeviceId == 3)
            {
                tempPort = cn.GetPort(3);
                return !IsBitSet(tempPort, BITS.BIT3);
            }
            else
            {
                tempPort = cn.GetPort(1);
                return !IsBitSet(tempPort, BITS.BIT0);
            }
        }

        public float TECSuplyCurrent2()
        {
            tempInt = ReadXBuffer(20, 2);
            // Scales signed full scale to percent: 32767 gives 100.0, and 0xC000 gives about
            // -50.0.
            return Calculate2sComplement16((ushort)tempInt) / 32767.0f * 100.0f;
        }

        public float SuplyVoltageMeasurements2()
        {
            tempInt = ReadXBuffer(23, 1);
            // A raw 33000 gives 3.3. The length argument 1 has no effect, because ReadXBuffer
            // always reads two bytes.
            return tempInt / 10000.0f;
        }

        public void SelectModule()
        {
            // Only ids 1, 2, 0 and 5 cause a port write; the others leave the ports as they are.
            if (DeviceId == 1 || DeviceId == 2)
            {
                cn.SetPort(1, 1);
            }
            if (DeviceId == 0 || DeviceId == 5)
            {
                cn.SetPort(3, 10);
            }
        }

        public bool SWInterrupt()
        {
            tempPort = cn.GetPort(1);
            if (IsBitSet(tempPort, BITS.BIT1))
            {
                // When the interrupt bit is seen, waits 10 ms before returning true.
                Thread.Sleep(10);
                return true;
            }
            else
                return false;
        }

        public bool Ping(ref FWInfo PingInfo)
        {
            return cn.Ping(ref PingInfo);
        }

        public bool SetDeviceID(int D_ID)
        {
            return cn.SetDeviceID((byte)D_ID);
        }

        public bool HWInterrupt()
        {
            // Interrupt state is bit 1 of register 2. That register is in the lower, unpaged
            // range, so no page is selected first.
            tempReadBuff1 = cn.I2CRead(2);
            tempReadString = tempReadBuff1[0].ToString("X2");
            tempInterval = StringIntoValue(tempReadString);
            if (IsBitSet(tempInterval, BITS.BIT1))
            {
                Thread.Sleep(10);
                return true;
            }
            else
                return false;
        }

        public bool NoRateSelected()
        {
            //setting Page 0 in Register index 127
            cn.I2CWrite(127, 0);
            // Read Register index 195 and check for Bit5 High
            if (IsBitSet(ReadBuffer(cn.I2CRead(195), 0), BITS.BIT5))
            {
                return true;
            }
            return false;
        }

        public bool ExtendedRateSelected()
        {
            // Read Register index 221 check for Bit2 Low, Bit3 high and Register index 141 for Bit0 high
            if ((!IsBitSet(ReadBuffer(cn.I2CRead(221), 0), BITS.BIT2)) && ((IsBitSet(ReadBuffer(cn.I2CRead(221), 0), BITS.BIT3))) && IsBitSet(ReadBuffer(cn.I2CRead(141), 0), BITS.BIT0))
            {
                return true;
            }
            return false;
        }

        public bool RateByApplicationSelected()
        {
            // Read Register index 221 check for Bit2 High, Bit3 Low
            if ((IsBitSet(ReadBuffer(cn.I2CRead(221), 0), BITS.BIT2)) && ((!IsBitSet(ReadBuffer(cn.I2CRead(221), 0), BITS.BIT3))))
            {
                return true;
            }
            return false;
        }

        public bool I2CConfig(I2CRate R)
        {
            return cn.I2CConfig(R);
        }

        /// <summary>
        /// Function to read the data from MSA Module for the given register.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public int ReadAddress(int address, int index)
        {
            return ReadBuffer(cn.I2CRead(address), index);
        }

        /// <summary>
        /// Function to  include a fix of handlingt I2C read of 64 bytes in MCB side in 
        /// CLI LIBRARY for "MXP4000_ML_SMPS_MCB"  "HARDWARE CONTROLLER"
        /// </summary>
        /// <param name="address"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        ///  
        public int ReadAddresses(int address, int index, ref byte[] ReadBuff)
        {
            // The caller's array is always replaced by a new 32-byte array before the read.
            ReadBuff = new byte[32];
            return ReadBuffer(cn.I2CReadd(address, ref ReadBuff), index);
        }

        public UInt16 ReadXBuffer(int address, int length)
        {
            tempReadBuff1 = cn.I2CRead(address);
            // Big-endian: bytes {0x12, 0x34} give 0x1234. The length argument is not used, so two
            // bytes are always combined, and the read must return at least two bytes.
            return (UInt16)((tempReadBuff1[0] << 8) | tempReadBuff1[1]);
        }

        public float TemperatureMeasurement(int address, int length)
        {
            tempInt = ReadXBuffer(address, length);
            // The signed 16-bit value is in 1/256 units. 0x1980 gives 25.5, and 0xFF00 gives -1.0.
            return Calculate2sComplement16((UInt16)tempInt) / 256.0f;

        }
        public int Calculate2sComplement16(UInt16 value)
        {
            // ~value is done in int. It is cast back to 16 bits before negating: 0xFF00 gives
            // -256, and 0x8000 gives -32768.
            if ((value & 0x8000) != 0)  // if sign bit is set 
            {
                // compute negative value 
                return -(UInt16)((~value) + 1);
            }
            else  // else return positive value 
            {
                return value;
            }
        }

        public float SupplyVoltageMeasurements(int address)
        {
            tempInt = ReadXBuffer(address, 2);
            // A raw 33000 gives 3.3.
            return tempInt / 10000.0f;
        }

        public float SuplyCurrent()
        {
            tempInt = ReadXBuffer(28, 2);
            // A raw 1500 gives 1.5.
            return tempInt / 1000.0f;
        }

        public int ReadSquelch(UInt16 address)
        {
            //setting the register map to page 00h to read the square values 
            cn.I2CWrite(127, 0);
            //Reading the seleted register (i.e. 130h/131h) for Rx Output squelch Enable/Disable
            return ReadBuffer(cn.I2CRead(address), 0);
        }

        public void RxTxTempVccCheckBox(int Address, BITS bit, bool cbChecked)
        {
            tempInt = ReadAddress(Address, 0);
            if (cbChecked)
            {
                SetBit(ref tempInt, bit);
                // Read-modify-write: only the given bit changes, and the others are written back
                // as read. The byte is read from the current page.
                I2CWrite(Address, tempInt);
            }
            else
            {
                ClearBit(ref tempInt, bit);
                I2CWrite(Address, tempInt);
            }
        }
        public void RxTxTempVccCheckBox(int Address, BITS bit, bool cbChecked, int page)
        {
            // The page stays selected after this call, and later unpaged-aware reads see it.
            I2CWrite(127, page);
            tempInt = ReadAddress(Address, 0);
            if (cbChecked)
            {
                SetBit(ref tempInt, bit);
                I2CWrite(Address, tempInt);
            }
            else
            {
                ClearBit(ref tempInt, bit);
                I2CWrite(Address, tempInt);
            }
        }

        public void LimitedPower(int Address, BITS bit1, BITS bit2, bool cbChecked)
        {
            tempInt = ReadAddress(Address, 0);
            if (cbChecked)
            {
                // Checked sets both bits. Unchecked clears bit1 and still sets bit2, so bit2 ends
                // up set either way.
                SetBit(ref tempInt, bit1);
                SetBit(ref tempInt, bit2);
                I2CWrite(Address, tempInt);
            }
            else
            {
                ClearBit(ref tempInt, bit1);
                SetBit(ref tempInt, bit2);
                I2CWrite(Address, tempInt);
            }
        }

        public void FullPower(int Address, BITS bit1, BITS bit2, bool cbChecked)
        {
            tempInt = ReadAddress(Address, 0);
            if (cbChecked)
            {
                // Bit1 ends up set either way. Checked clears bit2, unchecked sets it.
                SetBit(ref tempInt, bit1);
                ClearBit(ref tempInt, bit2);
                I2CWrite(Address, tempInt);
            }
            else
            {
                SetBit(ref tempInt, bit1);
                SetBit(ref tempInt, bit2);
                I2CWrite(Address, tempInt);
            }
        }

        public void RxApplicationSelect(int Address, string str)
        {
            // Forced to two characters before hex cleanup, so "5" writes 5, and "1Z3" becomes
            // "1Z", then "10", and writes 16.
            str = ReturnStringWithSpecificLength(str, 2);
            str = HexString(str);
            I2CWrite(Address, int.Parse(str, System.Globalization.NumberStyles.HexNumber));
        }

        public string AscciiDisplay(int Address, int length, int page)
        {
            asciiResult = "";
            I2CWrite(127, page);//selecting the given page 
            tempReadBuff1 = I2CRead(Address);
            try
            {
                for (int i = 0; i < length; i++)
                {
                    // The & and | operators do not short-circuit, so byte i+1 is read even for a
                    // zero byte. Zero bytes and a space followed by another space are skipped,
                    // while a single space is kept, so "A", space, space, "B" gives "A B". A
                    // length reaching the end of the buffer throws, and the catch then returns ""
                    // for the whole field.
                    if (!((tempReadBuff1[i] == 0x20 & tempReadBuff1[i + 1] == 0x20) | (tempReadBuff1[i] == 0x00)))
                    {
                        tempInt = StringIntoValue(tempReadBuff1[i].ToString("X2"));
                        asciiResult += Convert.ToChar(tempInt).ToString();
                    }
                }
                return asciiResult;
            }
            catch
            {
                return "";
            }
        }

        public string vendorOUI()
        {
            ReadString = "";
            I2CWrite(127, 0);//accessing 0th page 
            tempReadBuff1 = I2CRead(145);
            for (int i = 0; i < 3; i++)
            {
                // The three bytes at 145 to 147 come back as six hex characters.
                ReadString += tempReadBuff1[i].ToString("X2");
            }
            return ReadString;
        }

        public string CenteredWavelength()
        {
            ReadString = "";
            I2CWrite(127, 1);
            tempReadBuff1 = I2CRead(138);
            for (int i = 0; i < 2; i++)
            {
                ReadString += tempReadBuff1[i].ToString("X2");
            }
            tempInt = StringIntoValue(ReadString);
            // The two bytes are big-endian, and integer division drops the fraction: 0x6590
            // (26000) gives "1300", and 26019 also gives "1300".
            tempInt = tempInt / 20;

            return tempInt.ToString();
        }

        public string WavelengthTolerance()
        {
            ReadString = "";
            I2CWrite(127, 1);
            tempReadBuff1 = I2CRead(140);
            for (int i = 0; i < 2; i++)
            {
                ReadString += tempReadBuff1[i].ToString("X2");
            }
            tempInt = StringIntoValue(ReadString);
            // Integer division: 1000 gives "5", and 1199 also gives "5".
            tempInt = tempInt / 200;

            return tempInt.ToString();
        }

        public string CheckSum128190Val()
        {
            int CheckSum_128_191_calc = 0;
            I2CWrite(127, 0);
            tempReadBuff1 = I2CRead(128);//128 - 159 register sets
            I2CWrite(127, 0);
            tempReadBuff2 = I2CRead(160);//160 - 191 register sets
            tempInt = 0;

            tempInterval = 0;
            for (int i = 0; i < 32; i++)
            {
                tempInt += StringIntoValue(tempReadBuff1[i].ToString("X2"));
            }
            // Only 31 bytes of the second read are summed, so the total covers 128 to 190. The
            // largest sum, 63 × 255 = 16065, fits in four hex digits. Substring(2, 2) then keeps
            // the low byte: 0x01A3 gives "A3".
            for (int i = 0; i < 31; i++)
            {
                tempInterval += StringIntoValue(tempReadBuff2[i].ToString("X2"));
            }
            CheckSum_128_191_calc = tempInterval + tempInt;

            return (CheckSum_128_191_calc.ToString("X4")).Substring(2, 2);
        }

        public string VendorSpecific()
        {
            ReadString = "";
            I2CWrite(127, 0);
            tempReadBuff1 = I2CRead(223);//223 - 254 register sets
            for (int i = 0; i < 32; i++)
            {
                ReadString += tempReadBuff1[i].ToString("X2");
            }
            return ReadString;
        }

        public string calc_CheckSum128_221val()
        {
            byte[] tempBuff_2 = new byte[32 * 3];

            tempInt = 0;
            I2CWrite(127, 0);

            //storing three segments of 32 bytes into variable "tempBuff_2"
            for (int i = 0; i < (32 * 3); i += 32)
            {
                // Reads start at 128, 160 and 192. Each read must return at least 32 bytes, or
                // CopyTo overruns the 96-byte buffer.
                I2CRead(128 + i).CopyTo(tempBuff_2, i);
            }
            //calculating checksum for CMIS rev3.2 which is lower page to Vendor Specific Data Field values  
            for (int i = 0; i < 94; i++)
            {
                tempInt += StringIntoValue(tempBuff_2[i].ToString("X2"));
            }

            return (tempInt.ToString("X4")).Substring(2, 2);
        }

        public int store_CheckSum128_221val()
        {
            byte[] tempBuff_2 = new byte[32 * 3];

            tempInt = 0;
            I2CWrite(127, 0);

            //storing three segments of 32 bytes into variable "tempBuff_2"
            for (int i = 0; i < (32 * 3); i += 32)
            {
                I2CRead(128 + i).CopyTo(tempBuff_2, i);
            }
            //calculating checksum for CMIS rev3.2 which is lower page to Vendor Specific Data Field values  
            for (int i = 0; i < 94; i++)
            {
                tempInt += StringIntoValue(tempBuff_2[i].ToString("X2"));
            }
            //writing the calcultated value to page 00h to register 222 
            I2CWrite(222, tempInt);
            return tempInt;

        }

        public string calc_CheckSum130_254valPage01()
        {
            byte[] tempBuff_2 = new byte[32 * 4];

            tempInt = 0;
            I2CWrite(127, 1);

            //storing four segments of 32 bytes
            for (int i = 0; i < (32 * 4); i += 32)
            {
                I2CRead(128 + i).CopyTo(tempBuff_2, i);
            }
            //Calculating checksum of 130th to 254th values of Upper memory.
            for (int i = 2; i < 127; i++)
            {
                tempInt += StringIntoValue(tempBuff_2[i].ToString("X2"));
            }

            return (tempInt.ToString("X4")).Substring(2, 2);
        }

        public int store_CheckSum130_254valPage01()
        {
            byte[] tempBuff_2 = new byte[32 * 4];

            tempInt = 0;
            I2CWrite(127, 1);

            //storing four segments of 32 bytes
            for (int i = 0; i < (32 * 4); i += 32)
            {
                I2CRead(128 + i).CopyTo(tempBuff_2, i);
            }
            //Calculating checksum of 130th to 254th values of Upper memory.
            for (int i = 2; i < 127; i++)
            {
                tempInt += StringIntoValue(tempBuff_2[i].ToString("X2"));
            }
            //writing the calcultated value to page 01h to register 255 
            I2CWrite(255, tempInt);

            return tempInt;
        }

        public string calc_CheckSum128_254valPage02()
        {
            byte[] tempBuff_2 = new byte[32 * 4];

            tempInt = 0;
            I2CWrite(127, 2);

            //storing four segments of 32 bytes
            for (int i = 0; i < (32 * 4); i += 32)
            {
                I2CRead(128 + i).CopyTo(tempBuff_2, i);
            }
            //Calculating checksum of 128th to 254th values of Upper memory.
            for (int i = 0; i < 127; i++)
            {
                tempInt += StringIntoValue(tempBuff_2[i].ToString("X2"));
            }

            return (tempInt.ToString("X4")).Substring(2, 2);
        }

        public int store_CheckSum128_254valPage02()
        {
            byte[] tempBuff_2 = new byte[32 * 4];

            tempInt = 0;
            I2CWrite(127, 2);

            //storing four segments of 32 bytes
            for (int i = 0; i < (32 * 4); i += 32)
            {
                I2CRead(128 + i).CopyTo(tempBuff_2, i);
            }
            //Calculating checksum of 128th to 254th values of Upper memory.
            for (int i = 0; i < 127; i++)
            {
                tempInt += StringIntoValue(tempBuff_2[i].ToString("X2"));
            }
            //writing the calcultated value to page 02h to register 255 
            I2CWrite(255, tempInt);

            return tempInt;
        }

        public string ModuleID()
        {
            I2CWrite(127, 0);//Accessing 0th page 
            tempInt = ReadAddress(128, 0);
            Identifier moduleID = (Identifier)tempInt;
            // Codes 25 to 127 are all reported as CXP, and 128 to 255 as VENDOR_SPECIFIC. A code
            // with no enum name comes back as its number.
            if (tempInt >= 25 && tempInt <= 127)
            {
                moduleID = Identifier.CXP;
                return moduleID.ToString();
            }
            else if (tempInt >= 128 && tempInt <= 255)
            {
                moduleID = Identifier.VENDOR_SPECIFIC;
                return moduleID.ToString();
            }
            else
            {
                return moduleID.ToString();
            }
        }

        public string ConnectorID()
        {
            I2CWrite(127, 0); // Accessing 0th page 
            tempInt = ReadAddress(203, 0);//Connector type is stored in 203rd byte
            Connector connectorID = (Connector)tempInt;
            // 14 to 31 and 37 to 127 are reported as Reserved, and 128 and up as Vendor_specific.
            // Undefined values print as numbers.
            if ((tempInt >= 14 && tempInt <= 31) || (tempInt >= 37 && tempInt <= 127))
            {
                connectorID = Connector.Reserved;
                return connectorID.ToString();
            }
            else if (tempInt >= 128 && tempInt <= 255)
            {
                connectorID = Connector.Vendor_specific;
                return connectorID.ToString();
            }
            else
            {
                return connectorID.ToString();
            }
        }

        public string BitrateVal()
        {
            I2CWrite(127, 0);//accessing 0th page 
            tempInt = ReadAddress(140, 0);
            // 255 at register 140 means the rate is taken from register 222 in steps of 250
            // instead. So 100 there gives "25000", while 103 at register 140 gives "10300".
            // Register 140 is read a second time in the else branch.
            if (tempInt == 255)
            {
                tempFloat = ReadAddress(222, 0);
                return (tempFloat * 250f).ToString();
            }
            else
            {
                tempFloat = ReadAddress(140, 0);
                return (tempFloat * 100f).ToString();
            }
        }

        public string ReadxByte(int address, int page, int bytenumber)
        {
            ReadString = "";
            I2CWrite(127, page);
            tempReadBuff1 = I2CRead(address);
            for (int i = 0; i < bytenumber; i++)
            {
                ReadString += tempReadBuff1[i].ToString("X2");
            }
            // Only the first two bytes are returned, whatever bytenumber is. A bytenumber below 2
            // makes Substring throw.
            return ReadString.Substring(0, 2) + ReadString.Substring(2, 2);
        }

        public float TECSuplyCurrent1()
        {
            tempInt = ReadXBuffer(18, 2);
            // Same scaling as TECSuplyCurrent2, but read from register 18 instead of 20.
            return Calculate2sComplement16((UInt16)tempInt) / 32767.0f * 100.0f;
        }

        /// <summary>
        /// for getting CDB status
        /// </summary>
        /// <param name="timeOut"></param>
        /// <param name="statusBufCDB"></param>
        /// <returns></returns>
        public int GetCDBStatus(int timeOut, ref byte[] statusBufCDB)
        {
            // Setting Page 00h in byte 127
            cn.I2CWrite(127, 0);
            // Reading Status Byte in byte 37
            statusBufCDB = cn.I2CRead(37);
            //Check Bit 7 -> BUSY, Wait for module to finish the previous command
            while (IsBitSet(statusBufCDB[0], BITS.BIT7) && timeOut > 0)
            {
                // Polls every 100 ms while bit 7 (busy) is set. timeOut is in ms: 1000 allows at
                // most 10 re-reads, 250 allows 3, and 0 or less allows none. statusBufCDB always
                // holds the last read, and the result is 2 still busy, 1 error, or 0 success.
                Thread.Sleep(100);
                statusBufCDB = cn.I2CRead(37);
                timeOut -= 100;
            }

            // Check the result of CDB
            if (IsBitSet(statusBufCDB[0], BITS.BIT7))
                return 2; // Module still busy
            else if (IsBitSet(statusBufCDB[0], BITS.BIT6))
                return 1; // CDB Error
            else
                return 0; // CDB Success
        }
    }
}
