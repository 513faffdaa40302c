/*
 * Checks GroupSend on a port that returns every frame sent on it, so the frames read back show how
 * often and in what order they went out. NewGroup builds a one-group sender with two one-byte
 * frames, IDs 101 and 202. FinishSend sets a ManualResetEventSlim that the tests wait on with a
 * timeout, so a group that never ends fails instead of hanging.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using VxCAN_Frame;
using Xunit;

public class GroupSendTests
{
    private static GroupSend NewGroup(Port port, byte gid, uint[] times, uint[] interval, ManualResetEventSlim finished)
    {
        GroupSend gs = new GroupSend();
        gs._VxCANPort = port.Number;
        gs.FinishSend += () => finished.Set();
        gs.SetGroup(1, new byte[] { gid });
        byte[,] data = new byte[2, 8];
        data[0, 0] = 0xAA;
        data[1, 0] = 0xBB;
        // Mode and RTR are all zero and Len is 1, so Port.Received shows each frame as its ID, 1
        // and its first data byte, e.g. "101 1 AA".
        gs.SetGroupMsg(2, gid, new uint[] { 0x101, 0x202 }, new byte[2], new byte[2], new byte[] { 1, 1 }, data, times, interval);
        return gs;
    }

    [Fact]
    public void EachFrameIsSentItsTimesForEveryPassThenFinishSendIsRaised()
    {
        using (Port port = new Port(21))
        {
            ManualResetEventSlim finished = new ManualResetEventSlim();
            GroupSend gs = NewGroup(port, 7, new uint[] { 2, 1 }, new uint[] { 0, 0 }, finished);

            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            // With Times {2, 1} one pass sends 101 twice and 202 once, so three passes give a, a,
            // b three times over, with two 300 ms gaps between them.
            gs.StartGroupSend(7, 3, 300);

            Assert.True(finished.Wait(5000));
            // GInterval is waited between the passes.
            Assert.True(watch.ElapsedMilliseconds >= 600, watch.ElapsedMilliseconds + " ms");
            string a = "101 1 AA", b = "202 1 BB";
            Assert.Equal(new[] { a, a, b, a, a, b, a, a, b }, port.Received());
            // The starting values differ from the expected ones (gtimes 0, idx 9, times 0), so the
            // asserts show that the calls wrote them.
            uint gtimes = 0, idx = 9, times = 0;
            gs.CurrentGTimes(7, ref gtimes);
            gs.CurrentStatus(7, ref idx, ref times);
            Assert.Equal(3u, gtimes);
            Assert.Equal(0u, idx);
            Assert.Equal(2u, times);

            // With GTimes 0 the gap still comes once a pass, not before every frame.
            gs = NewGroup(port, 8, new uint[] { 1, 1 }, new uint[] { 0, 0 }, finished);
            gs.StartGroupSend(8, 0, 400);
            List<string> frames = new List<string>();
            // Polls every 10 ms until three frames arrive or about 5 s pass. The fourth frame
            // follows at once with Interval 0, and the extra 200 ms falls inside the 400 ms gap,
            // so exactly a, b, a, b are read.
            for (int i = 0; i < 500 && frames.Count < 3; i++)
            {
                Thread.Sleep(10);
                frames.AddRange(port.Received());
            }
            Thread.Sleep(200);
            frames.AddRange(port.Received());
            // The group has GTimes 0, so it has to be stopped here or it keeps sending.
            gs.StopGroupSend(8);
            Assert.Equal(new[] { a, b, a, b }, frames);
        }
    }

    [Fact]
    public void GTimesZeroSendsUntilStoppedAndRestoreDuringARunLeavesTheProcessAlive()
    {
        using (Port port = new Port(22))
        {
            ManualResetEventSlim finished = new ManualResetEventSlim();
            GroupSend gs = NewGroup(port, 3, new uint[] { 1, 1 }, new uint[] { 1, 1 }, finished);
            // The watcher that raises FinishSend must not keep the program from ending while an
            // endless group runs.
            ManualResetEventSlim watched = new ManualResetEventSlim();
            bool background = false;
            gs.FinishSend += () => { background = Thread.CurrentThread.IsBackground; watched.Set(); };
            gs.StartGroupSend(3, 0, 0);
            Thread.Sleep(300);
            // After 300 ms an endless group has not raised FinishSend; only StopGroupSend ends it.
            Assert.False(finished.IsSet);
            gs.StopGroupSend(3);
            Assert.True(finished.Wait(5000) && watched.Wait(5000));
            Assert.True(background);
            // One pass is two frames, so more than four shows the group kept repeating.
            Assert.True(port.Received().Count > 4);

            // Reset so that only the second group's finish can satisfy the next wait.
            finished.Reset();
            gs = NewGroup(port, 4, new uint[] { 1, 1 }, new uint[] { 1, 1 }, finished);
            gs.StartGroupSend(4, 0, 0);
            Thread.Sleep(100);
            gs.Restore();
            Assert.True(finished.Wait(5000));
            // The test host outlives an unhandled exception on a thread, which ends the program:
            // the group thread must have been ended by Restore's abort, not by a fault of its own.
            Thread groupThread = ((Thread[])typeof(GroupSend).GetField("ThGroup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gs))[0];
            // Aborted or AbortRequested set on the group thread shows Restore ended it.
            Assert.NotEqual((ThreadState)0, groupThread.ThreadState & (ThreadState.Aborted | ThreadState.AbortRequested));
            // Drains the frames already sent, so that the empty read after 100 ms shows sending
            // has stopped.
            port.Received();
            Thread.Sleep(100);
            Assert.Empty(port.Received());
        }
    }
}
