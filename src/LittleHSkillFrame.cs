namespace LittleHSkillSystem
{
    /// <summary>
    /// E_GlassRed.cs imports this namespace; none of its members are used, and C# needs one type for
    /// the namespace to exist.
    /// </summary>
    static class LittleHSkillFrame
    {
    }
}
