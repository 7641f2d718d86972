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
        Assert.Equal(0, comms.Setdeviceflag());

        comms.SetUsbDevice("LANRITO");
        Assert.IsType<MelretixSt>(comms.GetUsb());
        Assert.Equal(1, comms.Setdeviceflag());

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
}
