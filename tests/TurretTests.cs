/*
 * Tests the turret and the zeppelin. For the turret it covers boarding and leaving, aim limits and
 * fire rate, damage only while driven, and copying of aim and health over the network. For the
 * zeppelin it covers its path and damage, depending on whether we are master client. Turret
 * searches the scene on each use and returns null after the turret is destroyed.
 */
using UnityEngine;
using Xunit;

public class TurretTests
{
    static GameObject Turret { get { return GameObject.Find("Turret"); } }

    [Fact]
    public void BoardingTheTurretGivesUsItsCameraAndLeavingPutsUsAtItsSpawnPoint()
    {
        // At (-20, 0, -4) the soldier is in range, so Drive is enabled and shows the enter image.
        using (Scene s = Scene.Joined().Run("place Player1 -20 0 -4", "wait 0.1"))
        {
            TouchZone drive = CFInput.ctrl.GetZone("Drive");
            Assert.False(drive.disabled || drive.disableGui);
            Assert.Equal("img_Enter", drive.releasedImg.name);
            GameObject soldier = GameObject.Find("Player1");
            // Boarding makes the turret's camera current, shows the Walk stick and hides the Jump
            // zone. Leaving reverses this and leaves the soldier at (-20, 0, -4) with gravity 20.
            s.Run("key K", "wait 0.2");
            Assert.Equal(soldier, Turret.GetComponent<TurrentDriver>().driver);
            Assert.True(Turret.GetComponent<TurrentSystem>().enabled);
            Camera cam = Turret.GetComponentInChildren<Camera>();
            Assert.True(cam.enabled && Turret.GetComponentInChildren<AudioListener>().enabled);
            Assert.Equal(cam.gameObject, RoomNGUI_Controller.currentCamera);
            Assert.False(CFInput.ctrl.GetStick("Walk").disableGui);
            Assert.True(CFInput.ctrl.GetZone("Jump").disableGui);
            s.Run("wait 1");
            Assert.Equal("Turret", Scene.Get<UISprite>("img_Vehicle").spriteName);
            Assert.Equal("Player1", Turret.GetComponent<VehicleUIManager>().lbl_name.text);
            s.Run("key K", "wait 0.2");
            Assert.Null(Turret.GetComponent<TurrentDriver>().driver);
            Assert.False(Turret.GetComponent<TurrentSystem>().enabled || cam.enabled);
            Assert.Equal(new Vector3(-20, 0, -4), soldier.transform.position);
            Assert.Equal(20f, soldier.GetComponent<FPSController>().gravity);
            Assert.True(CFInput.ctrl.GetStick("Walk").disableGui);
            Assert.False(GameObject.Find("vehicleUI"));
        }
    }

    [Fact]
    public void TheAxesAimTheTurretWithinItsElevationAndTheGunFiresAtItsRate()
    {
        using (Scene s = Scene.Boarded("-20 0 -4"))
        {
            TurrentSystem system = Turret.GetComponent<TurrentSystem>();
            // Half a second of Horizontal input turns the gun base away from Euler(-90, 0, 0).
            s.Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
            Assert.NotEqual(Quaternion.Euler(-90f, 0f, 0f), system.gunBase.localRotation);
            // Elevation is clamped: one second of full up stops at 45 degrees, and two seconds of
            // full down stop at 355, which is -5.
            s.Run("axis Vertical 1", "wait 1");
            Assert.Equal(45f, system.weaponContainer.localEulerAngles.x, 1);
            s.Run("axis Vertical -1", "wait 2");
            Assert.Equal(355f, system.weaponContainer.localEulerAngles.x, 1);
            s.Run("axis Vertical 0", "place Player2 -20 0 20", "wait 0.02");
            // Aim is reset to a known pose with Player2 at z 20, and the weapon's current position
            // is kept to measure recoil.
            system.weaponContainer.localEulerAngles = Vector3.zero;
            system.gunBase.rotation = Quaternion.Euler(-90f, 0f, 0f);
            Vector3 stay = system.weapon.position;
            // One held frame fires once, hitting Player2 with blood, muzzle flash and sound. After
            // 0.1 s the weapon has moved more than 0.1 toward -z but no second Shoot has been
            // sent, so the fire interval is longer than 0.1 s.
            s.Run("hold Mouse0", "wait 0.02");
            Assert.Single(PhotonNetwork.sent, r => r == "Turret.Shoot");
            Assert.Single(PhotonNetwork.sent, r => r == "Player2.DamageRemote");
            Assert.True(GameObject.Find("fx_TurretBlood"));
            Assert.True(Turret.transform.Find("GunBase/WeaponContainer/Weapon/Muzzle").GetComponent<MeshRenderer>().enabled);
            Assert.Contains("[audio] sfx_TurretGun", s.Printed);
            s.Run("wait 0.1");
            Assert.True(system.weapon.position.z < stay.z - 0.1f);
            Assert.Single(PhotonNetwork.sent, r => r == "Turret.Shoot");
            // Once released, the weapon returns to its kept z within 0.5 s. With the tank now in
            // front, a shot sends Tank.TakeDamage and plays the hit effect.
            s.Run("release Mouse0", "place Player2 6 0 -6", "place Tank -20 0 20", "wait 0.5");
            Assert.Equal(stay.z, system.weapon.position.z, 1);
            s.Run("hold Mouse0", "wait 0.02", "release Mouse0");
            Assert.Contains("Tank.TakeDamage", PhotonNetwork.sent);
            Assert.True(GameObject.Find("fx_TurretHit"));
        }
    }

