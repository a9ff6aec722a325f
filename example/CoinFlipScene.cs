using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// Coin Flip: the two lined-up teams and the referee, the coin panel with its holder and coin,
        /// and the cameras that PreparationMgr moves; a swipe tosses the coin, then Now Loading.
        /// </summary>
        private static void CoinFlipScene()
        {
            PreparationMgr prep = Add<PreparationMgr>(Obj("PreparationMgr", null, "PREPMGR"));

            GameObject mainCam = Obj("Main Camera", null, "MainCamera");
            Add<Camera>(mainCam);
            mainCam.transform.localPosition = new Vector3(0.6f, 2.1f, -10f);
            GameObject subCam = Obj("SubCam", mainCam.transform);
            prep.subCam = Add<Camera>(subCam);

            // The teams face each other across the centre line; each turns back and runs to its
            // own side once the toss is decided (players to -z, enemies to +z).
            GameObject playerBundle = Obj("PlayerBundle", null, "PLAYERBUNDLE");
            GameObject enemyBundle = Obj("EnemyBundle", null, "ENEMYBUNDLE");
            for (int i = 0; i < 5; i++)
            {
                CoinFlipRunner("Player" + (i + 1), playerBundle.transform, new Vector3(1.5f * i + 1f, 0f, -1f), 0f);
                CoinFlipRunner("Enemy" + (i + 1), enemyBundle.transform, new Vector3(1.5f * i + 1f, 0f, 1f), 180f);
            }
            CoinFlipRunner("Referee", null, new Vector3(4f, 0f, 0f), 0f);

            GameObject shadow = Obj("Shadow");
            Add<Shadow>(shadow);
            Add<Renderer>(shadow);
            prep.shadowPrefab = Prefab(shadow);

            // PreparationMgr finds these by child index: the panel is the canvas's child 0, the
            // holder the panel's child 0 and the coin the holder's child 0.
            GameObject canvas = Ui("Canvas", null);
            Add<Canvas>(canvas);
            GameObject panel = Ui("Pnl_Coin", canvas.transform);
            Add<Image>(panel);
            GameObject holder = Ui("Obj_Holder", panel.transform);
            Add<Animator>(holder);
            GameObject coin = Ui("Img_Coin", holder.transform);
            Add<Image>(coin);
            Add<Animator>(coin);
            CoinFlip flip = Add<CoinFlip>(coin);
            flip.enabled = false;
            Ui("Obj_Arrows", panel.transform);
            Add<Text>(Ui("Txt_FlipInfo", panel.transform));
        }

        /// <summary>A FakePlayer: its animator (off until shoes are put on), the foot bones and Main_01/Ball_01.</summary>
        private static FakePlayer CoinFlipRunner(string name, Transform parent, Vector3 position, float yAngle)
        {
            GameObject go = Obj(name, parent);
            go.transform.localPosition = position;
            go.transform.localEulerAngles = new Vector3(0f, yAngle, 0f);
            Add<Animator>(go).enabled = false;
            GameObject main = Obj("Main_01", go.transform);
            GameObject ball = Obj("Ball_01", main.transform);
            ball.transform.localPosition = new Vector3(0f, 0.11f, 0.3f);
            Add<Renderer>(ball);
            FakePlayer fake = Add<FakePlayer>(go);
            Set(fake, "shoesLeftFoot", Obj("Foot_L", main.transform).transform);
            Set(fake, "shoesRightFoot", Obj("Foot_R", main.transform).transform);
            return fake;
        }
    }
}
