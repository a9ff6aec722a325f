using UnityEngine;
using UnityEngine.UI;
using static Example.Kit;

namespace Example
{
    internal static partial class Scenes
    {
        /// <summary>
        /// Initial Team Select (first run): four tutorial pages with back and forward buttons, the
        /// capsule that gives the first club and cleats, the club and cleat panels and the preview
        /// player.
        /// </summary>
        private static void InitialTeamSelectScene()
        {
            GameObject canvas = Ui("Canvas", null);
            Add<Canvas>(canvas);

            // The capsule (its animator starts off; the script turns it on), its burst, the
            // confetti and the white flash over the screen.
            GameObject capsule = Obj("Capsule");
            Animator capsuleAnim = Add<Animator>(capsule);
            capsuleAnim.enabled = false;
            ParticleSystem capsuleParticle = Add<ParticleSystem>(Obj("CapsuleParticle", capsule.transform));
            ParticleSystem confetti = Add<ParticleSystem>(Obj("ConfettiParticle"));
            SpriteRenderer whiteScreen = Add<SpriteRenderer>(Obj("WhiteScreen"));
            whiteScreen.color = new Color(1f, 1f, 1f, 0f);

            // The preview player, with the ball holder and the foot bones.
            GameObject dummy = Obj("DummyPlayer");
            Add<Animator>(dummy);
            DummyPlayer displayPlayer = Add<DummyPlayer>(dummy);
            displayPlayer.ball = Obj("Ball", dummy.transform);
            Set(displayPlayer, "shoesLeftFoot", Obj("LeftFoot", dummy.transform).transform);
            Set(displayPlayer, "shoesRightFoot", Obj("RightFoot", dummy.transform).transform);

            // The tutorial pages: a picture and a localized line each.
            GameObject tutorial = Ui("Tutorial", canvas.transform);
            InitialAction ia = Add<InitialAction>(Obj("InitialAction"));
            ia.tutorialTransform = tutorial.transform;
            for (int i = 1; i <= 4; i++)
            {
                GameObject page = Ui("Page" + i, tutorial.transform);
                Add<Image>(page);
                InitialTeamSelectLabel("Txt_Tutorial", page.transform, "tutorial" + i, LocalizedText.TextType.description);
                ia.tutorialPages.Add(page.transform);
            }

            // Back and forward buttons: their OnClick calls ButtonMove(-1) and ButtonMove(1).
            ia.leftBtn = Ui("Btn_Left", canvas.transform);
            Add<Button>(ia.leftBtn).onClick.AddListener(() => ia.ButtonMove(-1));
            ia.leftArrow = Add<Image>(Ui("Img_LeftArrow", ia.leftBtn.transform));
            ia.rightBtn = Ui("Btn_Right", canvas.transform);
            Add<Button>(ia.rightBtn).onClick.AddListener(() => ia.ButtonMove(1));
            ia.rightArrow = Add<Image>(Ui("Img_RightArrow", ia.rightBtn.transform));
            ia.nextBtn = Add<Image>(Ui("Img_Next", ia.rightBtn.transform));

            // The capsule's ribbon and the tap prompt.
            ia.ribbonImg = Add<Image>(Ui("Img_Ribbon", canvas.transform));
            ia.ribbonText = InitialTeamSelectLabel("Txt_Ribbon", ia.ribbonImg.transform, "capsule", LocalizedText.TextType.title);
            ia.touch = InitialTeamSelectLabel("Txt_Touch", canvas.transform, "tapcapsule", LocalizedText.TextType.subtitle);

            // The club panel (its animator brings it in), holding the cleat panel and the button
            // that goes on to the lobby.
            GameObject club = Ui("Panel_Club", canvas.transform);
            Add<Animator>(club);
            InitialTeamSelectLabel("Txt_Title", club.transform, "yourclub", LocalizedText.TextType.title);
            GameObject head = Ui("Club Card Head", club.transform);
            Add<Image>(head);
            Add<Text>(Ui("ClubNickName", head.transform));
            Add<Text>(Ui("ClubNation", head.transform));
            Add<Text>(Ui("Txt_Description", club.transform));
            Add<Text>(Ui("Txt_Value", Add<Image>(Ui("Img_DefaultBox", club.transform)).transform));
            Add<Text>(Ui("Txt_Value", Add<Image>(Ui("Img_MaxBox", club.transform)).transform));
            Add<Text>(Ui("Txt_MAX", club.transform));
            Add<Text>(Ui("Txt_DEFAULT", club.transform));
            ia.clubPanel = club;

            GameObject shoe = Ui("Panel_Shoes", club.transform);
            Add<Image>(shoe);
            InitialTeamSelectLabel("Txt_Title", shoe.transform, "yourcleats", LocalizedText.TextType.title);
            Add<Text>(Ui("Txt_ProductName", shoe.transform));
            Add<Text>(Ui("Txt_Value", Add<Image>(Ui("Img_Effect", shoe.transform)).transform));
            Add<Text>(Ui("Txt_Detail", shoe.transform));
            Add<Image>(Ui("Img_Display", shoe.transform));
            Ui("Obj_Holder", Ui("Img_DisplayHolder", shoe.transform).transform);
            ia.shoePanel = shoe;

            GameObject next = Ui("Btn_Next", club.transform);
            Add<Image>(next);
            Add<Button>(next).onClick.AddListener(ia.GoToLobby);
            InitialTeamSelectLabel("Txt_Next", next.transform, "next", LocalizedText.TextType.subtitle);

            ia.capsuleAnim = capsuleAnim;
            ia.capsuleParticle = capsuleParticle;
            ia.confettiParticle = confetti;
            ia.whiteScreen = whiteScreen;
            ia.displayPlayer = displayPlayer;
        }

        /// <summary>
        /// A label whose design-time text is its localization key. The label is complete as built
        /// (a Text, no TextMesh), so LocalizedText's GetComponent&lt;TextMesh&gt;() finds none.
        /// </summary>
        private static Text InitialTeamSelectLabel(string name, Transform parent, string key, LocalizedText.TextType type)
        {
            GameObject go = Ui(name, parent);
            go.placeholder = false;
            Text text = Add<Text>(go);
            text.text = key;
            Add<LocalizedText>(go).type = type;
            return text;
        }
    }
}
