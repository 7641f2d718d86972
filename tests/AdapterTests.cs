/*
 * Checks how the UsbComms singleton switches adapters, how a MelretixSt write chooses the next
 * read's command and length, and how MafDln behaves with no adapter attached. It also checks that
 * MelretixSt reads flag failures with 0xFF. The Writer and Reader fakes are put into MelretixSt's
 * private endpoint fields by reflection and return a chosen ErrorCode. UsbComms.Instance is
 * shared, so each SetUsbDevice call in the first test works on the adapter the call before it
 * left.
 */
using System.Reflection;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using Wpf.CartesianChart.ConstantChanges;
using Xunit;

public class AdapterTests
{
    [Fact]
    public void SetUsbDeviceOpensTheNamedAdapterAndClearsItOtherwise()
    {
        UsbComms comms = UsbComms.Instance;

        comms.SetUsbDevice("DLN");
        Assert.IsType<MafDln>(comms.GetUsb());
        Assert.Equal(0, comms.GetDeviceFlag());
        // The private connection field is kept so the test can later see whether replacing the
        // adapter disconnected it.
        var connection = (Dln.Connection)typeof(MafDln).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(comms.GetUsb());
        Assert.True(connection.IsConnected());

        comms.SetUsbDevice("LANRITO");
        Assert.IsType<MelretixSt>(comms.GetUsb());
        Assert.Equal(1, comms.GetDeviceFlag());
        // The DLN adapter it replaced was closed.
        Assert.False(connection.IsConnected());

        comms.SetUsbDevice("NONE");
        Assert.Null(comms.GetUsb());
    }

    [Theory]
    [InlineData(0xD1, 0xD1, 32)]
    [InlineData(0xD2, 0xD2, 32)]
    [InlineData(0xD5, 0xD5, 3)]
    [InlineData(0xD6, 0xD6, 5)]
    [InlineData(0xF0, 0xD0, 6)]
    [InlineData(0xF1, 0xD0, 6)]
    [InlineData(0xE2, 0xD0, 6)]
    [InlineData(0xE3, 0xD0, 6)]
    [InlineData(0xE7, 0xD0, 6)]
    [InlineData(0xE0, 0xD0, 6)]
    [InlineData(0xE1, 0xD0, 6)]
    [InlineData(0x42, 0xD0, 6)]
    public void MelretixWriteSetsTheNextReadsCommandAndLength(byte sent, byte nextCommand, int nextLength)
    {
        var lanrito = new MelretixSt();
        byte[] buffer = new byte[31];
        buffer[0] = sent;

        // Only buffer[0] decides the outcome. For example, 0xD5 gives command 0xD5 and length 3,
        // while a byte not in the list, such as 0x42, gives command 0xD0 and length 6.
        lanrito.Write(0x50, buffer, buffer.Length);

        Assert.Equal(nextCommand, lanrito.command);
        Assert.Equal(nextLength, lanrito.length);
    }

    [Fact]
    public void MafDlnWithNoAdapterAnswersDeviceNotOpenedAndReadsZeros()
    {
        var dln = new MafDln();

        Assert.Equal(FtResult.DeviceNotOpened, dln.Open());
        Assert.Equal(new byte[MafDln.RX_NUM_BYTES], dln.Read(0x50));
        Assert.Equal(FtResult.DeviceNotOpened, dln.Close());
    }

    const ErrorCode TimedOut = (ErrorCode)(-1);

    class Writer : UsbEndpointWriter
    {
        public ErrorCode Result;
        public override ErrorCode Write(byte[] buffer, int offset, int count, int timeout, out int transferLength) { transferLength = count; return Result; }
        public override bool Abort() { return true; }
        public override void Dispose() { }
    }

    class Reader : UsbEndpointReader
    {
        public ErrorCode Result;
        public override bool DataReceivedEnabled { get; set; }
        public override ErrorCode Read(byte[] buffer, int timeout, out int transferLength)
        {
            // Status 0, then the data bytes 0x12 0x34 0x56 0x78 0x9A.
            new byte[] { 0, 0x12, 0x34, 0x56, 0x78, 0x9A }.CopyTo(buffer, 0);
            // 64 is reported whatever was copied, so the buffer bytes past the sixth keep their
            // earlier values.
            transferLength = 64;
            return Result;
        }
        public override void Dispose() { }
    }

    [Theory]
    [InlineData(0, false, false, 0x12)]
    [InlineData(0, true, false, 0xFF)]
    [InlineData(0, false, true, 0xFF)]
    [InlineData(1, true, false, 0xFF)]
    [InlineData(1, false, true, 0xFF)]
    [InlineData(2, true, false, 0xFF)]
    [InlineData(2, false, true, 0xFF)]
    public void MelretixReadsMarkAFailedWriteOrReadWith0xFF(int overload, bool writeFails, bool readFails, byte firstByte)
    {
        var lanrito = new MelretixSt();
        typeof(MelretixSt).GetField("mEpWriter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lanrito, new Writer { Result = writeFails ? TimedOut : ErrorCode.None });
        typeof(MelretixSt).GetField("mEpReader", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lanrito, new Reader { Result = readFails ? TimedOut : ErrorCode.None });
        // Writing 0xD0 first sets the following read to command 0xD0 with length 6.
        lanrito.Write(0x50, new byte[] { 0xD0 }, 1);

        byte[] reply = overload == 0 ? lanrito.Read(0x50)
            : overload == 1 ? lanrito.i2c_Read(1, 0x50, 0xD0, 6)
            : lanrito.i2c_Read(1, 0x50, 0, 0, 5);

        // On success the first byte is 0x12, the first data byte after the status byte 0, so the
        // reply leaves out the status byte. On failure the reply starts 0xFF, 0.
        Assert.Equal(firstByte, reply[0]);
        if (firstByte == 0xFF)
        {
            Assert.Equal(0, reply[1]);
        }
    }
}
