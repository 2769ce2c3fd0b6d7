/*
 * Lets the player place and size an on-screen joystick and a set of touch buttons. Every choice is
 * saved in PlayerPrefs and pushed straight into the live TouchController and its TouchZones. Start
 * restores the joystick box and the left-fire visibility from stored values. Each slider or popup
 * callback writes one key, copies it into the control, then calls joystick.Layout() so the change
 * shows on screen. Button edits go through ApplyButtonChanges, where popList.value picks the
 * button and the slider kind picks position or size. act_DefaultSettings rewrites every key and
 * reapplies them all in one pass.
 */
using UnityEngine;

public class JoystickSettingsManager : MonoBehaviour
{
    /// <summary>
    /// The stored joystick scale is shown on sliderScale half a unit lower, so a stored 1.0 appears
    /// as a slider value of 0.5.
    /// </summary>
    public UISlider sliderX;
    public UISlider sliderY;
    public UISlider sliderScale;

    /// <summary>
    /// These sliders reach ApplyButtonChanges doubled, so a slider position of 0 to 1 arrives as a
    /// value of 0 to 2. They act on whichever button popList currently names.
    /// </summary>
    public UISlider btnSliderX;
    public UISlider btnSliderY;
    public UISlider btnScale;

    /// <summary>
    /// popList.value is matched against the case labels in ApplyButtonChanges. A value that matches
    /// none of them makes the button sliders do nothing.
    /// </summary>
    public UIPopupList popList;

    public UILabel lbl_PopText;

    /// <summary>
    /// layoutBoxes[5] on this controller holds the joystick's placement box. Changes to it or to
    /// the zones only show after Layout() is called.
    /// </summary>
    public TouchController joystick;

    void Start()//sticking the buttons to the correct button value
    {
        // Both position keys fall back to 0.49 when never saved. The same default is repeated in
        // the slider callbacks, so all copies must change together.
        sliderX.value = PlayerPrefs.GetFloat("joystickXpos", 0.49f);
        sliderY.value = PlayerPrefs.GetFloat("joystickYpos", 0.49f);
        // The stored scale is the slider value plus 0.5 (see act_SliderScale), so subtracting 0.5
        // here reverses it: the default 1.0 shows as 0.5.
        sliderScale.value = PlayerPrefs.GetFloat("joystickScale", 1f) - 0.5f; //0.5f is middle scale

        //Move
        joystick.layoutBoxes[5] = new TouchController.LayoutBox("Bottom-Right-Qrtr", PlayerPrefs.GetFloat("joystickXpos", 0.49f), PlayerPrefs.GetFloat("joystickYpos", 0.49f), 0.5f, 0.5f, TouchController.LayoutAnchor.BOTTOM_RIGHT);

        // The zone names used with GetZone differ from the popup labels. "FireLeft" is the zone
        // that the left-fire toggle shows and hides.
        TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");

        // Writing 1 on first run makes the left fire button visible by default and gives the
        // GetInt below a stored value to read.
        if (!PlayerPrefs.HasKey("leftFireButton"))//Create PlayerPref if null
        {
            PlayerPrefs.SetInt("leftFireButton", 1);
        }
        //Show Hide LeftFire
        if (PlayerPrefs.GetInt("leftFireButton") == 1)
            leftFire.Show();
        else
            leftFire.Hide();

        //Evaluate everything
        joystick.Layout();
    }

    /// <summary>
    /// Runs when sliderX moves. It saves the new x, rebuilds the joystick box from the stored x and
    /// the stored or default y, then lays out. Because the box is built from PlayerPrefs, it always
    /// matches what was saved.
    /// </summary>
    public void act_SliderX()
    {
        PlayerPrefs.SetFloat("joystickXpos", sliderX.value);

        //Move
        joystick.layoutBoxes[5] = new TouchController.LayoutBox("Bottom-Right-Qrtr", PlayerPrefs.GetFloat("joystickXpos"), PlayerPrefs.GetFloat("joystickYpos", 0.49f), 0.5f, 0.5f, TouchController.LayoutAnchor.BOTTOM_RIGHT);

        //Evaluate everything
        joystick.Layout();
    }

