/*
 * Declares platform-invoke entry points into native CAN libraries, together with the numeric error
 * codes and enums that go with them. Every method is a static extern import from VxCAN.dll,
 * Vx_I7540D.dll or Vx_PISOCAN.dll, and every one returns a uint. The runtime loads each library
 * and finds each export only on that method's first call, so a missing DLL or export shows up
 * then, as DllNotFoundException or EntryPointNotFoundException, not at startup. Results come back
 * through ref parameters and caller-allocated arrays marked [In, Out]. The class keeps no state of
 * its own between calls.
 */
using System;
using System.Runtime.InteropServices;

namespace VxCAN_DotNET
{
    /// <summary>
    /// Every member is static, either an extern import or a static field, so callers use the type
    /// directly and never need an instance.
    /// </summary>
    public class VxCAN_DotNET
    {
        // ======================================================================
        // VxCAN_DLL : APIs for UART-CAN or PEX-CAN modules
        // ======================================================================
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_DLL_Ver
            (
            [In, Out] char[] VerInfo
            );
        // ----------------------------------------------------------------------
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_SearchCANModule();
        // ----------------------------------------------------------------------
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_SearchCANModuleEx(
            byte COMPortListCount, [In, Out] byte[] COMPortList, 
            byte BaudRateListCount, [In, Out] UInt32[] BaudRateList
            );
        // ----------------------------------------------------------------------
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_StopSearch();


        /// <summary>
        /// Percentage is passed by reference, so the native side writes its value into the caller's
        /// byte variable. It is not a return value.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_IsSearchCANModuleOK(ref byte Percentage);

