// Stand-in for the DLN adapter's .NET library (namespace Dln), which no package registry here serves.
// It holds only the members MafDln calls. It does not rebuild the DLN server or the adapter: a connection to
// the server is recorded, and no adapter is ever attached, so Device.Count() is 0 and Device.Open() fails as
// the real library does when no adapter is there. On a machine with the hardware, a reference to the real
// DLN library replaces this project.
using System;
using System.Collections.Generic;

namespace Dln
{
    public static class Library
    {
        static readonly List<Connection> connections = new List<Connection>();

        public static Connection Connect(string host, int port)
        {
            Connection connection = new Connection();
            lock (connections)
            {
                connections.Add(connection);
            }
            return connection;
        }

        public static void DisconnectAll()
        {
            lock (connections)
            {
                foreach (Connection connection in connections)
                {
                    connection.connected = false;
                }
                connections.Clear();
            }
        }
    }

    public class Connection
    {
        public const int DefaultPort = 9656;

        internal bool connected = true;

        public bool IsConnected()
        {
            return connected;
        }
    }

    public class Device
    {
        Device()
        {
        }

        /// <summary>
        /// Number of adapters the server reports; none is attached to this stand-in.
        /// </summary>
        public static int Count()
        {
            return 0;
        }

        public static Device Open()
        {
            throw new InvalidOperationException("No DLN adapter is attached.");
        }

        public I2cMaster I2cMaster { get; } = new I2cMaster();
    }

    public class I2cMaster
    {
        public Port[] Ports { get; } = new Port[0];

        public abstract class Port
        {
            public abstract bool Enabled { get; set; }

            public abstract void Read(ushort address, int memoryAddressLength, int memoryAddress, byte[] buffer);

            public abstract void Write(ushort address, int memoryAddressLength, int memoryAddress, byte[] buffer, int count);
        }
    }
}
