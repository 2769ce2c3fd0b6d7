/*
 * Checks soldier behaviour by driving a built scene with host commands and reading back player
 * custom properties, stored preferences, UI elements and printed audio lines. It covers parachute
 * RPCs and landing, damage, kills and respawn, nameplates and ranks, streak sounds, the grenade
 * cooldown and camera behaviour. Most tests start from Scene.Joined with Player1 as our soldier.
 */
using UnityEngine;
using Xunit;

public class SoldierTests
{
    static RoomController Room { get { return Scene.Get<RoomController>("RoomController"); } }

    /// <summary>
    /// Reads a custom property of the player with that actor number.
    /// </summary>
    static object Prop(int player, string key)
    {
        return PhotonNetwork.FindPlayer(player).customProperties[key];
    }

    [Fact]
    public void CloseParachuteRpcClosesTheSoldiersParachute()
    {
        using (Scene s = new Scene())
        {
            GameObject soldier = GameObject.FindAny("Player2");
            GameObject parachute = soldier.transform.Find("Parachute").gameObject;
            parachute.SetActive(true);
            // The view ID passed is the soldier's own, so the RPC reaches that soldier's
            // parachute.
            s.Run("rpc Player2 CloseParachute " + soldier.GetComponent<PhotonView>().viewID);
            Assert.False(parachute.activeSelf);
        }
    }

    [Fact]
    public void DamageKillsOnceCountsTheKillAndRespawnsOurSoldier()
    {
        using (Scene s = Scene.Joined())
        {
            // The middle value of the first argument matches the HP drop, and the last argument is
            // the player credited with the kill: 100 - 90 leaves 10, still alive.
            s.Run("rpc Player2 DamageRemote 150,90,2 1");
            Assert.Equal(10, Prop(2, "PlayerHP"));
            Assert.False(Scene.Get<PlayerNetwork>("Player2").playerKilled);
            // The second hit gives 10 - 90 = -80 and kills. The third is ignored because the
            // soldier is already dead, so HP stays -80 and only one death, one kill and one report
            // are counted.
            s.Run("rpc Player2 DamageRemote 150,90,2 1", "rpc Player2 DamageRemote 150,90,2 1");
            Assert.True(Scene.Get<PlayerNetwork>("Player2").playerKilled);
            Assert.Equal(-80, Prop(2, "PlayerHP"));
            Assert.Equal(1, Prop(2, "Deaths"));
            Assert.Equal(1, Prop(1, "Kills"));
            Assert.Equal(1, EncryptedPlayerPrefs.GetInt("kills"));
            Assert.Equal("Player1 - Player2", Room.actionReports[0].leftText + " " + Room.actionReports[0].middleText + " " + Room.actionReports[0].rightText);
            Assert.Single(Room.actionReports);
            Assert.Contains("[audio] firstblood", s.Printed);

            PlayerNetwork ours = Room.ourPlayer;
            // Now our own soldier dies, credited to player 3. The short wait lets the death run
            // before the checks, and Assert.False on the destroyed object relies on Unity's null
            // check.
            s.Run("rpc Player1 DamageRemote 150,150,2 3", "wait 0.02");
            Assert.False(ours);
            Assert.Equal(1, EncryptedPlayerPrefs.GetInt("deaths"));
            Assert.Equal(1, Prop(3, "Kills"));
            Assert.Equal(0, StreakManager.streakCount);
            Assert.Contains("reklam sayac1", s.Printed);
            Assert.Equal(3, Room.currentRespawnTime);
            // Respawn comes after currentRespawnTime of 3 seconds, so 3.1 s is enough, and the new
            // soldier starts at 100 HP.
            s.Run("wait 3.1");
            Assert.True(Room.ourPlayer);
            Assert.Equal(1, PhotonNetwork.player.customProperties["Team"]);
            Assert.Equal(100, Prop(1, "PlayerHP"));
            // With the stored counter set to "0", a further death prints no next counter message.
            // A death credited to ourselves adds a death but no kill.
            EncryptedPlayerPrefs.SetString("oluReklam", "0");
            s.Run("rpc Player1 DamageRemote 150,150,2 1", "wait 0.02");
            Assert.Equal(2, EncryptedPlayerPrefs.GetInt("deaths"));
            Assert.Equal(1, Prop(1, "Kills"));
            Assert.DoesNotContain("reklam sayac2", s.Printed);
        }
    }

    [Fact]
    public void NameplatesShowTeamNameHealthAndRank()
    {
        using (Scene s = Scene.Joined())
        {
            PlayerUIManager delta = Scene.Get<PlayerUIManager>("Player2");
            Assert.Equal(GameSettings.teamAColor, delta.lbl_name.color);
            Assert.Equal(GameSettings.teamBColor, Scene.Get<PlayerUIManager>("Player3").lbl_name.color);
            Assert.Equal("Player2", delta.lbl_name.text);
            Assert.False(Scene.Get<PlayerUIManager>("Player1").uiWindow.activeSelf);
            Assert.Equal("Private", Scene.Get<PlayerUIManager>("Player1").rankIcon.spriteName);
            // Player2 takes 30 (100 to 70) and we take 25 (100 to 75). The labels show the number
            // and the bars scale to HP/100, giving 0.7 and 0.75. A negative HP shows as 0.
            s.Run("rpc Player2 DamageRemote 150,30,2 3", "rpc Player1 DamageRemote 150,25,2 3", "wait 0.02");
            Assert.Equal("70", delta.lbl_health.text);
            Assert.Equal(0.7f, delta.healthBar.transform.localScale.x, 3);
            Assert.Equal("75", Scene.Get<UILabel>("lbl_Health").text);
            Assert.Equal(0.75f, GameObject.FindAny("barHealth").transform.localScale.x, 3);
            PhotonNetwork.FindPlayer(2).customProperties["PlayerHP"] = -20;
            s.Run("wait 0.02");
            Assert.Equal("0", delta.lbl_health.text);
            // Band edges: 1550 is still Private and 1551 is already Corporal; 40000 is
            // Lieutenant-General and 40001 is General-of-the-Army. Each bound belongs to the lower
            // rank.
            foreach (var band in new[] { (1550, "Private"), (1551, "Corporal"), (40000, "Lieutenant-General"), (40001, "General-of-the-Army") })
            {
                s.Run("rpc Player2 SetRank " + band.Item1);
                Assert.Equal(band.Item2, delta.rankIcon.spriteName);
            }
        }
        // In free-for-all, Player2's name is red instead of a team color.
        using (Scene.Joined("FFA"))
            Assert.Equal(Color.red, Scene.Get<PlayerUIManager>("Player2").lbl_name.color);
    }

