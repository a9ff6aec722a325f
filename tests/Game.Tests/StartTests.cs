/*
 * Checks what a start of the host does: an empty data folder gets a new save and the club pick,
 * the data files load in the chosen language, club decimals read the same under a comma culture,
 * and a saved club leads to the lobby. Each test starts the host through the base class, then
 * reads the scene name and player data, often after a wait.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void FirstStartMakesANewSaveAndGoesToTheClubPick()
        {
            Start();
            Wait(4f);
            Assert.Equal(500, Pd.currentData.coins);
            Assert.Equal("Initial Team Select", Engine.sceneName);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "PlayerInfo.dat")));
        }

        [Fact]
        public void MainLoadsTheDataFilesInEnglish()
        {
            Start();
            Assert.Equal(21, Object.FindObjectOfType<TeamData>().teamProperties.Count);
            ItemData items = Object.FindObjectOfType<ItemData>();
            Assert.Contains(items.shoesProperties, s => s.id == 55);
            Assert.Contains(items.shoesProperties, s => s.id == 40);
            Assert.Equal(6, items.coinProperties.Count);
            Assert.Equal(230, items.souvenirProperties.Count);
            Assert.Equal("Club 0", Pd.GetTeamInfo(0).nickName);
            Assert.Equal("Striker 0", MyClubInfo.Read("Game_Data")[0].numberTen);
        }

        [Fact]
        public void ADeviceWritingDecimalsWithACommaReadsTheClubsDecimalsAsWritten()
        {
            Start();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture changes only after Start, so only the read below runs where 2.4 is
            // written "2,4"; the asserts pass only if that read does not depend on the current
            // culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Team_Properties team = TeamData.Read("Game_Data")[0];
                Assert.Equal(2.4f, team.targetWidth);
                Assert.Equal(0.5f, team.costRate);
            }
            finally
            {
                // Restored in finally so the following tests, which run one at a time in this
                // process, keep the old culture even when an assert fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void KoreanLanguageLoadsTheKoreanTexts()
        {
            Start(SystemLanguage.Korean);
            Assert.Equal(LocalizationData.GetInstance.clubTable["Club0"], Pd.GetTeamInfo(0).nickName);
            // Needs at least one Hangul syllable (U+AC00 to U+D7A3), so an English fallback in the
            // table would fail here.
            Assert.Matches("[\uAC00-\uD7A3]", Pd.GetTeamInfo(0).nickName);
        }

        [Fact]
        public void ASaveWithAClubStartsInTheLobby()
        {
            Start();
            Pd.currentData.itemPurchasedTeams.Add(4);
            Pd.currentData.itemPurchasedShoes.Add(55);
            Pd.currentData.equippedShoes = 55;
            Pd.currentData.coins = 1234;
            Pd.SaveProgress();
            // Restart reads the file back, so 1234 coins afterwards shows the save was written and
            // loaded.
            Restart();
            Assert.Equal(1234, Pd.currentData.coins);
            Wait(4f);
            Assert.Equal("Lobby", Engine.sceneName);
        }
    }
}
