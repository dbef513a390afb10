namespace CBFrameControl
{
    /// <summary>
    /// E_StrongMan.cs imports this namespace; none of its members are used, and C# needs one type
    /// for the namespace to exist.
    /// </summary>
    static class CBFrameTimer
    {
    }
}
