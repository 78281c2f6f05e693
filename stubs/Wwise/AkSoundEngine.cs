// Stand-in for the Wwise sound engine's AkSoundEngine: plays nothing. It keeps the current states,
// the switches (per game object), the RTPC values and the posted events, gives each posted event a
// new non-zero playing id, and logs to standard output one line per call that would be heard, e.g.
// "[Wwise] PostEvent EDocking on Boat" (SetState, SetSwitch and SetRTPCValue only when the value
// changes, since several are called every frame; WakeupFromSuspend and RenderAudio, called every
// frame, are not logged). Events have no length: nothing ends by itself, and ExecuteActionOnEvent
// and StopAll are logged only. RTPC values are kept per name (src sets them globally) and take
// their target value at once; the fade is only logged. Host.Reset clears everything.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    private static uint lastPlayingId;
    private static readonly Dictionary<string, string> states = new Dictionary<string, string>();
    private static readonly Dictionary<(string Group, GameObject GameObject), string> switches = new Dictionary<(string Group, GameObject GameObject), string>();
    private static readonly Dictionary<string, float> rtpcs = new Dictionary<string, float>();
    private static readonly List<(uint PlayingId, string EventName, GameObject GameObject)> postedEvents = new List<(uint PlayingId, string EventName, GameObject GameObject)>();

    static AkSoundEngine()
    {
        Host.Resetting += () =>
        {
            lastPlayingId = 0;
            states.Clear();
            switches.Clear();
            rtpcs.Clear();
            postedEvents.Clear();
        };
    }

    // Host-side reads (not Wwise API): state group -> state.
    public static IReadOnlyDictionary<string, string> States
    {
        get { return states; }
    }

    // Host-side reads (not Wwise API): (switch group, game object) -> switch value.
    public static IReadOnlyDictionary<(string Group, GameObject GameObject), string> Switches
    {
        get { return switches; }
    }

    // Host-side reads (not Wwise API): RTPC name -> value.
    public static IReadOnlyDictionary<string, float> RTPCs
    {
        get { return rtpcs; }
    }

    // Host-side reads (not Wwise API): every posted event, in order.
    public static IReadOnlyList<(uint PlayingId, string EventName, GameObject GameObject)> PostedEvents
    {
        get { return postedEvents; }
    }

    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        lastPlayingId++;
        postedEvents.Add((lastPlayingId, eventName, gameObject));
        Log("PostEvent " + eventName + " on " + NameOf(gameObject));
        return lastPlayingId;
    }

    public static void SetState(string stateGroup, string state)
    {
        string old;
        if (states.TryGetValue(stateGroup, out old) && old == state)
        {
            return;
        }
        states[stateGroup] = state;
        Log("SetState " + stateGroup + " = " + state);
    }

    public static void SetSwitch(string switchGroup, string switchValue, GameObject gameObject)
    {
        string old;
        if (switches.TryGetValue((switchGroup, gameObject), out old) && old == switchValue)
        {
            return;
        }
        switches[(switchGroup, gameObject)] = switchValue;
        Log("SetSwitch " + switchGroup + " = " + switchValue + " on " + NameOf(gameObject));
    }

    public static void SetRTPCValue(string rtpcName, float value)
    {
        if (Store(rtpcName, value))
        {
            Log("SetRTPCValue " + rtpcName + " = " + value);
        }
    }

    public static void SetRTPCValue(string rtpcName, float value, GameObject gameObject, int fadeMs, AkCurveInterpolation fadeCurve)
    {
        if (Store(rtpcName, value))
        {
            Log("SetRTPCValue " + rtpcName + " = " + value + " over " + fadeMs + " ms (" + fadeCurve + ")");
        }
    }

    public static void ExecuteActionOnEvent(string eventName, AkActionOnEventType actionType, GameObject gameObject, int fadeMs, AkCurveInterpolation fadeCurve)
    {
        Log("ExecuteActionOnEvent " + actionType + " " + eventName + " on " + NameOf(gameObject) + " over " + fadeMs + " ms (" + fadeCurve + ")");
    }

    public static void StopAll()
    {
        Log("StopAll");
    }

    public static void WakeupFromSuspend()
    {
    }

    public static void RenderAudio()
    {
    }

    internal static void Log(string line)
    {
        Console.WriteLine("[Wwise] " + line);
    }

    private static bool Store(string name, float value)
    {
        float old;
        if (rtpcs.TryGetValue(name, out old) && old == value)
        {
            return false;
        }
        rtpcs[name] = value;
        return true;
    }

    private static string NameOf(GameObject gameObject)
    {
        return gameObject != null ? gameObject.name : "(no object)";
    }
}
