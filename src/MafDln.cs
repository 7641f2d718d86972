/*
 * Wraps a DLN adapter's first I2C master port. Open connects to a DLN server on localhost, opens
 * the first attached device and enables port 0. After that, Read fetches Rx_bytes-sized frames and
 * Write sends byte arrays to a given bus address. Read and Write check the port field, so calls
 * before a successful Open return without touching the bus, and bus errors are caught instead of
 * thrown. Close drops every server connection and disables the port.
 */
using System;
using System.Linq;


namespace Wpf.CartesianChart.ConstantChanges
{
    public class MafDln
    {
        /// <summary>
        /// Frame length for Read. Open copies it into Rx_bytes, so each read buffer holds the six
        /// bytes the sensor parsers index.
        /// </summary>
        public const ushort RX_NUM_BYTES = 6;
        public ushort Rx_bytes { get; set; }
        Dln.Device device;
        Dln.I2cMaster.Port i2c;
        Dln.Connection connection; // DLN server 연결 정보

        // Dln Server에 연결
        public FtResult Open()
        {
            System.Threading.Thread.Sleep(500);
            connection = Dln.Library.Connect("localhost", Dln.Connection.DefaultPort);
           
            Rx_bytes = MafDln.RX_NUM_BYTES;

            // With no device attached, Open returns DeviceNotOpened but keeps the server
            // connection, which Close later drops. i2c stays null, so Read and Write do nothing.
            if (Dln.Device.Count() != 0)
            {
                device = Dln.Device.Open();
                i2c = device.I2cMaster.Ports[0];
                i2c.Enabled = true;
                return FtResult.Ok;
            }
            return FtResult.DeviceNotOpened;
        }

        // DLN 연결 해제 및 데이터 결과 값 리턴
        public FtResult Close()
        {
            // The server disconnect runs first, even when no port was opened. The result below
            // only reports whether a port existed.
            if (connection != null && connection.IsConnected() != false)
            {
                Dln.Library.DisconnectAll(); // 전체 연결 끊기          
            }
            if (i2c == null)
            {
                return FtResult.DeviceNotOpened;
            }
            else
            {
                // A failure while disabling the port is ignored, so Close returns Ok whenever a
                // port had been opened.
                try
                {
                    i2c.Enabled = false;
                }
                catch
                {
                }

                return FtResult.Ok;
            }
        }

        public byte[] Read(ushort address)
        {
            int offset = 0;
            int messageAddressLength = 0; // No message address
            // Before Open, Rx_bytes is 0, so with i2c null an empty array comes back. After Open
            // it is six zero bytes.
            byte[] buffer = new byte[Rx_bytes];
            if (i2c == null)
            {
                return buffer;
            }
            else
            {
                try
                {
                    i2c.Read(address, messageAddressLength, offset, buffer);
                }
                catch
                {
                    Console.WriteLine("I2C Read Error.");
                    // A failed transfer returns the buffer with byte 0 forced to 0xFF instead of
                    // throwing.
                    buffer[0] = 0xFF;
                }
                return buffer;
            }
        }

   

        public void Write(ushort address, byte[] buffer, int numBytes)
        {
            // byte[] array 로 고쳐서 보냄.

            int offset = 0;
            int messageAddressLength = 0; // No message address
            byte[] writeBuffer = new byte[numBytes];
            if (i2c == null)
            {
                return;
            }
            else
            {
                // Copies the first numBytes bytes. buffer must hold at least that many, since this
                // copy sits outside the try. Transfer errors after it are ignored.
                for (int i = 0; i < numBytes; i++)
                {
                    writeBuffer[i] = buffer[i];
                }
   
                try
                {
                    i2c.Write(address, messageAddressLength, offset, writeBuffer, numBytes);
                }
                catch
                {
                }
            }
        }
    }
}
