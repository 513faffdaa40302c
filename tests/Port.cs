using System;
using System.Collections.Generic;
using VxCAN = VxCAN_DotNET.VxCAN_DotNET;

// Opens a port of the stand-in driver, which loops every frame sent back to the same port, and
// reads back what was sent on it.
class Port : IDisposable
{
    public readonly byte Number;

    public Port(byte number)
    {
        Number = number;
        VxCAN.VxCAN_OpenCAN(Number, (UInt32)VxCAN.CAN_BaudRate.BR_125K);
    }

    // Each received frame as "ID Len Data", e.g. "123 2 11-22".
    public List<string> Received()
    {
        List<string> frames = new List<string>();
        UInt32 ID = 0;
        byte Mode = 0, RTR = 0, Len = 0;
        byte[] Data = new byte[8];
        double TimeStamp = 0;
        while (VxCAN.VxCAN_Receive(Number, ref ID, ref Mode, ref RTR, ref Len, Data, ref TimeStamp) == VxCAN.VxCAN_NoError)
            frames.Add(string.Format("{0:X} {1} {2}", ID, Len, BitConverter.ToString(Data, 0, Len)));
        return frames;
    }

    public void Dispose()
    {
        VxCAN.VxCAN_CloseCAN(Number);
    }
}
