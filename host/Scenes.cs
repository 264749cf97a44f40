/*
 * Builds the game's scenes and templates out of plain objects and wires every script field by
 * hand. Load makes an inactive Prefabs root for templates and registers sprites and models under
 * Resources paths. It then builds the game and park scenes while both are still inactive, and
 * activates the park before the game. Templates go into a shared ResourcesManager that both scenes
 * use, and the Game and Park scripts get both scene roots and links to each other. Small helpers
 * make a named child at a local position and add buttons, labels, renderers and box colliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using SytaVex.GameUtils;

namespace SytaVex.Host
{
    /// <summary>
    /// Builds in code what the engine would load from the game's two scenes, their prefabs and the
    /// Resources folder, with blank placeholder art. Every object is named after the script field
    /// that holds it.
    /// </summary>
    public class Scenes
    {
        /// <summary>
        /// The roots and the two main scripts, kept on the returned instance so callers can reach
        /// the built scenes.
        /// </summary>
        public GameObject sceneGame, scenePark, prefabs;
        public Game game;
        public Park park;

        public static Scenes Load()
        {
            var scenes = new Scenes();
            scenes.prefabs = new GameObject("Prefabs");
            // Prefabs stays inactive, so the templates under it are only copied and never run
            // themselves.
            scenes.prefabs.SetActive(false);
            scenes.RegisterResources();
            scenes.sceneGame = new GameObject("SceneGame");
            scenes.sceneGame.SetActive(false);
            scenes.scenePark = new GameObject("ScenePark");
            scenes.scenePark.SetActive(false);
            // The shared manager sits in the game scene and must exist before the builders fill
            // it. The park gets it through game.resourcesManager.
            var resources = Obj("ResourcesManager", scenes.sceneGame.transform).AddComponent<ResourcesManager>();
            // BuildPrefabs must come first because BuildMenus copies the MCCharacter and MCTheme
            // templates from the manager. BuildPark comes last because it reads
            // game.resourcesManager and game.adsManager and sets game.park.
            scenes.BuildPrefabs(resources);
            scenes.BuildGame(resources);
            scenes.BuildPark();
            // The park's objects start before the game hides the park (Park.Start reads its save).
            scenes.scenePark.SetActive(true);
            scenes.sceneGame.SetActive(true);
            return scenes;
        }

        #region Helpers

        static GameObject Obj(string name, Transform parent, Vector3 position = default)
        {
            var go = new GameObject(name);
            // Passing false keeps the object in its parent's space, so the position given is
            // local; by default it is the parent's origin.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

        static Text Label(string name, Transform parent, string text = "")
        {
            var t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        static Button Btn(string name, Transform parent, string label = null)
        {
            // An Image, a Button and a SoundButton share one object. A label, when given, is a
            // child named "Text", which gives Commands paths such as ".../bPlay/Text".
            var go = Obj(name, parent);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            go.AddComponent<SoundButton>();
            if (label != null) Label("Text", go.transform, label);
            return b;
        }

        static Renderer Rend(GameObject go, params string[] materials)
        {
            var r = go.AddComponent<Renderer>();
            // One new Material per name, in the order given.
            r.materials = Array.ConvertAll(materials, m => new Material(m));
            return r;
        }

        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            var c = go.AddComponent<BoxCollider>();
            c.center = center;
            c.size = size;
            // Colliders are solid unless trigger is passed as true.
            c.isTrigger = trigger;
            return c;
        }

        /// <summary>
        /// Placeholder art: a sprite over an empty texture.
        /// </summary>
        static Sprite Blank(string name) => new Sprite(name, new Texture2D());

        #endregion

        void RegisterResources()
        {
            // The counters start at 1 and include the length, so the keys run sky1 to skyN where N
            // is the length of Themes.infos.
            for (int i = 1; i <= Themes.infos.Length; i++)
                Resources.Register("Sprites/Skies/sky" + i, Blank("sky" + i));
            for (int i = 1; i <= Characters.infos.Length; i++)
            {
                // Each character model is built under Prefabs with a two-material renderer and an
                // Animator. It is registered beside a sprite with the same number.
                var model = Obj("character" + i, prefabs.transform);
                Rend(model, "_4body", "eyes");
                model.AddComponent<Animator>();
                Resources.Register("Characters/character" + i, model);
                Resources.Register("Sprites/Characters/character" + i, Blank("character" + i));
            }
            // Exactly three platforms and three beams are registered.
            for (int i = 1; i <= 3; i++)
            {
                var platform = Obj("platform" + i, prefabs.transform);
                Rend(platform, "bottom", "top");
                Resources.Register("Platforms/platform" + i, platform);
                var beam = Obj("beam" + i, prefabs.transform);
                // The beam model sits 0.1 up and 2.5 forward, the same centre as the Beam prefab's
                // trigger box below.
                beam.transform.localPosition = new Vector3(0, 0.1f, 2.5f);
                Rend(beam, "beam");
                Resources.Register("Beams/beam" + i, beam);
            }
        }

        /// <summary>
        /// Every template is a child of the inactive Prefabs root.
        /// </summary>
        GameObject Prefab(string name) => Obj(name, prefabs.transform);

        GameObject Fx(string name)
        {
            var fx = Prefab(name);
            fx.AddComponent<FXAutoDestroy>();
            // Each effect carries FXAutoDestroy and an empty "particles" child.
            Obj("particles", fx.transform);
            return fx;
        }

        /// <summary>
        /// The three pop-ups share one layout of title, text, button group and two buttons with
        /// their own labels.
        /// </summary>
        PopUp PopUpPrefab(string name, bool confirm)
        {
            var go = Prefab(name);
            var p = go.AddComponent<PopUp>();
            p.content = Obj("content", go.transform);
            p.titleText = Label("titleText", p.content.transform);
            p.mainText = Label("mainText", p.content.transform);
            p.buttonGroups = Obj("buttonGroups", p.content.transform);
            p.buttonLeft = Btn("buttonLeft", p.content.transform);
            p.buttonLeftText = Label("buttonLeftText", p.buttonLeft.transform);
            p.buttonRight = Btn("buttonRight", p.content.transform);
            p.buttonRightText = Label("buttonRightText", p.buttonRight.transform);
            // Only the confirm pop-up shows its right button; the alert and menu pop-ups keep just
            // the left one.
            p.buttonRight.gameObject.SetActive(confirm);
            return p;
        }

        void BuildPrefabs(ResourcesManager rm)
        {

            var slot = Prefab("PlayerSlot");
            slot.AddComponent<PlayerSlot>();
            // The slot's solid box is 1 wide and deep and 0.2 high, centred on the object.
            Box(slot, Vector3.zero, new Vector3(1, 0.2f, 1));
            rm.PlayerSlot = slot;

            var player = Prefab("Player");
            var p = player.AddComponent<Player>();
            // The box is 1 high, centred 0.5 up, so it spans from the feet at y 0 to y 1.
            Box(player, Vector3.up * 0.5f, new Vector3(0.4f, 1, 0.4f));
            p.playerPseudo = Add<PlayerPseudo>("PlayerPseudo", player.transform);
            // The name tag floats 2.5 above the feet.
            p.playerPseudo.transform.localPosition = Vector3.up * 2.5f;
            p.playerPseudo.pseudoText = Label("pseudoText", p.playerPseudo.transform);
            rm.Player = player;

            var beam = Prefab("Beam");
            beam.tag = "Beam";
            beam.AddComponent<Beam>();
            // The trigger is 4 long, centred 2.5 forward, so it covers z 0.5 to 4.5 in front of
            // the beam.
            Box(beam, new Vector3(0, 0.1f, 2.5f), new Vector3(0.2f, 0.2f, 4), true);
            rm.Beam = beam;

            var setting = Prefab("PopupSetting").AddComponent<PopupSetting>();
            setting.content = Obj("content", setting.transform);
            setting.buttonClose = Btn("buttonClose", setting.content.transform, "Close");
            setting.buttonRestorePurchase = Btn("buttonRestorePurchase", setting.content.transform, "Restore");
            setting.buttonDataPrivacy = Btn("buttonDataPrivacy", setting.content.transform, "Privacy");
            setting.buttonSoundEffect = Btn("buttonSoundEffect", setting.content.transform, "Sound");
            setting.buttonVibration = Btn("buttonVibration", setting.content.transform, "Vibration");
            rm.popupSetting = setting.gameObject;

            var diamond = Prefab("diamond");
            diamond.AddComponent<Diamond>();
            Rend(diamond, "diamond");
            // The pickup is a trigger sphere of radius 0.25.
            diamond.AddComponent<SphereCollider>().radius = 0.25f;
            diamond.GetComponent<SphereCollider>().isTrigger = true;
            rm.diamond = diamond;

            rm.popUpConfirm = PopUpPrefab("PopUpConfirm", true).gameObject;
            rm.popUpAlert = PopUpPrefab("PopUpAlert", false).gameObject;
            rm.popUpMenu = PopUpPrefab("PopUpMenu", false).gameObject;

            var chars = Prefab("PopupCharacters").AddComponent<PopupCharacters>();
            chars.content = Obj("content", chars.transform);
            chars.characters = Obj("characters", chars.content.transform);
            chars.bLater = Btn("bLater", chars.content.transform, "Later");
            chars.bGo = Btn("bGo", chars.content.transform, "Go");
            rm.popUpCharacters = chars.gameObject;

            rm.FXWin = Fx("FXWin");
            rm.FXImpact = Fx("FXImpact");
            rm.FXImpactDouble = Fx("FXImpactDouble");
            rm.FXUnlockItem = Fx("FXUnlockItem");
            rm.FXFallInWater = Fx("FXFallInWater");
            // The floating text uses a TextMesh, so a visible copy shows its text in the world
            // part of Commands.Show.
            var floating = Prefab("FXFloatingText");
            floating.AddComponent<TextMesh>();
            floating.AddComponent<Floating>();
            rm.FXFloatingText = floating;

            // The two controllers are told apart only by name.
            rm.animatorControllerGame = new RuntimeAnimatorController("Game");
            rm.animatorControllerPark = new RuntimeAnimatorController("Park");

            // The theme tile is a button built by hand so that the Theme script can hold it. Its
            // locked and selected marks start hidden.
            var theme = Prefab("MCTheme");
            theme.AddComponent<Image>();
            var t = theme.AddComponent<Theme>();
            t.button = theme.AddComponent<Button>();
            theme.AddComponent<SoundButton>();
            t.iSky = Add<Image>("iSky", theme.transform);
            t.tLevels = Label("tLevels", theme.transform);
            t.iLocked = Add<Image>("iLocked", theme.transform);
            t.iSelected = Add<Image>("iSelected", theme.transform);
            t.iLocked.gameObject.SetActive(false);
            t.iSelected.gameObject.SetActive(false);
            rm.MCTheme = theme;

            var character = Prefab("MCCharacter");
            character.AddComponent<Image>();
            // The same pattern as the theme tile, with all three state images hidden at first.
            var c = character.AddComponent<Character>();
            c.button = character.AddComponent<Button>();
            character.AddComponent<SoundButton>();
            c.iCharacter = Add<Image>("iCharacter", character.transform);
            c.tDiamonds = Label("tDiamonds", character.transform);
            c.iLocked = Add<Image>("iLocked", character.transform);
            c.iUnlocked = Add<Image>("iUnlocked", character.transform);
            c.iSelected = Add<Image>("iSelected", character.transform);
            foreach (var image in new[] { c.iLocked, c.iUnlocked, c.iSelected })
                image.gameObject.SetActive(false);
            rm.MCCharacter = character;

            var challenge = Prefab("Challenge");
            challenge.AddComponent<Image>();
            // The challenge tile starts with its done mark hidden.
            var ch = challenge.AddComponent<Challenge>();
            ch.button = challenge.AddComponent<Button>();
            challenge.AddComponent<SoundButton>();
            ch.tNum = Label("tNum", challenge.transform);
            ch.iDone = Add<Image>("iDone", challenge.transform);
            ch.iDone.gameObject.SetActive(false);
            rm.Challenge = challenge;

            var line = Prefab("ChallengeLine").AddComponent<ChallengeLine>();
            // The check mark starts hidden; the icon, counter and label are visible.
            line.tIco = Add<Image>("tIco", line.transform);
            line.tCheck = Add<Image>("tCheck", line.transform);
            line.tCheck.gameObject.SetActive(false);
            line.tCounter = Label("tCounter", line.transform);
            line.tLabel = Label("tLabel", line.transform);
            rm.ChallengeLine = line.gameObject;

            // Icons and edit button states are all blank sprites.
            rm.IcoSimpleJump = Blank("IcoSimpleJump");
            rm.IcoDoubleJump = Blank("IcoDoubleJump");
            rm.IcoSeconds = Blank("IcoSeconds");
            rm.IcoPoints = Blank("IcoPoints");
            rm.EditButtonSpriteOn = Blank("EditButtonSpriteOn");
            rm.EditButtonSpriteOff = Blank("EditButtonSpriteOff");

            // The park templates go into the same manager.
            BuildParkPrefabs(rm);
        }

        void BuildParkPrefabs(ResourcesManager rm)
        {
            var visitor = Prefab("ParkCharacter");
            // The visitor's agent speed is taken from ParkCharacter.SPEED. Its box is a unit cube
            // centred 0.5 up.
            visitor.layer = 10;
            var pc = visitor.AddComponent<ParkCharacter>();
            visitor.AddComponent<NavMeshAgent>().speed = ParkCharacter.SPEED;
            Box(visitor, Vector3.up * 0.5f, new Vector3(1, 1, 1));
            pc.selected = Obj("selected", visitor.transform).AddComponent<SpriteRenderer>();
            rm.ParkCharacter = visitor;

            var cell = Prefab("ParkMapElement");
            var pme = cell.AddComponent<ParkMapElement>();
            pme.navMeshSurface = cell.AddComponent<NavMeshSurface>();
            // The floor box is 0.1 thick and centred 0.05 down, so its top lies on y 0.
            Box(cell, Vector3.down * 0.05f, new Vector3(ParkMapElement.SIZE, 0.1f, ParkMapElement.SIZE));
            pme.element = Obj("element", cell.transform);
            Rend(pme.element, "grass");
            pme.unlock = Obj("unlock", cell.transform, Vector3.up * 0.5f);
            // The unlock and add-activity markers each sit 0.5 up on their own layer, with a 3×1×3
            // box so they can be hit.
            pme.unlock.layer = 11;
            Rend(pme.unlock, "unlock");
            Box(pme.unlock, Vector3.zero, new Vector3(3, 1, 3));
            pme.buttonsAddActivities = Obj("buttonsAddActivities", cell.transform, Vector3.up * 0.5f);
            pme.buttonsAddActivities.layer = 13;
            Rend(pme.buttonsAddActivities, "add");
            Box(pme.buttonsAddActivities, Vector3.zero, new Vector3(3, 1, 3));
            // The four fences go on the cell's edges, half a cell from its centre, and all start
            // hidden.
            float half = ParkMapElement.SIZE / 2;
            pme.enclosureRight = Obj("enclosureRight", cell.transform, Vector3.right * half);
            pme.enclosureLeft = Obj("enclosureLeft", cell.transform, Vector3.left * half);
            pme.enclosureTop = Obj("enclosureTop", cell.transform, Vector3.forward * half);
            pme.enclosureBottom = Obj("enclosureBottom", cell.transform, Vector3.back * half);
            foreach (var e in new[] { pme.enclosureRight, pme.enclosureLeft, pme.enclosureTop, pme.enclosureBottom })
            {
                Rend(e, "fence");
                e.SetActive(false);
            }
            rm.ParkMapElement = cell;

            var popup = Prefab("PopupAddActivity").AddComponent<PopupAddActivity>();
            popup.content = Obj("content", popup.transform);
            popup.bClose = Btn("bClose", popup.content.transform, "Close");
            popup.bAddToboggan = Btn("bAddToboggan", popup.content.transform, "Toboggan");
            popup.bAddTree = Btn("bAddTree", popup.content.transform, "Tree");
            popup.bAddSwing = Btn("bAddSwing", popup.content.transform, "Swing");
            popup.bAddTurnstile = Btn("bAddTurnstile", popup.content.transform, "Turnstile");
            popup.bAddbadcule = Btn("bAddbadcule", popup.content.transform, "Seesaw");
            popup.bAddBench = Btn("bAddBench", popup.content.transform, "Bench");
            popup.bAddSandbox = Btn("bAddSandbox", popup.content.transform, "Sandbox");
            // The sandbox button exists but starts hidden.
            popup.bAddSandbox.gameObject.SetActive(false);
            rm.PopupAddActivity = popup.gameObject;

            // Each ride's material is its name in lower case, so "TurnStile" uses "turnstile".
            rm.Toboggan = Ride<ParkToboggan>("Toboggan").gameObject;
            rm.Tree = Ride<ParkTree>("Tree").gameObject;
            rm.Bench = Ride<ParkBench>("Bench").gameObject;

            var swing = Ride<ParkSwing>("Swing");
            // The seat hangs 1.5 below a pivot 2 up, which puts it 0.5 above the ride's origin.
            var main = Obj("swing-main", swing.transform, Vector3.up * 2);
            Rend(Obj("swing-low", main.transform, Vector3.down * 1.5f), "seat");
            rm.Swing = swing.gameObject;

            var turnstile = Ride<ParkTurnstile>("TurnStile");
            turnstile.slots = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                // Six seats every 60 degrees on a circle of radius 1.8, 0.65 up. Slot1 is at (0,
                // 0.65, 1.8) and slot2 at about (1.56, 0.65, 0.9).
                float a = i * 60 * Mathf.Deg2Rad;
                turnstile.slots[i] = Obj("slot" + (i + 1), turnstile.transform, new Vector3(Mathf.Sin(a) * 1.8f, 0.65f, Mathf.Cos(a) * 1.8f)).transform;
            }
            rm.TurnStile = turnstile.gameObject;

            var badcule = Ride<ParkBadcule>("Badcule");
            var plank = Obj("badcule 1", badcule.transform, Vector3.up * 0.5f);
            Rend(plank, "plank");
            badcule.slots = new Transform[3];
            for (int i = 0; i < 3; i++)
                badcule.slots[i] = Obj("slot" + (i + 1), plank.transform, new Vector3(-2 + i * 2, 0.3f, 0)).transform;
            rm.Badcule = badcule.gameObject;
        }

        T Ride<T>(string name) where T : ParkActivity
        {
            var go = Prefab(name);
            Rend(go, name.ToLowerInvariant());
            return go.AddComponent<T>();
        }

        void BuildGame(ResourcesManager rm)
        {
            var root = sceneGame.transform;

            // Game holds both scene roots and the shared manager.
            game = Obj("Game", root).AddComponent<Game>();
            game.sceneGame = sceneGame;
            game.scenePark = scenePark;
            game.resourcesManager = rm;

            // Center sits on the game's object: the slots and the opponents it clears are the
            // game's children.
            var center = game.gameObject.AddComponent<Center>();
            // Center gets the Game reference, a two-material pillar and circle.
            center.game = game;
            center.pillar = Obj("pillar", center.transform);
            Rend(center.pillar, "pillarBottom", "pillarTop");
            center.circle = Obj("circle", center.transform);
            Rend(center.circle, "circleTop", "circleBottom");
            game.center = center;

            // The playing character is built directly under a "centerPlayer" parent rather than
            // copied from the Player template. It carries the tag Player, layer 9 and the same
            // collider and name tag.
            var centerPlayer = Obj("centerPlayer", game.transform);
            var playerGo = Obj("player", centerPlayer.transform);
            playerGo.tag = "Player";
            playerGo.layer = 9;
            Box(playerGo, Vector3.up * 0.5f, new Vector3(0.4f, 1, 0.4f));
            var player = playerGo.AddComponent<Player>();
            player.game = game;
            player.playerPseudo = Add<PlayerPseudo>("PlayerPseudo", playerGo.transform);
            player.playerPseudo.transform.localPosition = Vector3.up * 2.5f;
            player.playerPseudo.pseudoText = Label("pseudoText", player.playerPseudo.transform);
            var controller = playerGo.AddComponent<PlayerController>();
            controller.player = player;
            controller.game = game;
            // The controller gets the parent object as well as the player.
            controller.centerPlayer = centerPlayer;
            game.player = player;

            game.diamonds = Obj("Diamonds", game.transform).AddComponent<Diamonds>();
            game.diamonds.game = game;
            // Diamonds has a "target" child.
            game.diamonds.target = Obj("target", game.diamonds.transform);

            game.water = Obj("water", game.transform, Vector3.down * 3);
            game.water.tag = "Water";
            Rend(game.water, "water");
            // The water sits 3 below the game. Its trigger box is 100 wide and 1 high, spanning y
            // −3.5 to −2.5 under the game's origin, and it carries the tag Water.
            Box(game.water, Vector3.zero, new Vector3(100, 1, 100), true);

            // The game camera is 9 up and 11 back, pitched 30 degrees down. The park's camera
            // carries the same MainCamera tag.
            var camGo = Obj("Cam", root, new Vector3(0, 9, -11));
            camGo.tag = "MainCamera";
            camGo.transform.localEulerAngles = new Vector3(30, 0, 0);
            game.cam = camGo.AddComponent<Cam>();
            game.cam.game = game;
            game.cam.cam = camGo.AddComponent<Camera>();

            // The background has its own canvas object, separate from the UI root "Canvas".
            game.canvasBack = Obj("canvasBack", root).AddComponent<Canvas>();
            game.background = Add<Background>("Background", game.canvasBack.transform);
            game.background.game = game;
            game.background.image = game.background.gameObject.AddComponent<Image>();

            var canvas = Obj("Canvas", root).transform;
            game.backGroundEffect = Add<BackGroundEffect>("BackGroundEffect", canvas);
            game.backGroundEffect.bkgColor = Add<Image>("bkgColor", game.backGroundEffect.transform);
            // The colour overlay starts hidden.
            game.backGroundEffect.bkgColor.gameObject.SetActive(false);

            // Both menu builders need game to be set already.
            BuildMenu(canvas);
            BuildMenus(canvas);

            var diamonds = Add<DiamondsCounter>("DiamondsCounter", canvas);
            diamonds.tDiamons = Label("tDiamons", diamonds.transform);
            var level = Add<LevelCounter>("LevelCounter", canvas);
            level.game = game;
            level.tLevel = Label("tLevel", level.transform);
            level.tNumLevel = Label("tNumLevel", level.transform);

            // Each manager has its own top-level object in the game scene. AdsManager is later
            // shared with the park and with ButtonMoreDiamonds.
            game.adsManager = Obj("AdsManager", root).AddComponent<AdsManager>();
            game.inAppManager = Obj("InAppManager", root).AddComponent<InAppManager>();
            game.inAppManager.game = game;
            game.requestManager = Obj("RequestManager", root).AddComponent<RequestManager>();

            // Made without a label, because the script has its own "text" label.
            var more = Btn("ButtonMoreDiamonds", canvas);
            var moreScript = more.gameObject.AddComponent<ButtonMoreDiamonds>();
            moreScript.adsManager = game.adsManager;
            moreScript.button = more;
            moreScript.text = Label("text", more.transform);

            var gameUtils = Obj("GameUtils", root);
            var config = gameUtils.AddComponent<Config>();
            config.gameKey = "host-game";
            // This machine's setting: ad requests go to the code's local address.
            config.isDevMode = true;
            // Utils and Ads are linked both ways, and both read the same Config.
            var utils = gameUtils.AddComponent<SytaVex.GameUtils.Utils>();
            utils.config = config;
            game.ads = Add<Ads>("Ads", canvas);
            game.ads.config = config;
            game.ads.utils = utils;
            game.ads.button = Btn("bAd", game.ads.transform);
            game.ads.text = Label("tAd", game.ads.button.transform);
            utils.ads = game.ads;
        }

        void BuildMenu(Transform canvas)
        {
            var menu = Add<Menu>("Menu", canvas);
            menu.game = game;
            game.menu = menu;
            menu.buttons = Obj("buttons", menu.transform);
            // Six menu buttons sit under "buttons", and the alert mark is a child of bCustom.
            menu.bPlay = Btn("bPlay", menu.buttons.transform, "Play");
            menu.bCustom = Btn("bCustom", menu.buttons.transform, "Custom");
            menu.bChallenges = Btn("bChallenges", menu.buttons.transform, "Challenges");
            menu.bSetting = Btn("bSetting", menu.buttons.transform, "Settings");
            menu.bNoAds = Btn("bNoAds", menu.buttons.transform, "No Ads");
            menu.bPark = Btn("bPark", menu.buttons.transform, "Park");
            menu.iAlert = Add<Image>("iAlert", menu.bCustom.transform);

            var name = Add<NameInputField>("NameInputField", menu.transform);
            name.game = game;
            // The input field has two label children, one for the placeholder and one for the
            // name.
            name.inputField = Add<InputField>("inputField", name.transform);
            name.PlaceOlderPlayerName = Label("PlaceOlderPlayerName", name.inputField.transform);
            name.TextPlayerName = Label("TextPlayerName", name.inputField.transform);
            menu.nameInputField = name;
        }

        void BuildMenus(Transform canvas)
        {
            // Each menu gets Game and is stored on it. MenuCustom, MenuChallenges and MenuRevive
            // start hidden, and the others start visible.
            var menuGame = Add<MenuGame>("MenuGame", canvas);
            menuGame.game = game;
            menuGame.textSpeed = Label("textSpeed", menuGame.transform);
            menuGame.iPressToPlay = Add<Image>("iPressToPlay", menuGame.transform);
            menuGame.iPressToRun = Add<Image>("iPressToRun", menuGame.transform);
            game.menuGame = menuGame;

            var challenge = Add<MenuChallenge>("MenuChallenge", canvas);
            challenge.game = game;
            challenge.challenges = Obj("challenges", challenge.transform);
            challenge.rtChallenges = (RectTransform)challenge.challenges.transform;
            challenge.layout = Obj("layout", challenge.challenges.transform);
            challenge.bStart = Btn("bStart", challenge.transform, "Start");
            game.menuChallenge = challenge;

            var custom = Add<MenuCustom>("MenuCustom", canvas);
            custom.game = game;
            custom.gameObject.SetActive(false);
            custom.bBack = Btn("bBack", custom.transform, "Back");
            custom.bCharacters = Btn("bCharacters", custom.transform, "Characters");
            custom.bThemes = Btn("bThemes", custom.transform, "Themes");
            custom.characters = Add<Characters>("characters", custom.transform);
            custom.characters.game = game;
            custom.characters.contentScroll = Obj("contentScroll", custom.characters.transform);
            // One entry is copied from the MCCharacter template into the scroll area. It is given
            // the template's name again so that paths use the plain name.
            var randomCharacter = UnityEngine.Object.Instantiate(game.resourcesManager.MCCharacter, custom.characters.contentScroll.transform).GetComponent<Character>();
            randomCharacter.name = "MCCharacter";
            randomCharacter.game = game;
            custom.themes = Add<Themes>("themes", custom.transform);
            custom.themes.game = game;
            custom.themes.contentScroll = Obj("contentScroll", custom.themes.transform);
            // The theme list gets one MCTheme entry in the same way.
            var randomTheme = UnityEngine.Object.Instantiate(game.resourcesManager.MCTheme, custom.themes.contentScroll.transform).GetComponent<Theme>();
            randomTheme.name = "MCTheme";
            randomTheme.game = game;
            game.menuCustom = custom;

            var challenges = Add<MenuChallenges>("MenuChallenges", canvas);
            challenges.game = game;
            challenges.gameObject.SetActive(false);
            challenges.bBack = Btn("bBack", challenges.transform, "Back");
            challenges.contentScroll = Obj("contentScroll", challenges.transform);
            game.menuChallenges = challenges;

            var win = Add<MenuWin>("MenuWin", canvas);
            win.game = game;
            win.rankingText = Label("rankingText", win.transform);
            win.levelText = Label("levelText", win.transform);
            game.menuWin = win;

            var revive = Add<MenuRevive>("MenuRevive", canvas);
            revive.game = game;
            revive.gameObject.SetActive(false);
            revive.iProgressBar = Add<Image>("iProgressBar", revive.transform);
            revive.bRiveveRewardVideo = Btn("bRiveveRewardVideo", revive.transform, "Revive with a video");
            revive.bReviveLife = Btn("bReviveLife", revive.transform, "Use a life");
            revive.textLife = Label("textLife", revive.bReviveLife.transform);
            revive.bBuyLife = Btn("bBuyLife", revive.transform, "Buy lives");
            // The skip button is made without a label. Its image is stored first and its "Text"
            // label is added afterwards.
            revive.bSkip = Btn("bSkip", revive.transform);
            revive.iButtonSkip = revive.bSkip.image;
            Label("Text", revive.bSkip.transform, "Skip");
            game.menuRevive = revive;
        }

        void BuildPark()
        {
            // The park shares the manager and AdsManager from the game and links itself back as
            // game.park.
            var root = scenePark.transform;
            park = Obj("Park", root).AddComponent<Park>();
            park.sceneGame = sceneGame;
            park.scenePark = scenePark;
            park.resourcesManager = game.resourcesManager;
            park.adsManager = game.adsManager;
            game.park = park;

            var camGo = Obj("ParkCam", root);
            park.cam = camGo.AddComponent<ParkCam>();
            park.cam.park = park;
            // The camera script sits on the outer object. A child "cam" holds the camera, pitched
            // 45 degrees and tagged MainCamera.
            var camera = Obj("cam", camGo.transform);
            camera.tag = "MainCamera";
            camera.transform.localEulerAngles = new Vector3(45, 0, 0);
            park.cam.cam = camera.AddComponent<Camera>();

            park.characterController = Obj("ParkCharacterController", root).AddComponent<ParkCharacterController>();
            park.characterController.park = park;
            park.navMeshBaker = Obj("DynamicNavMeshBaker", root).AddComponent<DynamicNavMeshBaker>();

            // Both scenes have a root named "Canvas". With bBack under MenuCustom, MenuChallenges
            // and ParkMenu, a path such as "ParkMenu/bBack" is needed to pick one.
            var canvas = Obj("Canvas", root).transform;
            var menu = Add<ParkMenu>("ParkMenu", canvas);
            menu.park = park;
            menu.bBack = Btn("bBack", menu.transform, "Back");
            menu.bFocus = Btn("bFocus", menu.transform, "Focus");
            menu.bZoomPlus = Btn("bZoomPlus", menu.transform, "+");
            menu.bZoomMinus = Btn("bZoomMinus", menu.transform, "-");
            menu.bCharacterAdd = Btn("bCharacterAdd", menu.transform, "Add a visitor");
            // The visitor count label sits under bCharacterAdd, next to its "Text" label.
            menu.tNb = Label("tNb", menu.bCharacterAdd.transform);
            menu.bToboggan = Btn("bToboggan", menu.transform, "Toboggan");
            menu.bSwing = Btn("bSwing", menu.transform, "Swing");
            menu.bSandbox = Btn("bSandbox", menu.transform, "Sandbox");
            menu.bBadcule = Btn("bBadcule", menu.transform, "Seesaw");
            menu.bTurnstile = Btn("bTurnstile", menu.transform, "Turnstile");
            park.parkMenu = menu;

            var items = Add<ParkItemManager>("ParkItemManager", canvas);
            items.park = park;
            // The item manager is given only the Park and its Edit button.
            items.bEdit = Btn("bEdit", items.transform, "Edit");
            park.parkItemManager = items;
        }
    }
}
