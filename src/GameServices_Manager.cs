/*
 * Connects to the game service on start, shows the connection state in a label, and submits the
 * connect menu's rating to the "Top Soldiers" leaderboard on connecting and whenever leaderboards
 * are shown. Each submission result is logged. Handlers are attached to the static events in Start
 * and removed in OnDestroy, so a destroyed object is not called.
 */
using UnityEngine;

public class GameServices_Manager : MonoBehaviour {

	public UILabel lbl_GameCenterInfo;
	public ConnectMenu cMenu;

	void Start () {
		SA_Singleton<UM_GameServiceManager>.Instance.Connect ();
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;
	}

	void OnDestroy () {
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
		UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;
	}

	public void act_ShowLeaderBoards () {
		SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI ();

		SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore ("Top Soldiers", cMenu.rating);

	}

	void OnPlayerConnected() {

		lbl_GameCenterInfo.text = "Connected";

		SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore ("Top Soldiers", cMenu.rating);

	}
	
	void OnPlayerDisconnected() {
		lbl_GameCenterInfo.text = "Disconnected";
	}

	void HandleActionScoreSubmitted (UM_LeaderboardResult res) {

		if(res.IsSucceeded) {
			// On success the log shows the player's all-time global score as the leaderboard now
			// reports it.
			UM_Score score = res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
			Debug.Log("Score submitted, new player high score: " + score.LongScore);
		} else {
			Debug.Log("Score submission failed: " + res.Error.Code +  " / " + res.Error.Description);
		}
	}

}
