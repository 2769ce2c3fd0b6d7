/*
 * Runs the plane vehicle in joined or boarded scenes and checks boarding and leaving, flight
 * inputs, the guns, health, a networked copy and crashes. Plane looks the object up by name on
 * every use, so after the plane is destroyed it returns null instead of a stale reference. Sent
 * counts exact entries in PhotonNetwork.sent, which are named "Object.Method", so a test can
 * assert how many times a given RPC went out. Positions passed to "place" and Scene.Boarded put
 * the soldier beside the plane, at 20 0 -4, so the K key boards it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaneTests
{
    static GameObject Plane { get { return GameObject.Find("Plane"); } }

    /// <summary>
    /// Count uses exact matches, so for example "Plane.Shoot" never counts a different RPC name.
    /// </summary>
    static int Sent(string rpc)
    {
        return PhotonNetwork.sent.Count(r => r == rpc);
    }

    [Fact]
    public void BoardingThePlaneSwitchesItOnAndLeavingDropsUsByParachute()
    {
        using (Scene s = Scene.Joined().Run("place Player1 20 0 -4", "wait 0.1"))
        {
            TouchZone drive = CFInput.ctrl.GetZone("Drive");
            // Standing next to the plane shows the Drive zone with the enter image before anything
            // is pressed.
            Assert.False(drive.disabled || drive.disableGui);
            Assert.Equal("img_Enter", drive.releasedImg.name);
            GameObject soldier = GameObject.Find("Player1");
            // The first K press makes the soldier the driver and our player the PhotonView owner,
            // and parks the soldier at y 1000. That height is compared with zero decimal places.
            s.Run("key K", "wait 0.2");
            Assert.Equal(soldier, Plane.GetComponent<PlaneDriver>().driver);
            Assert.Equal(PhotonNetwork.player, Plane.GetComponent<PhotonView>().owner);
            Assert.Equal(1000f, soldier.transform.position.y, 0);
            Rigidbody body = Plane.GetComponent<Rigidbody>();
            Assert.True(!body.isKinematic && body.useGravity);
            // Every behaviour except the listed types must be enabled after boarding. The message
            // names the first type that is not.
            Assert.All(Plane.GetComponentsInChildren<Behaviour>().Where(b => !(b is PlaneDriver) && !(b is PlaneMoveNetwork) && !(b is PlaneShootingSystem) && !(b is VehicleUIManager) && !(b is PhotonView) && !(b is UIWidget) && !(b is PlanePlayerController)), b => Assert.True(b.enabled, b.GetType().Name));
            Assert.True(GameObject.Find("planeThrottle"));
            Assert.False(CFInput.ctrl.GetStick("PlaneGas").disabled || CFInput.ctrl.GetStick("PlaneGas").disableGui);
            Assert.False(CFInput.ctrl.GetStick("Walk").disableGui);
            Assert.Equal("PlaneCamera", RoomNGUI_Controller.currentCamera.name);
            s.Run("wait 1");
            Assert.Equal("Player1", Plane.GetComponent<VehicleUIManager>().lbl_name.text);
            Assert.Equal("Plane", Scene.Get<UISprite>("img_Vehicle").spriteName);
            Assert.Equal("100", Scene.Get<UILabel>("lbl_VehicleHealth").text);
            // The second K press leaves the plane. The flight parts and the plane camera switch
            // off, the gun audio stays on, and the soldier falls with a parachute and gravity 3.
            // The soldier starts near y 30, which is checked with a 29 to 31 range.
            s.Run("key K", "wait 0.2");
            Assert.Null(Plane.GetComponent<PlaneDriver>().driver);
            Assert.All(new Behaviour[] { Plane.GetComponent<PlaneInput>(), Plane.GetComponent<AircraftControl>(), Plane.GetComponentInChildren<Engine>(), Plane.GetComponentInChildren<Aerofoil>(), Plane.transform.Find("Wheel").GetComponent<AudioSource>(), Plane.transform.Find("PlaneCamera").GetComponent<Camera>() }, b => Assert.False(b.enabled, b.GetType().Name));
            Assert.True(Plane.transform.Find("FireSystem").GetComponent<AudioSource>().enabled);
            Assert.False(GameObject.Find("planeThrottle"));
            Assert.True(CFInput.ctrl.GetStick("PlaneGas").disabled);
            Assert.Equal(3f, soldier.GetComponent<FPSController>().gravity);
            Assert.True(soldier.transform.Find("Parachute").gameObject.activeSelf);
            Assert.InRange(soldier.transform.position.y, 29f, 31f);
            Assert.True(soldier.transform.Find("PlayerCamera").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheInputsFlyThePlane()
    {
        // With no driver, the engines manager stays off. This is checked in a plain scene before
        // boarding.
        using (Scene s = new Scene().Run("wait 0.1"))
            Assert.False(Plane.GetComponentInChildren<EnginesManager>().enabled);
        using (Scene s = Scene.Boarded("20 0 -4"))
        {
            InputsManager inputs = Plane.GetComponent<InputsManager>();
            EnginesManager engines = Plane.GetComponentInChildren<EnginesManager>();
            TouchStick rudder = CFInput.ctrl.GetStick("PlaneRudder");
            // Holding Alpha0 for 0.3 s drives the throttle input to 1. Later, Alpha9 drives it to
            // -1.
            s.Run("hold Alpha0", "wait 0.3", "release Alpha0");
            Assert.Equal(1f, engines.throttleInput);
            s.Run("wait 2");
            float speed = Plane.GetComponent<AircraftControl>().speed;
            Assert.True(speed > 15f);
            Assert.True(Plane.transform.position.z > 10f);
            s.Run("wait 0.02");
            Assert.False(rudder.disabled || rudder.disableGui);
            s.Run("axis Vertical 1", "axis Horizontal -1", "hold O", "wait 1.1");
            Assert.True(inputs.elevator < -0.9f);
            Assert.True(inputs.aileron < -0.9f);
            Assert.Equal(1f, inputs.rudder);
            s.Run("release O", "hold I", "wait 2.2");
            Assert.Equal(-1f, inputs.rudder);
            Assert.NotEqual(Quaternion.identity, Plane.transform.rotation);
            // With the stick centred, a trim of 0.5 settles the elevator near -0.5 (to one
            // decimal), and the released rudder returns to within 0.01 of zero.
            inputs.trim = 0.5f;
            s.Run("release I", "axis Vertical 0", "wait 3");
            Assert.Equal(-0.5f, inputs.elevator, 1);
            Assert.InRange(inputs.rudder, -0.01f, 0.01f);
            s.Run("hold Alpha9", "wait 0.3", "release Alpha9");
            Assert.Equal(-1f, engines.throttleInput);
            // After 8 s on reverse throttle the rudder stick is disabled and hidden. Leaving with
            // K then lets the plane settle at y 0, and a soldier placed 3 units behind it can
            // board again.
            s.Run("wait 8");
            Assert.True(rudder.disabled && rudder.disableGui);
            s.Run("key K", "wait 6");
            Assert.Equal(0f, Plane.transform.position.y);
            GameObject.Find("Player1").transform.position = Plane.transform.position - Vector3.forward * 3f;
            s.Run("wait 0.1", "key K");
            Assert.Equal(GameObject.Find("Player1"), Plane.GetComponent<PlaneDriver>().driver);
        }
    }

    [Fact]
    public void TheGunsFireInTurnAtTheFireRateAndDamageWhatTheyHit()
    {
        // Player2 at x 17 and the Tank at x 23 sit on either side ahead of the plane. The guns
        // alternate, so the first shot hits the tank with the right muzzle flash, and the second
        // shot hits Player2.
        using (Scene s = Scene.Boarded("20 0 -4").Run("place Player2 17 0 20", "place Tank 23 0 20"))
        {
            s.Run("hold Mouse0", "wait 0.02");
            Assert.Equal(1, Sent("Plane.Shoot"));
            Assert.Equal(1, Sent("Tank.TakeDamage"));
            Assert.True(GameObject.Find("fx_BulletHit"));
            Assert.True(Plane.transform.Find("RightGun/RightMuzzle").GetComponent<MeshRenderer>().enabled);
            Assert.Contains("[audio] sfx_PlaneGun", s.Printed);
            // 0.1 s after the first shot there is still one shot and the flash is off. By 0.3 s
            // the second shot has gone out, which brackets the fire rate.
            s.Run("wait 0.1");
            Assert.Equal(1, Sent("Plane.Shoot"));
            Assert.False(Plane.transform.Find("RightGun/RightMuzzle").GetComponent<MeshRenderer>().enabled);
            s.Run("wait 0.2");
            Assert.Equal(2, Sent("Plane.Shoot"));
            Assert.Equal(1, Sent("Player2.DamageRemote"));
            Assert.True(GameObject.Find("fx_Blood"));
            Assert.Equal(10, PhotonNetwork.FindPlayer(2).customProperties["PlayerHP"]);
            // The targets are moved so that half a second of fire reaches the zeppelin and the
            // turret. The zeppelin drops to 90 and the turret takes one damage RPC.
            s.Run("release Mouse0", "place Tank 0 0 12", "place Zeppelin 23 1 40", "place Player2 6 0 -6", "place Turret 17 0 30");
            s.Run("hold Mouse0", "wait 0.5", "release Mouse0");
            Assert.Equal(90f, Scene.Get<ZeppelinNetworkMove>("Zeppelin").zeppelinHealth);
            Assert.Equal(1, Sent("Turret.TakeDamage"));
        }
    }

    [Fact]
    public void PlaneHealthCountsOnlyWithADriverAndDestroysThePlaneBelowOne()
    {
        using (Scene s = Scene.Joined())
        {
            // Damage while nobody drives is ignored and logged. The same 30 damage after boarding
            // takes the health to 70, and the bar scale to 0.7.
            s.Run("rpc Plane TakeDamage 30");
            Assert.Equal(100f, Plane.GetComponent<PlaneMoveNetwork>().planeHealth);
            Assert.Contains("hit but not driver", s.Printed);
            s.Run("place Player1 20 0 -4", "wait 0.1", "key K", "wait 1.1", "rpc Plane TakeDamage 30", "wait 0.02");
            Assert.Equal("70", Plane.GetComponent<VehicleUIManager>().lbl_health.text);
            Assert.Equal(0.7f, Plane.GetComponent<VehicleUIManager>().healthBar.transform.localScale.x, 3);
            Assert.Equal("70", Scene.Get<UILabel>("lbl_VehicleHealth").text);
            // The next 70 takes the health to 0, which is below one, so the plane is destroyed and
            // the driver is thrown out with a parachute.
            s.Run("rpc Plane TakeDamage 70", "wait 0.02");
            Assert.Null(GameObject.Find("Plane"));
            Assert.True(GameObject.Find("fx_PlaneDestroy"));
            Assert.False(Scene.Get<PlayerPlaneManager>("Player1").inVehicle);
            Assert.True(GameObject.Find("Player1").transform.Find("Parachute").gameObject.activeSelf);
        }
    }

    [Fact]
    public void ASecondCopyMovesTowardsThePoseTheFirstWrites()
    {
        using (Scene s = Scene.Boarded("20 0 -4"))
        {
            // The copy is owned by player 2 and has its physics and flight control off, so only
            // Scene.Sync moves it. Over 1 s it must take the first plane's health and come within
            // 1 unit of its position.
            GameObject copy = (GameObject)Object.Instantiate(Plane);
            copy.GetComponent<PhotonView>().owner = PhotonNetwork.FindPlayer(2);
            copy.GetComponent<Rigidbody>().isKinematic = true;
            copy.GetComponent<AircraftControl>().enabled = false;
            copy.transform.position = new Vector3(0, 0, 0);
            Plane.GetComponent<PlaneMoveNetwork>().planeHealth = 60f;
            Scene.Sync(Plane, copy, 1f);
            Assert.Equal(60f, copy.GetComponent<PlaneMoveNetwork>().planeHealth);
            Assert.True(Vector3.Distance(copy.transform.position, Plane.transform.position) < 1f);
        }
    }

    [Fact]
    public void CrashesKillSoldiersAndDestroyThePlane()
    {
        // Full throttle for 6 s flies into Player2. The soldier is killed at -50 HP and the plane
        // is destroyed through DestroyPlane.
        using (Scene s = Scene.Boarded("20 0 -4").Run("place Player2 20 0 30", "hold Alpha0", "wait 6"))
        {
            Assert.True(Scene.Get<PlayerNetwork>("Player2").playerKilled);
            Assert.Equal(-50, PhotonNetwork.FindPlayer(2).customProperties["PlayerHP"]);
            Assert.Null(GameObject.Find("Plane"));
            Assert.Contains("Plane.DestroyPlane", PhotonNetwork.sent);
        }
        // After flying 15 s the soldier leaves, and the obstacle is moved 6 units under the empty
        // plane. That crash logs "CAN EXPLODE" and sends DestroyNullPlane instead of DestroyPlane.
        using (Scene s = Scene.Boarded("20 0 -4").Run("wait 15", "key K"))
        {
            GameObject.Find("Obstacle").transform.position = Plane.transform.position - Vector3.up * 6f;
            s.Run("wait 1");
            Assert.Contains("CAN EXPLODE", s.Printed);
            Assert.Null(GameObject.Find("Plane"));
            Assert.Contains("Plane.DestroyNullPlane", PhotonNetwork.sent);
        }
    }
}
