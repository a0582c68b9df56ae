// Stand-in for CMISAPIWrapper, the host control board's vendor library, which is not available.
// The board is a device and is not rebuilt: this class keeps the module's memory map, the board's
// ports, supplies and settings in memory, so that ConnectionManager and MSAManager run without a board.
// Licence checks always refuse.
using System;
using System.Collections.Generic;

namespace SELDELIN
{
    public class CMISAPIWrapper
    {
        private static readonly int[] ApiVersion = { 1, 0, 0 };
        private static readonly byte[] HWRev = { 1, 0 };
        private const int CDBReplyOffset = 128 + 0x9F * 128 + 8;    // page 9Fh, byte 136
        private const int CDBReplyLength = 120;                     // bytes 136 - 255

        /// <summary>
        /// Lower page (bytes 0-127), then 256 upper pages of 128 bytes, one for each value of byte 127.
        /// </summary>
        private readonly byte[] memory = new byte[128 + 256 * 128];
        private readonly Dictionary<byte, int> ports = new Dictionary<byte, int>();
        private readonly Dictionary<uint, byte> eeprom = new Dictionary<uint, byte>();
        private readonly Dictionary<byte, byte> reservedPins = new Dictionary<byte, byte>();
        private byte[] firmwareImage = new byte[0];
        private byte peValue;
        private byte deviceID;
        private I2CRate i2cRate;
        private byte powerRate;
        private byte noiseAmplitude;
        private int noiseFrequency;
        private double moduleVCC;

        public bool isConnected { get; private set; }

        public CMISAPIWrapper()
        {
        }

        public CMISAPIWrapper(DEVICETYPE type, ushort usbInst)
        {
        }

        public bool Connect()
        {
            isConnected = true;
            return true;
        }

        public bool Disconnect()
        {
            isConnected = false;
            return true;
        }

        /// <summary>
        /// Position of a register in the memory map: bytes 128-255 belong to the page selected in byte 127.
        /// </summary>
        private int Offset(int register)
        {
            return register < 128 ? register : register + memory[127] * 128;
        }

        public bool I2C_Read(byte slaveAddress, byte register, byte[] buffer)
        {
            if (!isConnected)
                return false;
            for (int i = 0; i < buffer.Length && register + i <= 255; i++)
            {
                buffer[i] = memory[Offset(register + i)];
            }
            return true;
        }

        public bool I2C_Write(byte slaveAddress, byte register, byte value)
        {
            if (!isConnected)
                return false;
            memory[Offset(register)] = value;
            return true;
        }

        public bool I2C_SequentialWrite(byte slaveAddress, int register, byte[] value)
        {
            if (!isConnected)
                return false;
            for (int i = 0; i < value.Length && register + i <= 255; i++)
            {
                memory[Offset(register + i)] = value[i];
            }
            return true;
        }

        public bool Ping(ref FWInfo PingInfo)
        {
            PingInfo.FWDeviceID = deviceID;
            PingInfo.FWRev = 1;
            PingInfo.DateAndTime = "2026-01-01 00:00:00";
            return isConnected;
        }

        public bool Set_DeviceID(byte D_ID)
        {
            deviceID = D_ID;
            return isConnected;
        }

        public bool I2C_Config(I2CRate R)
        {
            i2cRate = R;
            return isConnected;
        }

        public bool Set_Port(byte port, int value)
        {
            ports[port] = value;
            return isConnected;
        }

        public bool Get_Port(byte port, ref int value)
        {
            ports.TryGetValue(port, out value);
            return isConnected;
        }

        public bool GetPortExtend(byte port, ref int value)
        {
            return Get_Port(port, ref value);
        }

        public bool Set_PE(byte slaveAddress, byte Val)
        {
            peValue = Val;
            return isConnected;
        }

        public bool Get_PE(byte slaveAddress, ref byte Val)
        {
            Val = peValue;
            return isConnected;
        }

        public bool EEPROM_Write(uint Address, byte Data)
        {
            eeprom[Address] = Data;
            return isConnected;
        }

        public bool EEPROM_Read(uint Address, ref byte Data)
        {
            eeprom.TryGetValue(Address, out Data);
            return isConnected;
        }

        public bool Set_Power(byte rate)
        {
            powerRate = rate;
            return isConnected;
        }

        public bool Get_CurrentSense(ushort Address, ref double Data)
        {
            Data = 0;
            return isConnected;
        }

        public bool Get_VCC(ref double Data)
        {
            Data = moduleVCC;
            return isConnected;
        }

        public bool Get_VCC1(ref double Data)
        {
            return Get_VCC(ref Data);
        }

        public bool Get_VCCTX(ref double Data)
        {
            return Get_VCC(ref Data);
        }

        public bool Get_VCCRX(ref double Data)
        {
            return Get_VCC(ref Data);
        }

        public bool Get_Temperature(byte Select, ref double Data)
        {
            Data = 0;
            return isConnected;
        }

        public bool Set_Module_VCC(float voltage)
        {
            moduleVCC = voltage;
            return isConnected;
        }

        public bool Set_VCC_Noise_Amplitude(byte amplitude)
        {
            noiseAmplitude = amplitude;
            return isConnected;
        }

        public bool Set_VCC_Noise_Frequency(int frequency)
        {
            noiseFrequency = frequency;
            return isConnected;
        }

        public bool Set_ReservedPins(byte pin_number, byte Value)
        {
            reservedPins[pin_number] = Value;
            return isConnected;
        }

        public bool GetApiVersion(int[] version)
        {
            Array.Copy(ApiVersion, version, Math.Min(ApiVersion.Length, version.Length));
            return true;
        }

