/*
 * Tests the tank in a joined scene: boarding and leaving through the Drive zone, driving with the
 * axes, the gun's load time and ammo, and shell explosions and who applies tank damage. It also
 * covers health below one destroying the tank, network state written into a remote copy, and
 * run-over kills. Tank and Health look the tank up on each use, so they return null once it is
 * destroyed.
 */
using UnityEngine;
using Xunit;

public class TankTests
{
    static GameObject Tank { get { return GameObject.Find("Tank"); } }
    static TankMoveNetwork Health { get { return Tank.GetComponent<TankMoveNetwork>(); } }

    [Fact]
    public void BoardingTheTankSwapsSoldierForTankAndLeavingSwapsBack()
    {
        using (Scene s = Scene.Joined())
        {
            TouchZone drive = CFInput.ctrl.GetZone("Drive");
            // The Drive zone is disabled with the soldier at z 2 and enabled at z 7, so boarding
            // depends on where the soldier stands.
            s.Run("place Player1 0 0 2", "wait 0.1");
            Assert.True(drive.disabled);
            s.Run("place Player1 0 0 7", "wait 0.1");
            Assert.False(drive.disabled || drive.disableGui);
            Assert.Equal("img_Enter", drive.releasedImg.name);
            GameObject soldier = GameObject.Find("Player1");
            // Boarding parks the soldier at y 1000 with gravity -1, turns on the tank's input and
            // gun components, and hands the view to the RTC camera.
            s.Run("key K");
            Assert.Equal(soldier, Tank.GetComponent<TankDriver>().driver);
            Assert.Equal(1000f, soldier.transform.position.y);
            Assert.Equal(-1f, soldier.GetComponent<FPSController>().gravity);
            Assert.True(Tank.GetComponent<TankInput>().enabled && Tank.GetComponent<TankHitPlayer>().enabled && Tank.GetComponentInChildren<TankGunInput>().enabled);
            Assert.False(soldier.transform.Find("PlayerCamera").gameObject.activeSelf);
            RTCCamera rtc = Scene.Get<RTCCamera>("RTCMain Camera");
            Assert.Equal(Tank.transform, rtc.tank);
            Assert.True(rtc.tankCamera.activeSelf);
            // The vehicle nameplate is still empty right after boarding and is filled in about a
            // second later.
            Assert.Equal("", Tank.GetComponent<VehicleUIManager>().lbl_name.text);
            s.Run("wait 1.1");
            VehicleUIManager ui = Tank.GetComponent<VehicleUIManager>();
            Assert.Equal("Player1", ui.lbl_name.text);
            Assert.Equal("Private", ui.rankIcon.spriteName);
            Assert.Equal("100", ui.lbl_health.text);
            Assert.Equal("Tank", Scene.Get<UISprite>("img_Vehicle").spriteName);
            Assert.Equal("100", Scene.Get<UILabel>("lbl_VehicleHealth").text);
            Assert.True(GameObject.Find("vehicleUI"));
            Assert.Equal("img_Leave", drive.releasedImg.name);
            // Leaving puts the soldier at (4, 0, 12), restores gravity 20 and the soldier camera,
            // and removes the vehicle UI.
            s.Run("key K", "wait 0.02");
            Assert.Null(Tank.GetComponent<TankDriver>().driver);
            Assert.Equal(new Vector3(4, 0, 12), soldier.transform.position);
            Assert.Equal(20f, soldier.GetComponent<FPSController>().gravity);
            Assert.False(Tank.GetComponent<TankInput>().enabled || Tank.GetComponentInChildren<TankGunInput>().enabled);
            Assert.True(soldier.transform.Find("PlayerCamera").gameObject.activeSelf);
            Assert.False(rtc.tankCamera.activeSelf);
            Assert.False(GameObject.Find("vehicleUI"));
        }
    }

