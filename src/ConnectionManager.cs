/*
 * Forwards calls to a CMISAPIWrapper and checks the wrapper's connection flag before most of them,
 * so a failed or disconnected call gives back a fixed fallback value rather than an exception. The
 * fallbacks are false, -1, 0, 8 or a zero-filled array, depending on the method. Byte-array
 * replies to CDB-style commands are written by the wrapper into one reused 255-byte buffer, and
 * callers receive a clone of it. I2C register access goes to the device at slaveAddress, which can
 * change between calls. A few setters skip the connection check, and both license methods report
 * their outcome through OnLicenseChecked.
 */
using System;

namespace SELDELIN
{
    public class ConnectionManager
    {
        /// <summary>
        /// Device address used by I2CRead, I2CReadd, I2CWrite, I2CSequentialWrite, SetPE and GetPE.
        /// It is read at each call, so changing it redirects every later register access without
        /// reconnecting.
        /// </summary>
        public byte slaveAddress = 0xA0;
        private CMISAPIWrapper wrapper;
        /// <summary>
        /// Scratch buffer that the wrapper fills for I2CRead. Returning a clone means a later read
        /// cannot change an array a caller already holds.
        /// </summary>
        private byte[] ReadBuff = new byte[32];
        /// <summary>
        /// Shared reply buffer for every CDB-style method except PILicense. Each call overwrites
        /// it, so only the returned clone keeps a given reply. A failed call returns a zero-filled
        /// array of the same 255-byte length, which cannot be told apart from a reply of zeros.
        /// </summary>
        private byte[] CDBReadBuff = new byte[255];
        /// <summary>
        /// Used only by PILicense, so a license reply never overwrites the contents of CDBReadBuff.
        /// </summary>
        private byte[] PIReadBuff = new byte[255];
        public ushort conUSBinstance;

        /// <summary>
        /// Passed by ref to the wrapper's size queries. Each field keeps whatever value the wrapper
        /// last wrote to it, but on failure the public getters return 8 rather than this stored
        /// value.
        /// </summary>
        private uint image_size_val;
        private uint addr_size_val;
        private uint status_flag_size_val;
        private byte EPL_pages_val;
        private uint TWI_max_writes_val;

        /// <summary>
        /// Raised by CheckCDBLicense and PILicense: true when the wrapper call succeeds, false
        /// otherwise, including when the link is not connected. The null-conditional invoke means
        /// having no subscriber is allowed.
        /// </summary>
        public Action<bool> OnLicenseChecked;

        /// <summary>
        /// Passes the device type and USB instance straight to the wrapper. No link is opened here;
        /// Connect must be called first.
        /// </summary>
        public ConnectionManager(DEVICETYPE type, ushort usbInst)
        {
            wrapper = new CMISAPIWrapper(type, usbInst);
        }

        /// <summary>
        /// Builds the wrapper with its own defaults.
        /// </summary>
        public ConnectionManager()
        {
            wrapper = new CMISAPIWrapper();
        }

        /// <summary>
        /// Despite its name, this property both reads and writes slaveAddress; using it is the same
        /// as touching the field directly.
        /// </summary>
        public byte SetSlaveAddress
        {
            get => slaveAddress;
            set => slaveAddress = value;
        }

        /// <summary>
        /// Returns false without calling the wrapper if already connected, so true means this call
        /// opened the link.
        /// </summary>
        public bool Connect()
        {
            return !IsConnected() && wrapper.Connect();
        }

        /// <summary>
        /// Returns false without calling the wrapper when not connected, so a second Disconnect is
        /// a harmless no-op.
        /// </summary>
        public bool Disconnect()
        {
            return IsConnected() && wrapper.Disconnect();
        }

        /// <summary>
        /// Every connection gate in this class reads this wrapper flag; nothing here caches it.
        /// </summary>
        public bool IsConnected()
        {
            return wrapper.isConnected;
        }

        /// <summary>
        /// PingInfo is filled only when connected and the wrapper succeeds; otherwise the caller's
        /// value is left as it was.
        /// </summary>
        public bool Ping(ref FWInfo PingInfo)
        {
            return IsConnected() && wrapper.Ping(ref PingInfo);
        }

