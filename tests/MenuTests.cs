/*
 * Drives the menu scene through script commands and checks what it leaves in PlayerPrefs, UI
 * labels, the printed log, the touch controller and the recording state. StartThroughProxy starts
 * a WebServer on a given folder and points both process-wide default proxies (HttpClient and
 * WebRequest) at it, so the scene's startup check reads its config files from that folder. It puts
 * both proxies back and stops the server in a finally block. The two proxied tests use different
 * ports and roots, so each controls exactly which config files exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Looks the label up by object name at call time, so the text is whatever the scene's last
    /// step left.
    /// </summary>
    static string Label(string name)
    {
        return Scene.Get<UILabel>(name).text;
    }

    /// <summary>
    /// Returns the connection label's text, a '|', and then the whole printed log. For example, a
    /// label of "Loading..." gives "Loading...|" followed by the log, which is the prefix the
    /// callers check with StartsWith.
    /// </summary>
    static string StartThroughProxy(int port, string root)
    {
        WebServer server = new WebServer(port, root);
        server.Start();
        // Both defaults are saved before being replaced, because they are static and shared by the
        // whole process.
        IWebProxy http = HttpClient.DefaultProxy, web = WebRequest.DefaultWebProxy;
        HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        // Restoring in finally means a failing scene or assertion still leaves the proxies as they
        // were and the server stopped.
        try
        {
            using (Scene s = new Scene())
            {
                // Steps the scene until the log contains "ölümde", contains "Exception", or 30
                // seconds of real time pass. A timeout does not fail here; the caller's assertions
                // decide.
                for (Stopwatch clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 30 && !s.Printed.Contains("ölümde") && !s.Printed.Contains("Exception");)
                {
                    s.Run("wait 0.02");
                    // The real sleep gives the server, which answers on thread-pool tasks,
                    // wall-clock time between scene steps.
                    System.Threading.Thread.Sleep(5);
                }
                // One extra step after the loop lets the scene finish the step in which the marker
                // appeared before the label is read.
                s.Run("wait 0.02");
                return Label("lbl_ConnectionText") + "|" + s.Printed;
            }
        }
        finally
        {
            HttpClient.DefaultProxy = http;
            WebRequest.DefaultWebProxy = web;
            server.Stop();
        }
    }

    [Fact]
    public void TheStartupCheckReadsTheConfigAndLoadsTheMainMenu()
    {
        // Serves the www folder beside the test binaries, which is the same folder WebServer.Main
        // serves. The PlayerPrefs values asserted below come from files there.
        string result = StartThroughProxy(18181, Path.Combine(AppContext.BaseDirectory, "www"));
        Assert.StartsWith("Loading...|", result);
        Assert.Equal("1", PlayerPrefs.GetString("menuReklam"));
        Assert.Equal(3, PlayerPrefs.GetInt("kacOlum"));
        Assert.Equal("1", PlayerPrefs.GetString("oluReklam"));
        Assert.Contains("[scene] _MaintMenu", result);
    }

    [Fact]
    public void TheStartupCheckGoesOnPastABadConfigValueAndStopsWithoutAConnection()
    {
        // A fresh temporary root that holds only two files under ww2, so any other file the check
        // requests gets the server's 404.
        string root = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(root, "ww2"));
        File.WriteAllText(Path.Combine(root, "ww2", "menureklam.txt"), "0");
        // A non-numeric count. The check is expected to go on without an exception and leave
        // kacOlum unset, while the menuReklam value read first is still stored.
        File.WriteAllText(Path.Combine(root, "ww2", "kacolum.txt"), "three");
        string result = StartThroughProxy(18182, root);
        Assert.StartsWith("Loading...|", result);
        Assert.Equal("0", PlayerPrefs.GetString("menuReklam"));
        Assert.False(PlayerPrefs.HasKey("kacOlum"));
        Assert.DoesNotContain("Exception", result);
        Assert.Contains("[scene] _MaintMenu", result);
        // A second scene, started after the server has stopped and the proxies are restored, must
        // show the no-connection text.
        using (new Scene().Run("wait 0.02"))
            Assert.Equal("No Internet Connection", Label("lbl_ConnectionText"));
    }

    [Fact]
    public void TheLanguageButtonsSetTheLanguageAndFlagThatAreKeptAcrossStarts()
    {
        using (Scene s = new Scene().Run("wait 0.02"))
        {
            // This is the flag the menu shows when no language has been chosen in this test.
            Assert.Equal("Flag_of_England", Scene.Get<UISprite>("spriteFlag").spriteName);
            s.Run("click LanguageManager act_btnLanguage");
            Assert.True(GameObject.Find("languagePopUp"));
            s.Run("click LanguageManager act_btnLanguage", "click LanguageManager act_btnLanguage", "click LanguageManager act_TR");
            Assert.False(GameObject.Find("languagePopUp"));
            Assert.Equal("Türkçe", Localization.language);
            Assert.Equal("Flag_of_Turkey", PlayerPrefs.GetString("Flag"));
            // Choosing a language stores both the language and the flag name. The restart below
            // proves the flag sprite is read back from PlayerPrefs at start.
            s.Run("click LanguageManager act_JP");
            Assert.Equal("Japanese", PlayerPrefs.GetString("Language"));
            s.Run("restart", "wait 0.02");
            Assert.Equal("Flag_of_Japan", Scene.Get<UISprite>("spriteFlag").spriteName);
        }
    }

    [Fact]
    public void GameServicesSignInAndLogEachScoreResultOnce()
    {
        using (Scene s = new Scene())
        {
            // These counts match the expected scores as 1500 plus kills minus deaths: 5 and 2 give
            // 1503, and later 9 and 2 give 1507.
            PlayerPrefs.SetInt("kills", 5);
            PlayerPrefs.SetInt("deaths", 2);
            // Clicking before sign-in has completed logs a 401 failure. The 0.1 s wait lets
            // sign-in finish and set the info label.
            s.Run("wait 0.02", "click GameServices act_ShowLeaderBoards");
            Assert.True(s.Printed.Contains("Score submission failed: 401 / Player not signed in"), s.Printed);
            s.Run("wait 0.1");
            Assert.Equal("Connected", Label("lbl_GameCenterInfo"));
            PlayerPrefs.SetInt("kills", 9);
            s.Run("click GameServices act_ShowLeaderBoards");
            Assert.Contains("[services] Top Soldiers: 1503", s.Printed);
            // Splitting the log on the text and dropping the first piece leaves one element per
            // occurrence, so Single proves the score was logged exactly once.
            Assert.Single(s.Printed.Split("high score: 1503")[1..]);
            Assert.Single(s.Printed.Split("high score: 1507")[1..]);
        }
    }

    [Fact]
    public void TouchSettingsMoveAndSizeTheControls()
    {
        using (Scene s = new Scene())
        {
            // The values are set before the restart so the settings screen reads them when it
            // starts. The expected numbers fit a slider value of scale minus 0.5: a scale of 1.2
            // shows 0.7, and the slider value 1 later gives a Fire size of 1.5.
            PlayerPrefs.SetFloat("joystickXpos", 0.3f);
            PlayerPrefs.SetFloat("joystickYpos", 0.2f);
            PlayerPrefs.SetFloat("joystickScale", 1.2f);
            s.Run("restart", "wait 0.02");
            TouchController tc = CFInput.ctrl;
            Assert.Equal(0.7f, Scene.Get<UISlider>("sliderScale").value, 3);
            Assert.Equal(0.3f, tc.layoutBoxes[5].normalizedPos.x);
            Assert.Equal(1, PlayerPrefs.GetInt("leftFireButton"));
            // Slider values take effect only when their act_ handler is clicked. This is why each
            // "set" is paired with a click.
            s.Run("set sliderY value 0.6", "click JoystickSettings act_SliderY", "set sliderScale value 1", "click JoystickSettings act_SliderScale");
            Assert.Equal(0.6f, PlayerPrefs.GetFloat("joystickYpos"));
            Assert.Equal(0.6f, tc.GetZone("Fire").layoutPos.y);
            Assert.Equal(1.5f, tc.GetZone("Fire").layoutSize.x);
            s.Run("click JoystickSettings act_LeftFireButtonHide");
            Assert.True(tc.GetZone("FireLeft").hidden);
            s.Run("click JoystickSettings act_LeftFireButtonHide");
            Assert.False(tc.GetZone("FireLeft").hidden);
            // popList picks which zone the button sliders edit, and here that is changeWeapon.
            // Vectors are compared as formatted text, which avoids exact float equality.
            s.Run("set popList value Switch Weapon", "click JoystickSettings act_PopChange", "set btnSliderX value 2", "click JoystickSettings act_btnSliderX",
                "set btnSliderY value 1", "click JoystickSettings act_btnSliderY", "set btnScale value 0.5", "click JoystickSettings act_btnScale");
            Assert.Equal("Switch Weapon", Label("lbl_PopText"));
            Assert.Equal(new Vector2(1f, -3.4f).ToString(), tc.GetZone("changeWeapon").posCm.ToString());
            Assert.Equal(2f, tc.GetZone("changeWeapon").sizeCm.y);
            Assert.Equal(1.3f, tc.GetZone("changeWeapon").layoutPos.x, 3);
            // After switching the list to Grenade, the x click moves the Throw zone, while
            // changeWeapon keeps its x of 1.
            s.Run("set popList value Grenade", "set btnSliderX value 0", "click JoystickSettings act_btnSliderX", "click JoystickSettings act_btnScale");
            Assert.Equal(1f, tc.GetZone("changeWeapon").posCm.x);
            Assert.Equal(new Vector2(0, 0).ToString(), tc.GetZone("Throw").posCm.ToString());
            // The defaults reset the zone positions and sizes, the layout box, both sliders and
            // the released zone scale. A scale slider of 0.5 matches a scale of 1.
            s.Run("click JoystickSettings act_DefaultSettings");
            Assert.Equal(new Vector2(0, -6.8f).ToString(), tc.GetZone("Throw").posCm.ToString());
            Assert.Equal(new Vector2(-3, -3).ToString() + "2.4", tc.GetZone("Fire").posCm.ToString() + tc.GetZone("Fire").sizeCm.x);
            Assert.Equal(0.49f, tc.layoutBoxes[5].normalizedPos.x);
            Assert.Equal(0.49f, Scene.Get<UISlider>("sliderY").value);
            Assert.Equal(0.5f, Scene.Get<UISlider>("sliderScale").value);
            Assert.Equal(1f, tc.releasedZoneScale);
        }
    }

    [Fact]
    public void RecordingStartsAndStopsAndOffersSharing()
    {
        // Start and stop each swap which record button is present. Stopping also logs the sharing
        // dialog.
        using (Scene s = new Scene().Run("wait 0.02", "click RecordGamePlay Record"))
        {
            Assert.True(Everyplay.isRecording);
            Assert.True(GameObject.Find("btn_StopRecord") && !GameObject.Find("btn_StartRecord"));
            s.Run("click RecordGamePlay StopRecord");
            Assert.False(Everyplay.isRecording);
            Assert.True(GameObject.Find("btn_StartRecord") && !GameObject.Find("btn_StopRecord"));
            Assert.Contains("[everyplay] sharing dialog", s.Printed);
        }
    }
}
