/*
 * Tests of the menu scene. Each test sends a button's method name through Program.command, then
 * checks the visible labels that screen joins with " | ", or the profile values behind them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : Game {
    [Fact]
    public void labelsShowLocksAndCoins() {
        string screen = restart();
        Assert.Contains("^c0F08Level 1 | ^c0F08Level 2 | ^c0F08Level 3 | ^cF008Level 4", screen);
        Assert.Contains("| 0 Coins", screen);
    }

    [Fact]
    public void lockedLevelShowsMessageFor2Seconds() {
        Assert.Contains("Sorry! Need open first.", Program.command("startLevel4"));
        // The command already ran one second after the click, so with 1.1 s more, about 2.1 s in
        // all, the message must be gone.
        Assert.DoesNotContain("Sorry!", Program.command("wait 1.1"));
        Assert.False(map.instance);
    }

    // Level N opens when the saved Level is at least N-1; curLevel is zero-based.
    [Theory]
    [InlineData(2, "startLevel2", 1)]
    [InlineData(2, "startLevel3", 2)]
    [InlineData(3, "startLevel4", 3)]
    public void unlockedLevelStarts(int level, string button, int curLevel) {
        // Level 2 saved opens levels 2 and 3, since each needs a saved Level of at least N-1.
        profile.Set(paramType.Level, level);
        restart();
        Program.command(button);
        Assert.True(map.instance);
        Assert.Equal(curLevel, profile.Get(paramType.curLevel));
    }

    [Fact]
    public void shopTogglesWithPrices() {
        string shop = Program.command("ShowShop");
        Assert.Contains("Ball | -1500 | Atom | 1000 | Spike | 1500 | Split | 2000 | Wheel | 2500 | Wood | 3000 | Levels", shop);
        Assert.DoesNotContain("Level 1", shop);
        string back = Program.command("ShowShop");
        Assert.Contains("Level 1", back);
        Assert.Contains("Shop", back);
        Assert.DoesNotContain("Ball", back);
    }

    [Fact]
    public void buyTakesCoinsAndRaisesPrice() {
        Program.command("ShowShop");
        Assert.Contains("Sorry! Need 1000 coins ", Program.command("buyAtom"));
        Assert.Contains("Ball | -500 |", Program.command("buyBall"));
        Program.command("buyBall");
        // The expected numbers fit a price that rises by 1000 per buy and a negative price that
        // pays coins. The two Balls at -1500 and -500 bring 2000, and the Atom at 1000 leaves
        // 1000.
        string screen = Program.command("buyAtom");
        Assert.Contains("Atom | 2000 |", screen);
        Assert.Contains("| 1000 Coins", screen);
        Assert.Equal(1, profile.Get(paramType.Atom));
        Assert.Contains("coming soon!", Program.command("buySplit"));
    }

    [Fact]
    public void legendToggles() {
        // With the legend open, only the shop and legend texts and the coin count remain visible;
        // a second ShowLegend closes it.
        Assert.Equal("Shop | Levels | 0 Coins", Program.command("ShowLegend"));
        Assert.Contains("Level 1", Program.command("ShowLegend"));
        Program.command("ShowShop");
        Assert.Equal("Shop | Levels | 0 Coins", Program.command("ShowLegend"));
        Assert.Contains("Ball | -1500", Program.command("ShowShop"));
    }

    [Theory]
    [InlineData("Policy", "OpenURL http://studio.example/privacy.html")]
    [InlineData("MoreApps", "CBArcher: the more-apps page would open")]
    public void linksPrint(string button, string line) {
        var output = new StringWriter();
        // Captures what the click prints, then restores standard output with AutoFlush so later
        // writes still appear.
        Console.SetOut(output);
        Program.command(button);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains(line, output.ToString());
    }
}