        public bool SetDeviceID(byte D_ID)
        {
            return IsConnected() && wrapper.Set_DeviceID(D_ID);
        }

        public bool I2CConfig(I2CRate R)
        {
            return IsConnected() && wrapper.I2C_Config(R);
        }

        public bool SetPort(byte port, int value)
        {
            return IsConnected() && wrapper.Set_Port(port, value);
        }

        /// <summary>
        /// Uses -1 as the failure marker, so a real port value of 0 stays distinguishable from an
        /// error.
        /// </summary>
        public int GetPort(byte port)
        {
            int portValue = 0;
            if (IsConnected() && wrapper.Get_Port(port, ref portValue))
                return portValue;
            else
                return -1;
        }

        /// <summary>
        /// Unlike GetPort, failure returns 0, so a port reading of 0 and a failed call look the
        /// same.
        /// </summary>
        public int GetPortExtend(byte port)
        {
            int portValue = 0;
            if (IsConnected() && wrapper.GetPortExtend(port, ref portValue))
                return portValue;
            else
                return 0;
        }

        /// <summary>
        /// The register address is cast to byte, keeping only the low 8 bits; for example 0x180
        /// reads register 0x80.
        /// </summary>
        public byte[] I2CRead(int registerAddress)
        {
            if (IsConnected() && wrapper.I2C_Read(slaveAddress, (byte)registerAddress, ReadBuff))
                return (byte[])ReadBuff.Clone();
            else
                return new byte[32];
        }

        /// <summary>
        /// Replaces the caller's array with a new 32-byte one before reading. On success both the
        /// ref array and the returned clone hold the data. On failure the ref array is the fresh
        /// zeroed one and a second zeroed array is returned.
        /// </summary>
        public byte[] I2CReadd(int registerAddress, ref byte[] ReadBfr)
        {
            ReadBfr = new byte[32];
            if (IsConnected() && wrapper.I2C_Read(slaveAddress, (byte)registerAddress, ReadBfr))
                return (byte[])ReadBfr.Clone();
            else
                return new byte[32];
        }

        /// <summary>
        /// Both address and value are truncated to their low byte; a value of 300 is written as 44
        /// (300 - 256).
        /// </summary>
        public bool I2CWrite(int registerAddress, int registerValue)
        {
            return IsConnected() && wrapper.I2C_Write(slaveAddress, (byte)registerAddress, (byte)registerValue);
        }

        /// <summary>
        /// The register address stays an int here and is not cast, unlike I2CRead and I2CWrite.
        /// </summary>
        public bool I2CSequentialWrite(int registerAddress, byte[] Value)
        {
            return IsConnected() && wrapper.I2C_SequentialWrite(slaveAddress, registerAddress, Value);
        }

        public bool SetPE(byte Val)
        {
            return IsConnected() && wrapper.Set_PE(slaveAddress, Val);
        }

        /// <summary>
        /// Val is untouched when not connected, so callers should check the bool before using it.
        /// </summary>
        public bool GetPE(ref byte Val)
        {
            return IsConnected() && wrapper.Get_PE(slaveAddress, ref Val);
        }

        /// <summary>
        /// EEPROM access takes a uint address and no slave address, unlike the I2C register
        /// methods.
        /// </summary>
        public bool EEPROM_Write(uint Address, byte Data)
        {
            return IsConnected() && wrapper.EEPROM_Write(Address, Data);
        }

        public bool EEPROM_Read(uint Address, ref byte Data)
        {
            return IsConnected() && wrapper.EEPROM_Read(Address, ref Data);
        }

        public bool SetPower(byte rate)
        {
            return IsConnected() && wrapper.Set_Power(rate);
        }

        /// <summary>
        /// Data is written only on success; the voltage and temperature readers below follow the
        /// same ref pattern.
        /// </summary>
        public bool Get_currentSense(ushort Address, ref double Data)
        {
            return IsConnected() && wrapper.Get_CurrentSense(Address, ref Data);
        }

