/*
 * Drives the overhead name, health and rank display for one networked player, and mirrors that
 * player's health into the room HUD when the view is local. Start reads the owner's team and the
 * room's game mode from Photon custom properties once to pick the name colour, and hides the
 * overhead window for the local player. Update then polls the owner's "PlayerHP" property every
 * frame and rescales the health bars from it. SetRank arrives as an RPC and maps a rating to a
 * rank sprite.
 */
using UnityEngine;

public class PlayerUIManager : MonoBehaviour {

    public GameObject uiWindow;

    public UILabel lbl_name;
    public UILabel lbl_health;

    public GameObject healthBar;

    Vector3 healthScale;

    int playerTeam;

    string gameMode;

    RoomNGUI_Controller ngui_ui;

    public UISprite rankIcon;

	
	void Start () {
        // Start needs an object named "RoomNGUI_Controller" in the scene; Update writes to it
        // later for the local player.
        ngui_ui = GameObject.Find("RoomNGUI_Controller").GetComponent<RoomNGUI_Controller>();
        playerTeam = (int)this.GetComponent<PhotonView>().owner.customProperties["Team"];
        gameMode = (string)PhotonNetwork.room.customProperties["GameMode"];

        // The local player never sees their own overhead window, so only remote players get a name
        // colour.
        if (GetComponent<PhotonView>().isMine)
        {
            uiWindow.SetActive(false);
        }
        else
        {
            if (gameMode == "FFA")
            {
                print("game mode ffa");
                lbl_name.color = Color.red;
            }
            else
            {
                // Team 1 uses teamAColor and team 2 uses teamBColor; any other team value falls
                // back to red, the same as free-for-all.
                if (playerTeam == 1 || playerTeam == 2)
                {
                    lbl_name.color = (playerTeam == 1) ? GameSettings.teamAColor : GameSettings.teamBColor;
                }
                else
                {
                    lbl_name.color = Color.red;
                }
            }
        }
        lbl_name.text = this.GetComponent<PhotonView>().owner.name;
        // This text is a placeholder for one frame, since Update overwrites it from "PlayerHP".
        lbl_health.text = "100";
	}

    [PunRPC]
    public void SetRank(int _rating)
    {
        string _rank = string.Empty;

        // The thresholds rise in order, so the first match wins. A rating of 1600 fails "< 1551"
        // and passes "< 1701", giving Corporal; 40001 and above gives General of the Army.
        if (_rating < 1551)
        {
            _rank = "Private";
        }
        else if (_rating < 1701)
        {
            _rank = "Corporal";
        }
        else if (_rating < 1901)
        {
            _rank = "Sergeant";
        }
        else if (_rating < 2251)
        {
            _rank = "Master Sergeant";
        }
        else if (_rating < 2751)
        {
            _rank = "Sergeant Major";
        }
        else if (_rating < 3501)
        {
            _rank = "Second Lieutenant";
        }
        else if (_rating < 4501)
        {
            _rank = "First Lieutenant";
        }
        else if (_rating < 6001)
        {
            _rank = "Captain";
        }
        else if (_rating < 8251)
        {
            _rank = "Major";
        }
        else if (_rating < 11501)
        {
            _rank = "Lieutenant Colonel";
        }
        else if (_rating < 16001)
        {
            _rank = "Colonel";
        }
        else if (_rating < 22001)
        {
            _rank = "Brigadier General";
        }
        else if (_rating < 30001)
        {
            _rank = "Major General";
        }
        else if (_rating < 40001)
        {
            _rank = "Lieutenant General";
        }
        else
        {
            _rank = "General of the Army";
        }

        // Only the owning client stores the rank, so remote copies of this RPC don't overwrite the
        // local player's saved value.
        if (GetComponent<PhotonView>().isMine)
            EncryptedPlayerPrefs.SetString("rank", _rank);

        // Sprite names use hyphens, so 2000 gives "Master Sergeant", which becomes the sprite
        // "Master-Sergeant".
        string RankFinal = _rank.Replace(" ", "-");

        rankIcon.spriteName = RankFinal;
    }

	
	void Update () {

        // HP is read from the owner's custom properties as text and parsed, so the property must
        // hold a number.
        float playerHp = float.Parse(this.GetComponent<PhotonView>().owner.customProperties["PlayerHP"].ToString());

        if (playerHp < 0)
        {
            playerHp = 0;
        }

        healthScale = healthBar.transform.localScale;
        // Bar width is HP over 100: 75 HP gives a scale of 0.75, and negative HP was clamped above
        // to an empty bar.
        healthScale.x = (playerHp) / 100;
        lbl_health.text = playerHp.ToString();
        healthBar.transform.localScale = healthScale;

        if (GetComponent<PhotonView>().isMine)
        {
            ngui_ui.lbl_Health.text = playerHp.ToString();
            ngui_ui.barHealth.transform.localScale = healthScale;
        }
	}
}
