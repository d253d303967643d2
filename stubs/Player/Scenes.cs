// Stand-in for the Unity player's scenes and prefabs: each is built in code as a plain tree of named
// objects with the components of ../shared/scenes.md, and blank placeholder art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    static class Scenes
    {
        // The level tabs, as the level selection scene holds them: file, rows, columns, start, empty
        // and goal slots, gold and silver turn counts, and the fog, missing door, portal and evil one events.
        static readonly (string file, int row, int column, int start, int empty, int goal, int gold, int silver, bool fog, bool door, bool portal, bool evil)[] Levels =
        {
            ("lvl1", 2, 2, 0, 1, 3, 2, 4, false, false, false, false),
            ("lvl2", 2, 2, 0, 2, 3, 2, 4, false, false, false, false),
            ("lvl3", 2, 3, 0, 3, 5, 3, 5, false, false, false, false),
            ("lvl4", 2, 3, 1, 4, 2, 5, 7, false, false, false, false),
            ("lvl5", 2, 3, 0, 1, 4, 4, 6, true, false, false, false),
            ("lvl6", 3, 3, 0, 7, 5, 6, 8, false, true, false, false),
            ("lvl7", 3, 3, 0, 1, 8, 5, 7, false, false, true, false),
            ("lvl8", 3, 3, 1, 4, 3, 6, 8, true, false, false, true),
            ("lvl9", 3, 3, 8, 2, 6, 6, 8, true, true, true, false),
            ("lvl10", 3, 3, 7, 1, 2, 7, 9, true, true, true, true),
        };

        internal static void Register(bool handphone)
        {
            Engine.RegisterScene("splash", Splash);
            Engine.RegisterScene("mainmenu", MainMenuScene);
            Engine.RegisterScene("levelselection", LevelSelection);
            Engine.RegisterScene("puzzlelevel", () => PuzzleLevel(handphone));
            foreach (string name in new[] { "EnemyDeathParticles", "DoorDisappearParticle", "DoorRestoreParticle", "teleporteffect", "cursebreak" })
                Engine.RegisterPrefab(name, () =>
                {
                    GameObject particle = Obj(name, tag: name);
                    particle.AddComponent<MeshRenderer>();
                    return particle;
                });
            for (int i = 0; i < 9; i++) Engine.RegisterPrefab("furnituredroom" + i, Room);
            Engine.RegisterPrefab("furnituredgoalroom", Room);
            Engine.RegisterPrefab("Ghost", Ghost);
            Engine.RegisterPrefab("footprint", Footprint);
        }

        // ---- building blocks ----

        static GameObject Obj(string name, GameObject parent = null, bool ui = false, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name, ui) { tag = tag };
            go.transform.Attach(parent ? parent.transform : null);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static GameObject Ui(string name, GameObject parent) => Obj(name, parent, true);

        static Text Label(string name, GameObject parent, string text = "")
        {
            Text t = Ui(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static GameObject Button(string name, GameObject parent, Action onClick)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>();
            // Unity's Button.onClick is a UnityEvent that gathers listeners through AddListener.
            // This stub's member takes one delegate by assignment, so assigning again replaces the
            // earlier handler.
            go.AddComponent<Button>().onClick = onClick;
            return go;
        }

        static Sprite[] Blanks(string name, int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i);
            return sprites;
        }

        static GameObject Camera(float z)
        {
            GameObject go = Obj("Main Camera", tag: "MainCamera", z: z);
            go.AddComponent<Camera>();
            return go;
        }

        static void Light() => Obj("Dynamic Light").AddComponent<Light>().intensity = 0;

        static BoxCollider Box(GameObject go, float size, bool trigger = true, float depth = 0)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(size, size, depth > 0 ? depth : size);
            box.isTrigger = trigger;
            return box;
        }

        // The options panel, the same in the main menu and the puzzle level.
        static GameObject Options(GameObject canvas, Action bgm, Action sfx)
        {
            GameObject panel = Ui("OptionMenu", canvas);
            panel.AddComponent<OptionMenu>();
            foreach (var (name, changed) in new[] { ("BGM", bgm), ("SGX", sfx) })
            {
                GameObject go = Ui(name, panel);
                var slider = go.AddComponent<Slider>();
                slider.maxValue = 100;
                // As with the buttons, the handler is assigned rather than added as a listener. It
                // is an Action, so it gets no slider value, whereas Unity's onValueChanged passes
                // the new float to its listeners.
                slider.onValueChanged = changed;
                go.AddComponent<SliderVolumeText>();
                Label("VolumeText", go);
            }
            GameObject mute = Ui("Mute", panel);
            mute.AddComponent<Toggle>();
            mute.AddComponent<MuteButtonScript>();
            GameObject full = Ui("FullScreen", panel);
            full.AddComponent<Toggle>();
            full.AddComponent<FullScreenOrVibrate>();
            Label("Label", full);
            return panel;
        }

        // ---- scenes ----

        static void Splash()
        {
            if (!GameObject.Find("GlobalOptions"))
            {
                GameObject global = Obj("GlobalOptions");
                var options = global.AddComponent<globaloptions>();
                // Unity's Texture has no public constructor, and cursors would be imported assets.
                // Here each texture, like each Sprite built in this file, is made from a name
                // alone.
                options.mousecursor = new Texture("cursor");
                options.mousecursorclickdown = new Texture("cursorclickdown");
                global.AddComponent<SoundManager>();
                // An empty list and an empty string, as Unity's serializer leaves them.
                global.AddComponent<AwardManager>().awardcontainer = new List<string>();
                options.RoomName = "";
            }
            Camera(-10);
            GameObject splash = Obj("splash");
            var sprite = splash.AddComponent<SpriteRenderer>();
            sprite.sprite = new Sprite("logo");
            sprite.color = new Color(1, 1, 1, 0);
            splash.AddComponent<splashscreen>().teamlogo = new Sprite("teamlogo");
        }

        static void MainMenuScene()
        {
            Camera(-20);
            Light();
            Obj("mansion").AddComponent<SpriteRenderer>().sprite = new Sprite("mansion");
            var menu = Obj("MainMenu").AddComponent<MainMenu>();
            menu.instructionpages = Blanks("howtoplay", 17);

            GameObject canvas = Ui("Canvas", null);
            Label("title", canvas);
            Button("PlayButton", canvas, menu.TriggerPlayMode);
            Button("OptionButton", canvas, menu.TriggerOptions);
            Button("CreditButton", canvas, menu.TriggerCredits);
            Button("HowButton", canvas, menu.TriggerHowToPlay);
            Button("QuitButton", canvas, menu.TriggerQuit);
            Button("SingleButton", canvas, menu.TriggerSingle);
            Button("MultiplayerButton", canvas, menu.TriggerMultiplayer);
            Button("QuickPlayButton", canvas, menu.TriggerQuickPlay);
            Button("CustomButton", canvas, menu.TriggerCustom);
            Button("CustomStartButton", canvas, menu.TriggerCustomPlay);
            Button("BackButton", canvas, menu.TriggerBack);
            GameObject input = Ui("InputField", canvas);
            input.AddComponent<Image>();
            input.AddComponent<InputField>().textComponent = Label("Text", input);
            Label("Credits", canvas, "Credits");
            GameObject how = Ui("Howtoplay", canvas);
            Ui("tut1", how).AddComponent<Image>();
            Button("leftbutton", how, menu.HowToPlay_LeftTrigger);
            Button("rightbutton", how, menu.HowToPlay_RightTrigger);
            Options(canvas, menu.OnVolumeChangeBGM, menu.OnVolumeChangeSFX);
            GameObject sure = Ui("Areyousure", canvas);
            Label("text", sure, "Are you sure?");
            Button("YesButton", sure, menu.TriggerQuitYes);
            Button("NoButton", sure, menu.TriggerQuitNo);
        }

        static void LevelSelection()
        {
            Camera(-10);
            Light();
            var selection = Obj("LevelSelection").AddComponent<levelselection>();
            GameObject canvas = Ui("Canvas", null);
            for (int n = 1; n <= Levels.Length + 1; n++)
            {
                bool random = n > Levels.Length;
                GameObject tab = Ui(random ? "RandomLevel" : "Level" + n, canvas);
                tab.AddComponent<Image>();
                var info = tab.AddComponent<leveltabinfo>();
                if (random)
                {
                    (info.leveldata, info.row, info.column) = ("random", 3, 3);
                    tab.AddComponent<Button>().onClick = () => selection.TriggerRandomLevelButton(info);
                    continue;
                }
                var l = Levels[n - 1];
                (info.leveldata, info.row, info.column, info.playerstartslot, info.emptyslotnumber, info.goalnumber) = (l.file, l.row, l.column, l.start, l.empty, l.goal);
                (info.goldaward, info.silveraward, info.level, info.CurrentLevel) = (l.gold, l.silver, n, n);
                (info.event_fog, info.event_missingdoor, info.event_portal, info.event_evilone) = (l.fog, l.door, l.portal, l.evil);
                for (int k = 1; k <= 3; k++) Ui("KeyAward" + k, tab).AddComponent<Image>();
                tab.AddComponent<Button>().onClick = () => selection.TriggerLevelButton(info);
            }
            Button("BackButton", canvas, selection.TriggerBack);
        }

        // Built in the order of scenes.md, so that NetworkScript wakes before roomsolver.
        static void PuzzleLevel(bool handphone)
        {
            Light();

            GameObject canvas = Ui("Canvas", null);
            var pause = canvas.AddComponent<PauseMenu>();
            GameObject turnImage = Ui("playerturnimage", canvas);
            turnImage.AddComponent<Image>();
            turnImage.AddComponent<PlayerTurnUI>().Archor = canvas;
            Label("TurnText", turnImage);
            Button("PauseButton", canvas, pause.TriggerPauseButton);
            Button("FastForwardButton", canvas, pause.TriggerFastForward);
            GameObject menu = Ui("PauseMenu", canvas);
            Ui("background", menu).AddComponent<Image>();
            Button("ResumeButton", menu, pause.TriggerResumeButton);
            Button("OptionButton", menu, pause.TriggerOptionButton);
            Button("QuitButton", menu, pause.TriggerQuitButton);
            Button("BackButton", Options(canvas, pause.OnVolumeChangeBGM, pause.OnVolumeChangeSFX), pause.TriggerBackButton);
            GameObject sure = Ui("Areyousure", canvas);
            Label("text", sure, "Quit to the main menu?");
            Button("QuitYesButton", sure, pause.TriggerQuitYesButton);
            Button("QuitNoButton", sure, pause.TriggerQuitNoButton);
            GameObject restart = Ui("AreyousureRestart", canvas);
            Label("text", restart, "Replay the level?");
            Button("RestartYesButton", restart, pause.TriggerReplayAcceptButton);
            Button("RestartNoButton", restart, pause.TriggerReplayCancelButton);
            GameObject keys = Ui("keyparent", canvas);
            for (int i = 1; i <= 3; i++) Ui("key" + i, keys).AddComponent<Image>().enabled = false;
            for (int i = 1; i <= 3; i++) Ui("particle" + i, keys);
            Button("RandomButton", keys, pause.TriggerRandomReplay);
            Button("ReplayButton", keys, pause.TriggerReplayButton);
            Button("LevelSelectionButton", keys, pause.TriggerLevelSelection);
            Button("NextLevelButton", keys, pause.TriggerNextLevel);
            Label("text", Ui("ErrorPanel", canvas), "Connection to the server is lost");
            Text timer = Label("Timer", canvas);
            timer.gameObject.AddComponent<RepositionScript>();
            GameObject bar = Ui("TimeBar", canvas);
            bar.AddComponent<Image>();
            bar.AddComponent<TimeTakenUI>();
            Label("TurnNumber", canvas).gameObject.AddComponent<TurnNumberUI>();
            Label("winfont", canvas);
            Label("goalroomwarning", canvas, "The goal room cannot turn");
            for (int i = 1; i <= 3; i++)
            {
                GameObject eventBar = Ui("eventbar" + i, canvas);
                Ui("depletebar", eventBar).AddComponent<Image>();
                Label("Text", eventBar);
                Ui("eventtypedisplay", eventBar).AddComponent<Image>();
            }
            GameObject loading = Ui("NowLoading", canvas);
            loading.AddComponent<NowLoadingScreen>();
            Ui("Background", loading).AddComponent<Image>();
            Label("NowLoadingText", loading, "Now Loading").gameObject.AddComponent<FlashingText>();
            GameObject turn = Ui("Turn", canvas);
            turn.AddComponent<Image>();
            turn.AddComponent<PlayersTurnScript>();
            Label("Text", turn);
            GameObject pending = Ui("PendingTurn", canvas);
            pending.AddComponent<pendinganimationscript>();
            for (int i = 1; i <= 7; i++) Label("char" + i, pending, "WAITING".Substring(i - 1, 1));
            GameObject tutorial = Ui("tutorial", canvas);
            var tutor = tutorial.AddComponent<tutorialscript>();
            (tutor.objectivesprite, tutor.translationruleset, tutor.rotationruleset) = (new Sprite("objective"), new Sprite("translationrules"), new Sprite("rotationrules"));
            (tutor.translationsprite, tutor.rotationsprite) = (Blanks("translation", 7), Blanks("rotation", 7));
            Ui("tutorialimage", tutorial).AddComponent<Image>();
            Label("tutorialcfm", Button("tutorialbutton", tutorial, tutor.disabletutorial));

            GameObject network = Obj("NetworkObject");
            network.AddComponent<NetworkScript>();
            network.AddComponent<ClientScript>();
            network.AddComponent<ServerScript>();
            network.AddComponent<NetworkView>();
            Obj("Player").AddComponent<PlayerActionsScript>().IsPlayerTurn = true;
            GameObject human = Obj("HumanAI", tag: "Player");
            human.AddComponent<playerscript>();
            Box(human, 0.5f);
            human.AddComponent<Animation>();
            GameObject evil = Obj("evilone", tag: "evilone");
            evil.AddComponent<evilonescript>();
            evil.AddComponent<EventScript>();
            Box(evil, 0.5f);
            Obj("particlemanagement").AddComponent<particlemanager>();
            Obj("3x3anchorpos", x: -5, y: 5, z: 1.4f);
            Obj("2x2anchorpos", x: -3.5f, y: 3.5f, z: 1.4f);
            Obj("2x3anchorpos", x: -5, y: 2.5f, z: 1.4f);
            Obj("crystalball").AddComponent<MeshRenderer>();
            // Unity's Animation.AddClip takes an AnimationClip and a name. This stub's takes the
            // clip name first, then a number.
            Obj("break").AddComponent<Animation>().AddClip("break", 1);

            GameObject debugText = Obj("DebugText");
            Obj("Debug1", debugText).AddComponent<TextMesh>();
            Obj("Debug2", debugText).AddComponent<TextMesh>();
            GameObject rotate = Obj("RotateUI");
            Box(Obj("RotateRight", rotate, x: 0.8f), 0.6f, false).gameObject.layer = 9;
            Box(Obj("RotateLeft", rotate, x: -0.8f), 0.6f, false).gameObject.layer = 9;
            Obj("Invalid").AddComponent<SpriteRenderer>().sprite = new Sprite("invalid");
            Obj("fastforwarddebug").AddComponent<MeshRenderer>();
            Obj("debug").AddComponent<debugscript>();
            Obj("GhostCreator", z: -4).AddComponent<GhostCreatorScript>();
            GameObject trail = Obj("FingerTrail");
            trail.AddComponent<TrailRenderer>();
            trail.AddComponent<FingerTrailScript>();

            GameObject camera = Camera(-12.6f);
            camera.AddComponent<globaldata>().UsingHandphone = handphone;
            camera.AddComponent<roomsolver>();
            var events = camera.AddComponent<EventManager>();
            (events.fogsprite, events.missingdoorsprite, events.evilonesprite, events.portalsprite) = (new Sprite("fog"), new Sprite("missingdoor"), new Sprite("evilone"), new Sprite("portal"));
            camera.AddComponent<camerascript>();
        }

        // ---- prefabs ----

        // One builder for every room: rooms are created turned by Euler(0,180,180), which maps
        // local (x, y, z) to world (x, -y, -z), so updoor sits at local -y.
        static GameObject Room()
        {
            GameObject room = Obj("furnitureroom", tag: "roomtype");
            room.layer = 8;
            room.AddComponent<roomdata>();
            room.AddComponent<EventScript>();
            Box(room, 3.4f, depth: 2);
            foreach (var (name, x, y) in new[] { ("updoor", 0f, -1.6f), ("rightdoor", 1.6f, 0f), ("downdoor", 0f, 1.6f), ("leftdoor", -1.6f, 0f) })
            {
                GameObject door = Obj(name, room, tag: "Door", x: x, y: y);
                Box(door, 0.4f);
                door.AddComponent<Animation>().AddClip("DOORACTION", 1);
                foreach (string part in new[] { "DoorFrame", "DoorHandle", "blackback" }) Obj(part, door).AddComponent<MeshRenderer>();
            }
            GameObject goal = Obj("goal", room, tag: "goalobj");
            Box(goal, 0.4f).enabled = false;
            goal.AddComponent<MeshRenderer>();
            goal.AddComponent<DisableRenderer>();
            GameObject fog = Obj("Fogcover", room);
            fog.AddComponent<MeshRenderer>();
            fog.SetActive(false);
            GameObject portal = Obj("portal", room, tag: "portal");
            Box(portal, 0.4f);
            portal.SetActive(false);
            GameObject furniture = Obj("furniture", room);
            furniture.AddComponent<MeshRenderer>();
            furniture.AddComponent<statichauntscript>();
            return room;
        }

        static GameObject Ghost()
        {
            GameObject ghost = Obj("Ghost", tag: "GhostHit");
            ghost.AddComponent<GhostScript>();
            Box(ghost, 1, false);
            Obj("Ghost", ghost).AddComponent<SkinnedMeshRenderer>().material.SetColor("_ColorTint", new Color(1, 1, 1, 0.6f));
            return ghost;
        }

        static GameObject Footprint()
        {
            GameObject print = Obj("footprint");
            print.AddComponent<SpriteRenderer>().sprite = new Sprite("footprint");
            print.AddComponent<footprintscript>();
            return print;
        }
    }
}
