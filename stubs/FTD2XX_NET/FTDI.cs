// Stand-in for FTDI's managed driver FTD2XX_NET, which no package registry here serves.
// It holds only what this program calls: the FTDI class, constructed by MafFtdi and otherwise unused.
// On a machine with the hardware, a reference to FTDI's FTD2XX_NET.dll replaces this project.
namespace FTD2XX_NET
{
    public class FTDI
    {
    }
}
