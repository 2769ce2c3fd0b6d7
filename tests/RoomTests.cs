/*
 * Runs the room scene and checks the first-entry board, team joining and respawn, the scoreboards,
 * leaving the room, the armory and the HUD labels. Room, Label, Active and Rows all look objects
 * up at call time, so each reads the state after the last scene step. Board grids are read as flat
 * lists of label texts, four per player: name, kills, deaths and ping. Scene.Joined starts with
 * our soldier already in the room, while new Scene starts at the board before any team is joined.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests
{
    static RoomController Room { get { return Scene.Get<RoomController>("RoomController"); } }

    static string Label(string name)
    {
        return Scene.Get<UILabel>(name).text;
    }

    static bool Active(string name)
    {
        // FindAny must return inactive objects, because the tests assert false for hidden ones
        // instead of failing on null. activeSelf ignores whether the parents are active.
        return GameObject.FindAny(name).activeSelf;
    }

    static string[] Rows(string grid)
    {
        // Labels come back in child order. For example, a player with 4 kills reads "Player2",
        // "4", "0", "0".
        return GameObject.FindAny(grid).GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
    }

    [Fact]
    public void FirstEntryHidesTheCloseButtonsAndOpensTheBoardInTheRoomsMode()
    {
        using (Scene s = new Scene().Run("wait 0.1"))
        {
            Assert.False(Active("btn_Close"));
            Assert.False(Active("btn_AlphaClose"));
            // The first entry stores firstEnter and hides both close buttons. After the FFA
            // restart the flag is already stored, and the close button shows.
            Assert.Equal(1, PlayerPrefs.GetInt("firstEnter"));
            Assert.True(Active("pauseScreen") && Active("menu_tdm") && Active("board_TDM"));
            Assert.False(Active("menu_ffa"));
            Assert.Equal("Team Deathmatch", Label("lbl_GameMode"));
            Assert.Equal("WW2 Room", Label("lbl_RoomName"));
            s.Run("restart FFA", "wait 0.1");
            Assert.True(Active("btn_Close"));
            Assert.True(Active("menu_ffa") && Active("board_DM"));
            Assert.False(Active("menu_tdm"));
            Assert.Equal("Deathmatch", Label("lbl_GameMode"));
            Assert.Equal("FFA", GameSettings.currentGameMode);
        }
    }

    [Fact]
    public void JoiningPutsUsInTheTeamCountsDownAndSpawnsOurSoldier()
    {
        using (new Scene().Run("wait 0.1", "click RoomNGUI_Controller act_BravoJoin", "wait 0.1"))
        {
            // Joining Bravo sets Team 2. The respawn countdown starts at 3 and reads 2 one second
            // later. The soldier appears only after about 3 s in total, at the spawn point and
            // with full HP.
            Assert.Equal(2, PhotonNetwork.player.customProperties["Team"]);
            Assert.Contains(PhotonNetwork.player, Room.teamBPlayers);
            Assert.Equal("You will respawn in: 3 seconds", Label("lbl_hint_Respawn"));
            Program.Execute("wait 1");
            Assert.Equal("You will respawn in: 2 seconds", Label("lbl_hint_Respawn"));
            Assert.False(Room.ourPlayer);
            Program.Execute("wait 2.1");
            Assert.True(Room.ourPlayer);
            Assert.Equal("Player1", Room.ourPlayer.name);
            Assert.True(Room.ourPlayer.GetComponent<PhotonView>().isMine);
            Assert.Equal(Room.spawnPoint.position, Room.ourPlayer.transform.position);
            Assert.Equal(100, PhotonNetwork.player.customProperties["PlayerHP"]);
            Assert.Equal(0, PhotonNetwork.player.customProperties["Kills"]);
            // Once the soldier has spawned, the timer rests at -1 and the hint text is empty.
            Assert.Equal(-1, Room.currentRespawnTime);
            Assert.Equal("", Label("lbl_hint_Respawn"));
        }
    }

    [Fact]
    public void TheBoardListsEveryPlayerAndClosesAndTheRoomCanBeLeft()
    {
        using (Scene s = Scene.Joined())
        {
            // In a joined room, players[1] is Player2 on the delta board, and players[2] is
            // Player3 on bravo.
            PhotonNetwork.players[1].customProperties["Kills"] = 4;
            s.Run("click RoomNGUI_Controller act_GamePlay_Pause", "wait 0.2");
            Assert.True(Active("pauseScreen"));
            Assert.False(Active("gamePlayScreen"));
            Assert.Equal(new[] { "Player1", "0", "0", "0", "Player2", "4", "0", "0" }, Rows("delta_grid"));
            Assert.Equal(new[] { "Player3", "0", "0", "0" }, Rows("bravo_grid"));
            s.Run("click RoomNGUI_Controller act_CloseBoard");
            Assert.False(Active("pauseScreen"));
            Assert.True(Active("gamePlayScreen"));
            PhotonNetwork.players[2].customProperties["Deaths"] = 2;
            // Tab reopens the board, and the rows show Player3's new deaths.
            s.Run("key Tab", "wait 0.02");
            Assert.True(Active("pauseScreen"));
            Assert.Equal(new[] { "Player3", "0", "2", "0" }, Rows("bravo_grid"));
            PhotonNetwork.players[2].customProperties["Ping"] = 70;
            // The ping set just before shows only after the refresh click.
            s.Run("click RoomNGUI_Controller act_Refresh", "wait 0.02");
            Assert.Equal(new[] { "Player3", "0", "2", "70" }, Rows("bravo_grid"));
            // Leaving clears the room and sets leavingRoom. One second later the main menu loads,
            // and no soldier object is left.
            s.Run("click RoomNGUI_Controller act_LeaveRoom");
            Assert.Null(PhotonNetwork.room);
            Assert.True(Room.leavingRoom);
            Assert.Contains("left room WW2 Room", s.Printed);
            s.Run("wait 1");
            Assert.Contains("[scene] _MaintMenu", s.Printed);
            Assert.All(new[] { "Player1", "Player2", "Player3" }, name => Assert.Null(GameObject.FindAny(name)));
            Assert.DoesNotContain("Exception", s.Printed);
        }
    }

    [Fact]
    public void TheFreeForAllBoardListsEveryPlayerInOneList()
    {
        using (new Scene("FFA").Run("wait 0.1", "click RoomNGUI_Controller act_DeathmatcjJoin", "click RoomNGUI_Controller act_Refresh", "wait 0.1"))
            Assert.Equal(new[] { "Player1", "Player2", "Player3" }, Rows("dm_grid").Where((t, i) => i % 4 == 0).ToArray());
    }

    [Fact]
    public void TheArmoryRefillsAmmoAndSellsAWeaponOnlyForEnoughMoney()
    {
        using (Scene s = Scene.Joined())
        {
            WeaponScript weapon = Room.ourPlayer.playerWeapons.currentSelectedWeapon;
            // Emptying the weapon first shows that opening the armory refills it to 7 in the clip
            // and 21 in reserve.
            weapon.wSettings.bulletsPerClip = 2;
            weapon.wSettings.reserveBullets = 0;
            s.Run("click RoomNGUI_Controller act_GamePlay_Armory");
            Assert.Equal(7, weapon.wSettings.bulletsPerClip);
            Assert.Equal(21, weapon.wSettings.reserveBullets);
            Assert.True(Active("armoryScreen"));
            s.Run("click RoomNGUI_Controller act_Armory_Secondary");
            Assert.True(Active("secondary_Screen"));
            Assert.False(Active("primary_Screen"));
            s.Run("click RoomNGUI_Controller act_Armory_Special");
            Assert.True(Active("special_Screen"));
            s.Run("click RoomNGUI_Controller act_Armory_Primary");
            Assert.True(Active("primary_Screen"));
            // Buying the MP40 leaves 400 cash, swaps the current and primary weapon, and closes
            // the armory.
            s.Run("click RoomNGUI_Controller act_Primary_MP40", "wait 0.02");
            Assert.Equal(400, Room.GetCash());
            Assert.Equal(GameSettings.cnst - 400, Room.totalCash);
            Assert.Equal("400", Label("lbl_Money"));
            Assert.Equal("MP40", weapon.wSettings.weaponName);
            Assert.Equal("MP40", Room.ourPlayer.playerWeapons.primaryWeapon.weaponName);
            Assert.False(Active("armoryScreen"));
            // The FG42 is refused: the cash and weapon stay the same and the armory stays open.
            // The Luger is then bought, which takes the cash from 400 to 250.
            s.Run("click RoomNGUI_Controller act_GamePlay_Armory", "click RoomNGUI_Controller act_Primary_FG42");
            Assert.Equal(400, Room.GetCash());
            Assert.Equal("MP40", weapon.wSettings.weaponName);
            Assert.True(Active("armoryScreen"));
            s.Run("click RoomNGUI_Controller act_Secondary_Luger");
            Assert.Equal(250, Room.GetCash());
            Assert.Equal("Luger", Room.ourPlayer.playerWeapons.secondaryWeapon.weaponName);
        }
    }

    [Fact]
    public void TheHudFollowsTheRoomEveryFrame()
    {
        using (Scene s = new Scene())
        {
            // Kills of 30 and deaths of 10 give the rating 1520, which fits 1500 plus kills minus
            // deaths.
            PlayerPrefs.SetInt("kills", 30);
            PlayerPrefs.SetInt("deaths", 10);
            s.Run("wait 0.1", "click RoomNGUI_Controller act_DeltaJoin", "wait 3.1");
            Assert.Equal("1520", Label("lbl_Rating"));
            Assert.Equal("09:57", Label("lbl_Time"));
            Assert.Equal("1000", Label("lbl_Money"));
            Assert.Equal("100", Label("lbl_Health"));
            Assert.Equal("7 / 21", Label("lbl_Ammo"));
            Assert.True(Active("btnArmory"));
            // Moving the soldier to x 10 hides the armory button.
            s.Run("place Player1 10 0 0", "wait 0.02");
            Assert.False(Active("btnArmory"));
            PhotonNetwork.player.customProperties["PlayerHP"] = 40;
            // Our HP is set to 40 directly and the HUD shows it. Each remote kill adds one point
            // to its team and one row to the report grid.
            s.Run("rpc Player3 DamageRemote 150,150,2 1", "rpc Player2 DamageRemote 150,150,2 3", "wait 0.02");
            Assert.Equal("40", Label("lbl_Health"));
            Assert.Equal("1", Label("lbl_SwatPoint"));
            Assert.Equal("1", Label("lbl_ChaosPoint"));
            Assert.Equal(new[] { "Player1 - Player3", "Player3 - Player2" }, Rows("report_grid"));
            // Six reports have been added in all, but only the last four remain, so the grid keeps
            // at most four with the oldest dropped.
            for (int i = 0; i < 4; i++) Room.AddActionReport("A", "-", "B" + i);
            s.Run("wait 0.02");
            Assert.Equal(new[] { "A - B0", "A - B1", "A - B2", "A - B3" }, Rows("report_grid"));
            // A null current camera is replaced on the next step by the _ReferencePoints camera.
            RoomNGUI_Controller.currentCamera = null;
            s.Run("wait 0.02");
            Assert.Equal("_ReferencePoints", RoomNGUI_Controller.currentCamera.name);
        }
    }
}
