// Replacement for the multiplayer FPS kit the game is built on (room, teams, respawn, money, buy
// menu, weapons, soldier network state and movement, chat, settings) and for EncryptedPlayerPrefs,
// which stores through PlayerPrefs and encrypts and decodes nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class GameSettings
{
    public static Color teamAColor = new Color(0.2f, 0.4f, 1f);
    public static Color teamBColor = new Color(1f, 0.6f, 0.1f);
    public static string currentGameMode = "";
    public static int cnst = 1000000;
}

public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
    public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
}

public class ConnectMenu : MonoBehaviour
{
    public int rating
    {
        get { return 1500 + EncryptedPlayerPrefs.GetInt("kills") - EncryptedPlayerPrefs.GetInt("deaths"); }
    }
}

public class LookAtTarget : MonoBehaviour
{
    public static Transform lookCamera;

    public static void ChangeLookCamera(Transform cam)
    {
        lookCamera = cam;
    }
}

public class MultiplayerChat : MonoBehaviour
{
    public RoomController rc;
}

public class ActionReport
{
    public string leftText;
    public string middleText;
    public string rightText;
}

public class WeaponScript : MonoBehaviour
{
    public class WeaponSettings
    {
        public string weaponName;
        public int bulletsPerClip;
        public int reserveBullets;
        public int clipSize;
        public int maxReserve;
    }

    public WeaponSettings wSettings = new WeaponSettings();

    public void RefillAmmo()
    {
        wSettings.bulletsPerClip = wSettings.clipSize;
        wSettings.reserveBullets = wSettings.maxReserve;
    }

    public void Equip(PlayerWeapons.WeaponSet set)
    {
        wSettings = new WeaponSettings { weaponName = set.weaponName, clipSize = set.clipSize, maxReserve = set.maxReserve };
        RefillAmmo();
    }
}

public class PlayerWeapons : MonoBehaviour
{
    public class WeaponSet
    {
        public string weaponName;
        public int weaponCost;
        public int obfuscatedPrice;
        public int clipSize;
        public int maxReserve;
    }

    public WeaponScript currentSelectedWeapon;
    public WeaponSet primaryWeapon, secondaryWeapon, specialWeapon;
    public bool isAiming;

    public void CancelAim()
    {
        isAiming = false;
    }

    public void ApplyWeapon(int slot, WeaponSet set)
    {
        if (slot == 1) primaryWeapon = set;
        if (slot == 2) secondaryWeapon = set;
        if (slot == 3) specialWeapon = set;
        currentSelectedWeapon.Equip(set);
    }
}

public class BuyMenu : MonoBehaviour
{
    public List<PlayerWeapons.WeaponSet> primaryWeaponsTmp = new List<PlayerWeapons.WeaponSet>();
    public List<PlayerWeapons.WeaponSet> secondaryWeaponsTmp = new List<PlayerWeapons.WeaponSet>();
    public List<PlayerWeapons.WeaponSet> specialWeaponsTmp = new List<PlayerWeapons.WeaponSet>();
    public int selectedPrimary, selectedSecondary, selectedSpecial;
    public int lastSelectedWeapon;

    void Awake()
    {
        foreach (PlayerWeapons.WeaponSet set in primaryWeaponsTmp.Concat(secondaryWeaponsTmp).Concat(specialWeaponsTmp))
            set.obfuscatedPrice = GameSettings.cnst - set.weaponCost;
    }

    public PlayerWeapons.WeaponSet Selected(int slot)
    {
        if (slot == 1) return primaryWeaponsTmp[selectedPrimary];
        if (slot == 2) return secondaryWeaponsTmp[selectedSecondary];
        return specialWeaponsTmp[selectedSpecial];
    }

    public void InvokeApplyWeapon()
    {
        RoomController rc = GetComponent<RoomController>();
        if (rc.ourPlayer) rc.ourPlayer.playerWeapons.ApplyWeapon(lastSelectedWeapon, Selected(lastSelectedWeapon));
    }
}

public class RoomController : MonoBehaviour
{
    public string currentGameMode = "";
    public List<PhotonPlayer> teamAPlayers = new List<PhotonPlayer>();
    public List<PhotonPlayer> teamBPlayers = new List<PhotonPlayer>();
    public int teamAScore, teamBScore;
    public List<ActionReport> actionReports = new List<ActionReport>();
    public int maxActionReports = 4;
    public PlayerNetwork ourPlayer;
    public int currentRespawnTime = -1;
    public int respawnTime = 3;
    public float roundTime = 600f;
    public string roundTimeString = "";
    public int timeToPurchase;
    public int startCash = 1000;
    public int totalCash;
    public float currentHP;
    public Transform spawnPoint;
    public Transform buySpot;
    public float buySpotRadius = 3f;
    public bool eneteredBuySpot;
    public bool leavingRoom;
    public int ourTeam;
    public MultiplayerChat mc;
    public BuyMenu bm;

    void Awake()
    {
        bm = GetComponent<BuyMenu>();
        totalCash = GameSettings.cnst - startCash;
        currentGameMode = (string)PhotonNetwork.room.customProperties["GameMode"];
        GameSettings.currentGameMode = currentGameMode;
    }

    public int GetCash()
    {
        return GameSettings.cnst - totalCash;
    }

    public void SubstractCash(int slot)
    {
        totalCash += GameSettings.cnst - bm.Selected(slot).obfuscatedPrice;
    }

    void OnLeftRoom()
    {
        StopAllCoroutines();
        if (leavingRoom) SceneManager.LoadScene("_MaintMenu");
    }