        public bool Get_VCC(ref double Data)
        {
            return IsConnected() && wrapper.Get_VCC(ref Data);
        }

        public bool Get_VCC1(ref double Data)
        {
            return IsConnected() && wrapper.Get_VCC1(ref Data);
        }

        public bool Get_VCCTX(ref double Data)
        {
            return IsConnected() && wrapper.Get_VCCTX(ref Data);
        }

        public bool Get_VCCRX(ref double Data)
        {
            return IsConnected() && wrapper.Get_VCCRX(ref Data);
        }

        public bool Get_temperature(byte Select, ref double Data)
        {
            return IsConnected() && wrapper.Get_Temperature(Select, ref Data);
        }

        /// <summary>
        /// This setter and the next three do not check IsConnected, so the wrapper alone decides
        /// what happens when no link is open.
        /// </summary>
        public bool Set_Module_VCC(float voltage)
        {
            return wrapper.Set_Module_VCC(voltage);
        }

        public bool Set_VCC_Noise_Amplitude(byte amplitude)
        {
            return wrapper.Set_VCC_Noise_Amplitude(amplitude);
        }

        public bool Set_VCC_Noise_Frequency(int frequency)
        {
            return wrapper.Set_VCC_Noise_Frequency(frequency);
        }

        public bool Set_ReservedPins(byte pin_number, byte Value)
        {
            return wrapper.Set_ReservedPins(pin_number, Value);
        }

        /// <summary>
        /// The wrapper fills the caller's version array; the result does not depend on the
        /// connection state.
        /// </summary>
        public bool GetApiVersion(int[] version)
        {
            return wrapper.GetApiVersion(version);
        }

