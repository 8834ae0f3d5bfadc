using System;
using System.IO;
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh example scene with its own PlayerPrefs file, driven by the example's commands.</summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

        protected SceneTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
            Host.Reset();
            SceneBuilder.Load();
        }

        public virtual void Dispose() => File.Delete(prefsFile);

        /// <summary>Runs commands as the example does, a frame of 1/30 s each step.</summary>
        protected static void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                foreach (bool _ in Commands.Run(line)) Host.Step(1f / 30f);
                Host.Step(1f / 30f);
            }
        }

        /// <summary>The tap on tile x, y of a board at the screen centre.</summary>
        protected static string Tile(int x, int y) => $"tap {120 + 120 * x} {540 + 120 * y}";

        /// <summary>Taps from one tile, then onto another.</summary>
        protected static void Move(int x1, int y1, int x2, int y2) => Do(Tile(x1, y1), Tile(x2, y2));

        protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
        protected static string TextOf(string name) => Get<TMP_Text>(name).text;
        protected static bool Shown(string name) => GameObject.Find(name) != null;
        protected static BoardManger Board => UnityEngine.Object.FindObjectOfType<BoardManger>();

        protected static void StartSinglePlayer()
            => Do("wait 2.1", "click Play", "click SinglePlayer", "click Place", "key F", "click JoinGame");

        /// <summary>The highlighted tiles, as "x,y".</summary>
        protected static string[] Highlighted()
            => (from x in Enumerable.Range(0, 8) from y in Enumerable.Range(0, 8)
                let plane = GameObject.Find($"CP({x},{y})")
                where Enumerable.Range(0, plane.transform.childCount).Any(i => plane.transform.GetChild(i).gameObject.activeSelf)
                select $"{x},{y}").ToArray();
    }
}
