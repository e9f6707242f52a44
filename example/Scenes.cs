/*
 * Builds in code what Unity would load from the project's scenes and prefabs: MenuScene, the game
 * scene (ArenaScene, and BombDefuseScene with the warmup, round timers and bomb) and its prefabs,
 * with the names, hierarchy and wiring that the scripts look up. Placeholders only: no art.
 */
using System.Reflection;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start registers one builder per scene with SceneManager. BuildGame fills the static prefab
/// fields at its top, and Player and Weapon read them further down, so that order must hold.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Sound and flash prefabs shared by the weapons of the player prefab; each game scene build
    /// replaces them.
    /// </summary>
    static GameObject muzzleFlash;
    static GameObject emptyClip;
    static GameObject awpShot;
    static GameObject localAwpShot;
    static GameObject rifleShot;

    public static void Start()
    {
        SceneManager.Register("MenuScene", BuildMenu);
        // The lambdas delay building until the scene is loaded, and both game scenes share
        // BuildGame, differing only in the bomb flag.
        SceneManager.Register("ArenaScene", () => BuildGame(false));
        SceneManager.Register("BombDefuseScene", () => BuildGame(true));
        SceneManager.LoadScene("MenuScene");
        // This frame runs Start on the menu's behaviours, among them Relay's DontDestroyOnLoad,
        // before the first command is read.
        Engine.Frame();
    }

    static GameObject Add(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the child's local position, rotation and scale, so positions set
            // later are relative to the parent.
            go.transform.SetParent(parent.transform, false);
        }
        // A null parent leaves a root object, and active false leaves the object built but
        // inactive.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        return Add(name, parent, active).AddComponent<T>();
    }

    static TextMeshProUGUI Label(string name, GameObject parent, string text, bool active = true)
    {
        var label = Add<TextMeshProUGUI>(name, parent, active);
        label.text = text;
        return label;
    }

    static Image Button(GameObject go, UnityAction onClick, bool menu = false)
    {
        // Menu buttons also get a collider and a CursorTrigger set to Hand, and the returned Image
        // lets callers tint the button.
        go.AddComponent<Button>().onClick.AddListener(onClick);
        if (menu)
        {
            go.AddComponent<BoxCollider>();
            go.AddComponent<CursorTrigger>().SetToThisCursor = CursorChanger.CursorType.Hand;
        }
        return go.AddComponent<Image>();
    }

    // What the scene file sets in a private [SerializeField].
    static void Set(object target, string field, object value)
    {
        // Only private instance fields declared on the target's own type are found, and an unknown
        // name gives null, so the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void BuildMenu()
    {
        // The NetworkManager object is a plain root, and Relay reads its UnityTransport when
        // hosting or joining.
        var manager = new GameObject("NetworkManager");
        manager.AddComponent<NetworkManager>();
        manager.AddComponent<UnityTransport>();
        var relay = Add<Relay>("Relay", null);

        var canvas = Add("MenuCanvas", null);
        var namePanel = Add("NamePanel", canvas);
        namePanel.AddComponent<BoxCollider>();
        // The name panel shows the arrow cursor, while menu buttons switch it to the hand.
        namePanel.AddComponent<CursorTrigger>().SetToThisCursor = CursorChanger.CursorType.Arrow;
        // MainMenu starts inactive, and the continue button holds both panels.
        var mainMenu = Add("MainMenu", canvas, false);
        var continueButton = Add<ContinueButton>("Continue", namePanel);
        continueButton.namePanel = namePanel;
        continueButton.mainMenuObjects = mainMenu;
        continueButton.textMeshPro = Add<Text>("NameInput", namePanel);
        continueButton.placeHolder = Add<Text>("Placeholder", namePanel);
        continueButton.placeHolder.text = "Enter your name...";
        Button(continueButton.gameObject, continueButton.OnClick, true);

        var mode = mainMenu.AddComponent<SelectGameMode>();
        mode.arenaImage = Button(Add("Arena", mainMenu), mode.OnArenaClick, true);
        mode.bombImage = Button(Add("Bomb", mainMenu), mode.OnBombClick, true);
        // The starting tints show Arena and Rifle as picked; for the weapons this is the state
        // OnRifleClick leaves.
        mode.bombImage.color = Color.gray;
        var weapon = mainMenu.AddComponent<SelectWeapon>();
        weapon.rifleImage = Button(Add("Rifle", mainMenu), weapon.OnRifleClick, true);
        weapon.awpImage = Button(Add("AWP", mainMenu), weapon.OnAwpClick, true);
        weapon.awpImage.color = Color.gray;
        Button(Add("Host", mainMenu), relay.CreateRelay, true);
        relay.joinCodeText = Add<Text>("JoinCode", mainMenu);
        // JoinRelay reads the JoinCode text added above, so a code is typed into JoinCode before
        // Join is clicked.
        Button(Add("Join", mainMenu), relay.JoinRelay, true);

        var sample = Add("DropdownSample", null);
        var dropdown = Add<DropdownSample>("Button", sample);
        Set(dropdown, "text", Label("Text", sample, ""));
        Set(dropdown, "dropdownWithoutPlaceholder", Add<TMP_Dropdown>("DropdownWithoutPlaceholder", sample));
        var withPlaceholder = Add<TMP_Dropdown>("DropdownWithPlaceholder", sample);
        // The second dropdown starts at value -1, unlike the first, and the sample's private
        // fields are wired through Set.
        withPlaceholder.value = -1;
        Set(dropdown, "dropdownWithPlaceholder", withPlaceholder);
        Button(dropdown.gameObject, dropdown.OnButtonClick, true);

        var changer = Add<CursorChanger>("CursorChanger", null);
        // Sprites follow the CursorType order, Arrow at 0 and Hand at 1, and the cursor starts as
        // the arrow.
        changer.cursorSprites = new[] { new Sprite { name = "ArrowCursor" }, new Sprite { name = "HandCursor" } };
        changer.cursorImage = Add<Image>("Cursor", changer.gameObject);
        changer.cursorImage.sprite = changer.cursorSprites[0];
        changer.cursorImage.gameObject.AddComponent<MoveToMousePosition>();
        changer.cursorImage.gameObject.AddComponent<HideMouseCursor>();
    }

    static void BuildGame(bool bombDefusal)
    {
        // Black is team 1's material and white team 2's, given both to the scene's PublicVariables
        // and to the player prefab.
        var black = new Material { name = "Black" };
        var white = new Material { name = "White" };
        // These prefabs must exist before Player runs below, because Weapon copies them into each
        // weapon.
        muzzleFlash = Engine.Prefab("MuzzleFlash");
        muzzleFlash.AddComponent<ParticleSystem>();
        emptyClip = Sound("EmptyClip");
        // Shots heard by all are networked and despawn after 3 seconds, while the local AWP shot
        // and the empty clip stay local.
        awpShot = Sound("AwpShot", 3);
        localAwpShot = Sound("LocalAwpShot");
        rifleShot = Sound("RifleShot", 3);

        // ServerEngine carries the NetworkObject, PublicVariables and ServerRpcs; the team buttons
        // point back at it, and bomb mode adds more components to it.
        var engine = Add("ServerEngine", null);
        engine.AddComponent<NetworkObject>();
        var vars = engine.AddComponent<PublicVariables>();
        var rpcs = engine.AddComponent<ServerRpcs>();
        vars.team1Material = black;
        vars.team2Material = white;
        vars.m_Player = Player(black, white);
        rpcs.rifleBullet = Bullet("RifleBullet", false);
        rpcs.awpBullet = Bullet("AwpBullet", true);
        rpcs.awpShootSoundObject = awpShot;
        rpcs.rifleBulletSound = rifleShot;
        rpcs.reloadSoundObject = Sound("AwpReload", 3, true);
        rpcs.rifleReloadSound = Sound("RifleReload", 3.5f, true);
        rpcs.explosionSound = Sound("Explosion");
        rpcs.awpImage = new Sprite { name = "AwpIcon" };
        rpcs.rifleImage = new Sprite { name = "RifleIcon" };
        // The kill feed prefab gets Killer, Weapon and Victim children.
        rpcs.killImage = Engine.Prefab("KillImage");
        Label("Killer", rpcs.killImage, "");
        Add<Image>("Weapon", rpcs.killImage);
        Label("Victim", rpcs.killImage, "");

        Add<Camera>("Camera", null);
        // The lobby camera is tagged MainCamera and enabled, while the player prefab's camera
        // starts disabled, so the stub's Camera.main returns this one until a player camera is
        // enabled.
        var lobbyCamera = Add("Main Camera", null);
        lobbyCamera.tag = "MainCamera";
        lobbyCamera.AddComponent<NetworkObject>();
        lobbyCamera.AddComponent<Camera>();
        lobbyCamera.AddComponent<CameraNetwork>();
        Add<Camera>("BombCamera", Add("Cameras", null));

        var canvas = Add("Canvas", null);
        vars.m_canvas = canvas;
        rpcs.canvas = canvas.transform;
        rpcs.hitScreen = Add<Image>("HitScreen", canvas).gameObject;
        // The hit screen starts as fully transparent red.
        rpcs.hitScreen.GetComponent<Image>().color = new Color(1, 0, 0, 0);
        rpcs.slider = Add<Slider>("Health", canvas);
        // rpcs.slider holds the component and rpcs.Slider its GameObject, whose Label child starts
        // at 100.
        rpcs.Slider = rpcs.slider.gameObject;
        rpcs.label = Label("Label", rpcs.Slider, "100").gameObject;
        for (int i = 1; i <= 4; i++)
        {
            // The four points labels are wired to no field, so they are reached only by the names
            // p1Points to p4Points.
            Label("p" + i + "Points", canvas, "0");
        }
        vars.m_blackAliveCountText = Label("BlackAlive", canvas, "0");
        vars.m_whiteAliveCountText = Label("WhiteAlive", canvas, "0");
        vars.m_team1RoundCountText = Label("BlackRounds", canvas, "0");
        vars.m_team2RoundCountText = Label("WhiteRounds", canvas, "0");
        vars.m_roundEndTextObject = Label("RoundEnd", canvas, "", false).gameObject;
        vars.gameCode = Label("GameCode", canvas, "");

        var teams = Add("TeamCanvas", null);
        var whiteTeam = Add<WhiteTeam>("White", teams);
        whiteTeam.m_Canvas = teams;
        whiteTeam.m_ServerEngine = engine;
        whiteTeam.playerCanvas = canvas;
        // Team buttons are not menu buttons, so they get no collider or cursor trigger.
        Button(whiteTeam.gameObject, whiteTeam.OnClick);
        var blackTeam = Add<BlackTeam>("Black", teams);
        blackTeam.m_Canvas = teams;
        blackTeam.m_ServerEngine = engine;
        blackTeam.playerCanvas = canvas;
        Button(blackTeam.gameObject, blackTeam.OnClick);

        foreach (var (side, z) in new[] { ("BlackSpawnPoints", 20f), ("WhiteSpawnPoints", -20f) })
        {
            var points = Add(side, null);
            for (int i = 1; i <= 3; i++)
            {
                // Each side gets three points at x 0, 4 and 8, height 1 (i = 3 gives 4*3-4 = 8),
                // the black ones at z 20 and the white ones at z -20.
                Add("SpawnPoint_" + i, points).transform.position = new Vector3(4 * i - 4, 1, z);
            }
        }

        var ground = Add<BoxCollider>("Ground", null);
        ground.gameObject.layer = LayerMask.NameToLayer("Ground");
        // A 0.2 high box centred at -0.1 spans y -0.2 to 0, so its top is the floor at y 0.
        ground.center = new Vector3(0, -0.1f, 0);
        ground.size = new Vector3(100, 0.2f, 100);
        if (!bombDefusal)
        {
            // ArenaScene stops here; the rest builds the bomb mode's timers, defuse bar and bomb.
            return;
        }

        var networkBomb = engine.AddComponent<NetworkBomb>();
        var warmup = engine.AddComponent<Warmup>();
        var roundStart = engine.AddComponent<RoundStartTimer>();
        // Timer labels start hidden, and each is shared by ServerRpcs and the timer component that
        // shows it.
        rpcs.warmupTimerText = Label("WarmupTimer", canvas, "", false);
        warmup.roundStartTimer = rpcs.warmupTimerText.gameObject;
        rpcs.timerText = Label("RoundStartTimer", canvas, "", false);
        roundStart.roundStartTimer = rpcs.timerText.gameObject;
        networkBomb.timerText = Label("BombTimer", canvas, "", false);
        var barBackground = Add<Image>("DefuseBarBackground", canvas).gameObject;
        var bar = Add<Image>("DefuseBar", barBackground).gameObject;
        var bomb = Add("Bomb", null);
        // The bomb sits at z -17, 3 units in front of the white spawn line at z -20.
        bomb.transform.position = new Vector3(0, 1, -17);
        rpcs.bombTransform = bomb.transform;
        // One AudioSource on the bomb is shared by ServerRpcs, NetworkBomb and RoundStartTimer.
        rpcs.bombAudio = networkBomb.bombAudio = roundStart.bombAudio = bomb.AddComponent<AudioSource>();
        var bombScript = bomb.AddComponent<BombScript>();
        bombScript.networkBomb = networkBomb;
        var defuse = bomb.AddComponent<Defuse>();
        defuse.bomb = bomb;
        defuse.offset = 0.9f;
        defuse.distance = 4;
        defuse.bombScript = bombScript;
        defuse.defuseBar = bar;
        defuse.defuseBarBackground = barBackground;
        defuse.serverRpcs = rpcs;
    }

    // A sound that plays as it appears; networked ones go after their delay.
    static GameObject Sound(string name, float despawnDelay = 0, bool reload = false)
    {
        var sound = Engine.Prefab(name);
        sound.AddComponent<AudioSource>().playOnAwake = true;
        // With a delay of 0 the sound stays a local prefab. A positive delay makes it networked,
        // with ReloadSound and the ReloadSound tag for reloads and NetworkSound otherwise, plus a
        // DespawnObject that holds the delay.
        if (despawnDelay > 0)
        {
            sound.AddComponent<NetworkObject>();
            if (reload)
            {
                sound.tag = "ReloadSound";
                sound.AddComponent<ReloadSound>();
            }
            else
            {
                sound.AddComponent<NetworkSound>();
            }
            sound.AddComponent<DespawnObject>().delay = despawnDelay;
        }
        return sound;
    }

    static GameObject Bullet(string name, bool awp)
    {
        var bullet = Engine.Prefab(name);
        // Both bullet prefabs are tagged bullet and carry opposite awp and rifle flags plus a
        // matching bulletType string, AWP or Rifle.
        bullet.tag = "bullet";
        bullet.AddComponent<NetworkObject>();
        var projectile = bullet.AddComponent<Projectile>();
        projectile.awpBullet = awp;
        projectile.rifleBullet = !awp;
        projectile.bulletType = awp ? "AWP" : "Rifle";
        projectile.laserLineRenderer = bullet.AddComponent<LineRenderer>();
        bullet.AddComponent<AudioSource>();
        bullet.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
        return bullet;
    }

    static GameObject Player(Material black, Material white)
    {
        var player = Engine.Prefab("Player");
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<NetworkObject>();
        var vars = player.AddComponent<PlayerVariables>();
        vars.team1Material = black;
        vars.team2Material = white;
        player.AddComponent<OnBulletHit>().KillSound = Sound("KillSound");
        // The controller starts disabled on the prefab.
        player.AddComponent<FirstPersonController>().enabled = false;
        player.AddComponent<MeshRenderer>().material = new Material { name = "Grey" };
        player.AddComponent<CapsuleCollider>();

        // CameraRoot must stay the player's first child, because FirstPersonController tilts
        // transform.GetChild(0). It sits 0.6 above the player's origin.
        var cameraRoot = Add("CameraRoot", player);
        cameraRoot.transform.localPosition = new Vector3(0, 0.6f, 0);
        // The camera object starts inactive with its Camera and AudioListener disabled, and it
        // shares the MainCamera tag with the lobby camera.
        var camera = Add<Camera>("PlayerCamera", cameraRoot, false);
        camera.enabled = false;
        camera.fieldOfView = 90;
        camera.gameObject.tag = "MainCamera";
        camera.gameObject.AddComponent<AudioListener>().enabled = false;
        var recoil = camera.gameObject.AddComponent<Recoil>();
        recoil.recoilX = -2;
        recoil.recoilY = 2;
        recoil.recoilZ = 0.35f;
        recoil.snappiness = 6;
        recoil.returnSpeed = 2;
        // Crosshair and Hud start inactive, and Scope is hidden inside the crosshair.
        var crosshair = Add("Crosshair", camera.gameObject, false);
        Add<Image>("Cross", crosshair);
        Add<Image>("Dot", crosshair);
        Add<Image>("Scope", crosshair, false);
        var hud = Add("Hud", camera.gameObject, false);
        var counter = Add("Counter", Add("Ammo", hud));
        var current = Label("Current", counter, "");
        Label("Slash", counter, "/");
        var total = Label("Total", counter, "");
        Add<Image>("WeaponIcon", hud);
        var weapons = Add("Weapons", camera.gameObject);
        Add("Hands", weapons);
        // Both weapons write to the same Current and Total labels under Hud/Ammo/Counter.
        Weapon("Rifle", weapons, false, current, total);
        Weapon("AWP", weapons, true, current, total);

        Add("Body", player);
        Add<PlayerName>("NameTag", player, false).gameObject.AddComponent<TextMeshProUGUI>();
        Add<AudioSource>("KillSound", player);
        Add<AudioSource>("HeadShotSound", player);
        // These rifle and awp objects on the player are separate from the Weapon objects under the
        // camera.
        vars.rifle = Add("rifle", player, false);
        vars.awp = Add("awp", player, false);
        return player;
    }

    static void Weapon(string name, GameObject holder, bool awp, TextMeshProUGUI current, TextMeshProUGUI total)
    {
        // Weapons start inactive. The Animator gets its idle state, and the stub names the clip
        // after the text that follows the last dot, GunIdle or RifleIdle.
        var weapon = Add<Weapon>(name, holder, false);
        weapon.AWP = awp;
        weapon.Rifle = !awp;
        weapon.currentAmmoText = current;
        weapon.totalAmmoText = total;
        weapon.gameObject.AddComponent<Animator>().Play(awp ? "Base Layer.GunIdle" : "Base Layer.RifleIdle");
        for (int i = 1; i <= 4; i++)
        {
            Add<MeshRenderer>("Part" + i, weapon.gameObject);
        }
        weapon.socket = Add("Socket", weapon.gameObject);
        weapon.flashLight = Add("FlashLight", weapon.gameObject, false);
        // These come from the static fields set in BuildGame; the AWP gets the local shot prefab
        // and the rifle the networked one.
        weapon.prefabFlashParticles = muzzleFlash;
        weapon.emptyClipSoundObject = emptyClip;
        weapon.awpShootSoundObject = localAwpShot;
        weapon.rifleShootSoundObject = rifleShot;
    }
}
