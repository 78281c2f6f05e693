// Test harness: each test starts the program as a fresh process would (new save folder, the game's
// static state as at launch, the start's scenes registered and scene 0 loaded), then drives it with
// the start's own typed commands and reads back what the game holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class GameRun : IDisposable
    {
        static readonly Dictionary<FieldInfo, object> statics = SnapshotStatics();
        public readonly string DataPath;
        public readonly StringWriter Output = new StringWriter();
        readonly TextWriter console = Console.Out;
        public readonly Start.Commands Commands;

        public GameRun(bool _boot = true, string _dataPath = null)
        {
            DataPath = _dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", Path.Combine(DataPath, "persistent"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(DataPath, "data"));
            RestoreStatics();
            Console.SetOut(Output);
            Commands = new Start.Commands(Output);
            if (_boot) Start.Program.Boot();
        }

        /// <summary>Runs typed commands, one a line, as the start reads them.</summary>
        public GameRun Type(params string[] _lines)
        {
            foreach (string line in _lines) Commands.Execute(line);
            return this;
        }

        public string Screen() { return Start.Commands.Screen(); }

        public string Log { get { return Output.ToString(); } }

        public void Dispose()
        {
            Console.SetOut(console);
            Host.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        // The game's static fields as a new process has them: values taken before any test ran.
        static Dictionary<FieldInfo, object> SnapshotStatics()
        {
            Dictionary<FieldInfo, object> map = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(Singleton).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral) continue;
                    object v = f.GetValue(null);
                    map[f] = v is ICollection && !(v is Array) ? Activator.CreateInstance(v.GetType(), v) : v;
                }
            }
            return map;
        }

        static void RestoreStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> p in statics)
            {
                object v = p.Value;
                if (v is ICollection && !(v is Array)) v = Activator.CreateInstance(v.GetType(), v);
                if (!p.Key.IsInitOnly) p.Key.SetValue(null, v);
                else if (v is IList && !(v is Array))
                {
                    IList live = (IList)p.Key.GetValue(null);
                    live.Clear();
                    foreach (object o in (IList)v) live.Add(o);
                }
            }
        }
    }
}