    [Fact]
    public void TheAxesDriveAndTurnTheTank()
    {
        using (Scene s = Scene.Boarded("0 0 7").Run("axis Vertical 1", "wait 2"))
        {
            RTCTankController rtc = Tank.GetComponent<RTCTankController>();
            // Two seconds at full throttle push rpm above 3000 and move the tank past z 20. One
            // second of full turn then gives a heading between 40 and 50 degrees.
            Assert.True(rtc.rpm > 3000f);
            Assert.True(Tank.transform.position.z > 20f);
            s.Run("axis Vertical 0", "axis Horizontal 1", "wait 1");
            Assert.InRange(Tank.transform.rotation.eulerAngles.y, 40f, 50f);
            Assert.True(Tank.transform.position.x > 0.5f);
        }
    }

    [Fact]
    public void TheGunFiresAShellWhenLoadedWithAmmoLeft()
    {
        using (Scene s = Scene.Boarded("0 0 7"))
        {
            // Right after boarding the gun is not loaded, so the first press fires nothing. After
            // 1 s it fires a shell at about 250 along z, sends Tank.Shooting and pushes the gun
            // backwards.
            s.Run("key Mouse0");
            Assert.Null(GameObject.Find("Bullet"));
            s.Run("wait 1", "key Mouse0");
            GameObject shell = GameObject.Find("Bullet");
            Assert.True(shell);
            Assert.True(shell.GetComponent<PhotonView>().isMine);
            Assert.Equal(250f, shell.GetComponent<Rigidbody>().velocity.z, 1);
            Assert.Contains("Tank.Shooting", PhotonNetwork.sent);
            Assert.Contains("[audio] sfx_TankFire", s.Printed);
            Assert.True(GameObject.Find("fx_Smoke"));
            Assert.True(Tank.transform.Find("Gun").GetComponent<Rigidbody>().velocity.z < 0f);
            Object.Destroy(shell);
            // With ammo 0, no shell appears even after a further 2.1 s.
            Tank.GetComponentInChildren<RTCTankGunController>().ammo = 0;
            s.Run("wait 2.1", "key Mouse0", "wait 0.02");
            Assert.Null(GameObject.Find("Bullet"));
        }
    }

    [Fact]
    public void AShellExplodesOnImpactAndDamagesWhatIsNear()
    {
        using (Scene s = Scene.Joined())
        {
            // Setup: Player2 drives and owns the tank, Player3 drives the turret, and each shell
            // is spawned next to Player2 at (-20, 1, 11.5).
            GameObject turret = GameObject.Find("Turret");
            turret.GetComponent<TurrentDriver>().driver = GameObject.Find("Player3");
            s.Run("place Player2 -20 0 12", "place Tank -8 0 4");
            Tank.GetComponent<TankDriver>().driver = GameObject.Find("Player2");
            Tank.GetComponent<PhotonView>().owner = PhotonNetwork.FindPlayer(2);
            PhotonNetwork.Instantiate("Bullet", new Vector3(-20, 1, 11.5f), Quaternion.identity, 0);
            s.Run("wait 0.1");
            // The shell explodes within 0.1 s. Player2 drops from 100 to 10 and the driven turret
            // to 20, while Player3 keeps 100 and the tank at (-8, 0, 4) gets no damage call.
            Assert.Null(GameObject.Find("Bullet"));
            Assert.True(GameObject.Find("fx_Explosion"));
            Assert.Equal(10, PhotonNetwork.FindPlayer(2).customProperties["PlayerHP"]);
            Assert.Equal(100, PhotonNetwork.FindPlayer(3).customProperties["PlayerHP"]);
            Assert.Equal(20f, turret.GetComponent<TurrentNetworkMove>().turrentHealth);
            Assert.DoesNotContain("Tank.TakeDamage", PhotonNetwork.sent);
            turret.GetComponent<TurrentDriver>().driver = null;
            // Moved beside the shell, the tank is hit, and because player 2 owns it the damage
            // goes out as a Tank.TakeDamage RPC.
            s.Run("place Tank -20 0 4");
            PhotonNetwork.Instantiate("Bullet", new Vector3(-20, 1, 11.5f), Quaternion.identity, 0);
            s.Run("wait 0.1");
            Assert.Contains("Tank.TakeDamage", PhotonNetwork.sent);
            // With us as owner, the hit leaves tankHealth at 100.
            Tank.GetComponent<PhotonView>().owner = PhotonNetwork.player;
            PhotonNetwork.Instantiate("Bullet", new Vector3(-20, 1, 11.5f), Quaternion.identity, 0);
            s.Run("wait 0.1");
            Assert.Equal(100f, Health.tankHealth);
            // A shell that hits nothing removes itself between 4.9 and 5.1 seconds after spawning.
            PhotonNetwork.Instantiate("Bullet", new Vector3(100, 100, 100), Quaternion.identity, 0);
            s.Run("wait 4.9");
            Assert.True(GameObject.Find("Bullet"));
            s.Run("wait 0.2");
            Assert.Null(GameObject.Find("Bullet"));
        }
    }