    /// <summary>
    /// Vertical counterpart of act_SliderX: the new y is saved, and x is read back from storage
    /// with the 0.49 default.
    /// </summary>
    public void act_SliderY()
    {
        PlayerPrefs.SetFloat("joystickYpos", sliderY.value);

        //Move
        joystick.layoutBoxes[5] = new TouchController.LayoutBox("Bottom-Right-Qrtr", PlayerPrefs.GetFloat("joystickXpos", 0.49f), PlayerPrefs.GetFloat("joystickYpos"), 0.5f, 0.5f, TouchController.LayoutAnchor.BOTTOM_RIGHT);

        //Evaluate everything
        joystick.Layout();
    }

    /// <summary>
    /// Stores the slider value plus 0.5, so a slider range of 0 to 1 gives a scale of 0.5 to 1.5; a
    /// slider at 0.5 stores 1.0.
    /// </summary>
    public void act_SliderScale()
    {
        PlayerPrefs.SetFloat("joystickScale", (sliderScale.value + 0.5f));

        // Scale reaches the joystick through releasedZoneScale, while the position sliders instead
        // replace layoutBoxes[5].
        joystick.releasedZoneScale = PlayerPrefs.GetFloat("joystickScale");

        //Evaluate everything
        joystick.Layout();
    }

    /// <summary>
    /// Flips the stored leftFireButton flag between 1 and 0, then shows or hides the "FireLeft"
    /// zone to match. A missing key goes straight to 1, so the button ends up shown, the same
    /// default Start uses.
    /// </summary>
    public void act_LeftFireButtonHide()
    {
        if (PlayerPrefs.HasKey("leftFireButton"))//Inverted
        {
            if (PlayerPrefs.GetInt("leftFireButton") == 0)
            {
                PlayerPrefs.SetInt("leftFireButton", 1);
            }
            else
            {
                PlayerPrefs.SetInt("leftFireButton", 0);
            }
        }
        else
        {
            PlayerPrefs.SetInt("leftFireButton", 1);
        }


        // The zone is shown or hidden only after the flag is saved, so visibility always follows
        // the stored value.
        TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");

        //Show Hide LeftFire
        if (PlayerPrefs.GetInt("leftFireButton") == 1)
            leftFire.Show();
        else
            leftFire.Hide();
    }



    //Button Settings
    public void act_btnSliderX()
    {
        // The value is the slider position times 2; for example, 0.5 becomes 1, which
        // ApplyButtonChanges then offsets for each button.
        ApplyButtonChanges("x", btnSliderX.value * 2);
    }

    public void act_btnSliderY()
    {
        ApplyButtonChanges("y", btnSliderY.value * 2);
    }

    public void act_btnScale()
    {
        ApplyButtonChanges("scale", btnScale.value * 2);
    }

    /// <summary>
    /// Copies the selected popup entry into the label. The selection itself is what
    /// ApplyButtonChanges reads on later slider moves.
    /// </summary>
    public void act_PopChange()
    {
        lbl_PopText.text = popList.value;
    }

