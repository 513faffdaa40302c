/*
 * Walks one port through the VxCAN_DotNET calls in order (open, send, receive, close) and prints
 * each status code. Receive writes into the caller's ref variables and Data array, so one set of
 * them serves every frame.
 */
using System;
using VxCAN = VxCAN_DotNET.VxCAN_DotNET;

// Opens port 1 at 125K, sends two frames, receives both back, shows that nothing is left
// (status 1001, ERR_CANIN_EMPTY) and closes the port.
class Program
{
    static void Main()
    {
        const byte Port = 1;
        Console.WriteLine("Open: " + VxCAN.VxCAN_OpenCAN(Port, (UInt32)VxCAN.CAN_BaudRate.BR_125K));
        VxCAN.VxCAN_Send(Port, 0x123, 0, 0, 2, new byte[] { 0x11, 0x22, 0, 0, 0, 0, 0, 0 });
        // 0x1FFFFFFF is the largest 29-bit identifier, so this frame sits at the top of the ID
        // range.
        VxCAN.VxCAN_Send(Port, 0x1FFFFFFF, 1, 0, 8, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });

        UInt32 ID = 0;
        byte Mode = 0, RTR = 0, Len = 0;
        byte[] Data = new byte[8];
        double TimeStamp = 0;
        for (int i = 0; i < 2; i++)
        {
            uint stu = VxCAN.VxCAN_Receive(Port, ref ID, ref Mode, ref RTR, ref Len, Data, ref TimeStamp);
            // Only the first Len bytes of Data are printed, so the first frame shows 11-22.
            Console.WriteLine("Receive: {0} ID={1:X} Mode={2} RTR={3} Len={4} Data={5} at {6:F1} ms",
                stu, ID, Mode, RTR, Len, BitConverter.ToString(Data, 0, Len), TimeStamp);
        }
        Console.WriteLine("Receive: " + VxCAN.VxCAN_Receive(Port, ref ID, ref Mode, ref RTR, ref Len, Data, ref TimeStamp));
        Console.WriteLine("Close: " + VxCAN.VxCAN_CloseCAN(Port));
    }
}
