/*
 * Holds the turret's nameplate parts and colors the name by team; the owner instead sees the
 * room's vehicle panel, with the nameplate hidden.
 */
using UnityEngine;

public class VehicleUIManager : MonoBehaviour {
    public GameObject uiWindow;
    public UILabel lbl_name;
    public UILabel lbl_health;
    public GameObject healthBar;
    public UISprite rankIcon;
    public Vector3 healthScale;
    public RoomNGUI_Controller ngui_ui;
	// Use this for initialization
	void Start () {
        ngui_ui = GameObject.Find("RoomNGUI_Controller").GetComponent<RoomNGUI_Controller>();
	}

    public void SetUIColor()
    {
        // The cast expects the owner's Team custom property to be set as an int.
        int teamID = (int)GetComponent<PhotonView>().owner.customProperties["Team"];
        if (GetComponent<PhotonView>().isMine)
        {
            ngui_ui.vehicleUI.SetActive(true);
            uiWindow.SetActive(false);
        }
        else if (GameSettings.currentGameMode == "FFA")
        {
            lbl_name.color = Color.red;
        }
        else if (teamID == 1 || teamID == 2)
        {
            // Teams 1 and 2 map to the two team colors; any other value shows red.
            lbl_name.color = (teamID == 1) ? GameSettings.teamAColor : GameSettings.teamBColor;
        }
        else
        {
            lbl_name.color = Color.red;
        }
    }
}
