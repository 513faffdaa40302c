namespace VxCAN_Frame
{
    /// <summary>
    /// Raised by GroupSend.FinishSend, with no arguments, once no group thread is alive.
    /// </summary>
    public delegate void FinishEvent();
}