    /// <summary>
    /// Writes every default key first, then reads each one back into its zone. Next it sets the
    /// joystick sliders, scale and box from the same keys. A single Layout() at the end applies all
    /// of these changes.
    /// </summary>
    public void act_DefaultSettings()
    {
        //Setting Defaults
        PlayerPrefs.SetFloat("joystickXpos", 0.49f);
        PlayerPrefs.SetFloat("joystickYpos", 0.49f);
        // A stored scale of 1.0 puts sliderScale at 0.5 further down.
        PlayerPrefs.SetFloat("joystickScale", 1f);

        /*****************DEFAULT TOUCHBUTTON POSITION******************/

        //Bomb Defaults
        PlayerPrefs.SetFloat("bombScale", (1.6f));
        PlayerPrefs.SetFloat("bombScale", (1.6f));
        // Each button's default x and y equal what ApplyButtonChanges produces with its slider at
        // 0.5, which gives a value of 1. For example, bombY is 1 − 7.8 = −6.8, reloadX is 1 − 2.4
        // = −1.4 and jumpX is 1 − 4.8 = −3.8.
        PlayerPrefs.SetFloat("bombY", (-6.8f));
        PlayerPrefs.SetFloat("bombX", (0f));

        //Reload Defaults
        PlayerPrefs.SetFloat("reloadScale", (1.6f));
        PlayerPrefs.SetFloat("reloadScale", (1.6f));
        PlayerPrefs.SetFloat("reloadY", (0f));
        PlayerPrefs.SetFloat("reloadX", (-1.4f));

        //Zoom Defaults
        PlayerPrefs.SetFloat("zoomScale", (1.6f));
        PlayerPrefs.SetFloat("zoomScale", (1.6f));
        PlayerPrefs.SetFloat("zoomY", (-2f));
        PlayerPrefs.SetFloat("zoomX", (0f));

        //switchWeapon Defaults
        PlayerPrefs.SetFloat("switchWeaponScale", (1.6f));
        PlayerPrefs.SetFloat("switchWeaponScale", (1.6f));
        PlayerPrefs.SetFloat("switchWeaponY", (-4.4f));
        PlayerPrefs.SetFloat("switchWeaponX", (0f));

        //switchWeapon Defaults
        PlayerPrefs.SetFloat("switchWeaponScale", (1.6f));
        PlayerPrefs.SetFloat("switchWeaponScale", (1.6f));
        PlayerPrefs.SetFloat("switchWeaponY", (-4.4f));
        PlayerPrefs.SetFloat("switchWeaponX", (0f));

        //Jump Defaults
        PlayerPrefs.SetFloat("jumpScale", (1.6f));
        PlayerPrefs.SetFloat("jumpScale", (1.6f));
        PlayerPrefs.SetFloat("jumpY", (0f));
        PlayerPrefs.SetFloat("jumpX", (-3.8f));

        //Fire Defaults
        PlayerPrefs.SetFloat("fireScale", (2.4f));
        // Fire has the largest default size, 2.4. Since ApplyButtonChanges stores value + 1,
        // reaching 2.4 takes a value of 1.4, which is a slider position of 0.7.
        PlayerPrefs.SetFloat("fireScale", (2.4f));
        PlayerPrefs.SetFloat("fireY", (-3f));
        PlayerPrefs.SetFloat("fireX", (-3f));

        //fireLeft Defaults
        PlayerPrefs.SetFloat("fireLeftScale", (2f));
        PlayerPrefs.SetFloat("fireLeftScale", (2f));
        PlayerPrefs.SetFloat("fireLeftY", (0f));
        PlayerPrefs.SetFloat("fireLeftX", (0f));

        /******************************************/



        TouchZone bomb = CFInput.ctrl.GetZone("Throw");
        // Zones are kept square: both sizeCm axes take the same scale key, and the position comes
        // from the X and Y keys just written.
        bomb.sizeCm.x = (PlayerPrefs.GetFloat("bombScale"));
        bomb.sizeCm.y = (PlayerPrefs.GetFloat("bombScale"));
        bomb.posCm.y = (PlayerPrefs.GetFloat("bombY"));
        bomb.posCm.x = (PlayerPrefs.GetFloat("bombX"));

        TouchZone reload = CFInput.ctrl.GetZone("Reload");
        reload.sizeCm.x = (PlayerPrefs.GetFloat("reloadScale"));
        reload.sizeCm.y = (PlayerPrefs.GetFloat("reloadScale"));
        reload.posCm.y = (PlayerPrefs.GetFloat("reloadY"));
        reload.posCm.x = (PlayerPrefs.GetFloat("reloadX"));

        // The popup label "Zoom" and its keys map to the zone "Aim". Likewise "Bomb" maps to
        // "Throw" and "Switch Weapon" to "changeWeapon".
        TouchZone zoom = CFInput.ctrl.GetZone("Aim");
        zoom.sizeCm.x = (PlayerPrefs.GetFloat("zoomScale"));
        zoom.sizeCm.y = (PlayerPrefs.GetFloat("zoomScale"));
        zoom.posCm.y = (PlayerPrefs.GetFloat("zoomY"));
        zoom.posCm.x = (PlayerPrefs.GetFloat("zoomX"));

        TouchZone switchWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
        switchWeaponZone.sizeCm.x = (PlayerPrefs.GetFloat("switchWeaponScale"));
        switchWeaponZone.sizeCm.y = (PlayerPrefs.GetFloat("switchWeaponScale"));
        switchWeaponZone.posCm.y = (PlayerPrefs.GetFloat("switchWeaponY"));
        switchWeaponZone.posCm.x = (PlayerPrefs.GetFloat("switchWeaponX"));

        TouchZone switchWeapon = CFInput.ctrl.GetZone("changeWeapon");
        switchWeapon.sizeCm.x = (PlayerPrefs.GetFloat("switchWeaponScale"));
        switchWeapon.sizeCm.y = (PlayerPrefs.GetFloat("switchWeaponScale"));
        switchWeapon.posCm.y = (PlayerPrefs.GetFloat("switchWeaponY"));
        switchWeapon.posCm.x = (PlayerPrefs.GetFloat("switchWeaponX"));

        TouchZone Jump = CFInput.ctrl.GetZone("Jump");
        Jump.sizeCm.x = (PlayerPrefs.GetFloat("jumpScale"));
        Jump.sizeCm.y = (PlayerPrefs.GetFloat("jumpScale"));
        Jump.posCm.y = (PlayerPrefs.GetFloat("jumpY"));
        Jump.posCm.x = (PlayerPrefs.GetFloat("jumpX"));

        TouchZone Fire = CFInput.ctrl.GetZone("Fire");
        Fire.sizeCm.x = (PlayerPrefs.GetFloat("fireScale"));
        Fire.sizeCm.y = (PlayerPrefs.GetFloat("fireScale"));
        Fire.posCm.y = (PlayerPrefs.GetFloat("fireY"));
        Fire.posCm.x = (PlayerPrefs.GetFloat("fireX"));

        TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");
        leftFire.sizeCm.x = (PlayerPrefs.GetFloat("fireLeftScale"));
        leftFire.sizeCm.y = (PlayerPrefs.GetFloat("fireLeftScale"));
        leftFire.posCm.y = (PlayerPrefs.GetFloat("fireLeftY"));
        leftFire.posCm.x = (PlayerPrefs.GetFloat("fireLeftX"));

        // The sliders are set after the keys are written, so the UI shows the restored values.
        // Scale is again displayed as the stored value minus 0.5.
        sliderX.value = PlayerPrefs.GetFloat("joystickXpos");
        sliderY.value = PlayerPrefs.GetFloat("joystickYpos");
        sliderScale.value = PlayerPrefs.GetFloat("joystickScale") - 0.5f;
        // As in act_SliderScale, the joystick size is driven through releasedZoneScale.
        joystick.releasedZoneScale = PlayerPrefs.GetFloat("joystickScale");

        //Evaluate
        joystick.layoutBoxes[5] = new TouchController.LayoutBox("Bottom-Right-Qrtr", PlayerPrefs.GetFloat("joystickXpos"), PlayerPrefs.GetFloat("joystickYpos"), 0.5f, 0.5f, TouchController.LayoutAnchor.BOTTOM_RIGHT);

        // This one call applies all the zone and box changes made above.
        joystick.Layout();
    }

