// Stand-in for Wwise's AkBankManager: loads no sound data. It counts the loads of each bank by name
// (a bank stays loaded until it has been unloaded as often as loaded) and logs each call as one line
// on standard output, e.g. "[Wwise] LoadBank GLOBAL_SFX". Host.Reset unloads all.
using System.Collections.Generic;
using UnityEngine;

public static class AkBankManager
{
    private static readonly Dictionary<string, int> loadCounts = new Dictionary<string, int>();

    static AkBankManager()
    {
        Host.Resetting += () => loadCounts.Clear();
    }

    // Host-side reads (not Wwise API): the names of the banks loaded now.
    public static IReadOnlyCollection<string> LoadedBanks
    {
        get { return loadCounts.Keys; }
    }

    public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
    {
        int count;
        loadCounts.TryGetValue(name, out count);
        loadCounts[name] = count + 1;
        AkSoundEngine.Log("LoadBank " + name);
    }

    public static void UnloadBank(string name)
    {
        int count;
        if (loadCounts.TryGetValue(name, out count))
        {
            if (count > 1)
            {
                loadCounts[name] = count - 1;
            }
            else
            {
                loadCounts.Remove(name);
            }
        }
        AkSoundEngine.Log("UnloadBank " + name);
    }
}
