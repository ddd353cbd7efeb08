using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>
/// Two-player play on loopback: the game as the player joins it on one side, and the test acting
/// as the other device through the networking layer's public calls.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// The other device: what it received, and how it sends as host or as joiner.
    /// </summary>
    class Other
    {
        public PlayerInfoMessage info;
        public PlayContentMessage content;
        public bool connected, left;
        public int connectionId;
        public NetworkClient client;

        public void Handle(Action<short, NetworkMessageDelegate> register)
        {
            // When the test hosts, this answers the game's connect request and records the
            // connection that later replies go to.
            register(GameManager.MSG_TYPE_CONNECT_REQUEST, m =>
            {
                connectionId = m.conn.connectionId;
                connected = m.ReadMessage<ConnectRequestMessage>().magicCode == GameManager.MAGIC_CODE;
                Send(GameManager.MSG_TYPE_CONNECT_RESPONSE, new ConnectResponseMessage { magicCode = GameManager.MAGIC_CODE });
            });
            register(GameManager.MSG_TYPE_CONNECT_RESPONSE, m => connected = m.ReadMessage<ConnectResponseMessage>().magicCode == GameManager.MAGIC_CODE);
            register(GameManager.MSG_TYPE_PLAYER_INFO, m => info = m.ReadMessage<PlayerInfoMessage>());
            register(GameManager.MSG_TYPE_PLAY_CONTENT, m => content = m.ReadMessage<PlayContentMessage>());
            register(GameManager.MSG_TYPE_DISCONNECT_REQUEST, m => left = m.ReadMessage<DisConnectRequestMessage>().magicCode == GameManager.MAGIC_CODE);
        }

        public void Send(short msgType, MessageBase msg)
        {
            // With no client the test is the host and replies on the connection recorded from the
            // connect request.
            if (client == null)
                NetworkServer.SendToClient(connectionId, msgType, msg);
            else
                client.Send(msgType, msg);
        }
    }

    static void Wait(Session s, Func<bool> condition)
    {
        // Loopback traffic arrives in real time, so each frame is followed by a short sleep; 3000
        // tries is the limit.
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 3000, "timed out");
            s.Frames(1);
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// Rounds 1 and 2: the other side answers the game's dice value with one a point higher (lower
    /// from the top face), so no round ties.
    /// </summary>
    static void Roll(Session s, Other other, int round, int faces)
    {
        if (s.Label == "FIGHT")
            s.Press("FIGHT");
        s.Press("ATTACK");
        Wait(s, () => other.content != null && other.content.roundCount == round);
        // The other side's value is never equal to the game's, so no round ties: on 6 faces a 3 is
        // answered with 4 and a 6 with 5.
        int mine = other.content.diceValue, theirs = mine < faces ? mine + 1 : mine - 1;
        other.Send(GameManager.MSG_TYPE_PLAY_CONTENT, new PlayContentMessage { roundCount = round, diceValue = theirs });
        s.Until(() => s.Fight.interactable);
        // The game joined on the RIGHT, so the other side's value is the left result and the
        // game's own value is the right.
        Assert.Equal(theirs, s.Get<int>("leftResult"));
        Assert.Equal(mine, s.Get<int>("rightResult"));
    }

    /// <summary>
    /// A second player process on this machine, typed to and read as a user would.
    /// </summary>
    sealed class Device : IDisposable
    {
        readonly Process process;
        readonly List<string> lines = new List<string>();

        public Device()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Each device gets its own prefs file, so its record starts at 0 / 0 and the test's
            // file is left alone.
            start.Environment["PLAYERPREFS_FILE"] = Path.GetTempFileName();
            process = Process.Start(start);
            // Lines arrive on another thread, so the list is locked here and in Shows.
            process.OutputDataReceived += (sender, e) => { lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
        }

        public void Type(params string[] typed)
        {
            foreach (string line in typed)
                process.StandardInput.WriteLine(line);
        }

        /// <summary>
        /// Whether the line was shown after the last showing of the one before it.
        /// </summary>
        public bool Shows(string before, string line)
        {
            lock (lines)
                return lines.IndexOf(line, Math.Max(0, lines.LastIndexOf(before))) >= 0;
        }

        public void Dispose()
        {
            // Closing standard input ends the player's commands; after 5 seconds it is killed.
            process.StandardInput.Close();
            if (!process.WaitForExit(5000))
                process.Kill();
        }
    }

    [Fact]
    public void TwoPlayersConnectPlayAMatchLeaveAndConnectAgain()
    {
        using Session s = new Session();

        // The game joins; the other device hosts, plays a whole match and leaves.
        GameObject device = new GameObject("other device");
        NetworkManager manager = device.AddComponent<NetworkManager>();
        Other host = new Other();
        host.Handle(NetworkServer.RegisterHandler);
        manager.StartServer();
        NetworkDiscovery beacon = device.AddComponent<NetworkDiscovery>();
        beacon.Initialize();
        beacon.StartAsServer();
        s.Press("START", "MULTI", "RIGHT", "GO");
        Wait(s, () => s.game.multiUIInfoText.text.Length > 0);
        Assert.True(host.connected);
        Assert.Equal("NETWORK CONNECTED. SELECT DINO", s.game.multiUIInfoText.text);

        s.Press("BRONTOSAURUS");
        Wait(s, () => host.info != null);
        Assert.Equal(8, host.info.selectedDino);
        host.info = null;
        host.Send(GameManager.MSG_TYPE_PLAYER_INFO, new PlayerInfoMessage { selectedDino = 3, winCount = 5, loseCount = 7 });
        Wait(s, () => s.game.playUICanvas.enabled);
        // The host's 5 wins and 7 losses are shown on the left, and the game's own empty record on
        // the right.
        Assert.Equal("5 / 7", s.Record(s.game.leftPlayerInfo));
        Assert.Equal("0 / 0", s.Record(s.game.rightPlayerInfo));
        // The host's selectedDino of 3 shows as the stegosaurus.
        Assert.StartsWith("stegosaurus", s.Get<GameObject>("leftDinoPlayer").name);
        Assert.StartsWith("brontosaurus", s.Get<GameObject>("rightDinoPlayer").name);

        // The first roll ties and is rolled again; its value is not sent again.
        s.Press("FIGHT", "ATTACK");
        Wait(s, () => host.content != null);
        // The game's info was sent again once it had the other's, though it attacked at once.
        Assert.NotNull(host.info);
        // Sending back the game's own value makes the roll a tie.
        host.Send(GameManager.MSG_TYPE_PLAY_CONTENT, new PlayContentMessage { roundCount = 1, diceValue = host.content.diceValue });
        Wait(s, () => s.Fight.interactable);
        Assert.Equal("ATTACK", s.Label);
        host.content = null;
        int frames = 0;
        // 250 frames pass with no content, showing that a tied value is not sent again.
        Wait(s, () => ++frames > 250);
        Assert.Null(host.content);

        Roll(s, host, 1, 6);
        Assert.Equal("ROUND 2", s.Text(0));
        Roll(s, host, 2, 12);
        Assert.Equal("ROUND 3", s.Text(0));
        // Each of the two rounds differs by one point, so 20 - 1 - 1 = 18.
        Assert.Equal(18f, s.Bar(0) + s.Bar(1));

        s.Press("FIGHT", "ATTACK");
        Wait(s, () => host.content.roundCount == 3);
        // v % 3 + 1 turns 1 into 2, 2 into 3 and 3 into 1, which by the winner table beats every
        // throw of the game.
        int[] beating = host.content.RPSValues.Select(v => v % 3 + 1).ToArray();
        host.Send(GameManager.MSG_TYPE_PLAY_CONTENT, new PlayContentMessage { roundCount = 3, RPSValues = beating });
        s.Until(() => s.Label == "REPLAY");
        Assert.Equal(beating, s.Get<int[]>("RPSLeftArray"));
        Assert.Equal(host.content.RPSValues, s.Get<int[]>("RPSRightArray"));
        Assert.Equal("YOU LOSE", s.Text(1));
        Assert.Equal(1, SaveInfo.getSavedLoseCount());
        Assert.Equal(1, SaveInfo.getSavedMultiPenaltyLoseCount());

        host.Send(GameManager.MSG_TYPE_DISCONNECT_REQUEST, new DisConnectRequestMessage { magicCode = GameManager.MAGIC_CODE });
        Wait(s, () => s.game.titleUICanvas.enabled && !NetworkClient.active && !NetworkServer.active);
        Assert.False(s.game.playUICanvas.enabled);
        // The host leaving after the match adds no further lose.
        Assert.Equal(1, SaveInfo.getSavedLoseCount());
        UnityEngine.Object.Destroy(device);

        // The game hosts a second match; a second player joins, and the game leaves it.
        using Device other = new Device();
        Wait(s, () => other.Shows("screen: title", "button START: pressable"));
        other.Type("START", "MULTI", "RIGHT", "GO");
        s.Press("START", "MULTI", "LEFT", "GO");
        Wait(s, () => s.game.multiUIInfoText.text.Length > 0 && other.Shows("screen: multi", "info: NETWORK CONNECTED. SELECT DINO"));
        other.Type("VELOCIRAPTOR");
        s.Press("TREX");
        Wait(s, () => s.game.playUICanvas.enabled && other.Shows("screen: multi", "screen: play"));
        // The record now holds the loss from the first match.
        Assert.Equal("0 / 1", s.Record(s.game.leftPlayerInfo));
        Assert.True(other.Shows("screen: play", "right player record: 0 / 0"));
        Assert.True(other.Shows("screen: play", "left player record: 0 / 1"));

        // Leaving in the middle of a match raises both the lose count and the penalty lose count
        // to 2.
        s.Press("esc", "YES");
        Wait(s, () => other.Shows("screen: play", "screen: title"));
        Assert.True(s.game.titleUICanvas.enabled);
        Assert.False(NetworkServer.active);
        Assert.Equal(2, SaveInfo.getSavedLoseCount());
        Assert.Equal(2, SaveInfo.getSavedMultiPenaltyLoseCount());
    }

    [Fact]
    public void MessagesRoundTripTheirArrayANullNameAndNegativeValues()
    {
        NetworkWriter writer = new NetworkWriter();
        new PlayContentMessage { roundCount = 3, diceValue = -1, RPSValues = new[] { 1, -2, int.MinValue, 300, int.MaxValue } }.Serialize(writer);
        new PlayContentMessage { roundCount = 1, diceValue = 12 }.Serialize(writer);
        new PlayerInfoMessage { selectedDino = 8, winCount = -5, loseCount = 70000 }.Serialize(writer);
        new PlayerInfoMessage { selectedDino = 1, name = "rex é" }.Serialize(writer);
        new DisConnectRequestMessage { magicCode = -GameManager.MAGIC_CODE }.Serialize(writer);

        NetworkReader reader = new NetworkReader(writer.ToArray());
        PlayContentMessage content = new PlayContentMessage();
        content.Deserialize(reader);
        Assert.Equal(new[] { 3, -1 }, new[] { content.roundCount, content.diceValue });
        Assert.Equal(new[] { 1, -2, int.MinValue, 300, int.MaxValue }, content.RPSValues);
        content.Deserialize(reader);
        Assert.Equal(new[] { 1, 12 }, new[] { content.roundCount, content.diceValue });
        // A message sent without RPSValues reads back as an empty array, not null.
        Assert.Empty(content.RPSValues);

        PlayerInfoMessage info = new PlayerInfoMessage();
        info.Deserialize(reader);
        Assert.Equal(new[] { 8, -5, 70000 }, new[] { info.selectedDino, info.winCount, info.loseCount });
        Assert.Null(info.name);
        info.Deserialize(reader);
        Assert.Equal("rex é", info.name);

        DisConnectRequestMessage disconnect = new DisConnectRequestMessage();
        disconnect.Deserialize(reader);
        Assert.Equal(-GameManager.MAGIC_CODE, disconnect.magicCode);
    }
}
