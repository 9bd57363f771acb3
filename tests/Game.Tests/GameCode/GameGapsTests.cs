/*
 * Checks three game pieces directly, without running frames: the GlobalEvents bus, the
 * KnightSquadData save types written with SerializeToBytes and read back with Deserialize, and
 * StringUtil.StringifyTime. The event test uses its own event name and unregisters each listener
 * it adds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using KnightSquadData;
using Xunit;

// The rules of the game's own pieces that the jobs rest on: the event bus, the save data's protocol parser, StringifyTime.
public class GameGapsTests
{
    [Fact]
    public void EventBusDispatchesToItsListenersInOrderUntilUnregistered()
    {
        var seen = new List<string>();
        Action<GlobalEventObject> a = e => seen.Add("a:" + e.parameters[0]);
        Action<GlobalEventObject> b = e => seen.Add("b:" + e.parameters.Length);
        GlobalEvents.RegisterEvent("GapsTestEvent", a);
        GlobalEvents.RegisterEvent("GapsTestEvent", b);
        // Registering a again adds a second entry: the assert below shows that the bus keeps
        // duplicates and calls listeners in registration order.
        GlobalEvents.RegisterEvent("GapsTestEvent", a);
        GlobalEvents.Dispatch("GapsTestEvent", 7, "x");
        Assert.Equal(new[] { "a:7", "b:2", "a:7" }, seen);

        seen.Clear();
        // A single unregister removes only the first a, which leaves b and then a.
        GlobalEvents.UnregisterEvent("GapsTestEvent", a);
        GlobalEvents.Dispatch("GapsTestEvent", 1);
        Assert.Equal(new[] { "b:1", "a:1" }, seen);

        seen.Clear();
        GlobalEvents.UnregisterEvent("GapsTestEvent", a, true);
        GlobalEvents.UnregisterEvent("GapsTestEvent", b);
        // Unregistering from an event that has no listeners, and dispatching it, must not throw or
        // call anything.
        GlobalEvents.UnregisterEvent("NoSuchEvent", b);
        GlobalEvents.Dispatch("GapsTestEvent", 2);
        GlobalEvents.Dispatch("NoSuchEvent");
        Assert.Empty(seen);
    }

    [Fact]
    public void SaveDataRoundTripsThroughTheProtocolParserAndSkipsUnknownFields()
    {
        // 300 needs more than one varint byte, -1 is negative and "été" has non-ASCII characters,
        // so the round trip covers more than single-byte values.
        var data = new GenericGameData { FirstStart = true, UnlockIds = new List<int> { 3, 300, -1 }, FinishedChallenges = new List<string> { "Permadeath_01", "été" } };
        byte[] bytes = GenericGameData.SerializeToBytes(data);

        // An unknown varint field (99) and an unknown length-delimited field (100) put in front are skipped.
        var withUnknown = new MemoryStream();
        // These bytes come before the real message, so the reader meets the unknown fields first
        // and has to step over them to reach the known ones.
        withUnknown.Write(new byte[] { 0x98, 0x06, 0xAC, 0x02, 0xA2, 0x06, 0x03, 1, 2, 3 });
        withUnknown.Write(bytes);
        foreach (var read in new[] { GenericGameData.Deserialize(bytes), GenericGameData.Deserialize(withUnknown.ToArray()) })
        {
            Assert.True(read.FirstStart);
            Assert.Equal(data.UnlockIds, read.UnlockIds);
            Assert.Equal(data.FinishedChallenges, read.FinishedChallenges);
        }

        var scores = new ChallengeHighScores { Scores = new List<ChallengeHighScores.ChallengeScore> { new ChallengeHighScores.ChallengeScore {
            Map = "Permadeath_02", Data = new List<ChallengeHighScores.ChallengeScore.ChallengeScoreData> {
                new ChallengeHighScores.ChallengeScore.ChallengeScoreData { DataName = "Time", Score = 93.5f } } } } };
        var back = ChallengeHighScores.Deserialize(ChallengeHighScores.SerializeToBytes(scores));
        Assert.Equal("Permadeath_02", back.Scores[0].Map);
        Assert.Equal(93.5f, back.Scores[0].Data[0].Score);

        // Dropping the last byte leaves the final field incomplete, and any exception type passes.
        byte[] cut = new byte[bytes.Length - 1];
        Array.Copy(bytes, cut, cut.Length);
        Assert.ThrowsAny<Exception>(() => GenericGameData.Deserialize(cut));
    }

    [Fact]
    public void StringifyTimeShowsMinutesSecondsAndMilliseconds()
    {
        // 125000 ms is 2 min 5 s. With true the milliseconds are left off and the seconds take two
        // digits, while false adds them after a dot.
        Assert.Equal("2:05", StringUtil.StringifyTime(125000, true));
        Assert.Equal("0:12.345", StringUtil.StringifyTime(12345, false));
    }
}
