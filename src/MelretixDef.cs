using System;
using System.Linq;

namespace Wpf.CartesianChart.ConstantChanges 
{
    /// <summary>
    /// Command bytes sent in packet byte 4; Write chooses a reply length for each value.
    /// </summary>
    public class MelretixDef
    {

        public const int CMD_CLR_WRITE = (0xd5);    // CLR_WRITE REG, DATA
        public const int CMD_SET_BIT = (0xd7);      // SET_BIT REG, DATA
        public const int CMD_CLR_BIT = (0xe7);      // CLR_BIT REG, DATA


        /// <summary>
        /// 0xD0 is also the follow-up command that Write switches to after sending a payload.
        /// </summary>
        public const int CMD_3WIRE_WRITE = (0xd0);  // No response. CMD READ REG1 + BB [OR DD]
        public const int CMD_KEEP_WRITE = (0xd6);
        public const int CMD_BLOCK_WRITE = (0xf0);
        public const int CMD_REG_WITH_DATA = (0xe2);
        public const int CMD_REG_WITH_INDEX_DATA = (0xe3);


        public const int CMD_WRITE_16BIT_REG_ADDR_ACCESS = (0xd3);
        public const int CMD_READ_16BIT_REG_ADDR_ACCESS = (0xd4);

        /// <summary>
        /// Write asks for a 32-byte reply for these two commands.
        /// </summary>
        public const int CMD_BLOCK_WRITE_P1_P2 = (0xd1); // write ram from Array-P1, P2, 32 times
        public const int CMD_BLOCK_WRITE_P3_P4 = (0xd2); // write ram from Array-P3, P4, 32 times

        public const int CMD_REG_BURST_WRITE_16B_ADDR_8B_DATA = (0xE0);
        public const int CMD_REG_BURST_WRITE_8B_ADDR_16B_DATA = (0xE1);
        public const int CMD_REG_BURST_WRITE_16B_ADDR_16B_DATA = (0xF1);

    }
}
