// One test a garage job (G1-G17 in jobs.md), played through the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts from a fresh host with its saves in a new folder. That means the wallet starts
/// at 0 and the unlock string at LLLLL. Tests that need coins call Economy_Manager.CheatMoney,
/// which brings the wallet from 0 to 100000.
/// </summary>
public class GarageTests : Play
{
    /// <summary>
    /// The stub store declines every purchase, so this is the only way a purchase succeeds. It
    /// hands the product straight to the manager's ProcessPurchase as if the store had charged for
    /// it. Every product is built as Consumable, so the assertions depend only on the id.
    /// </summary>
    static void Pay(string productId) =>
        Host.Get<FENLANO.In_App_Purchase_Manager>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(productId, ProductType.Consumable))));

    [Fact]
    public void G1_garage_screens()
    {
        Do("wait 1");
        Assert.True(Shown("Start Menu"));
        MainMenu();
        Assert.True(Shown("Main Menu"));
        Assert.False(Shown("Start Menu"));
        // Back from the main menu returns to the start menu. Escape there opens the exit screen,
        // and CancelQuit closes it again without quitting.
        Do("call Fenlano_Garage_Manager.Back", "wait 2");
        Assert.True(Shown("Start Menu"));
        Do("key Escape");
        Assert.True(Shown("Exit Screen"));
        Do("call Fenlano_Garage_Manager.CancelQuit");
        Assert.False(Shown("Exit Screen"));
        Do("call Fenlano_Garage_Manager.OpenInfoScreen true");
        Assert.True(Shown("Info Screen"));
        // The info screen is closed by Back and the settings screen opened after a one-second
        // wait. The waits let each screen finish leaving before the next check.
        Do("call Fenlano_Garage_Manager.Back", "wait 1", "call Fenlano_Garage_Manager.OpenSettings true");
        Assert.False(Shown("Info Screen"));
        Assert.True(Shown("Settings Screen"));
        Do("call Fenlano_Garage_Manager.OpenSettings false", "wait 1");
        Assert.False(Shown("Settings Screen"));
        Do("call Fenlano_Garage_Manager.ConfirmQuit");
        // Quitting is seen through host.Quit being set by ConfirmQuit.
        Assert.True(host.Quit);
    }

    [Fact]
    public void G2_browse_cars_wraps_and_shows_stats_and_price()
    {
        MainMenu();
        // Going back from the first car wraps round to the last one, Chiron, which is locked. Its
        // coin price is 150000 and its store price $15.99, and the customise button stays disabled
        // while the car is not owned.
        Do("call Fenlano_Garage_Manager.Prev_Car", "wait 0.2");
        Assert.Equal("Chiron", Text("carName"));
        // Acceleration shows as one digit, a point and one digit, for example "0-60 in 2.4s".
        Assert.Matches(@"^0-60 in \d\.\ds$", Text("accelerationAmt"));
        Assert.Equal("275 kmph", Text("topSpeedAmt"));
        Assert.Equal("150000", Text("Buy Price"));
        Assert.Equal("$ 15.99", Text("Store Price"));
        Assert.False(Obj("Customize Button").GetComponent<Button>().interactable);
        // Switching to miles is checked after a short wait. 275 km/h is about 170.9 mph, shown as
        // 171.
        Garage.useMPH = true;
        Do("wait 0.1");
        Assert.Equal("171 mph", Text("topSpeedAmt"));
        // Next_Car from the last car wraps to the first, Hatch. Hatch is owned from the start, so
        // there is no Buy button and Upgrade is enabled.
        Do("call Fenlano_Garage_Manager.Next_Car", "wait 0.1");
        Assert.Equal("Hatch", Text("carName"));
        Assert.False(Shown("Buy Button"));
        Assert.True(Obj("Upgrade Button").GetComponent<Button>().interactable);
    }

    [Fact]
    public void G3_buy_a_car_with_coins()
    {
        MainMenu();
        // Cooper, the second car, costs 20000. With 0 coins, OpenBuyInterface opens the in-app
        // screen instead of the buy message.
        Do("call Fenlano_Garage_Manager.Next_Car", "call Fenlano_Garage_Manager.OpenBuyInterface");
        Assert.True(Shown("In-App Screen"));
        Do("call Fenlano_Garage_Manager.OpenInApps false", "call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenBuyInterface");
        Assert.Equal("Buy Cooper for 20000 ?", Text("Buy Message"));
        // Buying takes 100000 - 20000 = 80000. The unlock string has one letter for each car after
        // Hatch, so Cooper (car 1) is the first letter, and LLLLL becomes ULLLL.
        Do("call Fenlano_Garage_Manager.BuyCurrentCar", "wait 0.1");
        Assert.Equal(80000, Money);
        Assert.Equal("ULLLL", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
        // After the purchase the garage returns to the main menu, and the owned car no longer
        // offers a Buy button.
        Assert.True(Shown("Main Menu"));
        Assert.False(Shown("Buy Button"));
    }

    [Fact]
    public void G4_store_declines_and_a_paid_purchase_credits()
    {
        MainMenu();
        // Neither store call credits anything: the purchase comes back through OnPurchaseFailed,
        // and restoring reports the platform as unsupported, so the wallet stays at 0.
        string log = Log(() => Do("call FENLANO.In_App_Purchase_Manager.BuyProductID pack_01", "call FENLANO.In_App_Purchase_Manager.RestorePurchases"));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'pack_01'", log);
        Assert.Contains("Not supported on this platform", log);
        Assert.Equal(0, Money);
        // A paid pack_03 credits 60000 coins, and a paid 2x_rewards sets the double-rewards flag
        // to 1.
        Pay("pack_03");
        Assert.Equal(60000, Money);
        Pay("2x_rewards");
        Assert.Equal(1, PlayerPrefs.GetInt("ppf_DoubleRewards"));
        // Three steps from Hatch show car 3. A paid unlock_car04 unlocks that car's letter, the
        // third, so LLLLL becomes LLULL.
        Do("call Fenlano_Garage_Manager.Next_Car", "call Fenlano_Garage_Manager.Next_Car", "call Fenlano_Garage_Manager.Next_Car");
        Pay("unlock_car04");
        Assert.Equal("LLULL", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
        // unlock_full_game clears every level lock and marks all cars unlocked. After
        // ConfigureIAPs the store's Unlock Full Game button can no longer be pressed.
        Pay("unlock_full_game");
        Assert.True(Host.Get<Best_Times>().allLocked.All(l => !l));
        Assert.True(Host.Get<Economy_Manager>().allCarsUnlocked);
        Do("call Fenlano_Garage_Manager.ConfigureIAPs");
        Assert.False(Obj("Unlock Full Game").GetComponent<Button>().interactable);
    }

    [Fact]
    public void G4_store_button_for_a_car()
    {
        MainMenu();
        // From Chiron, car 5, the store button asks for unlock_car06. The stub declines it, so the
        // unlock string stays LLLLL.
        Do("call Fenlano_Garage_Manager.Prev_Car");
        string log = Log(() => Do("call Fenlano_Garage_Manager.IAP_BuyCurrentCar"));
        Assert.Contains("'unlock_car06'", log);
        Assert.Equal("LLLLL", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
    }

    [Fact]
    public void G5_upgrade_parts_pays_and_packs_levels()
    {
        MainMenu();
        // The spend is one engine upgrade, two nitro upgrades and one tyre upgrade, priced 2000,
        // 2500 then 5000, and 1000 coins.
        Do("call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenCarUpgradeScreen true",
           "call Fenlano_Garage_Manager.SelectEngineForUpgradation", "call Fenlano_Garage_Manager.UpgradeSelectedPart",
           "call Fenlano_Garage_Manager.SelectNitroForUpgradation", "call Fenlano_Garage_Manager.UpgradeSelectedPart",
           "call Fenlano_Garage_Manager.UpgradeSelectedPart", "call Fenlano_Garage_Manager.SelectTiresForUpgradation",
           "call Fenlano_Garage_Manager.UpgradeSelectedPart", "wait 0.2");
        // The config packs one digit per part in the order nitro, acceleration, top speed, brakes.
        // So 2101 is nitro 2, engine 1, top speed 0, tyres 1.
        Assert.Equal(2101, PlayerPrefs.GetInt("car0_config"));
        Assert.Equal(100000 - 2000 - 2500 - 5000 - 1000, Money);
        // Each level shows as 25%, so engine level 1 reads 25% and nitro level 2 reads 50%. The
        // second tyre level is priced 2000.
        Assert.Equal("25%", Text("engineUpgradeAmt"));
        Assert.Equal("50%", Text("nitroUpgradeAmt"));
        Assert.Equal("2000", Text("buyUpgradePriceTxt"));
        Do("call Fenlano_Garage_Manager.SelectTiresForUpgradation", "call Fenlano_Garage_Manager.UpgradeSelectedPart", "wait 0.2");
        // A second tyre level gives a braking distance of 49.6 m.
        Assert.Equal("49.6 m", Text("brakeAmt"));
        // LeftShift+Alpha2 resets the packed config to 0.
        Do("key LeftShift+Alpha2");
        Assert.Equal(0, PlayerPrefs.GetInt("car0_config"));
    }

    [Fact]
    public void G6_rims_preview_apply_and_revert()
    {
        MainMenu();
        Do("call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1",
           "call Fenlano_Garage_Manager.OpenRimsCustomization true", "wait 1", "set rimsColorPicker ColorPicker.CurrentColor #FF0000", "wait 0.1");
        // Red is only a preview on the first rim, which offers Apply Rim Colour.
        Assert.True(Shown("Apply Rim Colour"));
        Do("call Fenlano_Garage_Manager.NextRim", "set rimsColorPicker ColorPicker.CurrentColor #00FF00", "wait 0.1");
        // After NextRim, Rim 2 is shown with the green preview and Apply Rim Colour is hidden.
        Assert.False(Shown("Apply Rim Colour"));
        Assert.True(Shown("Rim 2"));
        Assert.Equal(Color.green, Obj("Rim 2").GetComponent<Renderer>().material.color);
        Do("call Fenlano_Garage_Manager.ApplyRims", "wait 1");
        // Buying costs 3000 (100000 to 97000) and saves the rim index, 1 for Rim 2, with its
        // colour as hex.
        Assert.Equal(97000, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("car0_rim"));
        Assert.Equal("#00FF00", PlayerPrefs.GetString("car0_rim_color"));
        // Browsing to another rim and going Back puts the saved Rim 2 on again instead of Rim 3.
        Do("call Fenlano_Garage_Manager.OpenRimsCustomization true", "wait 1", "call Fenlano_Garage_Manager.NextRim",
           "call Fenlano_Garage_Manager.Back", "wait 1");
        Assert.True(Shown("Rim 2"));
        Assert.False(Shown("Rim 3"));
        // A fresh host over the same saves loads Rim 2 and its green colour again.
        host = new Host();
        Assert.True(Shown("Rim 2"));
        Assert.Equal(Color.green, Obj("Rim 2").GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void G7_paint_and_gloss()
    {
        MainMenu();
        Do("call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1",
           "call Fenlano_Garage_Manager.OpenColorCustomization true", "set pickerBody ColorPicker.CurrentColor #0000FF",
           "set bodyMetalSlider Slider.value 0.25", "wait 0.1");
        Garage_Car gc = Garage.currentGC;
        // Blue with a gloss of 0.25 paints the body at once, but only as a preview.
        Assert.Equal(Color.blue, gc.bodyMat.color);
        Do("call Fenlano_Garage_Manager.Back", "wait 1");
        // Going Back without applying takes the preview colour off the body.
        Assert.NotEqual(Color.blue, gc.bodyMat.color);
        Do("call Fenlano_Garage_Manager.OpenColorCustomization true", "set pickerBody ColorPicker.CurrentColor #0000FF",
           "set bodyMetalSlider Slider.value 0.25", "wait 0.1", "call Fenlano_Garage_Manager.ApplyBodyColor");
        // Once applied, the body colour is saved as hex and the gloss as a float string, and 2000
        // coins are spent.
        Assert.Equal("#0000FF", PlayerPrefs.GetString("car0_body"));
        Assert.Equal(0.25f, float.Parse(PlayerPrefs.GetString("car0_gloss")));
        Assert.Equal(98000, Money);
        // LeftShift+Alpha3 clears the saved body colour to an empty string.
        Do("key LeftShift+Alpha3");
        Assert.Equal("", PlayerPrefs.GetString("car0_body"));
    }

    [Fact]
    public void G8_window_tint()
    {
        MainMenu();
        Do("call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1",
           "call Fenlano_Garage_Manager.OpenWindowCustomization true", "set pickerGlass ColorPicker.CurrentColor #00FF00", "wait 0.1");
        Garage_Car gc = Garage.currentGC;
        // The tint keeps the picked colour but with a fixed alpha of 40/255.
        Assert.Equal(new Color(0, 1, 0, 40f / 255f), gc.glassMat.color);
        Do("call Fenlano_Garage_Manager.ApplyTintColor");
        Assert.Equal("#00FF00", PlayerPrefs.GetString("car0_glass"));
        // Applying saves the hex and costs 1500, leaving 98500.
        Assert.Equal(98500, Money);
        Do("wait 1", "call Fenlano_Garage_Manager.OpenWindowCustomization true", "set pickerGlass ColorPicker.CurrentColor #FF0000",
           "wait 0.1", "call Fenlano_Garage_Manager.Back");
        // A red preview followed by Back returns the glass to the saved green tint.
        Assert.Equal(new Color(0, 1, 0, 40f / 255f), gc.glassMat.color);
    }

    [Fact]
    public void G9_decals_preview_animate_save_and_reload()
    {
        MainMenu();
        Do("call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1",
           "call Fenlano_Garage_Manager.OpenDecalsSubMenu true", "call Fenlano_Garage_Manager.OpenDecalsAnimated", "wait 1",
           "call Fenlano_Garage_Manager.SelectRoofForDecals true", "wait 1", "call Fenlano_Garage_Manager.ApplyDecalOnSelectedPart 102");
        // With animated decals chosen, decal 102 on the roof enables the roof projector and offers
        // Buy Decal.
        Projector roof = Garage.currentGC.decals.roofProjector;
        Assert.True(roof.enabled);
        Assert.True(Shown("Buy Decal"));
        Texture first = roof.material.GetTexture("_ShadowTex");
        Do("wait 0.2");
        // The projector changes its _ShadowTex over time, so 0.2 s later the texture object is a
        // different one.
        Assert.NotSame(first, roof.material.GetTexture("_ShadowTex"));
        Do("call Fenlano_Garage_Manager.ApplyThisDecal_Money", "wait 1");
        Assert.Equal(102, PlayerPrefs.GetInt("car0_decal_roof"));
        // Buying saves 102 for the roof and costs 2500, leaving 97500.
        Assert.Equal(97500, Money);
        Do("call Fenlano_Garage_Manager.SelectRoofForDecals true", "wait 1", "call Fenlano_Garage_Manager.ApplyDecalOnSelectedPart 0");
        // Decal 0 is free and switches the roof projector off. Going Back brings the saved decal
        // back.
        Assert.True(Shown("Apply Decal Free"));
        Assert.False(roof.enabled);
        Do("call Fenlano_Garage_Manager.Back", "wait 1");
        Assert.True(roof.enabled);
        host = new Host();
        // After reloading, the roof's Animate_Projector is enabled, so the animated choice was
        // kept along with the decal.
        Assert.True(Host.Get<Fenlano_Garage_Manager>().currentGC.decals.roofProjector.GetComponent<Animate_Projector>().enabled);
    }

    [Fact]
    public void G10_tuning_follows_sliders_saves_and_reverts()
    {
        MainMenu();
        Do("call Economy_Manager.CheatMoney", "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1",
           "call Fenlano_Garage_Manager.OpenTuning true", "wait 1", "set suspensionSlider Slider.value 10", "set camberSlider Slider.value 4", "wait 0.1");
        RCC_CarControllerV3 rcc = Garage.currentGC.theRCCV3;
        // Suspension slider 10 gives a rear suspension distance of 0.3 and shows 100%. Camber
        // slider 4 sets 10 degrees on the front wheel and shows 40%.
        Assert.Equal(0.3f, rcc.RearLeftWheelCollider.wheelCollider.suspensionDistance, 4);
        Assert.Equal(10f, rcc.FrontLeftWheelCollider.camber, 4);
        Assert.Equal("100%", Text("Suspension"));
        Assert.Equal("40%", Text("Camber"));
        // Applying saves the slider values and costs 2500, leaving 97500.
        Do("call Fenlano_Garage_Manager.ApplyTuning", "wait 1");
        Assert.Equal(10, PlayerPrefs.GetInt("car0_suspension"));
        Assert.Equal(97500, Money);
        // A camber preview of 8 undone by Back leaves the wheels at the saved 10 degrees. Applying
        // again keeps the slider values 10 and 4.
        Do("call Fenlano_Garage_Manager.OpenTuning true", "set camberSlider Slider.value 8", "wait 0.1", "call Fenlano_Garage_Manager.Back");
        Assert.Equal(10f, rcc.FrontLeftWheelCollider.camber, 4);
        Do("call Fenlano_Garage_Manager.ApplyTuning");
        Assert.Equal(10, PlayerPrefs.GetInt("car0_suspension"));
        Assert.Equal(4, PlayerPrefs.GetInt("car0_camber"));
        // Resetting saves the defaults, suspension 5 and camber 0.
        Do("call Fenlano_Garage_Manager.OpenTuning true", "call Fenlano_Garage_Manager.ResetTuningForCurrentCar");
        Assert.Equal(5, PlayerPrefs.GetInt("car0_suspension"));
        Assert.Equal(0, PlayerPrefs.GetInt("car0_camber"));
    }

    [Fact]
    public void G11_choose_car_mode_and_level()
    {
        // Level 10 is the first checkpoint level. A best time of 18 gives its card three stars and
        // unlocks level 11, while level 12 stays locked.
        Best_Times.instance.SetTimeForLevel(10, 18);
        MainMenu();
        Do("call Fenlano_Garage_Manager.ChooseCar true", "wait 1", "call Fenlano_Garage_Manager.StartCheckpoints", "wait 1");
        Level_Info[] cards = Garage.allCPLevels;
        Assert.False(cards[0].isLocked);
        Assert.Equal(3, cards[0].starsScored);
        Assert.True(cards[0].stars[2].activeSelf);
        Assert.False(cards[1].isLocked);
        Assert.True(cards[2].isLocked);
        Assert.True(cards[2].lockedInterface.activeSelf);
        // PlayLevel 11 starts the second checkpoint card. After 1.1 s the flare's Animator is in
        // its engine-start state and the car's start sound plays. About a second later the loading
        // screen shows, and a second after that scene 1 holds the race copy of Hatch.
        Do("call Fenlano_Garage_Manager.PlayLevel 11", "wait 1.1");
        Assert.Equal("Garage_Flare_Engine_Start", Obj("Flare L").GetComponent<Animator>().currentState);
        Assert.True(Garage.currentGC.startSound.isPlaying);
        Do("wait 1");
        Assert.True(Shown("Loading Screen"));
        Do("wait 1");
        Assert.Equal(1, Engine.loadedScene);
        Assert.Equal("Race Hatch", Car.name);
        Do("wait 0.1");
        // Shortly after loading, the player is in the race and level 11 is kept as the last level
        // played.
        Assert.True(CR.playerInRace);
        Assert.Equal(11, Host.Get<World_Objects_Manager>().lastPlayedLevel);
    }

    [Fact]
    public void G12_free_coins_by_a_rewarded_ad()
    {
        MainMenu();
        // Two rewarded ads pay 2000 coins in all, 1000 each, and no callback is left registered
        // afterwards.
        Do("call Fenlano_Garage_Manager.EarnFreeCoins", "call Fenlano_Garage_Manager.EarnFreeCoins");
        Assert.Equal(2000, Money);
        Assert.Null(Unity_Ads.onCompletedRewarded);
    }

    [Fact]
    public void G13_wallet_display_counts_up_to_the_balance()
    {
        MainMenu();
        Do("call Economy_Manager.CheatMoney", "wait 0.1");
        // The wallet text counts up rather than jumping: 0.1 s after the balance becomes 100000 it
        // shows an amount between 1 and 99999. Two seconds later it shows the full balance with a
        // $ suffix.
        int shown = int.Parse(Text("Money").Split(' ')[0]);
        Assert.InRange(shown, 1, 99999);
        Do("wait 2");
        Assert.Equal("100000 $", Text("Money"));
    }

    [Fact]
    public void G14_garage_camera_pans_within_pitch_limits_and_moves_to_parts()
    {
        MainMenu();
        Transform panner = Obj("Camera Panner").transform;
        // A drag from (500, 500) to (530, 900) turns the panner: its yaw leaves 0 and its pitch
        // stays between -5 and 20 degrees.
        Do("mouse 500 500", "call Fenlano_Pan.OnBeginDrag", "mouse 530 900", "call Fenlano_Pan.OnDrag", "wait 0.5");
        Assert.NotEqual(0f, panner.localEulerAngles.y);
        // localEulerAngles runs from 0 to 360, so angles over 180 are taken as negative: 355 reads
        // as -5.
        float pitch = panner.localEulerAngles.x > 180 ? panner.localEulerAngles.x - 360 : panner.localEulerAngles.x;
        Assert.InRange(pitch, -5.01f, 20.01f);
        Do("call Fenlano_Pan.OnEndDrag", "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1",
           "call Fenlano_Garage_Manager.OpenRimsCustomization true", "wait 1");
        // Opening rim customisation moves the garage camera to the car's rim position.
        Assert.True(Vector3.Distance(Obj("Garage Camera").transform.position, Garage.currentGC.rimPosition.position) < 0.1f);
    }

    [Fact]
    public void G15_part_labels_follow_the_shown_car()
    {
        MainMenu();
        Control_LR label = Obj("Label Trunk").GetComponent<Control_LR>();
        Do("wait 0.1");
        // The label's line runs from the label itself to the shown car's trunk point.
        Assert.Equal(label.transform.position, label.theLR.GetPosition(0));
        Assert.Equal(Garage.currentGC.trunkLR.position, label.theLR.GetPosition(1));
        float d = Vector3.Distance(label.transform.position, label.cam.position);
        // The label grows with its distance from the camera. At 15 units the y scale is 15 / 7.5 ×
        // 1.5 = 3, and x is the negative of y.
        Assert.Equal(d / 7.5f * 1.5f, label.transform.localScale.y, 3);
        Assert.Equal(-label.transform.localScale.y, label.transform.localScale.x, 3);
    }

    [Fact]
    public void G16_cheats()
    {
        MainMenu();
        PlayerPrefs.SetString("ppf_Cars_Unlocked", "UUULL");
        PlayerPrefs.SetInt("ppf_DoubleRewards", 1);
        // Starting with three cars unlocked and double rewards on, the two cheat keys relock every
        // car and turn double rewards off. CheatMoney then brings the wallet from 0 to 100000.
        Do("key LeftShift+Alpha1", "key LeftShift+Alpha6", "call Economy_Manager.CheatMoney");
        Assert.Equal("LLLLL", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
        Assert.Equal(0, PlayerPrefs.GetInt("ppf_DoubleRewards"));
        Assert.Equal(100000, Money);
    }

    [Fact]
    public void G17_sound_settings_and_muffled_music()
    {
        // A sounds volume of 0.5 reaches both the click sound and the car's engine source. A music
        // volume of 1.5 ends at 1.
        Do("call Sound_Manager.ChangeVolumeForSounds 0.5", "call Sound_Manager.ChangeVolumeForMusic 1.5");
        Assert.Equal(0.5f, Obj("Click").GetComponent<AudioSource>().volume);
        Assert.Equal(0.5f, Obj("Engine Idle").GetComponent<AudioSource>().volume);
        Assert.Equal(1f, Obj("Garage Music").GetComponent<AudioSource>().volume);
        // A Sound_Manager with only the car audio root set still changes the car sources' volume,
        // though it has no UI sound sources.
        Sound_Manager bare = new GameObject("No UI Sounds").AddComponent<Sound_Manager>();
        bare.gameSounds = new Sound_Manager.inGameSounds { allRCCAudios = Obj("All Audio Sources") };
        bare.ChangeVolumeForSounds(0.3f);
        Assert.Equal(0.3f, Obj("Engine Idle").GetComponent<AudioSource>().volume);
        UnityEngine.Object.Destroy(bare.gameObject);
        AudioHighPassFilter filter = Obj("Garage Music").GetComponent<AudioHighPassFilter>();
        // The music's high-pass filter is on at the start menu and off three seconds after the
        // main menu opens.
        Assert.True(filter.enabled);
        MainMenu();
        Do("wait 3");
        Assert.False(filter.enabled);
    }
}
