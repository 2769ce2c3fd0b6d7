/*
 * Sets the keys for EncryptedPlayerPrefs, tests connectivity, then downloads three remote config
 * values one after another and stores them before loading the main menu scene. Each coroutine
 * starts the next once its request finishes, so the menu loads only after all three fetches. With
 * no connection the chain never starts and the label keeps its error message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class VersionControl : MonoBehaviour {

    [SerializeField]
    UILabel lbl_ConnectionText;
    bool checkConnection;

	// Use this for initialization
	void Start () {
        EncryptedPlayerPrefs.keys = new string[] {"KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5"};
        lbl_ConnectionText.text = "Connecting";
        checkConnection = HasConnection();
        if (checkConnection == true)
        {
            StartCoroutine(getAdState());
            lbl_ConnectionText.text = "Checking Connection...";
        }
        else
        {
            lbl_ConnectionText.text = "No Internet Connection";
        }
	}

    IEnumerator getAdState()
    {
        WWW www = new WWW("http://config.example//ww2/menureklam.txt");
        yield return www;

        // Any reply other than exactly "0", including an empty body from a failed request, stores
        // "1".
        if (www.text == "0")
        {
            EncryptedPlayerPrefs.SetString("menuReklam", "0");
            print("menude reklam basma");
        }
        else
        {
            EncryptedPlayerPrefs.SetString("menuReklam", "1");
            print("menude reklam bas");
        }
        StartCoroutine(getHowManyDieState());
    }
    IEnumerator getHowManyDieState()
    {
        WWW www = new WWW("http://config.example//ww2/kacolum.txt");
        yield return www;

        // A reply that does not parse as an integer leaves the stored value as it was.
        if (int.TryParse(www.text, out int kacOlum))
            EncryptedPlayerPrefs.SetInt("kacOlum", kacOlum);
        StartCoroutine(getDeathAdState());
    }
    IEnumerator getDeathAdState()
    {
        WWW www = new WWW("http://config.example//ww2/olumreklam.txt");
        yield return www;

        if (www.text == "0")
        {
            EncryptedPlayerPrefs.SetString("oluReklam", "0");
            print("ölümde reklam basma");
        }
        else
        {
            EncryptedPlayerPrefs.SetString("oluReklam", "1");
            print("ölümde reklam bas");
        }
        lbl_ConnectionText.text = "Loading...";
        print(EncryptedPlayerPrefs.GetInt("kacOlum"));
        SceneManager.LoadScene("_MaintMenu");

    }
    public static bool HasConnection()
    {
        try
        {
            // Runs synchronously from Start, so the frame waits for this request; any exception
            // counts as no connection.
            using (var client = new System.Net.WebClient())
            using (var stream = client.OpenRead("http://www.google.com"))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }  
}
