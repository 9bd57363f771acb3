using System.Collections.Generic;
using EasyEffects;
using I2.Loc;
using InControl;
using UnityEngine;
using Xunit;

// Jobs L1–L5 of the library part (001_EasyEffects), driven by the stand-in engine's frames.
public class LibraryTests
{
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void L1_CurvesGiveTheirValuesAtStartMiddleAndEnd()
    {
        // Amount 8 from 2 over 4 s: the formulas' fractions of the range at t = 0, 2 and 4 s.
        var curves = new (AbstractEasing, float)[] {
            (Easings.LINEAR, 0.5f), (Easings.QUAD_EASE_IN, 0.25f), (Easings.QUAD_EASE_OUT, 0.75f),
            (Easings.CUBIC_EASE_IN, 0.125f), (Easings.SINE_EASE_IN, 1f - Mathf.Sqrt(0.5f)), (Easings.SINE_EASE_IN_OUT, 0.5f),
            (Easings.EXPO_EASE_IN, 1f / 32f), (Easings.BOUNCE_EASE_OUT, 0.765625f), (Easings.BACK_EASE_IN, 0.25f * (2.70158f * 0.5f - 1.70158f)) };
        // InterpolateValue takes amount, start, elapsed time and duration and returns start +
        // amount × fraction. For QUAD_EASE_IN at 2 of 4 s the fraction is 0.5² = 0.25, so the
        // result is 2 + 8 × 0.25 = 4.
        foreach (var (curve, middle) in curves)
        {
            Assert.Equal(2f, curve.InterpolateValue(8f, 2f, 0f, 4f), 4);
            Assert.Equal(2f + 8f * middle, curve.InterpolateValue(8f, 2f, 2f, 4f), 4);
            Assert.Equal(10f, curve.InterpolateValue(8f, 2f, 4f, 4f), 4);
        }
        // Sine in-out at a quarter and three quarters of the time (its out-in twin gives 2 + 4 sin 45°).
        Assert.Equal(2f + 4f * (1f - Mathf.Sqrt(0.5f)), Easings.SINE_EASE_IN_OUT.InterpolateValue(8f, 2f, 1f, 4f), 4);
        // At 3 of 4 s, sine in-out gives (1 − cos 135°) / 2 = (1 + √0.5) / 2 of the amount, so x =
        // 1 + 4 × that. The y and z amounts are zero, so y and z stay at 1.
        Near(new Vector3(1 + 2 * (1 + Mathf.Sqrt(0.5f)), 1, 1), Easings.SINE_EASE_IN_OUT.InterpolateValue(new Vector3(4, 0, 0), Vector3.one, 3f, 4f));
        Assert.Equal(10f, Easings.ELASTIC_EASE_OUT.InterpolateValue(8f, 2f, 4f, 4f), 4);
        Assert.Equal(2f, Easings.NONE.InterpolateValue(8f, 2f, 2f, 4f));
        Vector3 amount = new Vector3(4, 0, -8), from = new Vector3(1, 1, 1);
        Near(from, Easings.QUAD_EASE_IN.InterpolateValue(amount, from, 0f, 1f));
        // Vector curves work per component: quad in at half time gives 0.25 × (4, 0, −8), and
        // adding (1, 1, 1) gives (2, 1, −1).
        Near(new Vector3(2, 1, -1), Easings.QUAD_EASE_IN.InterpolateValue(amount, from, 0.5f, 1f));
        Near(new Vector3(1.5f, 1, 0), Easings.QUAD_EASE_IN_OUT.InterpolateValue(amount, from, 0.25f, 1f));
        Near(new Vector3(5, 1, -7), Easings.CIRC_EASE_IN.InterpolateValue(amount, from, 1f, 1f));
    }

    static void Frames(int count, float dt)
    {
        for (int i = 0; i < count; i++) Engine.Frame(dt);
    }