    public void AddActionReport(string left, string middle, string right)
    {
        actionReports.Add(new ActionReport { leftText = left, middleText = middle, rightText = right });
        if (actionReports.Count > maxActionReports) actionReports.RemoveAt(0);
    }

    public void PrepareRespawn(int team, bool joined)
    {
        ourTeam = team;
        if (joined && ourPlayer) PhotonNetwork.Destroy(ourPlayer.gameObject);
        Hashtable props = new Hashtable { { "Team", team } };
        foreach (string key in new[] { "Kills", "Deaths", "Ping" })
            if (PhotonNetwork.player.customProperties[key] == null) props[key] = 0;
        PhotonNetwork.player.SetCustomProperties(props);
        StopAllCoroutines();
        StartCoroutine(Respawn());
    }

    IEnumerator Respawn()
    {
        for (currentRespawnTime = respawnTime; currentRespawnTime > 0; currentRespawnTime--)
            yield return new WaitForSeconds(1f);
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "PlayerHP", 100 } });
        GameObject soldier = PhotonNetwork.Instantiate("Player", spawnPoint.position, spawnPoint.rotation, 0);
        ourPlayer = soldier.GetComponent<PlayerNetwork>();
        currentRespawnTime = -1;
    }

    static int Prop(PhotonPlayer p, string key)
    {
        object v = p.customProperties[key];
        return v == null ? 0 : System.Convert.ToInt32(v);
    }

    void Update()
    {
        teamAPlayers = PhotonNetwork.players.Where(p => currentGameMode == "FFA" ? p.customProperties["Team"] != null : Prop(p, "Team") == 1).ToList();
        teamBPlayers = currentGameMode == "FFA" ? new List<PhotonPlayer>() : PhotonNetwork.players.Where(p => Prop(p, "Team") == 2).ToList();
        teamAScore = teamAPlayers.Sum(p => Prop(p, "Kills"));
        teamBScore = teamBPlayers.Sum(p => Prop(p, "Kills"));
        roundTime = Mathf.Max(0f, roundTime - Time.deltaTime);
        int seconds = Mathf.Clamp((int)System.Math.Ceiling(roundTime), 0, int.MaxValue);
        roundTimeString = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        currentHP = ourPlayer ? Prop(PhotonNetwork.player, "PlayerHP") : 0;
        eneteredBuySpot = ourPlayer && Vector3.Distance(ourPlayer.transform.position, buySpot.position) < buySpotRadius;
    }
}

public class FPSController : MonoBehaviour
{
    public Transform firstPersonView;
    public Transform playerCamera;
    public float gravity = 20f;
    public float groundHeight;

    void Update()
    {
        Vector3 pos = transform.position;
        if (pos.y <= groundHeight) return;
        pos.y = Mathf.Max(groundHeight, pos.y - gravity * Time.deltaTime);
        transform.position = pos;
        Transform parachute = transform.Find("Parachute");
        if (pos.y <= groundHeight && parachute != null && parachute.gameObject.activeSelf)
            GetComponent<PhotonView>().RPC("CloseParachute", PhotonTargets.All, GetComponent<PhotonView>().viewID);
    }
}

public class PlayerNetwork : Photon.MonoBehaviour
{
    public PlayerWeapons playerWeapons;
    public bool playerKilled;
    public MonoBehaviour[] localScripts = new MonoBehaviour[0];

    void Awake()
    {
        if (photonView.owner != null) gameObject.name = photonView.owner.name;
        playerWeapons = GetComponentInChildren<PlayerWeapons>();
        if (photonView.isMine) return;
        foreach (MonoBehaviour b in localScripts) b.enabled = false;
        GetComponent<FPSController>().playerCamera.gameObject.SetActive(false);
    }

    void Start()
    {
        if (photonView.isMine)
            photonView.RPC("SetRank", PhotonTargets.AllBuffered, 1500 + EncryptedPlayerPrefs.GetInt("kills") - EncryptedPlayerPrefs.GetInt("deaths"));
    }

    [PunRPC]
    public void DamageRemote(int[] data, int killerId)
    {
        if (playerKilled) return;
        PhotonPlayer victim = photonView.owner;
        int hp = System.Convert.ToInt32(victim.customProperties["PlayerHP"]) - data[1];
        victim.SetCustomProperties(new Hashtable { { "PlayerHP", hp } });
        if (hp > 0) return;
        playerKilled = true;
        PhotonPlayer killer = PhotonNetwork.FindPlayer(killerId);
        victim.SetCustomProperties(new Hashtable { { "Deaths", System.Convert.ToInt32(victim.customProperties["Deaths"]) + 1 } });
        if (killer != null && killer != victim) killer.SetCustomProperties(new Hashtable { { "Kills", System.Convert.ToInt32(killer.customProperties["Kills"]) + 1 } });
        RoomController rc = GameObject.Find("RoomController").GetComponent<RoomController>();
        rc.AddActionReport(killer == null ? "?" : killer.name, "-", victim.name);
        if (killer == PhotonNetwork.player && killer != victim)
        {
            EncryptedPlayerPrefs.SetInt("kills", EncryptedPlayerPrefs.GetInt("kills") + 1);
            if (rc.ourPlayer) rc.ourPlayer.SendMessage("AddStreak");
        }
        if (photonView.isMine && victim == PhotonNetwork.player)
        {
            EncryptedPlayerPrefs.SetInt("deaths", EncryptedPlayerPrefs.GetInt("deaths") + 1);
            SendMessage("StreakReset");
            if (EncryptedPlayerPrefs.GetString("oluReklam") != "0") GameObject.Find("RoomNGUI_Controller").SendMessage("reklamBas");
            PhotonNetwork.Destroy(gameObject);
            rc.PrepareRespawn(rc.ourTeam, false);
        }
    }
}