        /// <summary>
        /// Pattern shared by the CDB methods that return arrays: the wrapper fills CDBReadBuff,
        /// success returns a clone, and failure or no connection returns a zero-filled array of the
        /// same length.
        /// </summary>
        public byte[] QueryStatus(ushort delay)
        {
            if (IsConnected() && wrapper.Query_Status(delay, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// The password goes to the wrapper as a uint; the module's reply comes back through the
        /// shared buffer.
        /// </summary>
        public byte[] EnterPassword(uint password)
        {
            if (IsConnected() && wrapper.Enter_Password(password, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] ChangePassword(uint new_password)
        {
            if (IsConnected() && wrapper.Change_Password(new_password, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] EnableDisablePasswordProtection(byte enable_disable_protection)
        {
            if (IsConnected() && wrapper.Enable_Disable_Password_Protection(enable_disable_protection, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] AbortProcessing()
        {
            if (IsConnected() && wrapper.Abort_Processing(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] ModuleFeatures()
        {
            if (IsConnected() && wrapper.Module_Features(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] FirmwareUpdateFeatures()
        {
            if (IsConnected() && wrapper.Firmware_Update_Features(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] PerformanceDataMonitoringFeatures()
        {
            if (IsConnected() && wrapper.Performance_Data_Monitoring_Features(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] BertDiagnosticsFeatures()
        {
            if (IsConnected() && wrapper.Bert_Diagnostics_Features(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] GetFirmwareInfo()
        {
            if (IsConnected() && wrapper.Get_Firmware_Info(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// The image array and its declared size are passed through unchanged; any check that they
        /// agree is left to the wrapper.
        /// </summary>
        public byte[] StartFirmwareDownload(byte[] image, uint image_size)
        {
            if (IsConnected() && wrapper.Start_Firmware_Download(image, image_size, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] AbortFirmwareDownload()
        {
            if (IsConnected() && wrapper.Abort_Firmware_Download(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// Falls back to 8 on failure, which is indistinguishable from a module that really reports
        /// 8 pages.
        /// </summary>
        public byte GetEPLPages()
        {
            if (IsConnected() && wrapper.Get_EPL_Pages(ref EPL_pages_val))
                return EPL_pages_val;
            else
                return 8;
        }

        /// <summary>
        /// Same fallback of 8 as GetEPLPages, with the same ambiguity.
        /// </summary>
        public uint GetTWIMaxWrites()
        {
            if (IsConnected() && wrapper.Get_TWI_Max_Writes(ref TWI_max_writes_val))
                return TWI_max_writes_val;
            else
                return 8;
        }

        /// <summary>
        /// The caller owns receive_status_flag and must size it; only success or failure comes back
        /// as the result.
        /// </summary>
        public bool WriteFirmwareImageLPL(byte[] image, uint image_size, byte[] receive_status_flag)
        {
            return IsConnected() && wrapper.Write_Firmware_Image_LPL(image, image_size, receive_status_flag);
        }

        public bool WriteFirmwareImageEPL(byte[] image, uint image_size, byte[] receive_status_flag)
        {
            return IsConnected() && wrapper.Write_Firmware_Image_EPL(image, image_size, receive_status_flag);
        }

        /// <summary>
        /// Reply arrives in the shared CDB buffer like the other download steps.
        /// </summary>
        public byte[] FirmwareDownloadComplete()
        {
            if (IsConnected() && wrapper.Firmware_Download_Complete(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// reset_mode and delay go to the wrapper unchanged; the reply is cloned from the shared
        /// buffer.
        /// </summary>
        public byte[] RunImage(byte reset_mode, ushort delay)
        {
            if (IsConnected() && wrapper.Run_Image(reset_mode, delay, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] CommitImage()
        {
            if (IsConnected() && wrapper.Commit_Image(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] CopyFirmwareImage(byte copy_direction)
        {
            if (IsConnected() && wrapper.Copy_Firmware_Image(copy_direction, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// All three output arrays are supplied by the caller, and this method allocates nothing.
        /// </summary>
        public bool ReadFirmwareImageLPL(uint image_size, byte[] receive_image, byte[] receive_addr, byte[] receive_status_flag)
        {
            return IsConnected() && wrapper.Read_Firmware_Image_LPL(image_size, receive_image, receive_addr, receive_status_flag);
        }

        public bool ReadFirmwareImageEPL(uint image_size, byte[] receive_image, byte[] receive_status_flag)
        {
            return IsConnected() && wrapper.Read_Firmware_Image_EPL(image_size, receive_image, receive_status_flag);
        }

        /// <summary>
        /// This query and the next two return 8 on failure, so that fallback is also a possible
        /// real size.
        /// </summary>
        public uint GetImageArraySize(uint read_back_file_size)
        {
            if (IsConnected() && wrapper.Get_Image_Array_Size(read_back_file_size, ref image_size_val))
                return image_size_val;
            else
                return 8;
        }

        public uint GetAddressOfBlockArraySize(uint read_back_file_size)
        {
            if (IsConnected() && wrapper.Get_Address_Of_Block_Array_Size(read_back_file_size, ref addr_size_val))
                return addr_size_val;
            else
                return 8;
        }

        public uint GetStatusFlagArraySize(uint read_back_file_size)
        {
            if (IsConnected() && wrapper.Get_Status_Flag_Array_Size(read_back_file_size, ref status_flag_size_val))
                return status_flag_size_val;
            else
                return 8;
        }

        /// <summary>
        /// mode and clear_latches pass through unchanged to the wrapper.
        /// </summary>
        public byte[] PMControls(byte mode, byte clear_latches)
        {
            if (IsConnected() && wrapper.PM_Controls(mode, clear_latches, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] PMAdditionalFeatures()
        {
            if (IsConnected() && wrapper.PM_Additional_Features(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] ModulePMUsingLPL(byte clear_latch, byte selected_PM_data)
        {
            if (IsConnected() && wrapper.Module_PM_Using_LPL(clear_latch, selected_PM_data, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// The EPL variants write into a buffer the caller supplies and return only a bool, while
        /// the matching LPL variants return a clone of the shared buffer.
        /// </summary>
        public bool ModulePMUsingEPL(byte clear_latch, byte selected_PM_data, byte[] receive_buffer)
        {
            return IsConnected() && wrapper.Module_PM_Using_EPL(clear_latch, selected_PM_data, receive_buffer);
        }

        public byte[] PMHostSideLaneLPL(byte clear_latch, uint bitmask, byte selected_PM_data)
        {
            if (IsConnected() && wrapper.PM_Host_Side_Lane_LPL(clear_latch, bitmask, selected_PM_data, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public bool PMHostSideLaneEPL(byte clear_latch, uint bitmask, byte selected_PM_data, byte[] receive_buffer)
        {
            return IsConnected() && wrapper.PM_Host_Side_Lane_EPL(clear_latch, bitmask, selected_PM_data, receive_buffer);
        }

        /// <summary>
        /// selected_PM_data is a ushort here but a byte in the host-side and data-path variants.
        /// </summary>
        public byte[] PMMediaSideLaneLPL(byte clear_latch, uint bitmask, ushort selected_PM_data)
        {
            if (IsConnected() && wrapper.PM_Media_Side_Lane_LPL(clear_latch, bitmask, selected_PM_data, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public bool PMMediaSideLaneEPL(byte clear_latch, uint bitmask, ushort selected_PM_data, byte[] receive_buffer)
        {
            return IsConnected() && wrapper.PM_Media_Side_Lane_EPL(clear_latch, bitmask, selected_PM_data, receive_buffer);
        }

        public byte[] DataPathRelatedLPL(byte clear_latch, uint bitmask, byte selected_PM_data)
        {
            if (IsConnected() && wrapper.Data_Path_Related_LPL(clear_latch, bitmask, selected_PM_data, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public bool DataPathRelatedEPL(byte clear_latch, uint bitmask, byte selected_PM_data, byte[] receive_buffer)
        {
            return IsConnected() && wrapper.Data_Path_Related_EPL(clear_latch, bitmask, selected_PM_data, receive_buffer);
        }

        public byte[] DataMonitoringRecordingControls(byte mode, byte clear_latches)
        {
            if (IsConnected() && wrapper.Data_Monitoring_Recording_Controls(mode, clear_latches, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] DataMonitoringRecordingAdvertisement()
        {
            if (IsConnected() && wrapper.Data_Monitoring_Recording_Advertisement(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] TemperatureHistogram(byte selected_PM_data)
        {
            if (IsConnected() && wrapper.Temperature_Histogram(selected_PM_data, CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        public byte[] Loopbacks()
        {
            if (IsConnected() && wrapper.Loopbacks(CDBReadBuff))
                return (byte[])CDBReadBuff.Clone();
            else
                return new byte[CDBReadBuff.Length];
        }

        /// <summary>
        /// The event fires before the method returns on both paths, so handlers run even when the
        /// link was never connected.
        /// </summary>
        public byte[] CheckCDBLicense(byte[] license, uint checksum, ushort license_size)
        {
            if (IsConnected() && wrapper.Check_CDB_License(license, checksum, license_size, CDBReadBuff))
            {
                OnLicenseChecked?.Invoke(true);
                return (byte[])CDBReadBuff.Clone();
            }
            else
            {
                OnLicenseChecked?.Invoke(false);
                return new byte[CDBReadBuff.Length];
            }
        }

        /// <summary>
        /// Same flow as CheckCDBLicense, but the reply goes through PIReadBuff, and its 255-byte
        /// length sets the size of the fallback array.
        /// </summary>
        public byte[] PILicense(byte[] license, uint checksum, ushort licenseSize)
        {
            if (IsConnected() && wrapper.PILicense(license, checksum, licenseSize, PIReadBuff))
            {
                OnLicenseChecked?.Invoke(true);
                return (byte[])PIReadBuff.Clone();
            }
            else
            {
                OnLicenseChecked?.Invoke(false);
                return new byte[PIReadBuff.Length];
            }
        }

        /// <summary>
        /// The caller's inBuff is both the wrapper's target and the source of the clone. Its length
        /// also sets the size of the zeroed fallback array.
        /// </summary>
        public byte[] GetHWRev(byte[] inBuff)
        {
            if (IsConnected() && wrapper.GetHWRev(inBuff))
                return (byte[])inBuff.Clone();
            else
                return new byte[inBuff.Length];
        }
    }
}
