/*
 * Assembles a whole match scene in code. It clears static state left by an earlier build, creates
 * a room with two players on teams 1 and 2, and registers the soldier, bullet and bomb templates
 * by name with PhotonNetwork. It then builds the touch controls, room, HUD, four vehicles and menu
 * objects. Every root object is created switched off and only recorded with the active state it
 * should have; Build switches them all at once after wiring, and only then spawns the two
 * soldiers. Templates and effects hang under the inactive "_Prefabs" root, so they never become
 * active themselves. Some builders look up objects made by earlier ones, so the call order in
 * Build matters.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Builds in code the scene that the engine's editor would have held: the match room, its HUD, the
/// soldier prefab, the vehicles, the menus and the touch controls, every field wired as the
/// scripts expect. Objects whose names the scripts look up keep those names.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Each root object paired with the active state it should end up with. Obj fills it and Build
    /// applies it in one pass at the end. It is cleared at the start of Build so a rebuild never
    /// touches objects from the previous scene.
    /// </summary>
    static List<KeyValuePair<GameObject, bool>> roots = new List<KeyValuePair<GameObject, bool>>();
    /// <summary>
    /// The "_Prefabs" root of the current build. Templates and effects are parented here and stay
    /// inactive because this root is recorded as inactive.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// mode is stored as the room's GameMode property; Program passes "TDM" when no mode is given.
    /// </summary>
    public static void Build(string mode)
    {
        // Static state from a previous build is reset first, so calling Build again (the restart
        // command) starts from an empty network, fresh service events and no current camera.
        Host.Reset();
        PhotonNetwork.Reset();
        UM_GameServiceManager.ResetEvents();
        RoomNGUI_Controller.currentCamera = null;
        roots.Clear();

        PhotonNetwork.room = new Room("WW2 Room");
        PhotonNetwork.room.customProperties["GameMode"] = mode;
        // Both players exist before any object is built, but their soldiers are only created at
        // the end, once the scene is active.
        PhotonPlayer delta = AddPlayer(2, "Player2", 1);
        PhotonPlayer bravo = AddPlayer(3, "Player3", 2);

        // Must exist before any builder that calls Effect or TeamRow or parents a template to
        // prefabs, since they all use this field.
        prefabs = Obj("_Prefabs", null, false);
        // Registered under the name that InstantiateFor asks for at the end of Build.
        PhotonNetwork.prefabs["Player"] = BuildSoldier();
        PhotonNetwork.prefabs["Bullet"] = BuildBullet();
        PhotonNetwork.prefabs["Bomb"] = BuildBomb();

        Obj("_ReferencePoints", null);
        GameObject rtcCamera = Obj("RTCMain Camera", null);
        RTCCamera rtc = rtcCamera.AddComponent<RTCCamera>();
        // The tank camera is created inactive under the RTC camera and handed to BuildTank, which
        // stores it on the gun controller.
        rtc.tankCamera = Obj("TankCamera", rtcCamera, false);
        rtc.tankCamera.AddComponent<Camera>();

        // Order matters. The touch controller must exist before BuildHud and BuildMenus look it up
        // by name, and the room must be built before the HUD, which keeps its RoomController.
        BuildTouchController();
        GameObject room = BuildRoom();
        BuildHud(room.GetComponent<RoomController>());
        BuildTank(rtc.tankCamera);
        BuildPlane();
        BuildTurret();
        BuildZeppelin();
        BuildMenus();

        // Roots are only switched on here, after every field is wired, so anything a script does
        // when its object becomes active sees a complete scene; "_Prefabs" stays off.
        foreach (KeyValuePair<GameObject, bool> root in roots) root.Key.SetActive(root.Value);
        // Player 2 (team 1) spawns at (6, 0, -6) and player 3 (team 2) at (-6, 0, -6), both from
        // the "Player" template.
        PhotonNetwork.InstantiateFor(delta, "Player", new Vector3(6, 0, -6), Quaternion.identity);
        PhotonNetwork.InstantiateFor(bravo, "Player", new Vector3(-6, 0, -6), Quaternion.identity);
    }

    /// <summary>
    /// Adds a player with the given id, name and team to PhotonNetwork's player list, with kills,
    /// deaths and ping at 0 and PlayerHP at 100.
    /// </summary>
    static PhotonPlayer AddPlayer(int id, string name, int team)
    {
        PhotonPlayer p = new PhotonPlayer(id, name);
        p.SetCustomProperties(new Hashtable { { "Team", team }, { "Kills", 0 }, { "Deaths", 0 }, { "Ping", 0 }, { "PlayerHP", 100 } });
        PhotonNetwork.players.Add(p);
        return p;
    }

    /// <summary>
    /// With no parent the object is kept inactive and registered in roots, so Build can apply
    /// active later. With a parent it gets active directly, though it only shows once every
    /// ancestor is active. A null tag leaves the default tag.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent, bool active = true, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(new KeyValuePair<GameObject, bool>(go, active));
        }
        else
        {
            go.transform.parent = parent.transform;
            go.SetActive(active);
        }
        return go;
    }

    /// <summary>
    /// Sets the world position, not the local one, so the coordinates builders pass for children
    /// are absolute. For example, a gun at (0, 2, 12) on a tank at (0, 0, 12) sits 2 units above
    /// it.
    /// </summary>
    static GameObject Place(GameObject go, float x, float y, float z)
    {
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Makes a child object called name and adds a T to it; the component is returned, not the
    /// object.
    /// </summary>
    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Collider AddCollider(GameObject go, float radius)
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        return c;
    }

    /// <summary>
    /// Writes a non-public instance field by reflection. The field must be declared on the object's
    /// own runtime type, since private fields of a base class are not found. If GetField finds none
    /// it returns null, and SetValue then throws a NullReferenceException that stops Build.
    /// </summary>
    static void SetPrivate(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Creates a new asset object of type T whose only set value is its name. Each call gives a
    /// separate instance, so the eight streak clips are distinct objects.
    /// </summary>
    static T Asset<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// Effects are children of the inactive "_Prefabs" root, so they exist as templates but are
    /// never active in the scene.
    /// </summary>
    static GameObject Effect(string name)
    {
        return Obj(name, prefabs);
    }

    /// <summary>
    /// Builds the soldier template under "_Prefabs", tagged "Player"; live soldiers come from
    /// InstantiateFor at the end of Build.
    /// </summary>
    static GameObject BuildSoldier()
    {
        GameObject p = Obj("Player", prefabs, true, "Player");
        p.AddComponent<PhotonView>();
        p.AddComponent<CharacterController>().radius = 0.5f;
        PlayerNetwork network = p.AddComponent<PlayerNetwork>();
        FPSController fps = p.AddComponent<FPSController>();
        // The first-person view and the camera both sit 1.7 units up. The weapon script becomes
        // the current weapon and starts with Pistol45: 7 rounds a clip and 21 in reserve, the same
        // figures as the Pistol45 entry in the buy menu.
        GameObject view = Place(Obj("FirstPersonView", p), 0, 1.7f, 0);
        view.AddComponent<PlayerWeapons>().currentSelectedWeapon = view.AddComponent<WeaponScript>();
        view.GetComponent<WeaponScript>().Equip(new PlayerWeapons.WeaponSet { weaponName = "Pistol45", clipSize = 7, maxReserve = 21 });
        GameObject cam = Place(Obj("PlayerCamera", p), 0, 1.7f, 0);
        cam.AddComponent<Camera>();
        // GunCamera is a child of PlayerCamera with a 40 degree field of view. It is looked up by
        // name again so the GunCamera script goes on the same object.
        Add<Camera>(cam, "GunCamera").fieldOfView = 40f;
        cam.transform.Find("GunCamera").gameObject.AddComponent<GunCamera>();
        fps.firstPersonView = view.transform;
        fps.playerCamera = cam.transform;
        PlayerTankManager tank = p.AddComponent<PlayerTankManager>();
        PlayerPlaneManager plane = p.AddComponent<PlayerPlaneManager>();
        PlayerTurrentManager turret = p.AddComponent<PlayerTurrentManager>();
        // One Enter texture instance and one Leave texture instance are each shared by the three
        // vehicle managers.
        tank.actionImg = plane.actionImg = turret.actionImg = Asset<Texture2D>("img_Enter");
        tank.leaveImg = plane.leaveImg = turret.leaveImg = Asset<Texture2D>("img_Leave");
        PlayerUIManager ui = p.AddComponent<PlayerUIManager>();
        ui.uiWindow = Place(Obj("NamePlate", p), 0, 2.5f, 0);
        ui.lbl_name = Add<UILabel>(ui.uiWindow, "lbl_name");
        ui.lbl_health = Add<UILabel>(ui.uiWindow, "lbl_health");
        ui.healthBar = Obj("healthBar", ui.uiWindow);
        ui.rankIcon = Add<UISprite>(ui.uiWindow, "rankIcon");
        ThrowBomb bomb = p.AddComponent<ThrowBomb>();
        bomb.camObj = cam.transform;
        bomb.bombSFX = Asset<AudioClip>("sfx_Bomb");
        StreakManager streak = p.AddComponent<StreakManager>();
        streak.firstblood = Asset<AudioClip>("firstblood");
        streak.doublekill = Asset<AudioClip>("doublekill");
        streak.tripplekill = Asset<AudioClip>("tripplekill");
        streak.rampage = Asset<AudioClip>("rampage");
        streak.megakill = Asset<AudioClip>("megakill");
        streak.godlike = Asset<AudioClip>("godlike");
        streak.dominating = Asset<AudioClip>("dominating");
        streak.unstoppable = Asset<AudioClip>("unstoppable");
        streak.audioSource = p.AddComponent<AudioSource>();
        p.AddComponent<PlayerRPCS>();
        // Five behaviours go to PlayerNetwork as its local scripts; PlayerUIManager, StreakManager
        // and PlayerRPCS are not in this list.
        network.localScripts = new MonoBehaviour[] { fps, tank, plane, turret, bomb };
        // A child tagged "Body" carries a radius 1 sphere collider 1 unit up; the Parachute child
        // starts inactive 3 units up.
        GameObject son = Place(Obj("son", p, true, "Body"), 0, 1f, 0);
        AddCollider(son, 1f);
        Place(Obj("Parachute", p, false), 0, 3f, 0);
        return p;
    }

    /// <summary>
    /// Bullet template: gravity off, a 0.2 radius collider, 40 damage and an explosion effect kept
    /// under "_Prefabs".
    /// </summary>
    static GameObject BuildBullet()
    {
        GameObject b = Obj("Bullet", prefabs);
        b.AddComponent<Rigidbody>().useGravity = false;
        AddCollider(b, 0.2f);
        b.AddComponent<PhotonView>();
        BulletNetworkManager shell = b.AddComponent<BulletNetworkManager>();
        shell.explosionPrefab = Effect("fx_Explosion");
        shell.damage = 40;
        return b;
    }

    /// <summary>
    /// Bomb template: unlike the bullet its rigidbody keeps gravity, and it has no script beyond
    /// PhotonView.
    /// </summary>
    static GameObject BuildBomb()
    {
        GameObject b = Obj("Bomb", prefabs);
        b.AddComponent<Rigidbody>();
        AddCollider(b, 0.2f);
        b.AddComponent<PhotonView>();
        return b;
    }

    /// <summary>
    /// Builds the "TouchController" root with six layout boxes and the named zones and sticks.
    /// </summary>
    static void BuildTouchController()
    {
        GameObject go = Obj("TouchController", null);
        TouchController tc = go.AddComponent<TouchController>();
        string[] boxes = { "Full-Screen", "Left-Half", "Right-Half", "Top-Half", "Bottom-Left-Qrtr", "Bottom-Right-Qrtr" };
        // Every box covers the full screen (0, 0 to 1, 1) anchored bottom-left, whatever its name.
        // Controls refer to boxes by index, so 4 is "Bottom-Left-Qrtr" and 5 is
        // "Bottom-Right-Qrtr". The loop writes into the fixed array of six that TouchController
        // creates, so a seventh name would throw.
        for (int i = 0; i < boxes.Length; i++)
            tc.layoutBoxes[i] = new TouchController.LayoutBox(boxes[i], 0f, 0f, 1f, 1f, TouchController.LayoutAnchor.BOTTOM_LEFT);
        // All eight zones use box 5. Drive starts disabled with its GUI off, and CFInput counts
        // the K key only while the Drive zone is enabled and not hidden.
        foreach (string zone in new[] { "Drive", "changeWeapon", "Throw", "Jump", "Reload", "Aim", "Fire", "FireLeft" })
        {
            TouchZone z = Add<TouchZone>(go, zone);
            z.layoutBox = 5;
            if (zone == "Drive") { z.Disable(); z.DisableGUI(); }
        }
        // Walk uses box 4 and starts enabled; PlaneGas and PlaneRudder use box 5 and start
        // disabled with their GUI off.
        foreach (string stick in new[] { "Walk", "PlaneGas", "PlaneRudder" })
        {
            TouchStick s = Add<TouchStick>(go, stick);
            s.layoutBox = stick == "Walk" ? 4 : 5;
            if (stick != "Walk") { s.Disable(); s.DisableGUI(); }
        }
    }

    /// <summary>
    /// Builds the room root, holding the buy menu lists and a RoomController with its spawn and buy
    /// points.
    /// </summary>
    static GameObject BuildRoom()
    {
        GameObject go = Obj("RoomController", null);
        BuyMenu bm = go.AddComponent<BuyMenu>();
        // primary and primaryPrices are paired by index and must have the same length; for
        // example, "MP40" at index 3 costs 600. Every primary gets a 30-round clip and 90 in
        // reserve.
        string[] primary = { "Garand", "Trenchgun", "SMG", "MP40", "Springfield", "MG42", "FG42" };
        int[] primaryPrices = { 300, 400, 500, 600, 700, 900, 1000 };
        for (int i = 0; i < primary.Length; i++) bm.primaryWeaponsTmp.Add(Weapon(primary[i], primaryPrices[i], 30, 90));
        bm.secondaryWeaponsTmp.Add(Weapon("Pistol45", 100, 7, 21));
        bm.secondaryWeaponsTmp.Add(Weapon("Luger", 150, 8, 24));
        // The knife has a clip of 1 and no reserve.
        bm.specialWeaponsTmp.Add(Weapon("KNIFE", 50, 1, 0));
        RoomController rc = go.AddComponent<RoomController>();
        rc.spawnPoint = Obj("SpawnPoint", go).transform;
        rc.buySpot = Obj("BuySpot", go).transform;
        return go;
    }

    static PlayerWeapons.WeaponSet Weapon(string name, int price, int clip, int reserve)
    {
        return new PlayerWeapons.WeaponSet { weaponName = name, weaponCost = price, clipSize = clip, maxReserve = reserve };
    }

    /// <summary>
    /// Wires every HUD field of RoomNGUI_Controller; rc is the RoomController from BuildRoom.
    /// </summary>
    static void BuildHud(RoomController rc)
    {
        GameObject go = Obj("RoomNGUI_Controller", null);
        RoomNGUI_Controller ui = go.AddComponent<RoomNGUI_Controller>();
        // Chat is present but starts disabled.
        go.AddComponent<MultiplayerChat>().enabled = false;
        GameObject roomCam = Obj("RoomCamera", go);
        roomCam.AddComponent<Camera>();
        ui.cache_currentCam = roomCam;
        // The pause and armory screens start hidden and the gameplay screen shown. Children
        // created under a hidden screen are active themselves, so showing the screen shows them
        // all.
        ui.pauseScreen = Obj("pauseScreen", go, false);
        ui.armoryScreen = Obj("armoryScreen", go, false);
        ui.gamePlayScreen = Obj("gamePlayScreen", go);
        ui.menu_tdm = Obj("menu_tdm", ui.pauseScreen);
        ui.menu_ffa = Obj("menu_ffa", ui.pauseScreen);
        ui.scroll_tdm = Obj("scroll_tdm", ui.pauseScreen);
        ui.scroll_ffa = Obj("scroll_ffa", ui.pauseScreen);
        ui.board_TDM = Obj("board_TDM", ui.pauseScreen);
        ui.board_DM = Obj("board_DM", ui.pauseScreen);
        ui.btn_Close = Obj("btn_Close", ui.pauseScreen);
        ui.btn_AlphaClose = Obj("btn_AlphaClose", ui.pauseScreen);
        ui.lbl_GameMode = Add<UILabel>(ui.pauseScreen, "lbl_GameMode");
        ui.lbl_RoomName = Add<UILabel>(ui.pauseScreen, "lbl_RoomName");
        ui.delta_scroll = Obj("delta_scroll", ui.scroll_tdm);
        ui.bravo_scroll = Obj("bravo_scroll", ui.scroll_tdm);
        ui.dm_scroll = Obj("dm_scroll", ui.scroll_ffa);
        ui.delta_grid = Obj("delta_grid", ui.delta_scroll);
        ui.bravo_grid = Obj("bravo_grid", ui.bravo_scroll);
        ui.dm_grid = Obj("dm_grid", ui.dm_scroll);
        // Scoreboard rows are templates under "_Prefabs", each with name, kills, deaths and ping
        // labels.
        ui.delta_scroll_player = TeamRow("delta_scroll_player");
        ui.bravo_scroll_player = TeamRow("bravo_scroll_player");
        ui.dm_scroll_player = TeamRow("dm_scroll_player");
        GameObject hud = ui.gamePlayScreen;
        ui.lbl_Fps = Add<UILabel>(hud, "lbl_Fps");
        ui.lbl_Time = Add<UILabel>(hud, "lbl_Time");
        ui.lbl_Money = Add<UILabel>(hud, "lbl_Money");
        ui.lbl_Health = Add<UILabel>(hud, "lbl_Health");
        ui.lbl_Ammo = Add<UILabel>(hud, "lbl_Ammo");
        // The respawn hint hangs on the controller root, not on gamePlayScreen, so hiding the
        // gameplay screen leaves it alone.
        ui.lbl_hint_Respawn = Add<UILabel>(go, "lbl_hint_Respawn");
        ui.lbl_SwatPoint = Add<UILabel>(hud, "lbl_SwatPoint");
        ui.lbl_ChaosPoint = Add<UILabel>(hud, "lbl_ChaosPoint");
        ui.lbl_Rating = Add<UILabel>(hud, "lbl_Rating");
        ui.lbl_leadingPlayer = Add<UILabel>(hud, "lbl_leadingPlayer");
        ui.barHealth = Obj("barHealth", hud);
        ui.btnArmory = Obj("btnArmory", hud);
        // The scope starts hidden, as do the vehicle panel and the plane throttle below.
        ui.sniperScope = Obj("sniperScope", hud, false);
        ui.lbl_armoryMoney = Add<UILabel>(ui.armoryScreen, "lbl_armoryMoney");
        ui.primary_Screen = Obj("primary_Screen", ui.armoryScreen);
        // Of the three armory pages, only the primary one starts shown.
        ui.secondary_Screen = Obj("secondary_Screen", ui.armoryScreen, false);
        ui.special_Screen = Obj("special_Screen", ui.armoryScreen, false);
        ui.report_scroll = Obj("report_scroll", hud);
        ui.report_grid = Obj("report_grid", ui.report_scroll);
        // The report line template lives under "_Prefabs" with a single UILabel.
        ui.report_prefab = Obj("report_prefab", prefabs);
        ui.report_prefab.AddComponent<UILabel>();
        ui.vehicleUI = Obj("vehicleUI", hud, false);
        ui.img_Vehicle = Add<UISprite>(ui.vehicleUI, "img_Vehicle");
        ui.lbl_VehicleHealth = Add<UILabel>(ui.vehicleUI, "lbl_VehicleHealth");
        ui.vehicleHealthBar = Obj("vehicleHealthBar", ui.vehicleUI);
        ui.planeThrottle = Obj("planeThrottle", hud, false);
        ui.lbl_PlaneThrottle = Add<UILabel>(ui.planeThrottle, "lbl_PlaneThrottle");
        ui.isMobile = true;
        // BuildTouchController must already have run for this lookup to find the object; its root
        // is still inactive at this point.
        ui.joystick = GameObject.FindAny("TouchController");
        ui.rc = rc;
    }

    static GameObject TeamRow(string name)
    {
        GameObject row = Obj(name, prefabs);
        foreach (string label in new[] { "name", "kills", "deaths", "ping" }) Add<UILabel>(row, label);
        return row;
    }

    /// <summary>
    /// Adds a VehicleUIManager whose hidden name plate sits 4 units above the vehicle in local
    /// space. The plate holds name and health labels, a health bar and a rank icon, and healthScale
    /// starts at one.
    /// </summary>
    static VehicleUIManager Nameplate(GameObject vehicle)
    {
        VehicleUIManager ui = vehicle.AddComponent<VehicleUIManager>();
        ui.uiWindow = Obj("NamePlate", vehicle, false);
        ui.uiWindow.transform.localPosition = new Vector3(0, 4f, 0);
        ui.lbl_name = Add<UILabel>(ui.uiWindow, "lbl_name");
        ui.lbl_health = Add<UILabel>(ui.uiWindow, "lbl_health");
        ui.healthBar = Obj("healthBar", ui.uiWindow);
        ui.rankIcon = Add<UISprite>(ui.uiWindow, "rankIcon");
        ui.healthScale = Vector3.one;
        return ui;
    }

    static void BuildTank(GameObject tankCamera)
    {
        // The tank stands at (0, 0, 12). The root is tagged "TankView", while its collider child
        // "Body" is tagged "Tank". Input and hit scripts start disabled.
        GameObject t = Place(Obj("Tank", null, true, "TankView"), 0, 0, 12);
        t.AddComponent<PhotonView>();
        t.AddComponent<Rigidbody>().useGravity = false;
        t.AddComponent<RTCTankController>();
        TankDriver driver = t.AddComponent<TankDriver>();
        t.AddComponent<TankInput>().enabled = false;
        TankHitPlayer hit = t.AddComponent<TankHitPlayer>();
        hit.enabled = false;
        // killRpm is private, so it is set to 1500 by reflection.
        SetPrivate(hit, "killRpm", 1500f);
        TankMoveNetwork move = t.AddComponent<TankMoveNetwork>();
        move.tankHealth = move.maxHealth = 100f;
        move.destroyFX = Effect("fx_TankDestroy");
        Nameplate(t);
        // The gun is 2 units above the tank, and its barrel end is 3.5 units further along z at
        // (0, 2, 15.5). The gun has its own gravity-free rigidbody with drag 20.
        GameObject gun = Place(Obj("Gun", t), 0, 2f, 12);
        RTCTankGunController gc = gun.AddComponent<RTCTankGunController>();
        gc.target = Obj("AimTarget", gun).transform;
        gc.barrelOut = Place(Obj("BarrelEnd", gun), 0, 2f, 15.5f).transform;
        gc.tankCamera = tankCamera;
        gun.AddComponent<TankGunInput>().enabled = false;
        Rigidbody gunBody = gun.AddComponent<Rigidbody>();
        gunBody.useGravity = false;
        gunBody.drag = 20f;
        // Radius 2 collider centred 1 unit above the tank.
        AddCollider(Place(Obj("Body", t, true, "Tank"), 0, 1f, 12), 2f);
        driver.gunController = gc;
        // TankSpawn is 4 units to the side of the tank in x.
        driver.spawnPoint = Place(Obj("TankSpawn", t), 4, 0, 12).transform;
        driver.fireSoundClip = Asset<AudioClip>("sfx_TankFire");
        driver.fireSmoke = Effect("fx_Smoke");
    }

    static void BuildPlane()
    {
        // The plane stands at (20, 1, 0), tagged "Plane"; an obstacle is built as a separate root
        // at the end.
        GameObject p = Place(Obj("Plane", null, true, "Plane"), 20, 1, 0);
        p.AddComponent<PhotonView>();
        // The rigidbody is kinematic, so the AircraftControl in this build moves the plane through
        // its transform instead of its velocity.
        p.AddComponent<Rigidbody>().isKinematic = true;
        AddCollider(p, 2f);
        // Flight, sound and animation behaviours start disabled.
        foreach (Behaviour b in new Behaviour[] { p.AddComponent<InputsManager>(), p.AddComponent<AircraftControl>(), p.AddComponent<AircraftSounds>(), p.AddComponent<ControlAnimator>() })
            b.enabled = false;
        PlaneDriver driver = p.AddComponent<PlaneDriver>();
        p.AddComponent<PlaneInput>().enabled = false;
        PlaneHitPlayer hit = p.AddComponent<PlaneHitPlayer>();
        hit.enabled = false;
        // killingSpeed is private and set to 20 by reflection.
        SetPrivate(hit, "killingSpeed", 20f);
        PlaneMoveNetwork move = p.AddComponent<PlaneMoveNetwork>();
        move.planeHealth = move.maxHealth = 100f;
        move.destroyFX = Effect("fx_PlaneDestroy");
        PlaneShootingSystem guns = p.AddComponent<PlaneShootingSystem>();
        Nameplate(p);
        // EnginesManager stays enabled on the Engine child, where AircraftControl finds it with
        // GetComponentInChildren; the other engine parts start disabled.
        GameObject engine = Obj("Engine", p);
        engine.AddComponent<EnginesManager>();
        foreach (Behaviour b in new Behaviour[] { engine.AddComponent<FuelManager>(), engine.AddComponent<Engine>(), engine.AddComponent<EngineSound>(), engine.AddComponent<EngineStarter>(), engine.AddComponent<Prop>() })
            b.enabled = false;
        engine.AddComponent<PlanePlayerController>();
        move.propObj = engine.transform;
        GameObject wheel = Obj("Wheel", p);
        wheel.AddComponent<VehicleWheel>().enabled = false;
        wheel.AddComponent<RollSound>().enabled = false;
        wheel.AddComponent<AudioSource>().enabled = false;
        GameObject wing = Obj("Wing", p);
        wing.AddComponent<Aerofoil>().enabled = false;
        wing.AddComponent<AerofoilSounds>().enabled = false;
        guns.fireSoundSource = Add<AudioSource>(p, "FireSystem");
        guns.fireSFX = Asset<AudioClip>("sfx_PlaneGun");
        GameObject cam = Obj("PlaneCamera", p);
        cam.AddComponent<Camera>().enabled = false;
        cam.AddComponent<AudioListener>().enabled = false;
        // The guns sit 3 units either side of the plane's x of 20 and 2 units ahead; each muzzle
        // is 0.5 further ahead with its renderer off.
        guns.leftWeapon = Place(Obj("LeftGun", p), 17, 1, 2).transform;
        guns.rightWeapon = Place(Obj("RightGun", p), 23, 1, 2).transform;
        guns.leftMuzzle = Place(Obj("LeftMuzzle", guns.leftWeapon.gameObject), 17, 1, 2.5f);
        guns.rightMuzzle = Place(Obj("RightMuzzle", guns.rightWeapon.gameObject), 23, 1, 2.5f);
        guns.leftMuzzle.AddComponent<MeshRenderer>().enabled = false;
        guns.rightMuzzle.AddComponent<MeshRenderer>().enabled = false;
        guns.bulletFX = Effect("fx_BulletHit");
        guns.bloodSplatter = Effect("fx_Blood");
        guns.damage = 10;
        guns.fireRate = 0.2f;
        // The "Hull" child, tagged "PlaneCol", has a larger collider (radius 2.5) than the root
        // (radius 2).
        AddCollider(Obj("Hull", p, true, "PlaneCol"), 2.5f);
        // PlaneSpawn is 30 units up and 6 behind the plane.
        driver.spawnPoint = Place(Obj("PlaneSpawn", p), 20, 30, -6).transform;
        // A separate root 100 units ahead in z, tagged "planeDestroyer", with a radius 5 collider.
        AddCollider(Place(Obj("Obstacle", null, true, "planeDestroyer"), 20, 1, 100), 5f);
    }

    static void BuildTurret()
    {
        // The turret stands at (-20, 0, 0); its names and tags are spelled as the scripts spell
        // them.
        GameObject t = Place(Obj("Turret", null, true, "Turrent"), -20, 0, 0);
        t.AddComponent<PhotonView>();
        TurrentDriver driver = t.AddComponent<TurrentDriver>();
        TurrentSystem system = t.AddComponent<TurrentSystem>();
        system.enabled = false;
        TurrentShootingSystem guns = t.AddComponent<TurrentShootingSystem>();
        TurrentNetworkMove move = t.AddComponent<TurrentNetworkMove>();
        move.turrentHealth = move.maxHealth = 100f;
        move.destroyFX = Effect("fx_TurretDestroy");
        Nameplate(t);
        GameObject gunBase = Place(Obj("GunBase", t), -20, 1.5f, 0);
        // GunBase is turned -90 degrees about x. The container and weapon are its children, placed
        // in world coordinates at the same height.
        gunBase.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
        GameObject container = Place(Obj("WeaponContainer", gunBase), -20, 1.5f, 0);
        GameObject weapon = Place(Obj("Weapon", container), -20, 1.5f, 0.5f);
        system.gunBase = gunBase.transform;
        system.weaponContainer = container.transform;
        system.weapon = weapon.transform;
        system.turrentTurnSpeed = 2f;
        system.weaponTurnSpeed = 1f;
        system.maxWeaponAngle = 45f;
        system.minWeaponAngle = 355f;
        // FirePoint is 2 units ahead of the weapon. Its world rotation is reset to identity,
        // undoing what it inherits from GunBase's turn.
        guns.firePoint = Place(Obj("FirePoint", weapon), -20, 1.5f, 2.5f).transform;
        guns.firePoint.rotation = Quaternion.identity;
        guns.muzzle = Place(Obj("Muzzle", weapon), -20, 1.5f, 2.6f);
        guns.muzzle.AddComponent<MeshRenderer>().enabled = false;
        guns.bulletFX = Effect("fx_TurretHit");
        guns.bloodSplatter = Effect("fx_TurretBlood");
        guns.damage = 10;
        guns.fireRate = 0.2f;
        guns.fireSoundSource = t.AddComponent<AudioSource>();
        guns.fireSFX = Asset<AudioClip>("sfx_TurretGun");
        // stayPos and coilPos are private and set by reflection; CoilPoint sits 0.3 units behind
        // StayPoint along z.
        SetPrivate(guns, "stayPos", Place(Obj("StayPoint", container), -20, 1.5f, 0.5f).transform);
        SetPrivate(guns, "coilPos", Place(Obj("CoilPoint", container), -20, 1.5f, 0.2f).transform);
        // The turret camera and its listener start disabled.
        GameObject cam = Place(Obj("TurretCamera", t), -20, 2.5f, -2);
        cam.AddComponent<Camera>().enabled = false;
        cam.AddComponent<AudioListener>().enabled = false;
        AddCollider(Place(Obj("Base", t, true, "TurrentCol"), -20, 1f, 0), 1.5f);
        // TurretSpawn is 4 units behind the turret in z.
        driver.spawnPoint = Place(Obj("TurretSpawn", t), -20, 0, -4).transform;
    }

    static void BuildZeppelin()
    {
        // The zeppelin sits 60 units up with a radius 8 collider and a disabled spline mover.
        GameObject z = Place(Obj("Zeppelin", null), 0, 60, 0);
        z.AddComponent<PhotonView>();
        AddCollider(z, 8f);
        SWS.splineMove spline = z.AddComponent<SWS.splineMove>();
        spline.enabled = false;
        // The path is its own root. Its four waypoints trace a 50 by 50 square at height 60,
        // starting at P0, the zeppelin's own position.
        GameObject path = Obj("ZeppelinPath", null);
        spline.waypoints = new[] { Place(Obj("P0", path), 0, 60, 0).transform, Place(Obj("P1", path), 50, 60, 0).transform,
            Place(Obj("P2", path), 50, 60, 50).transform, Place(Obj("P3", path), 0, 60, 50).transform };
        ZeppelinNetworkMove move = z.AddComponent<ZeppelinNetworkMove>();
        move.zeppelinHealth = 100f;
        move.destroyFX = Effect("fx_ZeppelinDestroy");
    }

    /// <summary>
    /// Builds the menu camera and the version, language, service, joystick and recording objects,
    /// each as its own root.
    /// </summary>
    static void BuildMenus()
    {
        GameObject menuCam = Place(Obj("MenuCamera", null), 0, 5, -20);
        menuCam.AddComponent<Camera>();
        menuCam.AddComponent<CameraShake>();

        GameObject version = Obj("VersionControl", null);
        // lbl_ConnectionText is private, so the label is set by reflection.
        SetPrivate(version.AddComponent<VersionControl>(), "lbl_ConnectionText", Add<UILabel>(version, "lbl_ConnectionText"));

        GameObject language = Obj("LanguageManager", null);
        LanguageManager lm = language.AddComponent<LanguageManager>();
        lm.languagePopUp = Obj("languagePopUp", language, false);
        lm.spriteFlag = Add<UISprite>(language, "spriteFlag");

        GameObject services = Obj("GameServices", null);
        GameServices_Manager gs = services.AddComponent<GameServices_Manager>();
        gs.lbl_GameCenterInfo = Add<UILabel>(services, "lbl_GameCenterInfo");
        gs.cMenu = services.AddComponent<ConnectMenu>();

        GameObject joystick = Obj("JoystickSettings", null);
        JoystickSettingsManager js = joystick.AddComponent<JoystickSettingsManager>();
        js.sliderX = Add<UISlider>(joystick, "sliderX");
        js.sliderY = Add<UISlider>(joystick, "sliderY");
        js.sliderScale = Add<UISlider>(joystick, "sliderScale");
        js.btnSliderX = Add<UISlider>(joystick, "btnSliderX");
        js.btnSliderY = Add<UISlider>(joystick, "btnSliderY");
        js.btnScale = Add<UISlider>(joystick, "btnScale");
        js.popList = Add<UIPopupList>(joystick, "popList");
        // The popup list starts on "Bomb".
        js.popList.value = "Bomb";
        js.lbl_PopText = Add<UILabel>(joystick, "lbl_PopText");
        // GetComponent is called on the lookup result directly, so if the TouchController object
        // is missing this throws; BuildTouchController must run first.
        js.joystick = GameObject.FindAny("TouchController").GetComponent<TouchController>();

        GameObject record = Obj("RecordGamePlay", null);
        RecordGamePlay rg = record.AddComponent<RecordGamePlay>();
        rg.btn_StartRecord = Obj("btn_StartRecord", record);
        // The start button shows and the stop button starts hidden.
        rg.btn_StopRecord = Obj("btn_StopRecord", record, false);
    }
}
