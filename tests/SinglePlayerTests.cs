/*
 * Tests drive one device's game through a Session that presses buttons by label, steps frames,
 * waits on conditions and reads canvases, texts, bars, fields and the output log. Each test builds
 * its own session and disposes it through using. PlayMatch is shared by several tests and plays a
 * match to its end. The records test passes one prefs file to two sessions in turn, so the second
 * sees what the first saved. Static state such as Advertisement.result is restored in a finally
 * block so later tests start from Finished.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of one device, each played through the player's scene as a user would.
/// </summary>
public class SinglePlayerTests
{
    /// <summary>
    /// Plays rounds from FIGHT, pressing ATTACK again after a tie, until the match shows REPLAY.
    /// </summary>
    static void PlayMatch(Session s)
    {
        // The outer loop starts each round with FIGHT, and the whole match ends once the label
        // reads REPLAY.
        while (s.Label != "REPLAY")
        {
            s.Press("FIGHT");
            do
            {
                // After a tie the label still reads ATTACK, so the inner loop presses it again.
                s.Press("ATTACK");
                // The label is read only after FIGHT is interactable again, that is, once the
                // round has settled.
                s.Until(() => s.Fight.interactable);
            } while (s.Label == "ATTACK");
        }
    }

    [Fact]
    public void StartTurnsPressableAfterAbout100FramesAndOpensTheModeScreen()
    {
        // Resetting the loop before building the scene makes the frame count start from zero.
        Loop.Reset();
        GameManager game = Scene.Build();
        Button start = game.titleUICanvas.GetComponentInChildren<Button>();
        // After 100 frames START must still be disabled and one more frame enables it, so the
        // threshold lies between frames 100 and 101.
        for (int i = 0; i < 100; i++)
            Loop.Frame(1f / 60);
        Assert.False(start.interactable);
        Loop.Frame(1f / 60);
        Assert.True(start.interactable);

        Loop.Command("START");
        Assert.True(game.modeUICanvas.enabled);
        Assert.False(game.titleUICanvas.enabled);
    }

    [Fact]
    public void SingleMatchRunsThreeRoundsToAResultAndReplaysFromRoundOne()
    {
        using Session s = new Session();
        s.Press("START", "SINGLE", "TREX");
        Assert.True(s.game.playUICanvas.enabled);

        s.Press("FIGHT", "ATTACK");
        // This waits until either the match reaches round 2 or a tie leaves ATTACK pressable
        // again.
        s.Until(() => s.Text(0) == "ROUND 2" || s.Label == "ATTACK" && s.Fight.interactable);
        if (s.Text(0) == "ROUND 2")
        {
            // The loser is the side with the smaller result, and these checks run only when the
            // first round was decided.
            bool leftLost = s.Get<int>("leftResult") < s.Get<int>("rightResult");
            Assert.Equal(leftLost ? -153f : -22f, s.Clone("lightning").transform.position.x);
            // For example, leftResult 3 and rightResult 7 make leftLost true, so the loser's bar,
            // Bar(0), must read 10 - 4 = 6.
            Assert.Equal(10 - System.Math.Abs(s.Get<int>("leftResult") - s.Get<int>("rightResult")), leftLost ? s.Bar(0) : s.Bar(1));
        }
        PlayMatch(s);

        Assert.Contains("fire(Clone)", s.Output);
        Assert.Contains(s.Text(1), new[] { "YOU WIN", "YOU LOSE", "NO WINNER" });
        // A match ends when either bar reaches zero or after three rounds.
        Assert.True(s.Bar(0) == 0 || s.Bar(1) == 0 || s.Get<int>("roundCount") == 3);
        s.Press("REPLAY");
        Assert.Equal("ROUND 1", s.Text(0));
        Assert.Equal("FIGHT", s.Label);
        Assert.Equal(10f, s.Bar(0));
        Assert.Equal(10f, s.Bar(1));
    }

    [Fact]
    public void RecordsOfAWonOrLostMatchAreSavedShownAndKeptAfterARestart()
    {
        // Both sessions use this file, so the second one reads what the first saved.
        string prefs = Path.GetTempFileName();
        string mine, computer;
        using (Session s = new Session(prefs))
        {
            s.Press("START", "SINGLE", "SPINOSAURUS");
            string result;
            // A drawn match adds no record, so matches are replayed until one is won or lost.
            do
            {
                PlayMatch(s);
                result = s.Text(1);
                s.Press("REPLAY");
            } while (result == "NO WINNER");
            // A record reads as wins, then losses, so a win gives "1 / 0" for the player and "0 /
            // 1" for the computer.
            mine = result == "YOU WIN" ? "1 / 0" : "0 / 1";
            computer = result == "YOU WIN" ? "0 / 1" : "1 / 0";
            Assert.Equal(mine, s.Record(s.game.leftPlayerInfo));
            Assert.Equal(computer, s.Record(s.game.rightPlayerInfo));
        }

        // A new session on the same file stands for a restart, and the records must be the same
        // after picking another fighter.
        using (Session restarted = new Session(prefs))
        {
            restarted.Press("START", "SINGLE", "TREX");
            Assert.Equal(mine, restarted.Record(restarted.game.leftPlayerInfo));
            Assert.Equal(computer, restarted.Record(restarted.game.rightPlayerInfo));
        }
    }

    [Fact]
    public void EscapeStepsBackPausesAndLeavingAMatchCountsALoss()
    {
        using Session s = new Session();
        bool quit = false;
        // The flag shows whether the application was asked to quit.
        Application.quitting += () => quit = true;
        s.Press("START", "esc");
        Assert.True(s.game.titleUICanvas.enabled);
        s.Press("START", "MULTI", "esc");
        Assert.True(s.game.titleUICanvas.enabled);
        Assert.False(s.game.multiUICanvas.enabled);

        s.Press("START", "SINGLE", "TREX", "FIGHT", "ATTACK", "esc");
        Assert.True(s.game.exitUICanvas.enabled);
        // While the exit dialog is open, the attack timer must hold still for 60 frames, and after
        // NO it must move on.
        int paused = s.Get<int>("attackTimerCount");
        s.Frames(60);
        Assert.Equal(paused, s.Get<int>("attackTimerCount"));
        s.Press("NO");
        s.Frames(60);
        Assert.True(s.Get<int>("attackTimerCount") > paused);

        // Leaving a match in progress counts as one loss for the player and one win for the
        // computer.
        s.Press("esc", "YES");
        Assert.True(s.game.titleUICanvas.enabled);
        Assert.False(s.game.playUICanvas.enabled);
        Assert.Equal(1, SaveInfo.getSavedLoseCount());
        Assert.Equal(1, SaveInfo.getSavedComWinCount());

        // Leaving once the match is over adds no loss to its result.
        s.Press("START", "SINGLE", "TREX");
        PlayMatch(s);
        int lost = SaveInfo.getSavedLoseCount();
        s.Press("esc", "YES");
        Assert.Equal(lost, SaveInfo.getSavedLoseCount());
        Assert.False(quit);
        // ESC on the title screen quits, and the flag was still false just before.
        s.Press("esc");
        Assert.True(quit);
    }

    [Fact]
    public void OtherGameButtonsOpenTheirStoreAddresses()
    {
        using Session s = new Session();
        s.Press("MORE GAMES 1", "MORE GAMES 2");
        Assert.Contains("url: market://details?id=com.EldeNix.DinoKingCardBattle", s.Output);
        Assert.Contains("url: market://details?id=com.EldeNix.DinoKingStoneBattle", s.Output);
    }

    [Theory]
    [InlineData(ShowResult.Finished, 0)]
    [InlineData(ShowResult.Skipped, 2)]
    [InlineData(ShowResult.Failed, 2)]
    public void OnlyAFinishedRewardedVideoClearsThePenaltyCount(ShowResult result, int left)
    {
        using Session s = new Session();
        // Starting from 2 tells a finished ad, which clears the count to 0, apart from a skip or
        // failure, which leaves it at 2.
        SaveInfo.saveMultiPenaltyLoseCount(2);
        Advertisement.result = result;
        try
        {
            s.Press("WATCH AD");
        }
        finally
        {
            Advertisement.result = ShowResult.Finished;
        }
        Assert.Equal(left, SaveInfo.getSavedMultiPenaltyLoseCount());
    }

    [Fact]
    public void BannerIsShownWhenAMatchStartsAndHiddenOnLeavingIt()
    {
        using Session s = new Session();
        s.Press("START", "SINGLE");
        // The banner shows only once a fighter is picked, not on the single-play screen.
        Assert.DoesNotContain("banner: shown", s.Output);
        s.Press("TREX");
        Assert.Contains("banner: shown", s.Output);
        Assert.DoesNotContain("banner: hidden", s.Output);
        s.Press("esc", "YES");
        Assert.Contains("banner: hidden", s.Output);
    }

    [Fact]
    public void RPSCardAnimRollsItsSpritesAndStopsOnTheThrowAsked()
    {
        using Session s = new Session();
        GameObject card = new GameObject("card");
        Image image = card.AddComponent<Image>();
        RPSCardAnim anim = card.AddComponent<RPSCardAnim>();
        // Before ready is called, the image gets no sprite at all.
        s.Frames(10);
        Assert.Null(image.sprite);

        anim.ready();
        s.Frames(6);
        Assert.Equal("0_rock", image.sprite.name);
        s.Frames(6);
        Assert.Equal("1_rolling", image.sprite.name);

        string[] expected = { "2_paper", "4_scissors", "0_rock" };
        // Types 1, 2 and 3 stop on paper, scissors and rock, each after 3 frames of rolling and 12
        // frames to settle.
        for (int type = 1; type <= 3; type++)
        {
            anim.ready();
            s.Frames(3);
            anim.stopAtRPS(type);
            s.Frames(12);
            Assert.Equal(expected[type - 1], image.sprite.name);
        }
    }
}