        /// <summary>
        /// TotalVxCANPort receives a count by reference. None of the arrays carries a length
        /// argument, so each must be allocated before the call with room for every port the native
        /// side may report. The two string arrays are marshaled with the default character set.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_TotalCANPort(ref byte TotalVxCANPort,
                                                            [In, Out] UInt32[] VxCAN_NameIDList,
                                                            [In, Out] UInt32[] VxCAN_IDList,
                                                            [In, Out] UInt32[] VxCAN_COMPortBaudRate,
                                                            [In, Out] string[] VxCAN_NameStr,
                                                            [In, Out] string[] VxCAN_VerStr,
                                                            [In, Out] byte[] VxCAN_LocalPortIDList);
        /// <summary>
        /// _dwBaudRate is a plain UInt32. A CAN_BaudRate member cast to UInt32 fits it, for example
        /// (UInt32)CAN_BaudRate.BR_250K gives 250000.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_OpenCAN(byte VxCANPort, UInt32 _dwBaudRate);
        /// <summary>
        /// The port is identified by the same byte value that VxCAN_OpenCAN takes.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_CloseCAN(byte VxCANPort);
        /// <summary>
        /// Data has no [In, Out] attribute, so it follows the default array direction. No array
        /// length is passed beside Len.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_Send(byte VxCANPort, UInt32 ID, byte Mode, 
                                                byte RTR, byte Len, byte[] Data);

        /// <summary>
        /// Same arguments as VxCAN_Send plus a path string, which is marshaled with the default
        /// character set as a null-terminated string.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_Send_And_Log(byte VxCANPort, UInt32 ID, byte Mode, 
                                                        byte RTR, byte Len, byte[] Data,
                                                        string TxTLogFilePath);
        /// <summary>
        /// The ref parameters are written by the native side, so the caller must declare variables
        /// for them. Data must already be allocated, because only the array reference is passed and
        /// no capacity goes with it.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_Receive(byte VxCANPort, ref UInt32 ID, ref byte Mode,
                                                    ref byte RTR, ref byte Len, [In, Out] byte[] Data,
                                                    ref double MsgTimeStamps);
        /// <summary>
        /// Takes the same arguments as VxCAN_Receive, followed by a log path string marshaled like
        /// the one in VxCAN_Send_And_Log.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_Receive_And_Log(byte VxCANPort, ref UInt32 ID, ref byte Mode,
                                                            ref byte RTR, ref byte Len, [In, Out] byte[] Data,
                                                            ref double MsgTimeStamps, string RxTLogFilePath);
        /// <summary>
        /// MsgCount is a UInt16 by reference, so the count it can report tops out at 65535.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_RxMsgCount(byte VxCANPort, ref UInt16 MsgCount);


        /// <summary>
        /// Takes only the port byte. Any detail beyond the returned uint must be fetched with other
        /// calls such as VxCAN_CANStatus.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_ResetCAN(byte VxCANPort);
        /// <summary>
        /// Returns two separate 32-bit status words through ref parameters, ModuleStatus and
        /// CANChipStatus.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_CANStatus(byte VxCANPort, ref UInt32 ModuleStatus, ref UInt32 CANChipStatus);
        /// <summary>
        /// The receive buffer and the transmit buffer each have their own clear call, and this one
        /// takes only the port byte.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_ClearRxBuffer(byte VxCANPort);
        /// <summary>
        /// The transmit-side counterpart of VxCAN_ClearRxBuffer.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_ClearTxBuffer(byte VxCANPort);
        /// <summary>
        /// IsEnable is a byte rather than a bool, so the caller passes a numeric value directly.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_EnableSystemLog(byte VxCANPort, byte IsEnable);
        /// <summary>
        /// IPArray must be allocated by the caller, because the native side writes into it and no
        /// length is passed.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_dwIPToBYTEArray(UInt32 dwIP, [In, Out] byte[] IPArray);
        /// <summary>
        /// Does the reverse of VxCAN_dwIPToBYTEArray: the byte array goes in and dwIP is written
        /// back by reference.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_BYTEArrayTodwIP([In, Out] byte[] IPArray, ref UInt32 dwIP);
        /// <summary>
        /// ErrorCode accepts any of the UInt32 code fields declared below. ErrorDescriptionStr is a
        /// caller-sized char buffer that the native side fills, so it must be allocated large
        /// enough before the call.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_GetErrorString(UInt32 ErrorCode, [In, Out] char[] ErrorDescriptionStr);
        /// <summary>
        /// GroupID selects which group to start. Together with VxCAN_GroupSendStop and
        /// VxCAN_GroupSendIsTerminal it works on the groups that VxCAN_SetGroupMsg fills.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_GroupSendStart(byte VxCANPort, byte GroupID);
        /// <summary>
        /// Takes the same port and GroupID pair as VxCAN_GroupSendStart.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_GroupSendStop(byte VxCANPort, byte GroupID);
        /// <summary>
        /// All four progress values come back through ref parameters: two byte counters and two
        /// UInt32 counters.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_GroupSendIsTerminal(byte VxCANPort, byte GroupID, 
                                                            ref byte SCANIndex, ref byte TotCANCount, 
                                                            ref UInt32 SCyclicIndex, ref UInt32 TotCyclicCount);
        /// <summary>
        /// A byte[,] is marshaled as one contiguous block in row-major order, so row r's bytes
        /// directly follow row r-1's. TotMsg is passed separately from the array bounds. Interval,
        /// Times and Terminal_Interval are parallel UInt32 arrays passed alongside it.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_SetGroupMsg(byte VxCANPort, byte GroupID, byte TotMsg, 
                                                        [In, Out] byte[,] CAN_Msg, [In, Out] UInt32[] Interval, 
                                                        [In, Out] UInt32[] Times, [In, Out] UInt32[] Terminal_Interval);

        /// <summary>
        /// NameStr and VerStr are raw byte arrays, unlike the string arrays in VxCAN_TotalCANPort,
        /// so the caller decodes the returned bytes into text itself.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_GetCANPortInfo(byte VxCANPort, ref UInt32 ID, 
                                                        [In, Out] byte[] NameStr, [In, Out] byte[] VerStr);

        /// <summary>
        /// CMDCount is passed separately from CMD, so the count and the array size are not tied
        /// together by the marshaler.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_ConfigSend(byte VxCANPort, UInt32 CMDCount, [In, Out] byte[] CMD);
        /// <summary>
        /// RxCount is written back by reference. It can be read before calling VxCAN_ConfigReceive.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_ConfigIsResp(byte VxCANPort, ref UInt32 RxCount);
        /// <summary>
        /// RxCount is a ref parameter here too, and Resp must be pre-allocated by the caller.
        /// Timeout is passed as a raw UInt32.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_ConfigReceive(byte VxCANPort, ref UInt32 RxCount,
                                                        [In, Out] byte[] Resp, UInt32 Timeout);
        /// <summary>
        /// Mode is written back by reference into a caller-owned byte.
        /// </summary>
        [DllImport("VxCAN.dll")]
        public static extern uint VxCAN_IsConfigMode(byte VxCANPort, ref byte Mode);

        // ======================================================================
        // Vx_I7540D.dll : APIs for I-7540D(UART-CAN series)
        // ======================================================================
        [DllImport("Vx_I7540D.dll")]
        public static extern uint Vx_I7540D_GroupSendStart(byte VxCANPort, byte GroupID);

        // ======================================================================
        // Vx_PISOCAN.dll : APIs for PISOCAN, PEXCAN, PCMCAN series
        // ======================================================================
        [DllImport("Vx_PISOCAN.dll")]
        public static extern uint Vx_PISOCAN_GroupSendStart(byte VxCANPort, byte GroupID);
        /// <summary>
        /// It is the DllImport argument, not the section heading above, that decides the library,
        /// so this method binds to Vx_I7540D.dll.
        /// </summary>
        [DllImport("Vx_I7540D.dll")]
        public static extern uint Vx_I7540D_GroupSendStop(byte VxCANPort, byte GroupID);
        /// <summary>
        /// Has the same shape as VxCAN_GroupSendIsTerminal but resolves against Vx_I7540D.dll, so
        /// that DLL must be loadable when this is first called.
        /// </summary>
        [DllImport("Vx_I7540D.dll")]
        public static extern uint Vx_I7540D_GroupSendIsTerminal( byte VxCANPort , byte GroupID ,
                                            ref byte SCANIndex ,  ref byte TotCANCount , 
                                            ref UInt32 SCyclicIndex, ref UInt32 TotCyclicCount);


        // Error code
        public static UInt32 VxCAN_NoError = 0;

        /// <summary>
        /// These fields are static rather than const, so they cannot serve as case labels in a
        /// switch statement. Compare them with if or equality checks instead.
        /// </summary>
        public static UInt32 ERR_CANIN_EMPTY = 1001;
        public static UInt32 ERR_CANIN_FULL = 1002;
        public static UInt32 ERR_CANOUT_EMPTY = 1003;
        public static UInt32 ERR_CANOUT_FULL = 1004;
        public static UInt32 ERR_InvalidSetting = 1005;
        public static UInt32 ERR_VxCANPortError = 1006;

        /// <summary>
        /// Sits apart from the 1001 to 1006 block, at 1000000 and 1000001.
        /// </summary>
        public static UInt32 HW_NOTSupported = 1000000;
        public static UInt32 SetGroupError = 1000001;

        // UART_CAN Error Code
        public static UInt32 HW_UARTCAN_WaitConfig = 7530000;
        /// <summary>
        /// The UART-CAN family starts at 7530000. There is no field for 7530014, so 7530013 is
        /// followed directly by 7530015.
        /// </summary>
        public static UInt32 HW_UARTCAN_COMPort_FunctionError = 7530001;
        public static UInt32 HW_UARTCAN_COMPort_PortError = 7530002;
        public static UInt32 HW_UARTCAN_COMPort_BaudRateError = 7530003;
        public static UInt32 HW_UARTCAN_COMPort_DataError = 7530004;
        public static UInt32 HW_UARTCAN_COMPort_StopError = 7530005;
        public static UInt32 HW_UARTCAN_COMPort_ParityError = 7530006;
        public static UInt32 HW_UARTCAN_COMPort_CheckSumError = 7530007;
        public static UInt32 HW_UARTCAN_COMPort_ComPortNotOpen = 7530008;
        public static UInt32 HW_UARTCAN_COMPort_SendThreadCreateError = 7530009;
        public static UInt32 HW_UARTCAN_COMPort_SendCmdError = 7530010;
        public static UInt32 HW_UARTCAN_COMPort_ReadComStatusError = 7530011;
        public static UInt32 HW_UARTCAN_COMPort_ResultStrCheckError = 7530012;
        public static UInt32 HW_UARTCAN_COMPort_CmdError = 7530013;
        public static UInt32 HW_UARTCAN_COMPort_TimeOut = 7530015;
        public static UInt32 HW_UARTCAN_COMPort_ComPortInUse = 7530025;
        public static UInt32 HW_UARTCAN_COMPort_OpenComError = 7530026;
        public static UInt32 HW_UARTCAN_COMPort_SendSizeError = 7530027;

        /// <summary>
        /// A second UART-CAN sub-block begins at 7530030, leaving 7530028 and 7530029 unused.
        /// </summary>
        public static UInt32 HW_UARTCAN_ModuleNameError = 7530030;
        public static UInt32 HW_UARTCAN_SendCMDFail = 7530031;
        public static UInt32 HW_UARTCAN_ModuleNoResponse = 7530032;
        public static UInt32 HW_UARTCAN_ModuleReplyError = 7530033;
        public static UInt32 HW_UARTCAN_SetBaudRateError = 7530034;
        public static UInt32 HW_UARTCAN_ACKError = 7530035;
        public static UInt32 HW_UARTCAN_FormError = 7530036;
        public static UInt32 HW_UARTCAN_CRCError = 7530037;
        public static UInt32 HW_UARTCAN_StuffError = 7530038;
        public static UInt32 HW_UARTCAN_DataOverrunError = 7530039;
        public static UInt32 HW_UARTCAN_ErrorPassiveMode = 7530040;
        public static UInt32 HW_UARTCAN_CANBusOff = 7530041;

        /// <summary>
        /// Stands alone at 7530050, between the bus error block and the group-send block.
        /// </summary>
        public static UInt32 HW_UARTCAN_CANBusHasData = 7530050;
        
        /// <summary>
        /// In every family, offsets 100 to 102 from the family base hold the same three group-send
        /// conditions. Here that gives 7530100 to 7530102.
        /// </summary>
        public static UInt32 HW_UARTCAN_GroupSendIsStart = 7530100;
        public static UInt32 HW_UARTCAN_CoreThreaDontExit = 7530101;
        public static UInt32 HW_UARTCAN_GroupThreaDontExit = 7530102;

        // I7540D Error Code
        public static UInt32 HW_7540_WaitConfig = 7540000;
        /// <summary>
        /// The I7540D family counts up from its base of 7540000, from 7540001 to 7540009.
        /// </summary>
        public static UInt32 HW_7540_OpenSocketFail = 7540001;
        public static UInt32 HW_7540_ConnectFail = 7540002;
        public static UInt32 HW_7540_SendCMDFail = 7540003;
        public static UInt32 HW_7540_ModuleNoResponse = 7540004;
        public static UInt32 HW_7540_ModuleReplyError = 7540005;
        public static UInt32 HW_7540_SetBaudRateError = 7540006;
        public static UInt32 HW_7540_TransmitBufferLocked = 7540007;
        public static UInt32 HW_7540_TransmissionIncomplete = 7540008;
        public static UInt32 HW_7540_CANBusOff = 7540009;

        /// <summary>
        /// Follows the shared base-plus-100 pattern: 7540100 to 7540102.
        /// </summary>
        public static UInt32 HW_7540_GroupSendIsStart = 7540100;
        public static UInt32 HW_7540_CoreThreaDontExit = 7540101;
        public static UInt32 HW_7540_GroupThreaDontExit = 7540102;

        // I7565 Error Code
        public static UInt32 HW_I7565Hx_WaitConfig = 7565000;
        /// <summary>
        /// The I7565 family starts at 7565000. Its bus error codes start at 7565030 and its DLL
        /// load error is at 7565040.
        /// </summary>
        public static UInt32 HW_I7565Hx_ModuleNameError = 7565001;
        public static UInt32 HW_I7565Hx_ModuleNotExist = 7565002;
        public static UInt32 HW_I7565Hx_COMPortNotExist = 7565003;
        public static UInt32 HW_I7565Hx_COMPortInUse = 7565004;
        public static UInt32 HW_I7565Hx_COMPortNotOpen = 7565005;
        public static UInt32 HW_I7565Hx_CANConfigFail = 7565006;

        public static UInt32 HW_I7565Hx_CANHARDWAREError = 7565007;
        public static UInt32 HW_I7565Hx_CANPortNoError = 7565008;
        public static UInt32 HW_I7565Hx_CANFIDLengthError = 7565009;
        public static UInt32 HW_I7565Hx_CANDevDisconnect = 7565010;
        public static UInt32 HW_I7565Hx_CANTimeOut = 7565011;

        public static UInt32 HW_I7565Hx_CANConfigCmdError = 7565012;
        public static UInt32 HW_I7565Hx_CANConfigBusy = 7565013;
        public static UInt32 HW_I7565Hx_CANRxBufEmpty = 7565014;
        public static UInt32 HW_I7565Hx_CANTxBufFull = 7565015;
        public static UInt32 HW_I7565Hx_CANUserDefISRNoError = 7565016;
        public static UInt32 HW_I7565Hx_CANHWSendTimerNoError = 7565017;
        /// <summary>
        /// Bus errors start at offset 30 in this family, as they do in the UART-CAN block.
        /// </summary>
        public static UInt32 HW_I7565Hx_ACKError = 7565030;
        public static UInt32 HW_I7565Hx_FormError = 7565031;
        public static UInt32 HW_I7565Hx_CRCError = 7565032;
        public static UInt32 HW_I7565Hx_StuffError = 7565033;
        public static UInt32 HW_I7565Hx_DataOverrunError = 7565034;
        public static UInt32 HW_I7565Hx_ErrorPassiveMode = 7565035;
        public static UInt32 HW_I7565Hx_CANBusOff = 7565036;

        public static UInt32 HW_I7565Hx_LoadDLLError = 7565040;

        /// <summary>
        /// The shared base-plus-100 pattern again, here 7565100 to 7565102.
        /// </summary>
        public static UInt32 HW_7565Hx_GroupSendIsStart = 7565100;
        public static UInt32 HW_7565Hx_CoreThreaDontExit = 7565101;
        public static UInt32 HW_7565Hx_GroupThreaDontExit = 7565102;

        // PISOCAN Error Code
        public static UInt32 HW_PISOCAN_WaitConfig = 9030000;
        /// <summary>
        /// The PISOCAN family runs from 9030000 to 9030024 without gaps. Bus codes are at 9030030
        /// and 9030031.
        /// </summary>
        public static UInt32 HW_PISOCAN_DriverError = 9030001;
        public static UInt32 HW_PISOCAN_ActiveBoardError = 9030002;
        public static UInt32 HW_PISOCAN_BoardNumberError = 9030003;
        public static UInt32 HW_PISOCAN_PortNumberError = 9030004;
        public static UInt32 HW_PISOCAN_ResetError = 9030005;
        public static UInt32 HW_PISOCAN_SoftResetError = 9030006;
        public static UInt32 HW_PISOCAN_InitError = 9030007;
        public static UInt32 HW_PISOCAN_ConfigError = 9030008;
        public static UInt32 HW_PISOCAN_SetACRError = 9030009;
        public static UInt32 HW_PISOCAN_SetAMRError = 9030010;
        public static UInt32 HW_PISOCAN_SetBaudRateError = 9030011;
        public static UInt32 HW_PISOCAN_EnableRxIrqFailure = 9030012;
        public static UInt32 HW_PISOCAN_DisableRxIrqFailure = 9030013;
        public static UInt32 HW_PISOCAN_InstallIrqFailure = 9030014;
        public static UInt32 HW_PISOCAN_RemoveIrqFailure = 9030015;
        public static UInt32 HW_PISOCAN_TransmitBufferLocked = 9030016;
        public static UInt32 HW_PISOCAN_TransmitIncomplete = 9030017;
        public static UInt32 HW_PISOCAN_ReceiveBufferEmpty = 9030018;
        public static UInt32 HW_PISOCAN_DataOverrun = 9030019;
        public static UInt32 HW_PISOCAN_ReceiveError = 9030020;
        public static UInt32 HW_PISOCAN_SoftBufferIsEmpty = 9030021;
        public static UInt32 HW_PISOCAN_SoftBufferIsFull = 9030022;
        public static UInt32 HW_PISOCAN_TimeOut = 9030023;
        public static UInt32 HW_PISOCAN_InstallIsrError = 9030024;

        public static UInt32 HW_PISOCAN_CANBusOff = 9030030;
        public static UInt32 HW_PISOCAN_CANError = 9030031;

        /// <summary>
        /// The shared base-plus-100 pattern again, here 9030100 to 9030102.
        /// </summary>
        public static UInt32 HW_PISOCAN_GroupSendIsStart = 9030100;
        public static UInt32 HW_PISOCAN_CoreThreaDontExit = 9030101;
        public static UInt32 HW_PISOCAN_GroupThreaDontExit = 9030102;

        /// <summary>
        /// Each member's value is the bit rate in bits per second, matching the number after BR_.
        /// For example, BR_125K is 125000.
        /// </summary>
        public enum CAN_BaudRate
        {
            BR_10K = 10000,
            BR_20K = 20000,
            BR_50K = 50000,
            BR_100K = 100000,
            BR_125K = 125000,
            BR_250K = 250000,
            BR_500K = 500000,
            BR_800K = 800000,
            BR_1000K = 1000000
        };


        /// <summary>
        /// The underlying type is int, so UInt32 values need an explicit cast to or from this enum.
        /// Members group by thousands: 1000 to 1005 and 2000 to 2010.
        /// </summary>
        public enum CAN_MODULENAME
        {
            // UART-CAN
            NAME_I7540D = 1000,
            NAME_I7530 = 1001,
            NAME_I7565 = 1002,
            NAME_I7565H1 = 1003,
            NAME_I7565H2 = 1004,
            NAME_tM7530 = 1005,
            // PISOCAN, PEXCAN, PCMCAN
            NAME_PISOCAN200 = 2000,
            NAME_PISOCAN400 = 2001,
            NAME_PISOCAN100U = 2002,
            NAME_PISOCAN200U = 2003,
            NAME_PISOCAN400U = 2004,
            NAME_PISOCAN800U = 2005,
            NAME_PEXCAN200i = 2006,
            NAME_PEXCAN400i = 2007,
            NAME_PCMCAN200 = 2008,
            NAME_PCMCAN400 = 2009,
            NAME_PCMCAN100 = 2010
        };
    }
}
