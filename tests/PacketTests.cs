using Wpf.CartesianChart.ConstantChanges;
using Xunit;

public class PacketTests
{
    [Fact]
    public void SensorC1CalibratedLayoutTakesBytes1To4AndChecksumsThem()
    {
        var sensor = new SensorC1();
        // 0x12 + 0x34 + 0x56 + 0x78 = 0x114; checksum 0xEC makes 0x200. Byte 5 is outside the sum.
        sensor.parseData(new byte[] { 0xEC, 0x12, 0x34, 0x56, 0x78, 0x99 }, true);
        Assert.Equal(0x1234, sensor.RawData);
        Assert.Equal(0x5678, sensor.calibData);
        Assert.True(sensor.IsDataNewAndValid());

        sensor.parseData(new byte[] { 0xED, 0x12, 0x34, 0x56, 0x78, 0x99 }, true);
        Assert.False(sensor.IsChecksumValid());
    }

    [Fact]
    public void SensorC1RawLayoutTakesBytes1To2And4To5AndOldPavSkipsByte3InTheChecksum()
    {
        var sensor = new SensorC1();
        // 0x12 + 0x34 + 0x10 + 0x56 + 0x78 = 0x124, checksum 0xDC.
        byte[] packet = { 0xDC, 0x12, 0x34, 0x10, 0x56, 0x78 };
        sensor.parseData(packet, false);
        Assert.Equal(0x1234, sensor.RawData);
        Assert.Equal(0x5678, sensor.calibData);
        Assert.True(sensor.IsChecksumValid());

        sensor.SetOldPav(true);
        sensor.parseData(packet, false);
        Assert.False(sensor.IsChecksumValid());
        // Without byte 3 the sum is 0x114, checksum 0xEC.
        sensor.parseData(new byte[] { 0xEC, 0x12, 0x34, 0x10, 0x56, 0x78 }, false);
        Assert.True(sensor.IsChecksumValid());
    }

    [Fact]
    public void SensorC1PrimaryDataFillsTheSecondValues()
    {
        var sensor = new SensorC1();
        sensor.parseReadPrimaryData(new byte[] { 0xDC, 0x12, 0x34, 0x10, 0x56, 0x78 }, true);
        Assert.Equal(0x1234, sensor.RawData2);
        Assert.Equal(0x5678, sensor.calibData2);
        Assert.Equal(0, sensor.RawData);
        Assert.True(sensor.IsChecksumValid());
    }

    [Fact]
    public void SensorPmfReadFlagMakesAPacketNotNewAndIsMaskedOutOfTheValue()
    {
        var sensor = new SensorPmf();
        // Byte 1 = 0x85: flag set, high bits 0x05. 0x85 + 0x10 + 0x01 + 0x02 = 0x98, checksum 0x68.
        sensor.parseData(new byte[] { 0x68, 0x85, 0x10, 0x01, 0x02, 0x00 }, false);
        Assert.Equal(0x0510, sensor.RawData);
        Assert.Equal(0x0102, sensor.calibData);
        Assert.True(sensor.IsChecksumValid());
        Assert.False(sensor.IsDataNewAndValid());

        // Flag clear: 0x05 + 0x10 + 0x01 + 0x02 = 0x18, checksum 0xE8.
        sensor.parseReadPrimaryData(new byte[] { 0xE8, 0x05, 0x10, 0x01, 0x02, 0x00 }, true);
        Assert.Equal(0x0510, sensor.RawData2);
        Assert.True(sensor.IsDataNewAndValid());
    }
}
