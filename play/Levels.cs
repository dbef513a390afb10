using System;
using UnityEngine;

/// <summary>The scene list's levels and stories.</summary>
public static partial class Host
{
    static void RegisterLevels()
    {
    }
}
