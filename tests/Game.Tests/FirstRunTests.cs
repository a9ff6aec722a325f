/*
 * Plays a fresh save from the first launch: the tutorial pages, the capsule that grants a club and
 * a cleat, the club and texts that depend on the language, and what survives a restart.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 2-4: the first club and cleats, the save, localized texts.</summary>
    public class FirstRunTests : Play
    {
        /// <summary>
        /// Looks the path up below the object named Canvas, one child name per slash segment, and
        /// returns that Text's string.
        /// </summary>
        private static string Text(string path) { return GameObject.Find("Canvas").transform.Find(path).GetComponent<Text>().text; }

        /// <summary>Through the tutorial pages to the capsule, which opens on a tap.</summary>
        private void OpenCapsule()
        {
            Wait(4f);
            Assert.Equal("Initial Team Select", Engine.sceneName);
            Host.Click("InitialAction.ButtonMove", "1");
            Host.Click("InitialAction.ButtonMove", "-1");
            // The net moves are +1 −1 +4, four pages forward, with a step back in between.
            for (int i = 0; i < 4; i++) Host.Click("InitialAction.ButtonMove", "1");
            Wait(3f);
            // No club is owned before the tap, so the grant checked by the callers comes from the
            // capsule.
            Assert.Empty(Pd.currentData.itemPurchasedTeams);
            Host.Tap();
            Wait(4f);
        }

        [Fact]
        public void TheCapsuleGivesTheClubOfTheLanguageAndAFirstCleat()
        {
            Start();
            OpenCapsule();
            Assert.Equal(new[] { 18 }, Pd.currentData.itemPurchasedTeams);
            Assert.Equal(18, Pd.playerClubNum);
            int cleat = Pd.currentData.equippedShoes;
            // The cleat is not fixed, so only its range 50 to 59 and that it is the one owned shoe
            // are checked.
            Assert.InRange(cleat, 50, 59);
            Assert.Equal(new[] { cleat }, Pd.currentData.itemPurchasedShoes);
            Assert.Equal("Club 18", Text("Panel_Club/Club Card Head/ClubNickName"));
            Assert.Equal(Pd.GetShoesInfo(cleat).brand + " " + Pd.GetShoesInfo(cleat).name, Text("Panel_Club/Panel_Shoes/Txt_ProductName"));

            Host.Click("InitialAction.GoToLobby");
            Assert.Equal("Lobby", Engine.sceneName);
            Restart();
            Assert.Equal(18, Pd.currentData.playerClub);
            Assert.Equal(cleat, Pd.shoesNum);
            // 4 s after the restart the scene is still Lobby, where a first run was at Initial
            // Team Select after 4 s.
            Wait(4f);
            Assert.Equal("Lobby", Engine.sceneName);
        }

        [Fact]
        public void KoreanPicksItsOwnClubAndShowsKoreanTexts()
        {
            Start(SystemLanguage.Korean);
            Wait(4f);
            Assert.Equal(LocalizationData.GetInstance.gametextTable["tutorial1"], Text("Tutorial/Page1/Txt_Tutorial"));
            // At least one character must fall in the Hangul syllables range U+AC00 to U+D7A3.
            Assert.Matches("[\uAC00-\uD7A3]", Text("Tutorial/Page1/Txt_Tutorial"));
            Assert.Same(LocalizationData.GetInstance.fontTable[5], GameObject.Find("Canvas").transform.Find("Tutorial/Page1/Txt_Tutorial").GetComponent<Text>().font);
            OpenCapsule();
            Assert.Equal(19, Pd.currentData.playerClub);
        }

        [Fact]
        public void EnglishLabelsReplaceTheirKeys()
        {
            Start();
            Wait(4f);
            Assert.Equal("Tap when a runner reaches a target.", Text("Tutorial/Page1/Txt_Tutorial"));
        }

        [Fact]
        public void WhatTheGameGrantsIsThereAfterARestart()
        {
            Start();
            Pd.ModifyCoin(700);
            Pd.ObtainProduct(ShopProductType.Product.shoe, 21);
            Pd.ObtainProduct(ShopProductType.Product.souvenir, 42);
            Pd.thisStage = 3;
            Pd.playerClubNum = 5;
            Pd.SetRecord();
            Pd.thisStage = 2;
            Pd.SetRecord();
            Restart();
            // 1200 after adding 700 means the test expects a starting balance of 500.
            Assert.Equal(1200, Pd.currentData.coins);
            Assert.Contains(21, Pd.currentData.itemPurchasedShoes);
            Assert.Equal(1, Pd.currentData.itemOwningSouvenirs[42]);
            // The record for club 5 stays 3, so the later SetRecord at stage 2 must not lower it.
            Assert.Equal(3, Pd.GetRecord(5));
        }
    }
}