    [Fact]
    public void TankHealthCountsOnlyWithADriverAndDestroysTheTankBelowOne()
    {
        // Without a driver, TakeDamage is ignored. Once boarded, 30 takes health from 100 to 70
        // (bar 0.7), and 70 more reaches 0, which destroys the tank, plays its effect and drops
        // the driver at (4, 0, 12).
        using (Scene s = new Scene().Run("wait 0.1"))
        {
            s.Run("rpc Tank TakeDamage 30");
            Assert.Equal(100f, Health.tankHealth);
        }
        using (Scene s = Scene.Boarded("0 0 7"))
        {
            s.Run("rpc Tank TakeDamage 30", "wait 0.02");
            Assert.Equal(70f, Health.tankHealth);
            Assert.Equal("70", Tank.GetComponent<VehicleUIManager>().lbl_health.text);
            Assert.Equal(0.7f, Tank.GetComponent<VehicleUIManager>().healthBar.transform.localScale.x, 3);
            Assert.Equal("70", Scene.Get<UILabel>("lbl_VehicleHealth").text);
            s.Run("rpc Tank TakeDamage 70", "wait 0.02");
            Assert.Null(GameObject.Find("Tank"));
            Assert.True(GameObject.Find("fx_TankDestroy"));
            Assert.False(Scene.Get<PlayerTankManager>("Player1").inVehicle);
            Assert.Equal(new Vector3(4, 0, 12), GameObject.Find("Player1").transform.position);
        }
    }

    [Fact]
    public void ASecondCopyMovesTowardsThePoseTheFirstWrites()
    {
        using (Scene s = Scene.Boarded("0 0 7").Run("axis Vertical 1", "wait 1"))
        {
            // The copy is handed to player 2 so it acts as a remote view. Sync then writes the
            // real tank's stream into it on each fixed update for 0.5 s.
            GameObject copy = (GameObject)Object.Instantiate(Tank);
            copy.name = "TankCopy";
            copy.GetComponent<PhotonView>().owner = PhotonNetwork.FindPlayer(2);
            Vector3 start = copy.transform.position = new Vector3(0, 0, 0);
            s.Run("axis Vertical 0", "place Player2 0 0 5", "wait 0.02");
            Scene.Sync(Tank, copy, 0.5f);
            // Player2, placed near the copy, keeps full HP, and the health value is copied. The
            // copy also covers more than half of its starting distance to the tank.
            Assert.Equal(100, PhotonNetwork.FindPlayer(2).customProperties["PlayerHP"]);
            Assert.Equal(Health.tankHealth, copy.GetComponent<TankMoveNetwork>().tankHealth);
            Assert.True(Vector3.Distance(copy.transform.position, Tank.transform.position) < Vector3.Distance(start, Tank.transform.position) / 2f);
        }
    }

    [Fact]
    public void ARunningTankRunsOverASoldier()
    {
        // From z 7 at full throttle for 3.5 s the tank reaches Player2 at z 30. The hit drops HP
        // to -50 or lower, turns off the soldier's CharacterController and reports Player1 as the
        // killer.
        using (Scene s = Scene.Boarded("0 0 7").Run("place Player2 0 0 30", "axis Vertical 1", "wait 3.5"))
        {
            Assert.True(PhotonNetwork.FindPlayer(2).customProperties["PlayerHP"] is int hp && hp <= -50);
            Assert.False(GameObject.Find("Player2").GetComponent<CharacterController>().enabled);
            Assert.Contains("Player1 - Player2", string.Join(",", Scene.Get<RoomController>("RoomController").actionReports.ConvertAll(r => r.leftText + " - " + r.rightText)));
        }
    }
}
