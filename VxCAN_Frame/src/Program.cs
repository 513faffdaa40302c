using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace VxCAN_Frame
{
    static class Program
    {
        private const byte VxCANPort = 1;

        /// <summary>
        /// Opens the CAN port, runs the Advanced Reception dialog, and once it is closed sends the
        /// message list of each enabled Send rule on the port, then closes the port.
        /// </summary>
        [STAThread]
        static void Main()
        {
            uint stu = VxCAN_DotNET.VxCAN_DotNET.VxCAN_OpenCAN(VxCANPort, (UInt32)VxCAN_DotNET.VxCAN_DotNET.CAN_BaudRate.BR_125K);
            if (stu != VxCAN_DotNET.VxCAN_DotNET.VxCAN_NoError)
            {
                MessageBox.Show("VxCAN_OpenCAN failed, error code " + stu + ".");
                return;
            }

            RxAdvTrigger _RxAdvTrigger = new RxAdvTrigger();
            _RxAdvTrigger.DTRxAdv = new DataTable();
            _RxAdvTrigger.AdvTxDt = new DataTable();
            Application.Run(_RxAdvTrigger);

            SendRules(VxCANPort, _RxAdvTrigger.DTRxAdv, _RxAdvTrigger.AdvTxDt);
            VxCAN_DotNET.VxCAN_DotNET.VxCAN_CloseCAN(VxCANPort);
        }

        /// <summary>
        /// Sends the messages of each enabled Send rule as one GroupSend group, with the rule's
        /// Relation as GID and one pass, and returns when every group has ended. A Send rule with
        /// no saved messages is skipped.
        /// </summary>
        internal static void SendRules(byte _VxCANPort, DataTable DTRxAdv, DataTable AdvTxDt)
        {
            List<byte> GID = new List<byte>();
            List<DataRow[]> GroupMsgs = new List<DataRow[]>();
            // Select() leaves out deleted rows.
            DataRow[] AllMsgs = AdvTxDt.Select();
            foreach (DataRow Rule in DTRxAdv.Select())
            {
                if (!(bool)Rule["Enable"] || Rule["Action"].ToString() != "Send") continue;
                DataRow[] Msgs = AllMsgs.Where(m => m["Relation"].Equals(Rule["Relation"])).ToArray();
                if (Msgs.Length == 0) continue;
                GID.Add(Convert.ToByte(Rule["Relation"]));
                GroupMsgs.Add(Msgs);
            }
            if (GID.Count == 0) return;

            GroupSend _GroupSend = new GroupSend();
            _GroupSend._VxCANPort = _VxCANPort;
            _GroupSend.SetGroup(GID.Count, GID.ToArray());
            for (int g = 0; g < GID.Count; g++)
            {
                DataRow[] Msgs = GroupMsgs[g];
                uint[] TxID = new uint[Msgs.Length];
                byte[] TxMode = new byte[Msgs.Length];
                byte[] TxRTR = new byte[Msgs.Length];
                byte[] TxLen = new byte[Msgs.Length];
                byte[,] TxData = new byte[Msgs.Length, 8];
                uint[] Times = new uint[Msgs.Length];
                uint[] Interval = new uint[Msgs.Length];
                for (int i = 0; i < Msgs.Length; i++)
                {
                    TxID[i] = Convert.ToUInt32(Msgs[i]["ID"].ToString(), 16);
                    TxMode[i] = Convert.ToByte(Msgs[i]["Mode"]);
                    TxRTR[i] = Convert.ToByte(Msgs[i]["RTR"]);
                    TxLen[i] = Convert.ToByte(Msgs[i]["Len"]);
                    for (int j = 0; j < 8; j++)
                        TxData[i, j] = Convert.ToByte(Msgs[i]["Data" + j].ToString(), 16);
                    Times[i] = Convert.ToUInt32(Msgs[i]["Times"]);
                    Interval[i] = Convert.ToUInt32(Msgs[i]["Interval"]);
                }
                _GroupSend.SetGroupMsg((uint)Msgs.Length, GID[g], TxID, TxMode, TxRTR, TxLen, TxData, Times, Interval);
            }

            // Every StartGroupSend raises FinishSend once, the last of them when all groups have
            // ended, so the sending is over when all have been raised.
            CountdownEvent Finished = new CountdownEvent(GID.Count);
            _GroupSend.FinishSend += () => Finished.Signal();
            foreach (byte g in GID)
                _GroupSend.StartGroupSend(g, 1, 0);
            Finished.Wait();
        }
    }
}
