using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The start boots to the title.</summary>
public class BootTests
{
    [Fact]
    public void BootsToTheTitleWithMusicAndTheEnglishPack()
    {
        Host.Boot(Fresh.Folder());
        Assert.Equal("Main", Host.Scene);
        Assert.Equal("bgm_main", Host.LastBGM);
        Assert.Equal("EN", GameManager.Instance.nowLangName);
        Assert.Empty(Engine.Errors);
    }
}

/// <summary>A new, empty data folder per test: no saves, no preferences.</summary>
public static class Fresh
{
    public static string Folder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }
}