        public bool GetHWRev(byte[] inBuff)
        {
            Array.Copy(HWRev, inBuff, Math.Min(HWRev.Length, inBuff.Length));
            return isConnected;
        }

        /// <summary>
        /// Answer of a CDB command: the module's CDB reply area, page 9Fh from byte 136.
        /// </summary>
        private bool CDBReply(byte[] buffer)
        {
            if (!isConnected)
                return false;
            Array.Copy(memory, CDBReplyOffset, buffer, 0, Math.Min(CDBReplyLength, buffer.Length));
            return true;
        }

        public bool Query_Status(ushort delay, byte[] buffer) => CDBReply(buffer);
        public bool Enter_Password(uint password, byte[] buffer) => CDBReply(buffer);
        public bool Change_Password(uint new_password, byte[] buffer) => CDBReply(buffer);
        public bool Enable_Disable_Password_Protection(byte enable_disable_protection, byte[] buffer) => CDBReply(buffer);
        public bool Abort_Processing(byte[] buffer) => CDBReply(buffer);
        public bool Module_Features(byte[] buffer) => CDBReply(buffer);
        public bool Firmware_Update_Features(byte[] buffer) => CDBReply(buffer);
        public bool Performance_Data_Monitoring_Features(byte[] buffer) => CDBReply(buffer);
        public bool Bert_Diagnostics_Features(byte[] buffer) => CDBReply(buffer);
        public bool Get_Firmware_Info(byte[] buffer) => CDBReply(buffer);
        public bool Start_Firmware_Download(byte[] image, uint image_size, byte[] buffer) => CDBReply(buffer);
        public bool Abort_Firmware_Download(byte[] buffer) => CDBReply(buffer);
        public bool Firmware_Download_Complete(byte[] buffer) => CDBReply(buffer);
        public bool Run_Image(byte reset_mode, ushort delay, byte[] buffer) => CDBReply(buffer);
        public bool Commit_Image(byte[] buffer) => CDBReply(buffer);
        public bool Copy_Firmware_Image(byte copy_direction, byte[] buffer) => CDBReply(buffer);
        public bool PM_Controls(byte mode, byte clear_latches, byte[] buffer) => CDBReply(buffer);
        public bool PM_Additional_Features(byte[] buffer) => CDBReply(buffer);
        public bool Module_PM_Using_LPL(byte clear_latch, byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool Module_PM_Using_EPL(byte clear_latch, byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool PM_Host_Side_Lane_LPL(byte clear_latch, uint bitmask, byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool PM_Host_Side_Lane_EPL(byte clear_latch, uint bitmask, byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool PM_Media_Side_Lane_LPL(byte clear_latch, uint bitmask, ushort selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool PM_Media_Side_Lane_EPL(byte clear_latch, uint bitmask, ushort selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool Data_Path_Related_LPL(byte clear_latch, uint bitmask, byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool Data_Path_Related_EPL(byte clear_latch, uint bitmask, byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool Data_Monitoring_Recording_Controls(byte mode, byte clear_latches, byte[] buffer) => CDBReply(buffer);
        public bool Data_Monitoring_Recording_Advertisement(byte[] buffer) => CDBReply(buffer);
        public bool Temperature_Histogram(byte selected_PM_data, byte[] buffer) => CDBReply(buffer);
        public bool Loopbacks(byte[] buffer) => CDBReply(buffer);

        /// <summary>
        /// Licence checks: the stand-in has no licence server and always refuses.
        /// </summary>
        public bool Check_CDB_License(byte[] license, uint checksum, ushort license_size, byte[] buffer)
        {
            return false;
        }

        public bool PILicense(byte[] license, uint checksum, ushort licenseSize, byte[] buffer)
        {
            return false;
        }

        public bool Write_Firmware_Image_LPL(byte[] image, uint image_size, byte[] receive_status_flag)
        {
            return WriteFirmwareImage(image, image_size);
        }

        public bool Write_Firmware_Image_EPL(byte[] image, uint image_size, byte[] receive_status_flag)
        {
            return WriteFirmwareImage(image, image_size);
        }

        private bool WriteFirmwareImage(byte[] image, uint image_size)
        {
            if (!isConnected)
                return false;
            firmwareImage = new byte[Math.Min(image_size, (uint)image.Length)];
            Array.Copy(image, firmwareImage, firmwareImage.Length);
            return true;
        }

        public bool Read_Firmware_Image_LPL(uint image_size, byte[] receive_image, byte[] receive_addr, byte[] receive_status_flag)
        {
            return Read_Firmware_Image_EPL(image_size, receive_image, receive_status_flag);
        }

        public bool Read_Firmware_Image_EPL(uint image_size, byte[] receive_image, byte[] receive_status_flag)
        {
            if (!isConnected)
                return false;
            Array.Copy(firmwareImage, receive_image, Math.Min(Math.Min(image_size, (uint)firmwareImage.Length), (uint)receive_image.Length));
            return true;
        }

        public bool Get_Image_Array_Size(uint read_back_file_size, ref uint size)
        {
            size = read_back_file_size;
            return isConnected;
        }

        public bool Get_Address_Of_Block_Array_Size(uint read_back_file_size, ref uint size)
        {
            size = read_back_file_size;
            return isConnected;
        }

        public bool Get_Status_Flag_Array_Size(uint read_back_file_size, ref uint size)
        {
            size = read_back_file_size;
            return isConnected;
        }

        public bool Get_EPL_Pages(ref byte pages)
        {
            pages = 16;
            return isConnected;
        }

        public bool Get_TWI_Max_Writes(ref uint max_writes)
        {
            max_writes = 128;
            return isConnected;
        }
    }
}
