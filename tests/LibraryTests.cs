/*
 * Checks the VxCAN_DotNET round trip on one port. A sent frame comes back field by field, then
 * Receive reports an empty queue, and after CloseCAN it reports a port error.
 */
using System;
using Xunit;
using VxCAN = VxCAN_DotNET.VxCAN_DotNET;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    [Fact]
    public void SentFrameComesBackIntoTheCallersRefsThenReceiveReportsEmpty()
    {
        const byte Port = 11;
        Assert.Equal(VxCAN.VxCAN_NoError, VxCAN.VxCAN_OpenCAN(Port, (UInt32)VxCAN.CAN_BaudRate.BR_125K));
        Assert.Equal(VxCAN.VxCAN_NoError, VxCAN.VxCAN_Send(Port, 0x1ABCDEF, 1, 0, 3, new byte[] { 0xA1, 0xB2, 0xC3, 0, 0, 0, 0, 0 }));

        UInt32 ID = 0;
        byte Mode = 0, RTR = 0, Len = 0;
        byte[] Data = new byte[8];
        // TimeStamp starts at -1, so the later check shows Receive wrote it.
        double TimeStamp = -1;
        Assert.Equal(VxCAN.VxCAN_NoError, VxCAN.VxCAN_Receive(Port, ref ID, ref Mode, ref RTR, ref Len, Data, ref TimeStamp));
        Assert.Equal((UInt32)0x1ABCDEF, ID);
        Assert.Equal(1, Mode);
        Assert.Equal(0, RTR);
        Assert.Equal(3, Len);
        // All eight Data bytes come back as sent, though Len is 3.
        Assert.Equal(new byte[] { 0xA1, 0xB2, 0xC3, 0, 0, 0, 0, 0 }, Data);
        Assert.True(TimeStamp >= 0);

        Assert.Equal(VxCAN.ERR_CANIN_EMPTY, VxCAN.VxCAN_Receive(Port, ref ID, ref Mode, ref RTR, ref Len, Data, ref TimeStamp));
        Assert.Equal(VxCAN.VxCAN_NoError, VxCAN.VxCAN_CloseCAN(Port));
        // A closed port gives ERR_VxCANPortError, not ERR_CANIN_EMPTY.
        Assert.Equal(VxCAN.ERR_VxCANPortError, VxCAN.VxCAN_Receive(Port, ref ID, ref Mode, ref RTR, ref Len, Data, ref TimeStamp));
    }
}