    [Fact]
    public void L2_EffectsMoveRotateAndScaleOverFramesWithDelayLoopStopAndPooling()
    {
        Engine.Reset();
        var go = new GameObject("Knight");
        go.transform.position = new Vector3(1, 2, 0);
        var log = new List<string>();
        // Scales by 1 over 0.25 s. Loop(1) starts the effect without a separate Start and plays it
        // twice: after one frame the scale is 2 and nothing is logged, and by the third frame it
        // is 3 with "scaled" logged, so OnFinished waits for the last play.
        var scale = ScaleByEffect.Create(go, Vector3.one, 0.25f);
        scale.OnFinished = () => log.Add("scaled");
        scale.Loop(1);
        // A linear move of 2 in x over 1 s, from x = 1: x is 1.5 at 0.25 s, 2.5 at 0.75 s and 3 at
        // 1.5 s, when "moved" is logged.
        var move = MoveByEffect.Create(go, new Vector3(2, 0, 0), 1f);
        move.OnFinished = () => log.Add("moved");
        move.Start();
        // Waits 0.5 s, then turns 90° over 1 s. At 0.75 s it has run for 0.25 s, giving 22.5°, and
        // by 1.5 s it has reached 90°.
        RotateByEffect.Create(go, new Vector3(0, 0, 90), 1f).DelayStart(0.5f);
        Engine.Frame(0.25f);
        Near(new Vector3(1.5f, 2, 0), go.transform.position);
        Near(new Vector3(2, 2, 2), go.transform.localScale);
        Assert.Empty(log);
        Frames(2, 0.25f);
        Near(new Vector3(3, 3, 3), go.transform.localScale);
        Near(new Vector3(2.5f, 2, 0), go.transform.position);
        Assert.Equal(22.5f, go.transform.eulerAngles.z, 3);
        Assert.Equal(new[] { "scaled" }, log);
        Frames(3, 0.25f);
        Near(new Vector3(3, 2, 0), go.transform.position);
        Assert.Equal(90f, go.transform.eulerAngles.z, 3);
        Assert.Equal(new[] { "scaled", "moved" }, log);

        // Quad in from y = 2 toward y = 6: at half time the fraction is 0.25, so y = 2 + 4 × 0.25
        // = 3.
        MoveToEffect.Create(go, new Vector3(3, 6, 0), 1f, Easings.QUAD_EASE_IN).Start();
        Engine.Frame(0.5f);
        Near(new Vector3(3, 3, 0), go.transform.position);
        Engine.Frame(0.5f);
        Near(new Vector3(3, 6, 0), go.transform.position);
        // The kickback shifts the object by (0, −1, 0) as soon as it starts, before any frame
        // runs, and brings it back over 0.5 s.
        KickbackPositionEffect.Create(go, new Vector3(0, -1, 0), 0.5f).Start();
        Near(new Vector3(3, 5, 0), go.transform.position);
        Engine.Frame(0.5f);
        Near(new Vector3(3, 6, 0), go.transform.position);

        // Stopped: no OnFinished, the rotation stays, and the effect goes back to the pool.
        var spin = RotateByEffect.Create(go, new Vector3(0, 0, 40), 0.5f);
        spin.OnFinished = () => log.Add("never");
        // Loop() with no count repeats until stopped. Five frames of 0.25 s make 1.25 s, or 2.5
        // plays of 40°, which adds 100° to 90° for 190°. The frame after Stop adds nothing.
        spin.Loop();
        Frames(5, 0.25f);
        spin.Stop();
        Engine.Frame(0.25f);
        Assert.Equal(190f, go.transform.eulerAngles.z, 3);
        // The stopped instance comes back from the pool. It turns 10° over 0.5 s and reaches 200°
        // after four frames, not 210°, so it no longer loops. The log gets no "never" entry from
        // it.
        var again = RotateByEffect.Create(go, new Vector3(0, 0, 10), 0.5f);
        Assert.Same(spin, again);
        again.Start();
        Frames(4, 0.25f);
        Assert.Equal(200f, go.transform.eulerAngles.z, 3);
        Assert.Equal(new[] { "scaled", "moved" }, log);

        // Frames past the end time land on the target, and the move after the scale that ends in frame 2 is updated in it.
        var other = new GameObject("Other");
        ScaleByEffect.Create(other, new Vector3(1, 0.5f, 0), 0.5f).Start();
        MoveByEffect.Create(other, new Vector3(2, 0, 0), 1f).Start();
        // Two frames of 0.375 s reach 0.75 s. The 0.5 s scale has ended at 1 + (1, 0.5, 0) = (2,
        // 1.5, 1), and the 1 s move is at 0.75 × 2 = 1.5. The third frame, at 1.125 s, clamps x to
        // 2.
        Frames(2, 0.375f);
        Near(new Vector3(2, 1.5f, 1), other.transform.localScale);
        Near(new Vector3(1.5f, 0, 0), other.transform.position);
        Engine.Frame(0.375f);
        Near(new Vector3(2, 0, 0), other.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void L3_TweenWaitAndQueueRunInOrder()
    {
        Engine.Reset();
        var log = new List<string>();
        // Quad in from 0 to 8 over 0.5 s calls back 2 at 0.25 s and 8 at 0.5 s. The down tween
        // below has no easing argument and runs linearly, as "down 25" shows.
        var up = TweenFloatEffect.Create(0f, 8f, 0.5f, v => log.Add("up " + v), Easings.QUAD_EASE_IN);
        var wait = WaitEffect.Create(0.5f);
        var down = TweenFloatEffect.Create(100f, 0f, 0.5f, v => log.Add("down " + v));
        var queue = EffectsQueue.Create(up, wait, down);
        queue.OnFinished = () => log.Add("done");
        queue.Start();
        Engine.Frame(0.25f);
        Engine.Frame(0.25f);
        Engine.Frame(0.25f);
        Engine.Frame(0.25f);
        Assert.Equal(new[] { "up 2", "up 8" }, log);
        // The last frame passes the down tween's end: it calls back its end value.
        Engine.Frame(0.375f);
        Engine.Frame(0.375f);
        Assert.Equal(new[] { "up 2", "up 8", "down 25", "down 0", "done" }, log);
        // The finished queue and its tweens went back to the pool.
        Assert.Same(queue, EffectsQueue.Create());
        Assert.Same(up, TweenFloatEffect.Create(0f, 1f, 1f, null));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void L4_LanguageSwitchesThroughButtonAndToggle()
    {
        Engine.Reset();
        var source = new GameObject("Languages").AddComponent<LanguageSource>();
        source.Import_CSV("", "Key,English,French\nMENU_PLAY,Play,Jouer\n");
        LocalizationManager.CurrentLanguage = "English";
        Assert.Equal("Play", LocalizationManager.GetTermTranslation("MENU_PLAY"));

        var french = new GameObject("FrenchButton");
        french.AddComponent<dfSetLanguage>().Language = "French";
        french.AddComponent<SimpleButton>().OnMouseUp();
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        Assert.Equal("Jouer", LocalizationManager.GetTermTranslation("MENU_PLAY"));
        var klingon = new GameObject("KlingonButton");
        klingon.AddComponent<dfSetLanguage>().Language = "Klingon";
        // Klingon is not a column of the source, so the click leaves French in place.
        klingon.AddComponent<SimpleButton>().OnMouseUp();
        Assert.Equal("French", LocalizationManager.CurrentLanguage);

        // ToggleLanguage switches language about 3 s after it is made (still French at 2.9 s,
        // English at 3.1 s) and again 3 s later (French at 6.1 s).
        new GameObject("Toggle").AddComponent<ToggleLanguage>();
        Engine.Run(2.9f);
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        Engine.Run(0.2f);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal("Play", LocalizationManager.GetTermTranslation("MENU_PLAY"));
        Engine.Run(3f);
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void L5_ProfileFromJsonHasItsMappings()
    {
        // Targets are written as the integer values of InControlType. The stick's source range
        // runs from 0 to −1 against a target of 0 to 1, so negative raw values count as up.
        string json = "{\"Name\":\"Test Pad\",\"Platform\":\"Windows\",\"Sensitivity\":0.5,\"LowerDeadZone\":0.25," +
            "\"ButtonMappings\":[{\"Handle\":\"A\",\"ButtonValue\":0,\"Target\":" + (int)InputControlType.Action1 + "}," +
            "{\"Handle\":\"Start\",\"ButtonValue\":7,\"Target\":" + (int)InputControlType.Start + "}]," +
            "\"AnalogMappings\":[{\"Handle\":\"Left Stick Up\",\"AnalogValue\":1,\"Target\":" + (int)InputControlType.LeftStickUp +
            ",\"SourceRangeMin\":0.0,\"SourceRangeMax\":-1.0,\"TargetRangeMin\":0.0,\"TargetRangeMax\":1.0}]}";
        var profile = new JsonLoadedProfile(json);
        Assert.Equal("Test Pad", profile.Name);
        Assert.Equal("Test Pad", profile.Meta);
        Assert.Equal(new[] { "Windows" }, profile.SupportedPlatforms);
        Assert.Equal(new[] { "Test Pad" }, profile.JoystickNames);
        Assert.Equal(0.5f, profile.Sensitivity);
        Assert.Equal(0.25f, profile.LowerDeadZone);
        Assert.Equal(2, profile.ButtonMappings.Length);
        Assert.Equal(InputControlType.Start, profile.ButtonMappings[1].Target);
        Assert.Equal("Start", profile.ButtonMappings[1].Handle);
        Assert.Equal(7, ((UnityButtonSource)profile.ButtonMappings[1].Source).ButtonId);
        var stick = Assert.Single(profile.AnalogMappings);
        Assert.Equal(InputControlType.LeftStickUp, stick.Target);
        Assert.Equal(1, ((UnityAnalogSource)stick.Source).AnalogId);
        Assert.Equal(-1f, stick.SourceRange.Maximum);
        Assert.Equal(1f, stick.TargetRange.Maximum);
    }
}
