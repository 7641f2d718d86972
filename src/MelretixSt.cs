/*
 * Drives a USB-attached I2C bridge through LibUsbDotNet. Open finds and claims the device and
 * opens endpoint 1 for reading and writing; Close releases them. Each transfer sends a packet with
 * a seven-byte header: byte 1 is 0x01 in the read methods and 0x00 in the write methods, followed
 * by channel, device address, command, command length and byte count. The device then answers with
 * a reply whose byte 0 is 0 on success. Write and Read work as a pair: Write stores the command
 * and reply length in shared fields, sometimes sending an i2c_Write first, and the next Read
 * requests that reply. Failed transfers in Read and both i2c_Read overloads add to one counter,
 * and once it passes 200 the i2cError event fires.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;
using System;
using System.Linq;
using System.Text;

namespace Wpf.CartesianChart.ConstantChanges
{
    /// <summary>
    /// Signature of the i2cError event; handlers get no arguments, so they learn only that the
    /// failure count passed its threshold.
    /// </summary>
    public delegate void I2cHandleError();

    public class MelretixSt
    {
        /// <summary>
        /// The device and its two endpoints are set by Open and nulled by Close; each transfer
        /// method skips its write or read when the matching endpoint is null.
        /// </summary>
        private UsbDevice mUsbDevice;
        private UsbEndpointReader mEpReader;
        private UsbEndpointWriter mEpWriter;
        /// <summary>
        /// Backing store for Rx_bytes; nothing else in this class reads or sets it.
        /// </summary>
        private ushort _Rx_bytes;
        public ushort Rx_bytes
        {
            get
            {
                return _Rx_bytes;
            }
            set
            {
                _Rx_bytes = value;
            }
        }
        /// <summary>
        /// Static, so every instance shares the finder built by the most recent Open.
        /// </summary>
        public static UsbDeviceFinder MyUsbFinder;

        /// <summary>
        /// Raised from Read and both i2c_Read overloads once ErrorCount passes 200; the i2c_Write
        /// overloads return false on failure and never raise it.
        /// </summary>
        public event I2cHandleError i2cError;

        /// <summary>
        /// Set back to 1 by each successful Open.
        /// </summary>
        public int NumChUse = 1;

        public const int I2C_CH1 = 1;
        public const int I2C_CH2 = 2;
        public const int I2C_CH3 = 3;
        /// <summary>
        /// Channel numbers sent as header byte 2; they stay 0 until a successful Open sets them to
        /// 1, 2 and 3, and Read and Write use only i2c_ch_1.
        /// </summary>
        public int i2c_ch_1 = 0;
        public int i2c_ch_2 = 0;
        public int i2c_ch_3 = 0;

        /// <summary>
        /// Counts failed transfers in the read methods; only Open resets it and a success does not,
        /// so the failures need not be consecutive.
        /// </summary>
        int ErrorCount = 0;
        /// <summary>
        /// command and length carry state from Write to the next Read: length becomes header byte 6
        /// and is also how many reply bytes Read copies out.
        /// </summary>
        public byte command;
        public int length;

        /// <summary>
        /// Formats data[offset .. offset+length-1] as two-digit uppercase hex, each followed by a
        /// space; for example {0x0F, 0xA0} gives "0F A0 " with a trailing space.
        /// </summary>
        private static System.Text.StringBuilder GetHexString(byte[] data, int offset, int length)
        {
            // 3 per byte as "0F " so we never need to resize
            System.Text.StringBuilder sb = new System.Text.StringBuilder(length * 3);

            for (int i = offset; i < offset + length; i++)
            {
                sb.Append(data[i].ToString("X2") + " ");
            }

            return sb;
        }

        /// <summary>
        /// Teardown runs in order: endpoints first, then interface 0 is released, then the device
        /// is closed. A second call does nothing because mUsbDevice is left null.
        /// </summary>
        public void Close()
        {
            if (this.mUsbDevice != null)
            {
                if (this.mUsbDevice.IsOpen)
                {
                    if (this.mEpReader != null)
                    {
                        // Event-driven reception is switched off before the reader is disposed.
                        this.mEpReader.DataReceivedEnabled = false;
                        this.mEpReader.Dispose();
                        this.mEpReader = null;
                    }
                    if (this.mEpWriter != null)
                    {
                        // Any pending write transfer is aborted before the writer is disposed.
                        this.mEpWriter.Abort();
                        this.mEpWriter.Dispose();
                        this.mEpWriter = null;
                    }
                    IUsbDevice wholeUsbDevice = this.mUsbDevice as IUsbDevice;
                    if (wholeUsbDevice != null)
                    {
                        wholeUsbDevice.ReleaseInterface(0);
                    }
                    this.mUsbDevice.Close();
                    this.mUsbDevice = null;
                }
                // Exit runs whenever a device object existed, even if it was no longer open.
                UsbDevice.Exit();
            }

        }

        /// <summary>
        /// Returns true when a matching device was found and its endpoints opened. Close runs
        /// first, and ErrorCount restarts at zero, so reopening begins with no device open and no
        /// counted failures.
        /// </summary>
        public 
        bool Open()
        {
            bool found = false;

            ErrorCount = 0;
            this.Close();

            // The finder matches vendor id 0x05EB and product id 1000.
            MyUsbFinder = new UsbDeviceFinder(0x05EB, 1000);
            this.mUsbDevice = UsbDevice.OpenUsbDevice(MyUsbFinder);

            if (this.mUsbDevice != null)
            {
                found = true;

                NumChUse = 1;

                i2c_ch_1 = I2C_CH1;
                i2c_ch_2 = I2C_CH2;
                i2c_ch_3 = I2C_CH3;

                IUsbDevice wholeUsbDevice = this.mUsbDevice as IUsbDevice;
                if (wholeUsbDevice != null)
                {
                    // This is a "whole" USB device. Before it can be used, 
                    // the desired configuration and interface must be selected.

                    // Select config #1
                    wholeUsbDevice.SetConfiguration(1);

                    // Claim interface #0.
                    wholeUsbDevice.ClaimInterface(0);
                }


                // Both endpoints are number 1, in the IN and OUT directions respectively.
                if (found)
                {
                    // open read endpoint 1.
                    this.mEpReader = this.mUsbDevice.OpenEndpointReader(ReadEndpointID.Ep01);

                    // open write endpoint 1.
                    this.mEpWriter = this.mUsbDevice.OpenEndpointWriter(WriteEndpointID.Ep01);
                }

            }

            if (found)
            {

            }
            else
            {
                if (this.mUsbDevice != null)
                {
                    if (this.mUsbDevice.IsOpen)
                        this.mUsbDevice.Close();
                    this.mUsbDevice = null;
                }
            }
            return found;

        }

        /// <summary>
        /// Sends the pending command from Write and returns its reply bytes. The result is always
        /// 64 bytes; when the transfer fails or the reply status byte is not 0, byte 0 is 0xFF and
        /// the rest are zeros, as MafDln marks a failed read.
        /// </summary>
        public byte[] Read(ushort address)
        {

            // Only the first seven bytes of sendBytes are sent; retBytes stays zero beyond the
            // copied payload.
            byte[] sendBytes = new byte[64];
            byte[] readBytes = new byte[64];
            byte[] retBytes = new byte[64];

            {

                int transferred1;

                ErrorCode ec = ErrorCode.None;

                sendBytes[0] = 0;
                // Byte 5 is a fixed command length of 1, and byte 6 asks for the reply count that
                // the last Write stored in length.
                sendBytes[1] = 0x01;
                sendBytes[2] = (byte)this.i2c_ch_1;
                // Convert.ToByte throws OverflowException for an address above 255, so only 8-bit
                // addresses get through.
                sendBytes[3] = Convert.ToByte(address);
                sendBytes[4] = this.command;
                sendBytes[5] = 0x01;
                sendBytes[6] = (byte)(this.length);

                if (this.mEpWriter != null)
                {
                    // Only the 7-byte header is sent, and the call waits at most 1000 ms.
                    ec = this.mEpWriter.Write(sendBytes, 0, 7, 1000, out transferred1);
                }

                // read, only after a good write so that a write error is kept
                if (ec == ErrorCode.None && this.mEpReader != null)
                {
                    // The reply's byte 0 is the status byte, and the payload follows from byte 1.
                    ec = this.mEpReader.Read(readBytes, 1000, out transferred1);
                }


                if (ec != ErrorCode.None)
                {
                    // The post-increment makes the event fire on the 202nd failure and on every
                    // failure after it, when a handler is attached.
                    if (ErrorCount++ > 200)i2cError?.Invoke();
                }

                if (ec == ErrorCode.None && readBytes[0] == 0)
                {
                    // For example, length 6 copies readBytes[1..6] into retBytes[0..5]; length
                    // must be 63 or less to stay inside readBytes.
                    Buffer.BlockCopy(readBytes, 1, retBytes, 0, this.length);
                }
                else
                {
                    retBytes[0] = 0xFF;
                }
            }

            return retBytes;

        }

        /// <summary>
        /// Stores buffer[0] as the pending command and the reply length for the next Read. Commands
        /// that carry data are sent at once with i2c_Write on i2c_ch_1, and the pending command
        /// then becomes CMD_3WIRE_WRITE with length 6. Example: buffer {0xE2, 0x12, 0x34} sends 00
        /// 00 01 addr E2 01 02 12 34, and the next Read sends 00 01 01 addr D0 01 06.
        /// </summary>
        public void Write(ushort address, byte[] buffer, int numBytes)
        {

            // buffer needs at least one byte; the cases that copy from buffer[1] need 3 or 31
            // bytes.
            this.command = buffer[0];

            byte[] tempBuf;

            switch (this.command)
            {
                case MelretixDef.CMD_CLR_WRITE:
                    this.length = 3;
                    break;

                case MelretixDef.CMD_SET_BIT:
                    this.length = 3;
                    break;


                case MelretixDef.CMD_3WIRE_WRITE:
                    this.length = 6;
                    break;

                case MelretixDef.CMD_KEEP_WRITE:
                    this.length = 5;
                    break;

                case MelretixDef.CMD_BLOCK_WRITE:
                case MelretixDef.CMD_REG_BURST_WRITE_16B_ADDR_16B_DATA:
                    // With numBytes 0 only the seven-byte header is sent, carrying this command
                    // and none of buffer's data.
                    i2c_Write((ushort)this.i2c_ch_1, Convert.ToByte(address), this.command, buffer, 0);
                    // The command already went out, so the next Read issues a 6-byte 3-wire read
                    // instead.
                    this.command = MelretixDef.CMD_3WIRE_WRITE;
                    this.length = 6;
                    break;

                case MelretixDef.CMD_REG_WITH_DATA:
                case MelretixDef.CMD_CLR_BIT:

                    tempBuf = new byte[2];
                    Buffer.BlockCopy(buffer, 1, tempBuf, 0, tempBuf.Length);
                    i2c_Write((ushort)this.i2c_ch_1, Convert.ToByte(address), this.command, tempBuf, tempBuf.Length);
                    command = MelretixDef.CMD_3WIRE_WRITE;
                    length = 6;
                    break;

                case MelretixDef.CMD_REG_WITH_INDEX_DATA:

                    tempBuf = new byte[2];
                    Buffer.BlockCopy(buffer, 1, tempBuf, 0, tempBuf.Length);
                    i2c_Write((ushort)this.i2c_ch_1, Convert.ToByte(address), this.command, tempBuf, tempBuf.Length);
                    command = MelretixDef.CMD_3WIRE_WRITE;
                    length = 6;
                    break;

                case MelretixDef.CMD_WRITE_16BIT_REG_ADDR_ACCESS:
                    this.length = 3;
                    break;

                case MelretixDef.CMD_READ_16BIT_REG_ADDR_ACCESS:
                    this.length = 3;
                    break;

                case MelretixDef.CMD_BLOCK_WRITE_P1_P2:
                    this.length = 32;
                    break;

                case MelretixDef.CMD_BLOCK_WRITE_P3_P4:
                    this.length = 32;
                    break;

                case MelretixDef.CMD_REG_BURST_WRITE_16B_ADDR_8B_DATA:
                    // Copies buffer[1..30], making a 37-byte packet of header plus 30 data bytes.
                    tempBuf = new byte[30];
                    Buffer.BlockCopy(buffer, 1, tempBuf, 0, tempBuf.Length);
                    i2c_Write((ushort)this.i2c_ch_1, Convert.ToByte(address), this.command, tempBuf, tempBuf.Length);
                    command = MelretixDef.CMD_3WIRE_WRITE;
                    length = 6;
                    break;

                case MelretixDef.CMD_REG_BURST_WRITE_8B_ADDR_16B_DATA:
                    tempBuf = new byte[30];
                    Buffer.BlockCopy(buffer, 1, tempBuf, 0, tempBuf.Length);
                    i2c_Write((ushort)this.i2c_ch_1, Convert.ToByte(address), this.command, tempBuf, tempBuf.Length);
                    command = MelretixDef.CMD_3WIRE_WRITE;
                    length = 6;
                    break;
                // Any unlisted command sends nothing now and becomes a 6-byte 3-wire read for the
                // next Read.
                default:
                    this.command = MelretixDef.CMD_3WIRE_WRITE;
                    this.length = 6;
                    break;
            }
        }


        /// <summary>
        /// Same packet as Read but with the channel, command and count given explicitly, and a
        /// fixed command length of 1. numBytes must be 63 or less. A failed transfer is marked
        /// as in Read.
        /// </summary>
        public byte[] i2c_Read(ushort i2c_no, byte address, byte cmd, int numBytes)
        {

            byte[] sendBytes = new byte[64];
            byte[] readBytes = new byte[64];
            byte[] retBytes = new byte[64];


            int transferred1;

            ErrorCode ec = ErrorCode.None;

            sendBytes[0] = 0;
            sendBytes[1] = 0x01;
            sendBytes[2] = (byte)i2c_no;
            sendBytes[3] = address;
            sendBytes[4] = cmd;
            sendBytes[5] = 0x01;
            // numBytes is cast to byte, so only its low 8 bits reach the device.
            sendBytes[6] = (byte)numBytes;

            if (this.mEpWriter != null)
            {
                ec = this.mEpWriter.Write(sendBytes, 0, 7, 1000, out transferred1);
            }

            // read, only after a good write so that a write error is kept
            if (ec == ErrorCode.None && this.mEpReader != null)
            {
                ec = this.mEpReader.Read(readBytes, 1000, out transferred1);
            }


            if (ec != ErrorCode.None)
            {
                // Uses the same counter as Read, so failures from both paths add toward the
                // threshold.
                if (ErrorCount++ > 200) i2cError?.Invoke();
            }

            if (ec == ErrorCode.None && readBytes[0] == 0)
            {
                // The payload starts at reply byte 1, as in Read.
                Buffer.BlockCopy(readBytes, 1, retBytes, 0, numBytes);
            }
            else
            {
                retBytes[0] = 0xFF;
            }

            return retBytes;

        }

        /// <summary>
        /// Works like the other overload, but header byte 5 is cmd_len instead of a fixed 1;
        /// numBytes has the same 63-byte limit.
        /// </summary>
        public byte[] i2c_Read(ushort i2c_no, byte address, byte cmd, byte cmd_len, int numBytes)
        {

            byte[] sendBytes = new byte[64];
            byte[] readBytes = new byte[64];
            byte[] retBytes = new byte[64];

            int transferred1;

            ErrorCode ec = ErrorCode.None;

            sendBytes[0] = 0;
            sendBytes[1] = 0x01;
            sendBytes[2] = (byte)i2c_no;
            sendBytes[3] = address;
            sendBytes[4] = cmd;
            sendBytes[5] = cmd_len;
            sendBytes[6] = (byte)numBytes;

            if (this.mEpWriter != null)
            {
                ec = this.mEpWriter.Write(sendBytes, 0, 7, 1000, out transferred1);
            }

            // read, only after a good write so that a write error is kept
            if (ec == ErrorCode.None && this.mEpReader != null)
            {
                ec = this.mEpReader.Read(readBytes, 1000, out transferred1);
            }


            if (ec != ErrorCode.None)
            {
                if (ErrorCount++ > 200) i2cError?.Invoke();
            }

            if (ec == ErrorCode.None && readBytes[0] == 0)
            {
                Buffer.BlockCopy(readBytes, 1, retBytes, 0, numBytes);
            }
            else
            {
                retBytes[0] = 0xFF;
            }

            return retBytes;

        }

        // ================================================================================
        // i2c_write
        // This function undertakes an I2C write using the I2C peripheral.
        // returns true on success or false on failure
        // ================================================================================
        public bool i2c_Write(ushort i2c_no, byte address, byte cmd, byte[] buffer, int numBytes)
        {

            int transferred1;

            ErrorCode ec = ErrorCode.None;

            //whole packet of writing bytes...
            // [0]     [1]     [2]  [3]     [4]    [5]   [6]       [7]    [8] ...
            // 0x00    0x00    CH#  ADDR    CMD    0x01  #bytesWR   DATA1  DATA2 ...


            byte[] sendBytes = new byte[64];
            // The reply is read only for its status byte in readBytes[0].
            byte[] readBytes = new byte[64];

            sendBytes[0] = 0;
            sendBytes[1] = 0x00;
            sendBytes[2] = (byte)i2c_no;
            sendBytes[3] = address;
            sendBytes[4] = cmd;
            sendBytes[5] = 0x01;
            sendBytes[6] = (byte)numBytes;
            // numBytes must be 0 to 57 so the header and data fit in 64 bytes; with 0, buffer is
            // never touched.
            if (numBytes > 0)
                Buffer.BlockCopy(buffer, 0, sendBytes, 7, numBytes);

            if (this.mEpWriter != null)
            {
                // Sends header plus data, e.g. 9 bytes when numBytes is 2.
                ec = this.mEpWriter.Write(sendBytes, 0, 7 + numBytes, 1000, out transferred1);
            }

            // this is a error case
            if (ec != ErrorCode.None)
            {
                // Returns before reading, and failures here never change ErrorCount.
                return false;
            }

            // read
            if (this.mEpReader != null)
            {
                ec = this.mEpReader.Read(readBytes, 1000, out transferred1);
            }


            if (ec != ErrorCode.None)
            {
                return false;
            }

            // A nonzero status byte in the reply means the device reported failure.
            if (readBytes[0] != 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Works like the other overload, but header byte 5 carries cmd_len.
        /// </summary>
        public bool i2c_Write(ushort i2c_no, byte address, byte cmd, byte cmd_len, byte[] buffer, int numBytes)
        {

            int transferred1;

            ErrorCode ec = ErrorCode.None;

            //whole packet of writing bytes...
            // [0]     [1]     [2]  [3]     [4]    [5]      [6]       [7]    [8] ...
            // 0x00    0x00    CH#  ADDR    CMD    CMD_LEN  #bytesWR   DATA1  DATA2 ...


            byte[] sendBytes = new byte[64];
            byte[] readBytes = new byte[64];

            sendBytes[0] = 0;
            sendBytes[1] = 0x00;
            sendBytes[2] = (byte)i2c_no;
            sendBytes[3] = address;
            sendBytes[4] = cmd;
            sendBytes[5] = cmd_len;
            sendBytes[6] = (byte)numBytes;
            // BlockCopy runs even when numBytes is 0, and it throws if buffer is null, so callers
            // must always pass an array.
            Buffer.BlockCopy(buffer, 0, sendBytes, 7, numBytes);

            if (this.mEpWriter != null)
            {
                ec = this.mEpWriter.Write(sendBytes, 0, 7 + numBytes, 1000, out transferred1);
            }

            // this is a error case
            if (ec != ErrorCode.None)
            {
                return false;
            }

            // read
            if (this.mEpReader != null)
            {
                ec = this.mEpReader.Read(readBytes, 1000, out transferred1);
            }


            if (ec != ErrorCode.None)
            {
                return false;
            }

            if (readBytes[0] != 0)
            {
                return false;
            }

            return true;

        }

    }

}
