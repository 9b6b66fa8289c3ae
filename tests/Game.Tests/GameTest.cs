using System;
using System.IO;
using System.Text;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh start of the program for each test, with its own save folder; the log is kept.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected readonly StringBuilder Log = new StringBuilder();

        protected GameTest()
        {
            Directory.CreateDirectory(Dir);
            Debug.Sink = s => Log.AppendLine(s);
            Host.Boot(Dir);
        }

        public void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        protected static void Run(float seconds) => Engine.Run(seconds);
    }
}