    [Fact]
    public void TheStreakAnnouncerPlaysTheSoundOfTheStreakCount()
    {
        using (Scene s = Scene.Joined())
        {
            StreakManager streak = Scene.Get<StreakManager>("Player1");
            // Seeding Unity's random generator makes the randomly chosen streak sounds repeat the
            // same way on each run.
            Random.InitState(1);
            for (int i = 0; i < 12; i++) streak.AddStreak();
            string printed = s.Printed;
            Assert.True(printed.IndexOf("[audio] firstblood") < printed.IndexOf("[audio] doublekill"));
            Assert.True(printed.Contains("[audio] tripplekill") || printed.Contains("[audio] rampage"));
            // Skipping past the doublekill line, at least one more announcement must follow it.
            Assert.Contains("[audio] ", printed.Substring(printed.IndexOf("[audio] doublekill") + 20));
            // After a reset the count starts again, so the next kill plays first blood a second
            // time.
            streak.StreakReset();
            streak.AddStreak();
            Assert.Equal(2, s.Printed.Split("[audio] firstblood").Length - 1);
        }
    }

    [Fact]
    public void TheGrenadeIsThrownAndComesBackAfterTwentyFiveSeconds()
    {
        using (Scene s = Scene.Joined())
        {
            // Key J throws a networked bomb that we own, moving forward faster than 20 units per
            // second. A second press during the cooldown gives no second bomb sound.
            s.Run("key J");
            GameObject bomb = GameObject.Find("Bomb");
            Assert.True(bomb);
            Assert.True(bomb.GetComponent<PhotonView>().isMine);
            Assert.True(bomb.GetComponent<Rigidbody>().velocity.z > 20f);
            s.Run("key J");
            Assert.Single(s.Printed.Split("[audio] sfx_Bomb")[1..]);
            TouchZone zone = CFInput.ctrl.GetZone("Throw");
            Assert.True(zone.hidden && zone.disableGui);
            // While in a vehicle the throw zone stays hidden even after the cooldown; it shows
            // again only after leaving.
            Scene.Get<PlayerTankManager>("Player1").inVehicle = true;
            s.Run("wait 25");
            Assert.True(zone.hidden);
            Scene.Get<PlayerTankManager>("Player1").inVehicle = false;
            s.Run("wait 25.1");
            Assert.False(zone.hidden || zone.disableGui);
        }
    }

    [Fact]
    public void OurSoldierFallsByItsGravityAndTheParachuteClosesOnLanding()
    {
        using (Scene s = Scene.Joined())
        {
            GameObject soldier = GameObject.Find("Player1");
            soldier.transform.Find("Parachute").gameObject.SetActive(true);
            // With gravity 3 and an open parachute, the soldier drops from y 6 to about 3 in one
            // second. It lands at 0 after another 1.1 s, which closes the parachute.
            soldier.GetComponent<FPSController>().gravity = 3f;
            s.Run("place Player1 0 6 0", "wait 1");
            Assert.Equal(3f, soldier.transform.position.y, 1);
            Assert.True(soldier.transform.Find("Parachute").gameObject.activeSelf);
            s.Run("wait 1.1");
            Assert.Equal(0f, soldier.transform.position.y);
            Assert.False(soldier.transform.Find("Parachute").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheGunCameraFollowsItsParentAndTheMenuCameraDriftsNearItsStart()
    {
        using (Scene s = Scene.Joined())
        {
            Transform cam = GameObject.Find("Player1").transform.Find("PlayerCamera");
            // The gun camera copies its parent camera's field of view within a frame.
            cam.GetComponent<Camera>().fieldOfView = 30f;
            s.Run("wait 0.02");
            Assert.Equal(30f, cam.Find("GunCamera").GetComponent<Camera>().fieldOfView);
            Vector3 start = new Vector3(0, 5, -20);
            Transform menu = GameObject.Find("MenuCamera").transform;
            // After 5 s the menu camera has moved, but it stays within 0.2 of its start on x and y
            // and within 0.1 on z.
            s.Run("wait 5");
            Assert.NotEqual(start, menu.position);
            Assert.InRange(Mathf.Abs(menu.position.x - start.x), 0f, 0.2f);
            Assert.InRange(Mathf.Abs(menu.position.y - start.y), 0f, 0.2f);
            Assert.InRange(Mathf.Abs(menu.position.z - start.z), 0f, 0.1f);
        }
    }
}