    [Fact]
    public void TurretHealthCountsOnlyWithADriverAndDestroysTheTurretBelowOne()
    {
        using (Scene s = Scene.Joined())
        {
            // Without a driver the turret ignores damage. Driven, 30 takes it from 100 to 70, and
            // 70 more destroys it and returns Player1 to (-20, 0, -4).
            s.Run("rpc Turret TakeDamage 30");
            Assert.Equal(100f, Turret.GetComponent<TurrentNetworkMove>().turrentHealth);
            s.Run("place Player1 -20 0 -4", "wait 0.1", "key K", "wait 1.1", "rpc Turret TakeDamage 30", "wait 0.02");
            Assert.Equal("70", Turret.GetComponent<VehicleUIManager>().lbl_health.text);
            Assert.Equal(0.7f, Turret.GetComponent<VehicleUIManager>().healthBar.transform.localScale.x, 3);
            Assert.Equal("70", Scene.Get<UILabel>("lbl_VehicleHealth").text);
            s.Run("rpc Turret TakeDamage 70", "wait 0.02");
            Assert.Null(GameObject.Find("Turret"));
            Assert.True(GameObject.Find("fx_TurretDestroy"));
            Assert.False(Scene.Get<PlayerTurrentManager>("Player1").inVehicle);
            Assert.Equal(new Vector3(-20, 0, -4), GameObject.Find("Player1").transform.position);
        }
    }

    [Fact]
    public void ASecondTurretCopyTurnsTowardsTheAimTheFirstWrites()
    {
        using (Scene s = Scene.Boarded("-20 0 -4").Run("axis Horizontal 1", "axis Vertical 1", "wait 0.5", "axis Horizontal 0", "axis Vertical 0"))
        {
            // The copy is owned by player 2 with its own aiming switched off, so only the synced
            // stream turns it. After 1 s its health is 55 and both rotations match almost exactly
            // (dot above 0.9999).
            GameObject copy = (GameObject)Object.Instantiate(Turret);
            copy.GetComponent<PhotonView>().owner = PhotonNetwork.FindPlayer(2);
            copy.GetComponent<TurrentSystem>().enabled = false;
            copy.GetComponent<TurrentDriver>().driver = GameObject.Find("Player2");
            s.Run("wait 0.02");
            Turret.GetComponent<TurrentNetworkMove>().turrentHealth = 55f;
            Scene.Sync(Turret, copy, 1f);
            TurrentSystem original = Turret.GetComponent<TurrentSystem>(), remote = copy.GetComponent<TurrentSystem>();
            Assert.Equal(55f, copy.GetComponent<TurrentNetworkMove>().turrentHealth);
            Assert.True(Quaternion.Dot(original.gunBase.rotation, remote.gunBase.rotation) > 0.9999f);
            Assert.True(Quaternion.Dot(original.weaponContainer.rotation, remote.weaponContainer.rotation) > 0.9999f);
        }
    }

    [Fact]
    public void TheZeppelinFliesItsPathWhileWeAreMasterAndIsDestroyedByDamage()
    {
        using (Scene s = new Scene().Run("wait 1"))
        {
            // As master, the zeppelin's spline runs, and after 1 s it is within 0.2 of (5, 60, 0).
            GameObject zeppelin = GameObject.Find("Zeppelin");
            SWS.splineMove spline = zeppelin.GetComponent<SWS.splineMove>();
            Assert.True(spline.enabled);
            Assert.True(Vector3.Distance(new Vector3(5, 60, 0), zeppelin.transform.position) < 0.2f);
            // As a non-master, setLastPoint stops the spline and TakeDamage is ignored. On
            // becoming master again the zeppelin resumes from point 2 and is at (45, 60, 50) a
            // second later.
            PhotonNetwork.player.isMasterClient = false;
            s.Run("rpc Zeppelin setLastPoint 2", "wait 0.02");
            Assert.False(spline.enabled);
            s.Run("rpc Zeppelin TakeDamage 60");
            Assert.Equal(100f, zeppelin.GetComponent<ZeppelinNetworkMove>().zeppelinHealth);
            PhotonNetwork.player.isMasterClient = true;
            s.Run("wait 1");
            Assert.Equal(2, spline.startPoint);
            Assert.True(Vector3.Distance(new Vector3(45, 60, 50), zeppelin.transform.position) < 0.2f);
            // Two hits of 60 add up to more than its 100 health and destroy it.
            s.Run("rpc Zeppelin TakeDamage 60", "rpc Zeppelin TakeDamage 60", "wait 0.02");
            Assert.Null(GameObject.Find("Zeppelin"));
            Assert.True(GameObject.Find("fx_ZeppelinDestroy"));
        }
    }

    [Fact]
    public void ARemoteZeppelinCopyMovesTowardsThePoseTheMasterWrites()
    {
        using (Scene s = new Scene().Run("wait 2"))
        {
            GameObject zeppelin = GameObject.Find("Zeppelin");
            GameObject copy = (GameObject)Object.Instantiate(zeppelin);
            copy.transform.position = new Vector3(0, 0, 0);
            // As non-master, the copy at the origin is moved only by the synced stream and ends
            // within 1 of (10, 60, 0) after 1 s.
            PhotonNetwork.player.isMasterClient = false;
            Scene.Sync(zeppelin, copy, 1f);
            Assert.True(Vector3.Distance(copy.transform.position, new Vector3(10, 60, 0)) < 1f);
        }
    }
}
