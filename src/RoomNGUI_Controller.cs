/*
 * Drives the in-room NGUI interface of a Photon match from the state held in a RoomController
 * (rc). Update waits until rc is assigned. On its first pass it picks the team or deathmatch
 * layout and links chat and the buy menu to rc. After that it rewrites HUD labels, the armory
 * button and the action report list every frame. Button handlers switch between the pause,
 * gameplay and armory screens, send team choices to rc.PrepareRespawn and buy weapons through the
 * buy menu taken from rc. It also sets the EncryptedPlayerPrefs keys, counts calls for
 * interstitial ads and tracks the camera used by shooting code.
 */
using UnityEngine;
using System.Collections;


	public class RoomNGUI_Controller : MonoBehaviour
	{

        public static GameObject currentCamera;                    //	The camera which is currently in use. It's used by shooting controller as well

        /// <summary>
        /// Inspector-assigned camera copied into the static currentCamera in Awake, so it is
        /// already set before any Start runs.
        /// </summary>
        public GameObject cache_currentCam;

       

        [Header("NGUI Mode Screen")]
        public GameObject pauseScreen;
        public GameObject armoryScreen;
        public GameObject gamePlayScreen;
        public GameObject menu_tdm;
        public GameObject menu_ffa;
        public GameObject scroll_tdm;
        public GameObject scroll_ffa;
        public GameObject board_TDM;
        public GameObject board_DM;
        

       
       
        [Header("NGUI Labels")]
        public UILabel lbl_GameMode;
        public UILabel lbl_Fps;
        public UILabel lbl_RoomName;
        public UILabel lbl_Time;
        public UILabel lbl_Money;
        public UILabel lbl_Health;
        public UILabel lbl_Ammo;
        public UILabel lbl_hint_Respawn;
        public UILabel lbl_SwatPoint;
        public UILabel lbl_ChaosPoint;
        public UILabel lbl_Rating;
        public UILabel lbl_armoryMoney;
        public UILabel lbl_leadingPlayer;

        [Header("NGUI Scroll Items")]
        public GameObject delta_scroll;
        public GameObject bravo_scroll;
        public GameObject dm_scroll;
        public GameObject delta_grid;
        public GameObject bravo_grid;
        public GameObject dm_grid;
        public GameObject delta_scroll_player;
        public GameObject bravo_scroll_player;
        public GameObject dm_scroll_player;

        [Header("NGUI Scroll Items")]
        public GameObject btnArmory;


        [Header("Armory Tabs")]
        public GameObject primary_Screen;
        public GameObject secondary_Screen;
        public GameObject special_Screen;

        [Header("Report Screen")]
        public GameObject report_scroll;
        public GameObject report_grid;
        public GameObject report_prefab;

        [Header("Vehicle Health")]
        public GameObject vehicleUI;
        public UISprite img_Vehicle;
        public UILabel lbl_VehicleHealth;
        public GameObject vehicleHealthBar;

        [Header("Extras")]
        public GameObject sniperScope;
        public GameObject barHealth;
        public GameObject btn_Close;
        public GameObject btn_AlphaClose;
        public GameObject planeThrottle;
        public UILabel lbl_PlaneThrottle;
		
        
        
		
        /// <summary>
        /// Row counter that DisplayTeamPlayers uses to name rows; DisplayActionReports reuses
        /// whatever value it last left.
        /// </summary>
        private int sira;
        /// <summary>
        /// Y offset of the next player row; starts at -40 and drops by 50 per row.
        /// </summary>
        private float yPos;
        /// <summary>
        /// Set once Update has started its first ShowTeams; nothing in this class clears it.
        /// </summary>
        private bool isRefreshing;
        /// <summary>
        /// Becomes true after Update's one-time layout and wiring pass.
        /// </summary>
        public bool isSetted;
        /// <summary>
        /// When true, screen changes also show or hide the on-screen joystick.
        /// </summary>
        public bool isMobile;
        public RoomController rc;
        private MultiplayerChat mc;
        private BuyMenu bm;

        public GameObject joystick;
        //reklam bas
        private int reklamSayac;


		//Changes camera target for shooting controller	
		public static void ChangeCamera (Transform cam)
		{
				print ("ChangeCamera");
				// The camera object is stored and its transform is passed to LookAtTarget, so both
				// reference the same camera.
				currentCamera = cam.gameObject;
				LookAtTarget.ChangeLookCamera (cam);
		}

        void Awake() {
            currentCamera = cache_currentCam;
        }

        void Start()
        {
            // MultiplayerChat must sit on this same GameObject; Update later enables it and links
            // it with rc.
            mc = GetComponent<MultiplayerChat>();
            // The key array is filled before the firstEnter read below, which is the first
            // EncryptedPlayerPrefs read in this class.
            EncryptedPlayerPrefs.keys = new string[5];

            EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_1";
            EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_2";
            EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_3";
            EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_4";
            EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_5";

            // On the first run the close buttons are hidden, so the pause board that Update opens
            // cannot be dismissed until a team is joined; the join actions turn them back on.
            if (EncryptedPlayerPrefs.GetInt("firstEnter") == 0)
            {
                btn_Close.SetActive(false);
                btn_AlphaClose.SetActive(false);
                EncryptedPlayerPrefs.SetInt("firstEnter", 1);
            }
            


            #region reklam
            // Ads are initialized here; reklamBas later loads and shows interstitials.
            UM_AdManager.Init();
            UM_AdManager.StartInterstitialAd();
            

            reklamSayac = 0;

            #endregion

            
        }

        //reklam bas
        public void reklamBas()
        {
            // Example with kacOlum 3: calls 1, 2 and 3 give counter 1 (ad loaded), 2 and 3 (ad
            // shown after 2 s, counter reset to 0), so the fourth call loads again.
            reklamSayac++;
            if (reklamSayac == 1)
            {
                UM_AdManager.LoadInterstitialAd();
            }
            // The counter is at least 1 here, so a stored value of 0 or less never matches and no
            // ad is shown; a value of 1 loads and schedules the ad on the same call.
            if (reklamSayac == EncryptedPlayerPrefs.GetInt("kacOlum"))//reklam gösterme sayısı bu!
            {
                StartCoroutine(reklamIcinBekle());
                reklamSayac = 0;
                print("reklam bas");

            }
            print("reklam sayac" + reklamSayac +" kacolum:" +EncryptedPlayerPrefs.GetInt("kacOlum"));


        }

        IEnumerator reklamIcinBekle()
        {

            yield return new WaitForSeconds(2);
            
            UM_AdManager.ShowInterstitialAd();
            
        }

		// UI related events

		public void act_CloseBoard (){
				
			// Returns to gameplay from pause or armory; unlike the join actions it neither
			// respawns nor touches the close buttons.
			pauseScreen.SetActive(false);
			gamePlayScreen.SetActive (true);
			armoryScreen.SetActive (false);
            if (isMobile)
            {
                joystick.gameObject.SetActive(true);
            }

		}

        public void act_DeltaJoin()
        {
            // Re-enables the close buttons hidden on the first run, then asks rc to respawn the
            // player.
            btn_AlphaClose.SetActive(true);
            btn_Close.SetActive (true);
            // Team 1 is the Delta side, whose list ShowTeams draws from rc.teamAPlayers.
            rc.PrepareRespawn(1, true);
            pauseScreen.SetActive(false);
            btnArmory.SetActive(true);
            if (isMobile)
            {
                joystick.gameObject.SetActive(true);
            }

        }

        public void act_BravoJoin()
        {
            btn_AlphaClose.SetActive(true);
            btn_Close.SetActive(true);
            // Team 2 is the Bravo side, listed from rc.teamBPlayers.
            rc.PrepareRespawn(2, true);
            pauseScreen.SetActive(false);
            btnArmory.SetActive(true);
            if (isMobile)
            {
                joystick.gameObject.SetActive(true);
            }

        }

        public void act_DeathmatcjJoin()
        {
            btn_AlphaClose.SetActive(true);
            btn_Close.SetActive(true);
            // Deathmatch also uses team 1, matching the FFA list that is built from
            // rc.teamAPlayers.
            rc.PrepareRespawn(1, true);
            pauseScreen.SetActive(false);
            btnArmory.SetActive(true);
            if (isMobile)
            {
                joystick.gameObject.SetActive(true);
            }
        }
       

        public void act_Refresh()
        {
            StartCoroutine(ShowTeams());
        }

        public void act_LeaveRoom()
        {
            rc.leavingRoom = true;
            pauseScreen.SetActive(false);
            PhotonNetwork.LeaveRoom();
        }

        public void act_GamePlay_Pause()
        {
            pauseScreen.SetActive(true);
            gamePlayScreen.SetActive(false);
            armoryScreen.SetActive(false);
            // The list rebuild starts 0.1 s after the pause screen is activated, through
            // triggerRefreshPlayerList.
            StartCoroutine(triggerRefreshPlayerList());
            if (isMobile)
            {
                joystick.gameObject.SetActive(false);
            }

        }

        IEnumerator triggerRefreshPlayerList() {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(ShowTeams());
        }

        public void act_GamePlay_Armory() {
            // Opening the armory refills the held weapon's ammo, so rc.ourPlayer and its current
            // weapon must exist when this is called.
            rc.ourPlayer.playerWeapons.currentSelectedWeapon.RefillAmmo();
            armoryScreen.SetActive(true);
            pauseScreen.SetActive(false);
            gamePlayScreen.SetActive(false);
            if (isMobile)
            {
                joystick.gameObject.SetActive(false);
            }
        }

        public void act_Armory_Close() {
            armoryScreen.SetActive(false);
            pauseScreen.SetActive(false);
            gamePlayScreen.SetActive(true);
            if (isMobile)
            {
                joystick.gameObject.SetActive(true);
            }
        }

        public void act_Armory_Primary() {
            // Only one armory tab is active at a time; each tab action enables its own screen and
            // disables the other two.
            primary_Screen.SetActive(true);
            secondary_Screen.SetActive(false);
            special_Screen.SetActive(false);
        }

        public void act_Armory_Secondary()
        {
            primary_Screen.SetActive(false);
            secondary_Screen.SetActive(true);
            special_Screen.SetActive(false);
        }

        public void act_Armory_Special()
        {
            primary_Screen.SetActive(false);
            secondary_Screen.SetActive(false);
            special_Screen.SetActive(true);
        }

        /// <summary>
        /// Index arguments follow the order of bm.primaryWeaponsTmp: Garand 0, Trenchgun 1, SMG 2,
        /// MP40 3, Springfield 4, MG42 5, FG42 6.
        /// </summary>
        public void act_Primary_SMG() {
            print("SMG");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 2);
        }

        public void act_Primary_Trenchgun()
        {
            print("Trenchgun");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 1);
        }
        public void act_Primary_MG42()
        {
            print("MG42");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 5);
        }
        public void act_Primary_MP40()
        {
            print("MP40");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 3);
        }

        public void act_Primary_Garand()
        {
            print("Garand");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 0);
        }

        public void act_Primary_Springfield()
        {
            print("Springfield");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 4);
        }
        public void act_Primary_FG42()
        {
            print("FG42");
            BuyWeapon(bm.primaryWeaponsTmp, 1, 6);
        }

        /// <summary>
        /// Secondary purchases use type 2, with Pistol45 at index 0 and Luger at index 1; the knife
        /// is index 0 of the special list with type 3.
        /// </summary>
        public void act_Secondary_Pistol45() {
            BuyWeapon(bm.secondaryWeaponsTmp, 2, 0);
        }

        public void act_Secondary_Luger()
        {
            BuyWeapon(bm.secondaryWeaponsTmp, 2, 1);
        }

        public void act_Special_KNIFE() {
            BuyWeapon(bm.specialWeaponsTmp, 3, 0);
        }

      
        /// <summary>
        /// Buys weaponList[weaponIndex] as weaponType 1 (primary), 2 (secondary) or 3 (special). bm
        /// must already be set by Update's setup pass, and weaponIndex must fall inside the list.
        /// </summary>
        private void BuyWeapon(System.Collections.Generic.List<PlayerWeapons.WeaponSet> weaponList, int weaponType, int weaponIndex) {

            print(weaponList[weaponIndex].weaponCost);

            // Compares rc.GetCash() with GameSettings.cnst minus the entry's stored price value,
            // the same constant the HUD subtracts rc.totalCash from. If the check fails nothing
            // changes and the armory stays open.
            if (rc.GetCash() >= GameSettings.cnst -weaponList[weaponIndex].obfuscatedPrice)
            {
                // The selection is stored in bm, and rc.SubstractCash receives the type number 1,
                // 2 or 3.
                if (weaponType == 1) {
                    bm.selectedPrimary = weaponIndex;
                    rc.SubstractCash(1);
                }

                if (weaponType == 2) {
                    bm.selectedSecondary = weaponIndex;
                    rc.SubstractCash(2);
                }

                if (weaponType == 3) {
                    bm.selectedSpecial = weaponIndex;
                    rc.SubstractCash(3);
                }

                // The weapon is applied only when a local player exists; otherwise only the
                // selection in bm is saved.
                if (rc.ourPlayer) {
                    bm.lastSelectedWeapon = weaponType;
                    bm.InvokeApplyWeapon();
                }

                // Each successful purchase closes the armory and returns to gameplay.
                act_Armory_Close();
            }
        }

        public IEnumerator ShowTeams()
        {
            // The zero-second wait makes the rebuild run on a later frame instead of inside the
            // caller.
            yield return new WaitForSeconds(0.0f);
            // Only "TDM" and "FFA" rebuild lists, while Update's layout pass treats any mode other
            // than "TDM" as deathmatch.
            if (rc.currentGameMode == "TDM")
            {
                print("oyun tdm");
                DisplayTeamPlayers(rc.teamAPlayers, delta_grid, delta_scroll, delta_scroll_player);
                DisplayTeamPlayers(rc.teamBPlayers, bravo_grid, bravo_scroll, bravo_scroll_player);
            }

            if (rc.currentGameMode == "FFA")
            {
                print("oyun dm");
                DisplayTeamPlayers(rc.teamAPlayers, dm_grid, dm_scroll, dm_scroll_player);
            }
        }

        // Updating HUD and Action Report
        void Update()
        {
            // Nothing runs until rc is assigned, since every later step reads from it.
            if (rc == null)
            {
                return;
            }

            // One-time pass: it picks the TDM or deathmatch widgets, shows the room name,
            // cross-links chat with rc, takes the buy menu from rc and opens the pause board for
            // team selection.
            if (!isSetted)
            {
                if (rc.currentGameMode == "TDM")
                {
                    menu_ffa.SetActive(false);
                    scroll_ffa.SetActive(false);
                    menu_tdm.SetActive(true);
                    scroll_tdm.SetActive(true);
                    board_TDM.SetActive(true);
                    board_DM.SetActive(false);
                    lbl_GameMode.text = "Team Deathmatch";
                }
                else
                {
                    menu_ffa.SetActive(true);
                    scroll_ffa.SetActive(true);
                    menu_tdm.SetActive(false);
                    scroll_tdm.SetActive(false);
                    board_TDM.SetActive(false);
                    board_DM.SetActive(true);
                    lbl_GameMode.text = "Deathmatch";
                }

                lbl_RoomName.text = PhotonNetwork.room.name;
                // Chat and rc each get a reference to the other before the chat is enabled.
                mc.rc = rc;
                rc.mc = mc;
                // bm is assigned only here, so the buy actions depend on this pass having run.
                bm = rc.bm;
                mc.enabled = true;
                pauseScreen.SetActive(true);
                isSetted = true;
            }

            // From here the HUD is rewritten every frame from rc and the stored stats.
            if (isSetted)
            {
                int _deaths = EncryptedPlayerPrefs.GetInt("deaths");
                int _kills = EncryptedPlayerPrefs.GetInt("kills");
                // Rating is 1500 plus stored kills minus stored deaths; for example, 12 kills and
                // 5 deaths show 1507.
                lbl_Rating.text = (1500 + (_kills - _deaths)).ToString();
                lbl_Time.text = rc.roundTimeString;
                // Displayed money is GameSettings.cnst minus rc.totalCash, and the same value goes
                // to both the HUD and the armory labels.
                lbl_Money.text = (GameSettings.cnst - rc.totalCash).ToString();
                lbl_armoryMoney.text = (GameSettings.cnst - rc.totalCash).ToString();
                lbl_Health.text = rc.currentHP.ToString();

                if (rc.currentGameMode == "TDM")
                {
                    // rc.teamAScore goes to the Swat label and teamBScore to the Chaos label; they
                    // are updated only in TDM.
                    lbl_SwatPoint.text = rc.teamAScore.ToString();
                    lbl_ChaosPoint.text = rc.teamBScore.ToString();
                }

                // If current player selected a weapon then display the ammo on the screen
                if (rc.ourPlayer && !rc.ourPlayer.playerKilled)
                {
                    // Shown as clip count / reserve; the label keeps its last text while the
                    // player is dead or has no weapon.
                    if (rc.ourPlayer.playerWeapons.currentSelectedWeapon)
                    {
                        lbl_Ammo.text = rc.ourPlayer.playerWeapons.currentSelectedWeapon.wSettings.bulletsPerClip.ToString() + " / " + rc.ourPlayer.playerWeapons.currentSelectedWeapon.wSettings.reserveBullets.ToString();
                    }
                }

                // If user can buy something we build the buy menu hint
                if (!rc.ourPlayer || rc.timeToPurchase > 0)
                {
                    if (gamePlayScreen.activeSelf)
                    {
                        string _hint = "Tap ARMORY to open buy menu";
                        _hint += (rc.timeToPurchase > 0 && rc.ourPlayer ? " - " + rc.timeToPurchase.ToString() + " seconds left" : string.Empty);
                    }
                }

                // The armory button is visible only inside a buy spot
                if (rc.eneteredBuySpot)
                {
                    btnArmory.SetActive(true);
                }
                else
                {
                    btnArmory.SetActive(false);
                }

                // Any value of -1 or less means no countdown; a value of 3, for example, shows
                // "You will respawn in: 3 seconds".
                if (rc.currentRespawnTime > -1)
                {          // If wait time is on then setup hint
                    lbl_hint_Respawn.text = "You will respawn in: " + rc.currentRespawnTime.ToString() + " seconds";
                }
                else
                {                                                             // Otherwise empty it
                    lbl_hint_Respawn.text = string.Empty;
                }

                // The action reports are destroyed and recreated on every frame.
                DisplayActionReports(report_grid, report_scroll, report_prefab);
            }

            // isRefreshing is never reset, so Update starts ShowTeams only once; later rebuilds
            // come from Tab, act_GamePlay_Pause and act_Refresh.
            if (!isRefreshing)
            {
                isRefreshing = true;
                StartCoroutine(ShowTeams());
            }

            //Tab opens the pause board
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Opens the pause board like act_GamePlay_Pause, but rebuilds the lists at once
                // and leaves the joystick as it is.
                pauseScreen.SetActive(true);
                gamePlayScreen.SetActive(false);
                armoryScreen.SetActive(false);
                StartCoroutine(ShowTeams());
            }

            // While no camera is set, each frame falls back to the object named _ReferencePoints
            // through ChangeCamera; that object must exist in the scene.
            if (currentCamera == null)
            {
                ChangeCamera(GameObject.Find("_ReferencePoints").transform);
            }
        }

      

        /// <summary>
        /// Rebuilds one team list: old rows in grid are destroyed, then one scrollPlayer row is
        /// added per player and anchored to the scroll view, with rows placed at y -40, -90, -140
        /// and so on.
        /// </summary>
        void DisplayTeamPlayers(System.Collections.Generic.List<PhotonPlayer> teamTmp, GameObject grid, GameObject scroll, GameObject scrollPlayer) {
            yPos = -40f;

            sira = 0;
            NGUITools.DestroyChildren(grid.transform);

            if (teamTmp.Count == 0)
            {
                print("boş takım");
            }
            else
            {

                print("takım boş değil");
                for (int i = 0; i < teamTmp.Count; i++)
                {

                    GameObject _gridPrefab = NGUITools.AddChild(grid, scrollPlayer);
                    // The row anchors follow the scroll panel horizontally, with a 20-unit left
                    // inset.
                    _gridPrefab.GetComponentInChildren<UIRect>().leftAnchor.target = scroll.transform;
                    _gridPrefab.GetComponentInChildren<UIRect>().rightAnchor.target = scroll.transform;
                    _gridPrefab.GetComponentInChildren<UIRect>().leftAnchor.absolute = 20;
                    _gridPrefab.GetComponentInChildren<UIRect>().rightAnchor.absolute = 0;
                    _gridPrefab.name = "_PlayerPrefab" + sira;

                    UILabel _nameLabel = GetComponentInChildren<UILabel>();
                    UILabel _killLabel = GetComponentInChildren<UILabel>();
                    UILabel _deathLabel = GetComponentInChildren<UILabel>();
                    UILabel _pingLabel = GetComponentInChildren<UILabel>();

                    // Labels are chosen by their order in the row prefab: 0 name, 1 kills, 2
                    // deaths, 3 ping, so the prefab needs at least four UILabels in that order.
                    _nameLabel = _gridPrefab.GetComponentsInChildren<UILabel>()[0];
                    _nameLabel.text = teamTmp[i].name;

                    _killLabel = _gridPrefab.GetComponentsInChildren<UILabel>()[1];
                    // Each player needs Kills, Deaths and Ping custom properties set for these
                    // reads.
                    _killLabel.text = (teamTmp[i].customProperties["Kills"]).ToString();

                    _deathLabel = _gridPrefab.GetComponentsInChildren<UILabel>()[2];
                    _deathLabel.text = (teamTmp[i].customProperties["Deaths"]).ToString();

                    _pingLabel = _gridPrefab.GetComponentsInChildren<UILabel>()[3];
                    _pingLabel.text = (teamTmp[i].customProperties["Ping"]).ToString();

                    // Scale is reset to 1, and each row is moved to its own y offset.
                    _gridPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                    _gridPrefab.transform.localPosition = new Vector3(0, yPos, 0f);

                    sira++;
                    yPos += -50f;
                }
            }
        }

        /// <summary>
        /// Builds one prefab per entry in rc.actionReports, and each line joins the left, middle
        /// and right text with spaces.
        /// </summary>
        void DisplayActionReports(GameObject grid, GameObject scroll, GameObject prefab)  // Displays the Action Reports
				{

						NGUITools.DestroyChildren (grid.transform);                            // Destroys all grid children to redraw

						for (int i = 0; i < rc.actionReports.Count; i++) {                     // Main cycle with Action Report's prefabs creator

								GameObject _reportPrefab = NGUITools.AddChild (grid, prefab);                              // Creates prefab object and attaches it to grid
								_reportPrefab.GetComponent<UIRect> ().leftAnchor.target = scroll.transform;       // Resets left scroll anchor to current report scroll
								_reportPrefab.GetComponent<UIRect> ().rightAnchor.target = scroll.transform;      // Resets right scroll anchor to current report scroll
								_reportPrefab.GetComponent<UIRect> ().leftAnchor.absolute = 0;                    // Resets left anchor value to default
								_reportPrefab.GetComponent<UIRect> ().rightAnchor.absolute = 0;                   // Resets right anchor value to default
								_reportPrefab.name = "_ReportPrefab" + sira;                                         // Renames prefab to something user friendly

								UILabel _actionDescriptionLabel = GetComponentInChildren<UILabel> ();

								_actionDescriptionLabel = _reportPrefab.GetComponentsInChildren<UILabel> ()[0];    // Takes the prefab's label and sets its action description value
								_actionDescriptionLabel.text = rc.actionReports [i].leftText + " " + rc.actionReports [i].middleText + " " + rc.actionReports [i].rightText;

								_reportPrefab.transform.localScale = new Vector3 (1f, 1f, 1f);                   // Resets local scale to default
								// Y is 60 minus 30 per index, placing reports at 60, 30, 0, -30,
								// so later entries sit lower.
								_reportPrefab.transform.localPosition = new Vector3 (0, 60 + i * (-30), 0f);   // Changes position on Y axis (moves to bottom)

						}
				}
}
