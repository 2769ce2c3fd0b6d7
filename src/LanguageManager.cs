/*
 * Lets the player pick a display language from a pop-up and remembers the choice as the name of
 * its flag sprite in encrypted player prefs. Start fills the key array and stores a default flag
 * if none is saved. Update copies the saved flag name to the sprite every frame. Each act_ handler
 * sets the localization language, the sprite and the saved flag together, then hides the pop-up.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public GameObject languagePopUp;
    public UISprite spriteFlag;

    private void Start()
    {
        // Filled here, ahead of the HasKey, SetString and GetString calls that follow in this
        // method.
        EncryptedPlayerPrefs.keys = new string[5];//KEY SYSTEM FOR PLAYERPREFS
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        if (!EncryptedPlayerPrefs.HasKey("Flag"))
            EncryptedPlayerPrefs.SetString("Flag", "Flag_of_England"); //Default Language


        spriteFlag.spriteName = EncryptedPlayerPrefs.GetString("Flag");
    }

    private void Update()
    {

        // Reading every frame keeps the sprite in step with the saved flag, even if it changes
        // outside this class.
        spriteFlag.spriteName = EncryptedPlayerPrefs.GetString("Flag");
    }
    public void act_btnLanguage()
    {
        languagePopUp.SetActive(!languagePopUp.activeSelf);
    }

    public void act_EN()
    {
        // Only the flag name is saved, and Start restores just the sprite from it, not
        // Localization.language.
        Localization.language = "English";
        spriteFlag.spriteName = "Flag_of_England";
        EncryptedPlayerPrefs.SetString("Flag", "Flag_of_England");
        languagePopUp.SetActive(false);
    }

    public void act_TR()
    {
        Localization.language = "Türkçe";
        spriteFlag.spriteName = "Flag_of_Turkey";
        EncryptedPlayerPrefs.SetString("Flag", "Flag_of_Turkey");
        languagePopUp.SetActive(false);
    }

    public void act_GR()
    {
        Localization.language = "German";
        spriteFlag.spriteName = "Flag_of_Germany";
        EncryptedPlayerPrefs.SetString("Flag", "Flag_of_Germany");
        languagePopUp.SetActive(false);
    }


    public void act_JP()
    {
        Localization.language = "Japanese";
        spriteFlag.spriteName = "Flag_of_Japan";
        EncryptedPlayerPrefs.SetString("Flag", "Flag_of_Japan");
        languagePopUp.SetActive(false);
    }

    public void act_RU()
    {
        Localization.language = "Russian";
        spriteFlag.spriteName = "Flag_of_Russia";
        EncryptedPlayerPrefs.SetString("Flag", "Flag_of_Russia");
        languagePopUp.SetActive(false);
    }
}