    /// <summary>
    /// Applies one slider change to the button chosen in popList. Types "x" and "y" set posCm, and
    /// "scale" sets both sizeCm axes to value + 1, so a value of 0 to 2 gives 1 to 3. Each case
    /// saves the key, then reads it back into the zone before Layout(), so the zone always matches
    /// storage. An unknown type logs a warning, and an unknown popup label matches no case, so
    /// nothing changes.
    /// </summary>
    void ApplyButtonChanges(string type, float value)
    {
        if (type == "x")
        {
            // With a value of 1 (slider at 0.5), each x offset lands on that button's default x.
            // For example, Reload gives 1 − 2.4 = −1.4 and Fire gives 1 − 4 = −3.
            switch (popList.value)
            {
                case "Bomb":
                    PlayerPrefs.SetFloat("bombX", value - 1);

                    TouchZone bomb = CFInput.ctrl.GetZone("Throw");
                    bomb.posCm.x = PlayerPrefs.GetFloat("bombX");
                    joystick.Layout();
                    break;

                case "Reload":
                    PlayerPrefs.SetFloat("reloadX", value - 2.4f);

                    TouchZone reload = CFInput.ctrl.GetZone("Reload");
                    reload.posCm.x = PlayerPrefs.GetFloat("reloadX");
                    joystick.Layout();
                    break;

                case "Zoom":
                    PlayerPrefs.SetFloat("zoomX", value - 1);

                    TouchZone zoom = CFInput.ctrl.GetZone("Aim");
                    zoom.posCm.x = PlayerPrefs.GetFloat("zoomX");
                    joystick.Layout();
                    break;

                case "Switch Weapon":
                    PlayerPrefs.SetFloat("switchWeaponX", value - 1);

                    TouchZone switchWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
                    switchWeaponZone.posCm.x = PlayerPrefs.GetFloat("switchWeaponX");
                    joystick.Layout();
                    break;

                case "Jump":
                    PlayerPrefs.SetFloat("jumpX", value - 4.8f);

                    TouchZone Jump = CFInput.ctrl.GetZone("Jump");
                    Jump.posCm.x = PlayerPrefs.GetFloat("jumpX");
                    joystick.Layout();
                    break;

                case "Fire":
                    PlayerPrefs.SetFloat("fireX", value - 4f);

                    TouchZone Fire = CFInput.ctrl.GetZone("Fire");
                    Fire.posCm.x = PlayerPrefs.GetFloat("fireX");
                    joystick.Layout();
                    break;

                case "Left Fire":
                    PlayerPrefs.SetFloat("fireLeftX", value - 1);

                    TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");
                    leftFire.posCm.x = PlayerPrefs.GetFloat("fireLeftX");
                    joystick.Layout();
                    break;
            }
        }
        else if (type == "y")
        {
            // The y offsets work the same way. Bomb gives 1 − 7.8 = −6.8, Switch Weapon 1 − 5.4 =
            // −4.4 and Zoom 1 − 3 = −2, matching act_DefaultSettings.
            switch (popList.value)
            {
                case "Bomb":
                    PlayerPrefs.SetFloat("bombY", value - 7.8f);

                    TouchZone bomb = CFInput.ctrl.GetZone("Throw");
                    bomb.posCm.y = PlayerPrefs.GetFloat("bombY");
                    joystick.Layout();
                    break;

                case "Reload":
                    PlayerPrefs.SetFloat("reloadY", value - 1);

                    TouchZone reload = CFInput.ctrl.GetZone("Reload");
                    reload.posCm.y = PlayerPrefs.GetFloat("reloadY");
                    joystick.Layout();
                    break;

                case "Zoom":
                    PlayerPrefs.SetFloat("zoomY", value - 3);

                    TouchZone zoom = CFInput.ctrl.GetZone("Aim");
                    zoom.posCm.y = PlayerPrefs.GetFloat("zoomY");
                    joystick.Layout();
                    break;

                case "Switch Weapon":
                    PlayerPrefs.SetFloat("switchWeaponY", value - 5.4f);

                    TouchZone switchWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
                    switchWeaponZone.posCm.y = PlayerPrefs.GetFloat("switchWeaponY");
                    joystick.Layout();
                    break;

                case "Jump":
                    PlayerPrefs.SetFloat("jumpY", value - 1f);

                    TouchZone Jump = CFInput.ctrl.GetZone("Jump");
                    Jump.posCm.y = PlayerPrefs.GetFloat("jumpY");
                    joystick.Layout();
                    break;

                case "Fire":
                    PlayerPrefs.SetFloat("fireY", value - 4f);

                    TouchZone Fire = CFInput.ctrl.GetZone("Fire");
                    Fire.posCm.y = PlayerPrefs.GetFloat("fireY");
                    joystick.Layout();
                    break;

                case "Left Fire":
                    PlayerPrefs.SetFloat("fireLeftY", value - 1);

                    TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");
                    leftFire.posCm.y = PlayerPrefs.GetFloat("fireLeftY");
                    joystick.Layout();
                    break;
            }
        }
        else if (type == "scale")
        {
            // Every button's scale is value + 1. A slider at 0.3 gives the 1.6 default, and 0.7
            // gives Fire's 2.4.
            switch (popList.value)
            {
                case "Bomb":
                    PlayerPrefs.SetFloat("bombScale", value + 1);

                    TouchZone bomb = CFInput.ctrl.GetZone("Throw");
                    bomb.sizeCm.x = PlayerPrefs.GetFloat("bombScale");
                    bomb.sizeCm.y = PlayerPrefs.GetFloat("bombScale");
                    joystick.Layout();
                    break;

                case "Reload":
                    PlayerPrefs.SetFloat("reloadScale", value + 1);

                    TouchZone reload = CFInput.ctrl.GetZone("Reload");
                    reload.sizeCm.x = PlayerPrefs.GetFloat("reloadScale");
                    reload.sizeCm.y = PlayerPrefs.GetFloat("reloadScale");
                    joystick.Layout();
                    break;

                case "Zoom":
                    PlayerPrefs.SetFloat("zoomScale", value + 1);

                    TouchZone zoom = CFInput.ctrl.GetZone("Aim");
                    zoom.sizeCm.y = PlayerPrefs.GetFloat("zoomScale");
                    zoom.sizeCm.x = PlayerPrefs.GetFloat("zoomScale");
                    joystick.Layout();
                    break;

                case "Switch Weapon":
                    PlayerPrefs.SetFloat("switchWeaponScale", value + 1);

                    TouchZone switchWeaponZone = CFInput.ctrl.GetZone("changeWeapon");
                    switchWeaponZone.sizeCm.y = PlayerPrefs.GetFloat("switchWeaponScale");
                    switchWeaponZone.sizeCm.x = PlayerPrefs.GetFloat("switchWeaponScale");
                    joystick.Layout();
                    break;

                case "Jump":
                    PlayerPrefs.SetFloat("jumpScale", value + 1);

                    TouchZone Jump = CFInput.ctrl.GetZone("Jump");
                    Jump.sizeCm.y = PlayerPrefs.GetFloat("jumpScale");
                    Jump.sizeCm.x = PlayerPrefs.GetFloat("jumpScale");
                    joystick.Layout();
                    break;

                case "Fire":
                    PlayerPrefs.SetFloat("fireScale", value + 1);

                    TouchZone Fire = CFInput.ctrl.GetZone("Fire");
                    Fire.sizeCm.y = PlayerPrefs.GetFloat("fireScale");
                    Fire.sizeCm.x = PlayerPrefs.GetFloat("fireScale");
                    joystick.Layout();
                    break;

                case "Left Fire":
                    PlayerPrefs.SetFloat("fireLeftScale", value + 1);

                    TouchZone leftFire = CFInput.ctrl.GetZone("FireLeft");
                    leftFire.sizeCm.y = PlayerPrefs.GetFloat("fireLeftScale");
                    leftFire.sizeCm.x = PlayerPrefs.GetFloat("fireLeftScale");
                    joystick.Layout();
                    break;

            }
        }
        else
        {
            // This method is private, and the three act_btn callers above only pass "x", "y" or
            // "scale", so this branch is never reached from them.
            Debug.LogWarning("Type ERROR");
        }
    }


}
