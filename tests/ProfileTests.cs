/*
 * Tests that the profile survives a restart, running serially because every test shares
 * PlayerPrefs.txt; restart returns the screen text after one wait command.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts each test as a first run of the program: no save, the menu loaded.
public class Game {
    public Game() {
        Application.Quit();
        // Deleting the save before the first restart makes each test begin with no profile.
        File.Delete("PlayerPrefs.txt");
        restart();
    }

    protected static string restart() {
        Application.Quit();
        Program.register();
        Application.LoadLevel("menu");
        return Program.command("wait 1");
    }
}

public class ProfileTests : Game {
    [Fact]
    public void keptAcrossRestart() {
        Program.command("buyBall");
        Assert.Contains("1500 Coins", restart());
    }

    [Fact]
    public void saveEditedByHandResets() {
        Program.command("buyBall");
        Application.Quit();
        // Quitting first means the file is edited after the program last wrote it; the expected
        // screen shows Level 4 and 0 coins rather than the bought state.
        File.WriteAllText("PlayerPrefs.txt", File.ReadAllText("PlayerPrefs.txt").Replace("Level=2", "Level=3"));
        string screen = restart();
        Assert.Contains("^cF008Level 4", screen);
        Assert.Contains("| 0 Coins", screen);
    }
}
