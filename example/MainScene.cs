/*
 * Builds the start scene and the loading scene in code through the Kit helpers, and fills ObjMgr's
 * arrays. MainScene puts several components on shared objects and wires the references between
 * them: PlayerData gets the analytics and ad components, and SoundMgr gets ObjMgr and three audio
 * prefabs. It then builds a canvas with MainMgr's three images. FillObjMgr is internal, so other
 * code in the namespace can call it too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>The start scene: MainMgr and the objects every later scene finds.</summary>
        private static void MainScene()
        {
            GameObject loc = Obj("LocalizationData");
            LocalizationData localization = Add<LocalizationData>(loc);
            // fontTable gets six fonts named font0 through font5, and only their names are set.
            for (int i = 0; i < 6; i++) localization.fontTable.Add(new Font { name = "font" + i });

            GameObject data = Obj("TeamData");
            Add<TeamData>(data);
            Add<ItemData>(data);
            Add<IAPMgr>(data);
            Add<NativeShare>(data);
            GoogleAnalyticsV4 ga = Add<GoogleAnalyticsV4>(data);
            AdMgr adMgr = Add<AdMgr>(data);
            PlayerData pd = Add<PlayerData>(data);
            // PlayerData is added after the analytics and ad components, so both references can be
            // set at once. All three components sit on the TeamData object.
            pd.ga = ga;
            pd.adMgr = adMgr;

            GameObject sound = Obj("SoundMgr");
            ObjMgr objMgr = Add<ObjMgr>(sound);
            // ObjMgr is filled before SoundMgr is added, and SoundMgr then gets that same ObjMgr
            // instance.
            FillObjMgr(objMgr);
            SoundMgr soundMgr = Add<SoundMgr>(sound);
            soundMgr.objMgr = objMgr;
            soundMgr.bgmPrefab = AudioPrefab("BGM");
            // Only the BGM prefab loops. The change is made on the AudioSource of the object
            // AudioPrefab returned.
            soundMgr.bgmPrefab.GetComponent<AudioSource>().loop = true;
            soundMgr.sfxPrefab = AudioPrefab("SFX");
            soundMgr.targetPrefab = AudioPrefab("TargetSFX");

            Add<PlatformSocial>(Obj("PlatformSocial"));

            GameObject canvas = Ui("Canvas", null);
            Add<Canvas>(canvas);
            MainMgr main = Add<MainMgr>(Obj("MainMgr"));
            main.mainLogo = Add<Image>(Ui("MainLogo", canvas.transform));
            main.startBtn = Add<Image>(Ui("StartBtn", canvas.transform));
            main.loadingBar = Add<Image>(Ui("LoadingBar", canvas.transform));
            // The bar starts empty, at fillAmount 0 of Image's 0 to 1 range.
            main.loadingBar.fillAmount = 0f;
            // The field is named by a string literal, so renaming MainMgr's sprites field does not
            // update this call.
            Size(main, "sprites", 2);
        }

        private static GameObject AudioPrefab(string name)
        {
            // Each call makes a separate object with one AudioSource and returns what Prefab
            // returns. BGM, SFX and TargetSFX each get their own.
            GameObject go = Obj(name);
            Add<AudioSource>(go);
            return Prefab(go);
        }

        /// <summary>ObjMgr's arrays, sized as the scripts index them (teams, brands, cleat and souvenir ids...).</summary>
        internal static void FillObjMgr(ObjMgr o)
        {
            // These seven arrays all take the same length, 21.
            foreach (string f in new[] { "boxes", "pres", "heads", "maps", "uniforms", "specialBalloonsTex1", "specialBalloonsTex2" })
                Size(o, f, 21);
            Size(o, "audAnims", 26);
            Size(o, "cardColors", 5);
            Size(o, "cleatParticles", 5);
            Size(o, "coinThumbnails", 6);
            Size(o, "bgms", 5);
            Size(o, "ballModels", 3);
            // Three scales line up with the three ballModels, and all of them are 1.
            o.ballScales = new[] { 1f, 1f, 1f };
            Size(o, "shoes", 60);
            Size(o, "souvenirs", 230);
            Size(o, "missGiggles", 3);
            // The four number materials and textures take 11 entries each.
            foreach (string f in new[] { "playerNumberMat", "enemyNumberMat", "whiteNumberTex", "blackNumberTex" })
                Size(o, f, 11);
            o.faces = new List<Sprite>();
            for (int i = 0; i < 6; i++) o.faces.Add(new Sprite { name = "face" + i });
            // Both lists hold the same five colors but are separate List instances, so editing one
            // leaves the other unchanged.
            o.specialHairColors = new List<Color> { Color.red, Color.yellow, Color.cyan, Color.magenta, Color.green };
            o.enemyShoesColors = new List<Color> { Color.red, Color.yellow, Color.cyan, Color.magenta, Color.green };
        }

        /// <summary>Now Loading: SceneMgr, which loads the match after its pause.</summary>
        private static void NowLoadingScene()
        {
            // The loading scene gets only SceneMgr and a bare canvas.
            Add<SceneMgr>(Obj("SceneMgr"));
            Add<Canvas>(Ui("Canvas", null));
        }
    }
}
