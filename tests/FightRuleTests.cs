using UnityEngine;
using Xunit;

/// <summary>
/// The rules a match rests on. The rolls and throws chosen at ATTACK are set to known values.
/// </summary>
public class FightRuleTests
{
    static Session Match(string dino = "TREX")
    {
        Session s = new Session();
        s.Press("START", "SINGLE", dino);
        return s;
    }

    static void Roll(Session s, int left, int right)
    {
        s.Press("FIGHT", "ATTACK");
        s.Set("leftResult", left);
        s.Set("rightResult", right);
        s.Until(() => s.Fight.interactable);
    }

    [Fact]
    public void PaperBeatsRockScissorsBeatPaperRockBeatsScissorsAndAThrowCostsThreePoints()
    {
        using Session s = Match();
        // winner[left - 1, right - 1] is 0 for a tie, 1 when the left side wins and 2 when the
        // right side wins.
        int[,] winner = { { 0, 2, 1 }, { 1, 0, 2 }, { 2, 1, 0 } };
        for (int left = 1; left <= 3; left++)
            for (int right = 1; right <= 3; right++)
                Assert.Equal(winner[left - 1, right - 1], s.Call("checkRPSResult", 1, left, right));

        s.Call("processRPSWinner", 0);
        s.Call("processRPSWinner", 1);
        // The bars take frames to drain, so they are read only after the frames have run.
        s.Frames(10);
        Assert.Equal(10f, s.Bar(0));
        Assert.Equal(7f, s.Bar(1));
        s.Call("processRPSWinner", 2);
        s.Frames(10);
        Assert.Equal(7f, s.Bar(0));
        Assert.Equal("7", s.game.leftPlayerInfo.GetComponentsInChildren<UnityEngine.UI.Text>()[2].text);
    }

    [Fact]
    public void ATieIsRolledAgainAndALostRollCostsTheDifference()
    {
        using Session s = Match();
        // A tie leaves the round at 1 and puts ATTACK back on the button.
        Roll(s, 4, 4);
        Assert.Equal("ATTACK", s.Label);
        Assert.Equal("ROUND 1", s.Text(0));

        s.Press("ATTACK");
        s.Set("leftResult", 6);
        s.Set("rightResult", 2);
        s.Until(() => s.Fight.interactable);
        Assert.Equal("ROUND 2", s.Text(0));
        // 6 against 2 costs the right side the difference: 10 - 4 = 6.
        Assert.Equal(10f, s.Bar(0));
        Assert.Equal(6f, s.Bar(1));
        Assert.Equal(new Vector3(-22f, 140f, 11f).ToString(), s.Clone("lightning").transform.position.ToString());

        Roll(s, 3, 12);
        // 3 against 12 costs the left side 9: 10 - 9 = 1.
        Assert.Equal(1f, s.Bar(0));
        MoveFireAttack fire = s.Clone("fire").GetComponent<MoveFireAttack>();
        Assert.Equal(-22f, fire.startPos.x);
        Assert.Equal(-153f, fire.endPos.x);
        // Sent again at 0.03 seconds a frame, a trip of 33.3 frames, the fire stops on the loser.
        fire.transform.position = fire.startPos;
        for (int i = 0; i < 50; i++)
            Loop.Frame(0.03f);
        Assert.Equal(fire.endPos.ToString(), fire.transform.position.ToString());
    }

    [Fact]
    public void ABarReachingZeroInARollEndsTheMatchEarly()
    {
        using Session s = Match();
        Roll(s, 2, 1);
        // The right side has 9 points left after losing 2 against 1, so losing 11 stops the bar at
        // 0 and the match ends in round 2.
        Roll(s, 12, 1);
        Assert.Equal(0f, s.Bar(1));
        Assert.Equal("REPLAY", s.Label);
        Assert.Equal("YOU WIN", s.Text(1));
        Assert.Equal("ROUND 2", s.Text(0));
        Assert.Contains("die", s.Output);

        s.Press("REPLAY");
        Assert.Equal("ROUND 1", s.Text(0));
        Assert.Equal(10f, s.Bar(1));
    }

    [Fact]
    public void BrontosaurusStopsFurtherOffAndABarReachingZeroSkipsTheRemainingThrows()
    {
        using Session s = Match("BRONTOSAURUS");
        Roll(s, 1, 6);
        Roll(s, 3, 6);
        // 1 against 6 costs 5 and 3 against 6 costs 3: 10 - 5 - 3 = 2.
        Assert.Equal(2f, s.Bar(0));

        s.Press("FIGHT", "ATTACK");
        // The right side wins the first throw (3 against 1) and takes the last 2 points, so the
        // other four throws are never judged.
        s.Set("RPSLeftArray", new[] { 3, 1, 1, 1, 1 });
        s.Set("RPSRightArray", new[] { 1, 2, 2, 2, 2 });
        s.Until(() => s.Fight.interactable);
        Assert.Equal("YOU LOSE", s.Text(1));
        Assert.Equal(0f, s.Bar(0));
        Assert.Equal(10f, s.Bar(1));
        Assert.Contains("result: 1", s.Output);
        Assert.DoesNotContain("result: 2", s.Output);
        float apart = Vector3.Distance(s.Get<GameObject>("leftDinoPlayer").transform.position, s.Get<GameObject>("rightDinoPlayer").transform.position);
        Assert.InRange(apart, 26.5f, 47f);
    }

    [Fact]
    public void TheMatchIsJudgedOnceTheLastThrowsPointsHaveDrained()
    {
        using Session s = Match();
        Roll(s, 2, 1);
        Roll(s, 2, 1);

        s.Press("FIGHT", "ATTACK");
        // The first throw costs the left side 3 (10 - 3 = 7) and the last costs the right side 3
        // (8 - 3 = 5); the middle three tie.
        s.Set("RPSLeftArray", new[] { 1, 1, 1, 1, 2 });
        s.Set("RPSRightArray", new[] { 2, 1, 1, 1, 1 });
        s.Until(() => s.Fight.interactable);
        s.Frames(10);
        Assert.Equal(7f, s.Bar(0));
        Assert.Equal(5f, s.Bar(1));
        Assert.Equal("YOU WIN", s.Text(1));
        Assert.Equal(1, SaveInfo.getSavedWinCount());
    }
}
