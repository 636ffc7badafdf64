/*
 * Tests of the level scene. Each test starts a level with a menu button name through
 * Program.command, then advances the game frame by frame. It checks the map's cells, the
 * character's cell, the ghosts, the coin counts and the bag. runUntil caps every wait at 5000
 * frames, so a condition that is never met fails its assertion instead of hanging the run. Keys
 * are held for one frame only, both by press and by the command host.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Algorithms;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : Game {
    static Point at { get { return pacmah.instance.point; } }

    static cellType[] cells() {
        // Flattens the 2D grid and drops its null entries, which the screen draws as blanks, so
        // only the loop's cells are counted.
        return map.instance.levelMap.Cast<cellType>().Where(c => c != null).ToArray();
    }

    static void runUntil(Func<bool> done) {
        // 5000 frames at the fixed step of 0.02 s give 100 seconds of game time.
        for (int i = 0; i < 5000 && !done(); i++) Application.frame();
        Assert.True(done());
    }

    // Runs until the character heads for the cell (x, y).
    static void runTo(int x, int y) {
        runUntil(() => at.Equals(new Point(x, y)));
    }

    static void press(KeyCode key) {
        Input.keys.Add(key);
        Application.frame();
        Input.keys.Clear();
    }

    [Fact]
    public void levelHasItemsBombsAndFarGhosts() {
        Program.command("buyBall");
        Program.command("buyBall");
        // The loop built for the level has 3 columns of 9 cells and 2 rows of 17, less the 6 cells
        // they share, so 55 cells. The two bombs take 2 of them, leaving 53 coins.
        Assert.Contains("coins left: 53, coins: 2000", Program.command("startLevel1"));
        Assert.DoesNotContain(cells(), c => c.type == paramType.NONE);
        Assert.Equal(2, cells().Count(c => profile.isBomb(c.type)));
        Assert.Equal(53, cells().Count(c => c.type == paramType.Coin));
        var ghosts = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == "ghost(Clone)").ToArray();
        Assert.Equal(4 + (0 + 2) * 2, ghosts.Length);
        Assert.All(ghosts, g => Assert.True((g.position - pacmah.instance.transform.position).sqrMagnitude > 15000));
        // The last row and column take ghosts too.
        Assert.Contains(ghosts, g => map.WorldToPoint(g.position).X == 17 || map.WorldToPoint(g.position).Y == 9);
    }

    // More bombs owned than coin cells: each cell takes one and the level still starts.
    [Fact]
    public void moreBombsThanCoinCellsFillEveryCell() {
        profile.Set(paramType.Ball, 60);
        // Runs on a worker with a 10-second cap, so a placement loop that never ends fails the
        // test instead of blocking it; 60 bombs fill all 55 cells and leave no coin.
        Assert.True(Task.Run(() => Program.command("startLevel1")).Wait(10000));
        Assert.Equal(55, cells().Count(c => profile.isBomb(c.type)));
        Assert.Equal(0, Player.totalCoins);
    }

    [Fact]
    public void runsByItselfAndTurnsToEachSide() {
        Program.command("startLevel1");
        Assert.True(at.Equals(new Point(1, 1)));
        runTo(2, 9);
        runTo(9, 9);
        // Heading east along the top row, a right turn at the crossing sends the character down
        // the middle corridor, so Y drops below 8.
        Program.command("RightArrow");
        Assert.True(at.X == 9 && at.Y < 8);
        runTo(9, 1);
        Program.command("LeftArrow");
        Assert.True(at.Y == 1 && at.X > 10);
    }

    [Fact]
    public void backTurnAtMostOnceASecond() {
        Program.command("startLevel1");
        runTo(1, 5);
        press(KeyCode.DownArrow);
        runTo(1, 4);
        // This second back turn comes less than a second after the first. It is expected to be
        // ignored, so the character keeps going down past row 3.
        press(KeyCode.S);
        Program.command("wait 0.8");
        Assert.True(at.X == 1 && at.Y < 3);
    }

    [Fact]
    public void swipesTurnTheWayDrawn() {
        Program.command("startLevel1");
        runTo(9, 9);
        Program.command("swipe 60 0");
        Assert.True(at.X == 9 && at.Y < 8);
        runTo(9, 1);
        Program.command("swipe -60 0");
        int x = at.X;
        Assert.True(at.Y == 1 && x > 10);
        Program.command("swipe 0 -60");
        Assert.True(at.Y == 1 && at.X < x);
    }

    // A swipe whose first frame reaches a crossing must not be read from the last swipe's end.
    [Fact]
    public void secondSwipeIsReadFromItsOwnStart() {
        Program.command("startLevel1");
        runTo(1, 3);
        Program.command("swipe -60 0");
        runTo(9, 9);
        // Waits until the character is within about 0.9 of the crossing, so that the next swipe's
        // first frame lands on it.
        runUntil(() => (pacmah.instance.transform.position - new Vector3(90, 0, 90)).sqrMagnitude < 0.8f);
        Program.command("swipe -60 0");
        // There is no cell above row 9, so the character stays on that row only if this swipe is
        // read from its own start.
        Assert.Equal(9, at.Y);
    }

    [Fact]
    public void coinsCaughtAreCounted() {
        Program.command("startLevel1");
        Program.command("wait 2");
        // With no bombs bought, all 55 cells hold coins, so the drop in totalCoins is the number
        // caught. Each caught coin must also be added to the profile and leave its cell NONE.
        int caught = 55 - Player.totalCoins;
        Assert.True(caught > 3);
        Assert.Equal(caught, profile.Get(paramType.Coin));
        Assert.Equal(caught, cells().Count(c => c.type == paramType.NONE));
    }

    [Fact]
    public void bombsGoToTheBagAndTapPutsOneDown() {
        Program.command("buyBall");
        Program.command("buyBall");
        Program.command("startLevel1");
        runTo(9, 9);
        Program.command("RightArrow");
        runUntil(() => !cells().Any(c => profile.isBomb(c.type)));
        // By now both bombs have been run over and the bag keeps only the newer one. Space must
        // put it on the cell just left, and after End exactly one bomb cell is expected.
        Point left = pacmah.instance.ExPoint;
        Program.command("Space");
        Assert.True(profile.isBomb(map.getPlatform(left).type));
        Program.command("End");
        Assert.Single(cells(), c => profile.isBomb(c.type));
    }

    [Fact]
    public void starComesOutOnceAndOpensNextLevel() {
        Program.command("startLevel3");
        runTo(9, 9);
        Program.command("RightArrow");
        runUntil(() => {
            // Checked on every frame until the menu replaces the level: the star is never on more
            // than one cell.
            Assert.True(!map.instance || cells().Count(c => c.type == paramType.Star) <= 1);
            return !map.instance;
        });
        // startLevel3 sets curLevel to 2, so catching the star saves Level 2 + 1 = 3.
        Assert.Equal(3, profile.Get(paramType.Level));
        Assert.Contains("^c0F08Level 4", Program.command("wait 0.1"));
    }

    [Fact]
    public void boomStopsAndShrinks() {
        Program.command("startLevel1");
        Program.command("wait 1");
        Program.command("boom");
        Vector3 pos = pacmah.instance.transform.position;
        Assert.False(pacmah.instance.playing);
        // The explosion is placed at the character's position at the moment boom is clicked, and
        // that position must not change in the second that follows.
        Assert.True(Object.FindObjectsOfType<Explosion>().Single().transform.position == pos);
        Assert.True(pacmah.instance.transform.localScale.x < 0.6f);
        Program.command("wait 1");
        Assert.True(pacmah.instance.transform.position == pos);
    }
}
