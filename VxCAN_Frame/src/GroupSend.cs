/*
 * Sends groups of CAN frames through a VxCAN port, with one background thread per group. SetGroup
 * creates the group records and their unstarted threads, SetGroupMsg loads a group's frame list,
 * and StartGroupSend sets the pass count and pass gap and then starts the group's thread. That
 * thread cycles through its frames, sending each one a set number of times and waiting a per-frame
 * interval after every send attempt. Groups are found by GID and threads by a name equal to the
 * GID's decimal text. Sending threads update progress counters that CurrentGTimes and
 * CurrentStatus read, StopGroupSend sets a group's StopFlag, and a checker thread raises
 * FinishSend once no group thread is alive.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using VxCAN_DotNET;

namespace VxCAN_Frame
{
    class GroupSend
    {
        [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint TimeBeginPeriod(uint uMilliseconds);
        [DllImport("winmm.dll", EntryPoint = "timeEndPeriod", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint TimeEndPeriod(uint uMilliseconds);

        /// <summary>
        /// The performance counter and its frequency time the wait after each send in milliseconds.
        /// </summary>
        [DllImport("kernel32")]
        public static extern bool QueryPerformanceCounter(ref long lpPerformanceCount);

        [DllImport("kernel32")]
        public static extern bool QueryPerformanceFrequency(ref long PerformanceFrequency);

        /// <summary>
        /// One frame of a group. Data always holds 8 bytes, and Len is passed to VxCAN_Send
        /// separately.
        /// </summary>
        private struct CANMsg
        {
            public uint    ID;
            public byte    Mode;
            public byte    RTR;
            public byte    Len;
            public byte[]  Data;
            /// <summary>
            /// Number of successful sends before the group moves to the next frame. With 0, the
            /// frame is resent until the group is stopped and later frames are never reached.
            /// </summary>
            public uint    Times;
            /// <summary>
            /// Milliseconds waited after each send attempt of this frame.
            /// </summary>
            public uint    Interval;
            /// <summary>
            /// Successful sends of this frame in the current pass, written by the sending thread.
            /// </summary>
            public uint    WorkTimes;     
        }
        private struct GroupMsg
        {
            public byte    GID;
            public byte    StopFlag;//0-Send 1-Stop
            /// <summary>
            /// Number of full passes through the frame list. With 0, the passes have no bound and
            /// only StopFlag ends sending.
            /// </summary>
            public uint    GTimes;
            public uint    GInterval;
            public CANMsg[] sCANMsg;
            public uint    GWorkTimes;//Current Group have been sended Times
            public uint    CurrentMsgIdx;//Current Msg Send Idx
        }
        private Thread[] ThGroup; //Group Thread
        private GroupMsg[] sGroupMsg; //Group Send Msg
        /// <summary>
        /// Frame count per group, at the same index as sGroupMsg and ThGroup.
        /// </summary>
        private uint[] MsgCnt;
        private int GroupCnt; //Total Group Count
        private uint Gtimes;
        private Byte VxCANPort; //VxCAN Port

        public Byte _VxCANPort
        {
            get{ return VxCANPort; }
            set{ VxCANPort = value; }
        }

        /// <summary>
        /// Raised from the checker thread, not from the caller's thread.
        /// </summary>
        public event FinishEvent      FinishSend;

        /// <summary>
        /// _GID needs at least _GroupCnt entries. A call replaces every array and thread, so
        /// earlier group data is dropped. A .NET Thread can be started only once, so this must run
        /// again before a group is sent a second time.
        /// </summary>
        public uint SetGroup(int _GroupCnt, byte[] _GID)
        {
            GroupCnt = _GroupCnt;
            ThGroup = new Thread[GroupCnt];
            sGroupMsg = new GroupMsg[GroupCnt];
            MsgCnt = new uint[GroupCnt];
            for (int i = 0; i < GroupCnt; i++)
            {
                ThGroup[i] = new Thread(new ParameterizedThreadStart(DoGroupSend));
                ThGroup[i].IsBackground = true;
                ThGroup[i].Priority = ThreadPriority.Lowest;
                // The thread name is the key that StartGroupSend, StopGroupSend and DoGroupSend
                // match against.
                ThGroup[i].Name = _GID[i].ToString();
                sGroupMsg[i].GID = _GID[i];
                sGroupMsg[i].GTimes = 1;
                sGroupMsg[i].GInterval = 0;
                sGroupMsg[i].StopFlag = 0;
                sGroupMsg[i].GWorkTimes = 0;
                sGroupMsg[i].CurrentMsgIdx = 0;
                MsgCnt[i] = 0;
                Thread.Sleep(0);
            }                  
            return 0;
        }

        /// Group Msg Send
        private void DoGroupSend(object _GID)
        {
            // If no GID matches, idxGroup stays 0 and group 0's frames are used.
            int idxGroup = 0;
            for (int i = 0; i < GroupCnt; i++)
            {
                if (sGroupMsg[i].GID == Convert.ToByte(_GID.ToString()))
                {
                    idxGroup = i;
                    break;
                }
            }
            // gt is a local copy of GTimes, so StartGroupSend must set GTimes before starting the
            // thread, as it does.
            uint gt = sGroupMsg[idxGroup].GTimes;           
            uint stu = 0;
            uint mc = MsgCnt[idxGroup];
            uint IdxMsg = 0;
            // tms counts the sends left for the current frame. SetGroupMsg must have filled
            // sCANMsg before the thread starts.
            uint tms = sGroupMsg[idxGroup].sCANMsg[IdxMsg].Times;

            long freq = 0;
            long now = 0;
            long start = 0;
            QueryPerformanceFrequency(ref freq);
            bool ftime = false;
            while (sGroupMsg[idxGroup].StopFlag == 0)
            {
                //Send Frame    
                 stu = VxCAN_DotNET.VxCAN_DotNET.VxCAN_Send(VxCANPort, sGroupMsg[idxGroup].sCANMsg[IdxMsg].ID, sGroupMsg[idxGroup].sCANMsg[IdxMsg].Mode,
                                                           sGroupMsg[idxGroup].sCANMsg[IdxMsg].RTR, sGroupMsg[idxGroup].sCANMsg[IdxMsg].Len, sGroupMsg[idxGroup].sCANMsg[IdxMsg].Data);                
                // A failed send changes no counter, so the same frame is tried again after its
                // interval.
                if (stu == VxCAN_DotNET.VxCAN_DotNET.VxCAN_NoError)
                {
                    if (sGroupMsg[idxGroup].sCANMsg[IdxMsg].Times != 0)
                    {
                        tms--;
                        // For example, with Times 5, after two successful sends tms is 3 and
                        // WorkTimes is 5 - 3 = 2.
                        sGroupMsg[idxGroup].sCANMsg[IdxMsg].WorkTimes = sGroupMsg[idxGroup].sCANMsg[IdxMsg].Times - tms;
                        if (tms == 0)
                        {
                            IdxMsg++;
                            // Wrapping to frame 0 marks the end of a pass through ftime, which is
                            // only set on this path.
                            if (IdxMsg == mc)
                            {
                                IdxMsg = 0;
                                sGroupMsg[idxGroup].CurrentMsgIdx = 0;
                                tms = sGroupMsg[idxGroup].sCANMsg[IdxMsg].Times;
                                ftime = true;
                            }
                            else
                            {
                                sGroupMsg[idxGroup].CurrentMsgIdx = IdxMsg;
                                tms = sGroupMsg[idxGroup].sCANMsg[IdxMsg].Times;
                            }
                        }
                    }
                }

                QueryPerformanceCounter(ref start);
                while (sGroupMsg[idxGroup].StopFlag == 0)
                {
                    Thread.Sleep(3);
                    QueryPerformanceCounter(ref now);
                    // Elapsed ticks are turned into milliseconds. For example, with freq
                    // 10,000,000 and a tick difference of 150,000, t is 15. The 3 ms sleep means
                    // waits end on roughly 3 ms steps.
                    long t = ((now - start) * 1000 / freq); 

                    // Interval is read from the frame that is next to send, since IdxMsg may
                    // already have moved on. After a full pass that is not the last, the group's
                    // GInterval is waited as well.
                    if (t >= sGroupMsg[idxGroup].sCANMsg[IdxMsg].Interval + (ftime && gt != 1 ? sGroupMsg[idxGroup].GInterval : 0))
                        break;
                }

                // A pass is counted only once the wait that follows it is done. For example, with
                // GTimes 2, GWorkTimes becomes 1 after the first pass and the loop exits after the
                // second.
                if (sGroupMsg[idxGroup].GTimes != 0)
                {
                    if (ftime == true)
                    {
                        ftime = false;
                        gt--;
                        sGroupMsg[idxGroup].GWorkTimes = sGroupMsg[idxGroup].GTimes - gt;
                        if (gt == 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // With unbounded passes, ftime is cleared so the group gap applies once after
                    // each pass.
                    ftime = false;
                }
            }
            // The thread finds itself by name and aborts itself.
            for (int i = 0; i < GroupCnt; i++)
            {
                if (ThGroup[i].Name == _GID.ToString())
                {
                    ThGroup[i].Abort();
                }
                Thread.Sleep(0);
            }  
        }
     
        /// Set Group Msg
        public uint SetGroupMsg(uint  _MsgCnt, byte _GID, uint[] _TxID, byte[] _TxMode, byte[] _TxRTR, byte[] _TxLen,
                                  byte[,] _TxData, uint[] _Times,uint[] _Interval)
        {            
            // As in DoGroupSend, an unknown GID falls back to index 0.
            int idxGroup = 0;
            for (int i = 0; i < GroupCnt; i++)
            {
                if (sGroupMsg[i].GID == _GID)
                {
                    idxGroup = i;
                    break;
                }
            } 
            MsgCnt[idxGroup] = _MsgCnt;
            sGroupMsg[idxGroup].sCANMsg = new CANMsg[_MsgCnt];
            // Every array argument needs at least _MsgCnt entries, and _TxData needs 8 columns per
            // row.
            for (int i = 0; i < _MsgCnt; i++)
            {
                sGroupMsg[idxGroup].sCANMsg[i].ID = _TxID[i];
                sGroupMsg[idxGroup].sCANMsg[i].Mode = _TxMode[i];
                sGroupMsg[idxGroup].sCANMsg[i].RTR = _TxRTR[i];
                sGroupMsg[idxGroup].sCANMsg[i].Len = _TxLen[i];
                sGroupMsg[idxGroup].sCANMsg[i].Data = new byte[8];
                sGroupMsg[idxGroup].sCANMsg[i].Data[0] = _TxData[i, 0];
                sGroupMsg[idxGroup].sCANMsg[i].Data[1] = _TxData[i, 1];
                sGroupMsg[idxGroup].sCANMsg[i].Data[2] = _TxData[i, 2];
                sGroupMsg[idxGroup].sCANMsg[i].Data[3] = _TxData[i, 3];
                sGroupMsg[idxGroup].sCANMsg[i].Data[4] = _TxData[i, 4];
                sGroupMsg[idxGroup].sCANMsg[i].Data[5] = _TxData[i, 5];
                sGroupMsg[idxGroup].sCANMsg[i].Data[6] = _TxData[i, 6];
                sGroupMsg[idxGroup].sCANMsg[i].Data[7] = _TxData[i, 7];
                sGroupMsg[idxGroup].sCANMsg[i].Times = _Times[i];
                sGroupMsg[idxGroup].sCANMsg[i].Interval = _Interval[i];
                sGroupMsg[idxGroup].sCANMsg[i].WorkTimes = 0;
            }
            return 0;
        }

        /// SEND
        public uint StartGroupSend(byte _GID,uint _GTimes,uint _GInterval)
        {
            // Every thread whose name matches _GID is started, and its StopFlag is cleared first
            // so the send loop runs.
            for(int i=0;i<GroupCnt;i++)
            {
                if (ThGroup[i].Name == _GID.ToString())
                {
                    sGroupMsg[i].StopFlag = 0; //Group Send Start
                    sGroupMsg[i].GTimes=_GTimes;
                    sGroupMsg[i].GInterval=_GInterval;
                    ThGroup[i].Start(_GID); //Start   
                }
                Thread.Sleep(0);
            }
            // Each call starts a new checker thread.
            Thread ThChk = new Thread(new ThreadStart(DoChkThread));
            ThChk.IsBackground = true;
            ThChk.Start();
            
            return 0;
        }
       
       private void DoChkThread()
       {
           // Polls every 10 ms. When a pass finds no live group thread, it fires FinishSend once
           // and leaves.
           while (true)
           {
               bool flag = false;
               for (int i = 0; i < GroupCnt; i++)
               {
                   if (ThGroup[i].IsAlive == true)//Group send....
                   {
                       flag = true;
                       break;
                   }
                   Thread.Sleep(0);
               }
               if (flag == false)
               {
                   //Send Finish ...
                   if (FinishSend != null) FinishSend();
                   break;
               }
               Thread.Sleep(10);
           }
           Thread.CurrentThread.Abort();
           GC.Collect();
       }

        /// STOP
        public uint StopGroupSend(byte _GID)
        {
            // Only a live thread gets StopFlag set. The sender sees it within one 3 ms wait step,
            // or when its current wait ends, and stops without finishing its pass.
            for (int i = 0; i < GroupCnt; i++)
            {
                if (ThGroup[i].Name == _GID.ToString())
                {
                    if (ThGroup[i].IsAlive == true)//Group send....
                    {
                        sGroupMsg[i].StopFlag = 1;
                    }
                    break;
                }
                Thread.Sleep(0);
            }
 
            return 0;
        }

        /// <summary>
        /// Waits up to 100 ms per live thread before aborting it, then clears all group data; call
        /// SetGroup again before further use.
        /// </summary>
        public uint Restore()
        {
            for (int i = 0; i < GroupCnt; i++)
            {
                if (ThGroup[i].IsAlive == true)
                {
                    ThGroup[i].Join(100);
                    ThGroup[i].Abort();
                }
            }
            sGroupMsg = null;
            GC.Collect();
            return 0;
        }        
      
        /// Delay(ms)
        private void DelayMs(uint _ms)
        {
            // Busy-waits on wall-clock ticks, yielding with Sleep(0). With _ms 0, it returns at
            // once.
            long tk1 = DateTime.Now.Ticks;
            long tk2 = tk1;
            TimeSpan ts;
            while (_ms != 0)
            {
                tk2 = DateTime.Now.Ticks;
                ts = new TimeSpan(tk2 - tk1);
                if (ts.TotalMilliseconds >= _ms)
                {
                    return;
                }
                Thread.Sleep(0);
            }
        }

        /// Get Current Send GroupID Cnt
        public uint CurrentGTimes(byte _GID,ref uint _GTimes)
        {
            for (int i = 0; i < GroupCnt; i++)
            {
                if (sGroupMsg[i].GID == _GID)
                {
                    // Reports completed passes. With unbounded passes it stays 0, since GWorkTimes
                    // is only written when GTimes is nonzero.
                    _GTimes = sGroupMsg[i].GWorkTimes;                   
                    break;
                }
            }
            return 0;
        }

        /// Current Send Msg Idx And Times
        public uint CurrentStatus(byte _GID, ref uint _MsgIdx,ref uint _Times)
        {
            for (int i = 0; i < GroupCnt; i++)
            {
                if(sGroupMsg[i].GID==_GID)
                {
                    _MsgIdx = sGroupMsg[i].CurrentMsgIdx;
                    // Reports the frame being sent now and how many successful sends it has had in
                    // this pass.
                    _Times = sGroupMsg[i].sCANMsg[_MsgIdx].WorkTimes;
                    break;
                }                    
            }
            return 0;
        }
      
    }  
}
