using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game through the host in a data folder of its own.</summary>
    public abstract class Play : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected readonly StringWriter output = new StringWriter();

        protected void Start(SystemLanguage language = SystemLanguage.English)
        {
            Host.Out = output;
            Host.Start(folder, language, 1);
        }

        /// <summary>A start on a save that owns a club and a cleat, as after the first run.</summary>
        protected void StartWithClub(int club = 3, int cleat = 55)
        {
            Start();
            Pd.currentData.itemPurchasedTeams.Add(club);
            Pd.currentData.playerClub = club;
            Pd.currentData.itemPurchasedShoes.Add(cleat);
            Pd.currentData.equippedShoes = cleat;
            Pd.SaveProgress();
            Restart();
        }

        /// <summary>A restart of the program on the same data folder.</summary>
        protected void Restart() { Start(Application.systemLanguage); }

        protected static void Wait(float seconds) { Host.Wait(seconds); }

        protected static PlayerData Pd { get { return PlayerData.GetInstance; } }

        public void Dispose()
        {
            Assert.Empty(Engine.errors);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
