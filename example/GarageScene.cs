// Scene 0, the garage, built in code the way its Unity scene file would hold it: managers, the six
// showroom cars, the camera rig, every screen with its texts, buttons, sliders and pickers, and the
// level cards. Art is blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the whole garage scene in one pass, placing each object by hand as a scene file would. It
/// creates the kept-across-scenes objects and the managers, links the garage, economy, store and ad
/// components to each other, and fills the price tables. It then adds sound, the camera rig, six
/// showroom cars, every screen under one canvas, and the level cards. Buttons that run a game call
/// are registered through SceneKit.Wire, so a player's Host.Call reaches those members only by
/// pressing a shown, interactable button. Later steps read earlier ones: price labels read
/// em.customizePrices, and the cars and part labels take mgm and the camera transform.
/// </summary>
public static class GarageScene
{
    /// <summary>
    /// Host registers this as scene 0 with the Engine and loads it at start-up.
    /// </summary>
    public static void Build()
    {
        // Kept across scenes; a second copy removes itself.
        Obj("InterLevelInfo").AddComponent<InterLevelInfo>();
        Obj("Player_Wallet").AddComponent<Player_Wallet>();
        Obj("Best_Times").AddComponent<Best_Times>();

        GameObject managers = Obj("Garage Manager");
        Fenlano_Garage_Manager mgm = managers.AddComponent<Fenlano_Garage_Manager>();
        Economy_Manager em = Obj("Economy Manager").AddComponent<Economy_Manager>();
        FENLANO.In_App_Purchase_Manager iapm = Obj("IAP Manager").AddComponent<FENLANO.In_App_Purchase_Manager>();
        Unity_Ads ads = Ads();
        // The links run both ways: the store manager and the garage manager each hold the other,
        // so both assignments are needed.
        iapm.theMGM = mgm;
        iapm.theEM = em;
        mgm.theEM = em;
        mgm.theIAPM = iapm;
        mgm.theUADS = ads;

        em.customizePrices = new Economy_Manager.Customize_Prices
        {
            normalDecalApplyPrice = 1000, animatedDecalApplyPrice = 2500, rimApplyPrice = 3000,
            carRepaintPrice = 2000, glassRepaintPrice = 1500, tuningStancePrice = 2500
        };
        // Indexed by car number, the same index as CarNames, so car 0 ("Hatch") costs nothing.
        int[] carPrice = { 0, 20000, 35000, 60000, 90000, 150000 };
        // Each car's upgrade prices scale by (c + 2) / 2, multiplying before the integer division
        // so no half is lost. For car 0 the factor is 1. For car 1 the first engine step is 2000 *
        // 3 / 2 = 3000. For car 5 the last nitro step is 10000 * 7 / 2 = 35000.
        em.carPrices = Enumerable.Range(0, 6).Select(c => new Economy_Manager.Car_Prices
        {
            name = CarNames[c], carBuyPrice = carPrice[c],
            engineUpgradePrices = new[] { 2000, 4000, 6000, 8000 }.Select(p => p * (c + 2) / 2).ToArray(),
            brakeUpgradePrices = new[] { 1000, 2000, 3000, 4000 }.Select(p => p * (c + 2) / 2).ToArray(),
            bodyUpgradePrices = new[] { 1500, 3000, 4500, 6000 }.Select(p => p * (c + 2) / 2).ToArray(),
            nitroUpgradePrices = new[] { 2500, 5000, 7500, 10000 }.Select(p => p * (c + 2) / 2).ToArray()
        }).ToArray();
        em.carsUnlocked = new Economy_Manager.Cars_Unlocked { ppf_Cars_Unlocked = "ppf_Cars_Unlocked" };

        // Sound
        Sound_Manager sm = Obj("Sound Manager").AddComponent<Sound_Manager>();
        // Passing true also gives the music sources a high-pass filter.
        sm.nonEventSound = Sound("Garage Music", sm.transform, true);
        sm.eventSound = Sound("Event Music", sm.transform, true);
        // A plain holder whose children are the UI sounds; Click and Swipe hang under it and are
        // not stored in any field.
        sm.allUISound = Obj("UI Sounds", sm.transform).transform;
        Sound("Click", sm.allUISound);
        Sound("Swipe", sm.allUISound);
        sm.cpSound = Sound("Checkpoint Sound", sm.transform);
        // allRCCAudios is likewise only a holder, with the idle engine sound as its child.
        sm.gameSounds = new Sound_Manager.inGameSounds { allRCCAudios = Obj("All Audio Sources", sm.transform) };
        Sound("Engine Idle", sm.gameSounds.allRCCAudios.transform);
        mgm.theSM = sm;

        // Camera rig and the pan area
        GameObject canvas = UI("Canvas", null);
        Fenlano_Pan pan = UI("Pan Area", canvas.transform).AddComponent<Fenlano_Pan>();
        // The panner stands at height 1, and the camera is its child 1.5 above and 7 behind it, so
        // moving the panner carries the camera with it.
        GameObject panner = Obj("Camera Panner", null, 0, 1, 0);
        Fenlano_Garage_Cam gcam = panner.AddComponent<Fenlano_Garage_Cam>();
        gcam.theMP = pan;
        GameObject camera = Obj("Garage Camera", panner.transform, 0, 1.5f, -7);
        camera.AddComponent<Camera>();
        mgm.theCamera = camera.transform;
        mgm.cameraPanner = panner.transform;

        // Cars
        mgm.allCars = Enumerable.Range(0, 6).Select(c => BuildCar(c, mgm)).ToArray();

        // Screens
        mgm.brokenGarage = Obj("Broken Garage");
        mgm.brokenGarage.AddComponent<Animator>();
        mgm.gameHeader = UI("Game Header", canvas.transform);
        // The money text sits under the header, so it shows only while the header object is
        // active.
        ShowMoney header = Txt("Money", mgm.gameHeader.transform).gameObject.AddComponent<ShowMoney>();
        header.suffix = " $";
        header.increamental = true;
        // Entry returns the always-active holder, which is what mgm stores. The out parameter is
        // the tagged screen child where this screen's content must be parented.
        mgm.startMenuScreen = Entry("Start Menu", canvas.transform, out Transform start);
        Txt("Title", start, "TAP TO START");
        mgm.exitButton = Btn("Exit Button", start);
        mgm.mainMenuScreen = Entry("Main Menu", canvas.transform, out Transform main);
        main.gameObject.AddComponent<TiltWindow>();
        // The maxima are plain numbers set first; Fill leaves non-object fields untouched.
        mgm.CarChangeUI = new Fenlano_Garage_Manager.carChangeUI { maxAcceleration = 60000, maxTopSpeed = 400, maxBreaking = 8000 };
        // Fill adds one child under main for every unset GameObject or UnityEngine component
        // field, named after that field, and recurses into nested serializable classes.
        Fill(mgm.CarChangeUI, main);
        // Wire returns the Button, and .gameObject is needed because the field holds a GameObject.
        // The price text is a child of the button, so it hides with it.
        mgm.carBuyButton = Wire(Btn("Buy Button", main), "Fenlano_Garage_Manager.OpenBuyInterface").gameObject;
        mgm.carBuyAmtTxt = Txt("Buy Price", mgm.carBuyButton.transform);
        mgm.carBuyIAPButton = Wire(Btn("Store Buy Button", main), "Fenlano_Garage_Manager.IAP_BuyCurrentCar").gameObject;
        mgm.iapBuyAmtTxt = Txt("Store Price", mgm.carBuyIAPButton.transform);
        // The trailing "true" is the argument. Host.TryParse reads it as a bool for the method's
        // single parameter, and the player's call must use the same words to press this button.
        mgm.customizeBTN = Wire(Btn("Customize Button", main), "Fenlano_Garage_Manager.OpenCustomization true");
        mgm.upgradeBTN = Wire(Btn("Upgrade Button", main), "Fenlano_Garage_Manager.OpenCarUpgradeScreen true");
        mgm.backButton = Btn("Back Button", main);
        mgm.allUIThatIsEnabledInMainMenuButNotInUpgradeMenu = new[] { UI("Car Arrows", main), UI("Mode Button", main) };

        mgm.carUpgradeScreen = Entry("Upgrade Screen", canvas.transform, out Transform upgrade);
        mgm.CarUpgradeUI = new Fenlano_Garage_Manager.carUpgradeUI();
        Fill(mgm.CarUpgradeUI, upgrade);

        // Unlike the Entry screens, this is a bare tagged screen with no holder and no Animator,
        // and it carries its Buy_Swiper itself.
        mgm.carBuyScreen = ScreenObj("Buy Confirmation", canvas.transform).AddComponent<Buy_Swiper>();
        mgm.carBuyScreen.messageTxt = Txt("Buy Message", mgm.carBuyScreen.transform);
        // The only wired route to BuyCurrentCar, so a player can buy only while this confirmation
        // screen is active.
        Wire(Btn("Confirm Buy", mgm.carBuyScreen.transform), "Fenlano_Garage_Manager.BuyCurrentCar");

        mgm.customizeScreen = Entry("Customize Screen", canvas.transform, out Transform customize);
        mgm.rimBTN = Btn("Rims Button", customize);
        mgm.colorBTN = Btn("Paint Button", customize);
        mgm.glassBTN = Btn("Tint Button", customize);
        mgm.tuningBTN = Btn("Tuning Button", customize);
        mgm.decalsSubMenu = ScreenObj("Decals Sub Menu", customize);

        mgm.customizationScreen_Rims = Entry("Rims Screen", canvas.transform, out Transform rims);
        mgm.rimsColorPicker = Picker("rimsColorPicker", rims);
        mgm.rimBuyButton = Btn("Buy Rim", rims);
        // The label reads the rim price from the table set at the top of Build, so it must stay
        // after that assignment.
        Txt("Rim Price", mgm.rimBuyButton.transform, em.customizePrices.rimApplyPrice.ToString());
        // The free apply is wired, but the paid "Buy Rim" button is not. A player's call to the
        // paid method therefore goes straight to the active manager.
        mgm.rimApplyBTN = Wire(Btn("Apply Rim Colour", rims), "Fenlano_Garage_Manager.ApplyRimsFree");

        mgm.customizationScreen_Color = Entry("Paint Screen", canvas.transform, out Transform paint);
        mgm.pickerBody = Picker("pickerBody", paint);
        mgm.bodyMetalSlider = UI("bodyMetalSlider", paint).AddComponent<Slider>();
        mgm.buyBodyColorBTN = Btn("Buy Paint", paint);
        Txt("Paint Price", mgm.buyBodyColorBTN.transform, em.customizePrices.carRepaintPrice.ToString());

        mgm.customizationScreen_Windows = Entry("Tint Screen", canvas.transform, out Transform tint);
        mgm.pickerGlass = Picker("pickerGlass", tint);
        mgm.buyTintColorBTN = Btn("Buy Tint", tint);
        Txt("Tint Price", mgm.buyTintColorBTN.transform, em.customizePrices.glassRepaintPrice.ToString());

        mgm.customizationScreen_Decals = Entry("Decals Screen", canvas.transform, out Transform decalList);
        mgm.normalDecalScroll = UI("Still Decals", decalList);
        mgm.animatedDecalScroll = UI("Animated Decals", decalList);
        mgm.customizationScreen_DecalsInside = Entry("Decal Part Screen", canvas.transform, out Transform decalPart);
        mgm.pickerDecals = Picker("pickerDecals", decalPart);
        mgm.buyDecalBTN = Btn("Buy Decal", decalPart);
        mgm.buyDecalFreeBTN = Btn("Apply Decal Free", decalPart);
        // Eight still decal textures, named "Decal 1" to "Decal 8".
        mgm.decals = Textures("Decal", 8);
        // Three animated decals, each a main texture plus four frame textures named "Animated
        // Decal i Frame 1" to "Animated Decal i Frame 4".
        mgm.animatedDecals = Enumerable.Range(1, 3).Select(i => new Fenlano_Garage_Manager.AnimatedDecals
        { mainTex = new Texture("Animated Decal " + i), otherTexs = Textures("Animated Decal " + i + " Frame", 4) }).ToArray();

        mgm.tuningScreen = Entry("Tuning Screen", canvas.transform, out Transform tuning);
        mgm.suspensionSlider = UI("suspensionSlider", tuning).AddComponent<Slider>();
        mgm.camberSlider = UI("camberSlider", tuning).AddComponent<Slider>();
        // Both tuning sliders share an upper bound of 10; only the maximum is set here.
        mgm.suspensionSlider.maxValue = mgm.camberSlider.maxValue = 10;
        mgm.susSliderVal = Txt("Suspension", tuning);
        mgm.camSliderVal = Txt("Camber", tuning);
        mgm.buyTuningBTN = Btn("Buy Tuning", tuning);

        mgm.levelsMainScreen = Entry("Modes Screen", canvas.transform, out Transform modes);
        Txt("Modes", modes, "FREE ROAM   PARKOUR   CHECKPOINTS   DRIFT");
        mgm.levelsSelectScreenParkour = Entry("Parkour Levels", canvas.transform, out Transform parkour);
        // The start indices and counts give contiguous global level numbers: parkour 0-9,
        // checkpoint 10-24, drift 25-34. These are the ranges SceneKit.Stars expects.
        mgm.allPOLevels = Levels("Parkour Level", parkour, 10, 0);
        mgm.levelsSelectScreenCheckpoint = Entry("Checkpoint Levels", canvas.transform, out Transform cps);
        mgm.allCPLevels = Levels("Checkpoint Level", cps, 15, 10);
        mgm.levelsSelectScreenDrift = Entry("Drift Levels", canvas.transform, out Transform drift);
        mgm.allDriftLevels = Levels("Drift Level", drift, 10, 25);

        mgm.infoScreen = Entry("Info Screen", canvas.transform, out Transform info);
        Btn("Privacy Policy", info).gameObject.AddComponent<URL_Button>().url = "https://www.example.com/privacy";
        mgm.settingsScreen = Entry("Settings Screen", canvas.transform, out Transform settings);
        // Neither volume slider is stored on a manager; both start at full value.
        UI("Sound Volume", settings).AddComponent<Slider>().value = 1;
        UI("Music Volume", settings).AddComponent<Slider>().value = 1;
        mgm.inAppsScreen = Entry("In-App Screen", canvas.transform, out Transform inApps);
        Txt("Money", inApps).gameObject.AddComponent<ShowMoney>().suffix = " $";
        mgm.earnDoubleBTN = Btn("Double Rewards", inApps);
        mgm.unlockFullBTN = Btn("Unlock Full Game", inApps);
        // The ad component shows this prompt. It is tagged like a screen, so the host's screen
        // print lists it while it is shown.
        ads.noAdsUI = ScreenObj("No Ads", canvas.transform);
        Txt("No Ads Text", ads.noAdsUI.transform, "No ad is ready, try again later.");
        mgm.loadingScreen = ScreenObj("Loading Screen", canvas.transform);
        Txt("Loading", mgm.loadingScreen.transform, "LOADING...");
        mgm.exitScreen = ScreenObj("Exit Screen", canvas.transform);
        Txt("Exit Question", mgm.exitScreen.transform, "Do you want to quit?");

        // Labels from the screen to the shown car's parts
        foreach (Control_LR.typesOfParts part in new[] { Control_LR.typesOfParts.Bonnet, Control_LR.typesOfParts.Roof, Control_LR.typesOfParts.SidePanel, Control_LR.typesOfParts.Trunk })
        {
            // Each label is a root object placed at x = (enum value - 1.5), height 2.5 and z 3. It
            // gets its own LineRenderer plus the manager and camera it needs.
            Control_LR lr = Obj("Label " + part, null, (int)part - 1.5f, 2.5f, 3).AddComponent<Control_LR>();
            lr.theLR = lr.gameObject.AddComponent<LineRenderer>();
            lr.theMGM = mgm;
            lr.cam = camera.transform;
            lr.part = part;
        }

        // The picker demo and the number check of the garage
        ColorPickerTester tester = Obj("Picker Tester").AddComponent<ColorPickerTester>();
        // The swatch renderer is a child of the tester; the tester's picker lives on the canvas
        // like the other pickers.
        tester.renderer = Obj("Tester Swatch", tester.transform).AddComponent<MeshRenderer>();
        tester.picker = Picker("Tester Picker", canvas.transform);
        Obj("Number Check").AddComponent<try12>().numList = new List<int> { 1, 2, 3 };
    }

    /// <summary>
    /// Creates the picker object and a child swatch whose ColorImage points back at it, then
    /// returns the picker for the caller to store.
    /// </summary>
    static ColorPicker Picker(string name, Transform parent)
    {
        ColorPicker picker = UI(name, parent).AddComponent<ColorPicker>();
        GameObject swatch = UI(name + " Swatch", picker.transform);
        swatch.AddComponent<Image>();
        swatch.AddComponent<ColorImage>().picker = picker;
        return picker;
    }

    /// <summary>
    /// Builds count level cards under parent. Card i plays global level first + i, and each card
    /// holds an unlocked frame and a locked frame.
    /// </summary>
    static Level_Info[] Levels(string name, Transform parent, int count, int first)
    {
        Level_Info[] levels = new Level_Info[count];
        for (int i = 0; i < count; i++)
        {
            // each frame and star shows a text, so that the screen print tells the card's state
            GameObject card = UI(name + " " + (i + 1), parent);
            GameObject open = UI("Level_Frame_UnLocked", card.transform);
            Txt(card.name, open.transform, "open");
            for (int s = 1; s <= 3; s++) Txt("Image_Star_" + s, open.transform, "*");
            // The Play argument is the global index. For example, "call
            // Fenlano_Garage_Manager.PlayLevel 12" presses checkpoint card 3's button, and only
            // while that card's unlocked frame is active.
            Wire(Btn("Play", open.transform), "Fenlano_Garage_Manager.PlayLevel " + (first + i));
            // Both frames hold a Text named after the card. The screen print therefore shows
            // "Checkpoint Level 3: open" or "locked", depending on which frame is active.
            Txt(card.name, UI("Level_Frame_Locked", card.transform).transform, "locked");
            levels[i] = card.AddComponent<Level_Info>();
            // The stars array is left empty, and the star texts above are not listed in it. The
            // time limits come from SceneKit.Stars: parkour level 3 gets (45, 75), and every
            // checkpoint level gets (20, 35).
            levels[i].stars = new GameObject[0];
            (levels[i].time3Stars, levels[i].time2Stars) = Stars(first + i);
            levels[i].GetInstances();
        }
        return levels;
    }

    /// <summary>
    /// Builds showroom car c with its body, a Garage_Car filled with limits, save keys, materials
    /// and upgrade rows, decal projectors, rims, camera views and part anchors.
    /// </summary>
    static GameObject BuildCar(int c, Fenlano_Garage_Manager mgm)
    {
        GameObject car = Obj("Garage " + CarNames[c]);
        RCC_CarControllerV3 rcc = CarBody(car);
        // The showroom car is not drivable.
        rcc.canControl = false;
        Garage_Car gc = car.AddComponent<Garage_Car>();
        gc.name = CarNames[c];
        gc.theMGM = mgm;
        gc.minSuspensionDistance = 0.1f;
        gc.maxSuspensionDistance = 0.3f;
        gc.defaultSuspension = 5;
        gc.minCamber = 0;
        gc.maxCamber = 25;
        // Save keys are per car. Key(3, "suspension") gives "car3_suspension", so each car keeps
        // its own tuning and colours.
        gc.ppfSuspension = Key(c, "suspension");
        gc.ppfCamber = Key(c, "camber");
        gc.configPlayerPref = Key(c, "config");
        gc.bodyColorPlayerPref = Key(c, "body");
        gc.bodyGlossPlayerPref = Key(c, "gloss");
        gc.glassColorPlayerPref = Key(c, "glass");
        gc.defaultColor = new Color(0.8f, 0.1f, 0.1f);
        gc.defaultColorWindows = new Color(0.1f, 0.1f, 0.1f);
        gc.bodyMat = new Material(CarNames[c] + " Body");
        gc.glassMat = new Material(CarNames[c] + " Glass");
        gc.currentLevel = new Garage_Car.carConfig();
        // Five performance rows, levels 0 to 4. For car 2 at level 4, acceleration is 20000 + 4000
        // + 20000 = 44000.
        gc.upgradeLevels = UpgradeLevels(c, 5).ToList();

        // The projectors come back in the order Bonnet, Roof, Trunk, Side Panel L, Side Panel R,
        // which is why p[2] is the trunk and p[3] and p[4] are the sides.
        Projector[] p = Projectors(car.transform);
        gc.decals = new Garage_Car.decalDetails
        {
            ppfDecalsBonnet = Key(c, "decal_bonnet"), ppfDecalsRoof = Key(c, "decal_roof"), ppfDecalsTrunk = Key(c, "decal_trunk"), ppfDecalsSP = Key(c, "decal_side"),
            ppfDecalsBonnet_Color = Key(c, "decal_bonnet_color"), ppfDecalsRoof_Color = Key(c, "decal_roof_color"),
            ppfDecalsTrunk_Color = Key(c, "decal_trunk_color"), ppfDecalsSP_Color = Key(c, "decal_side_color"),
            bonnetProjector = p[0], roofProjector = p[1], trunkProjector = p[2], sidePanelProjectorL = p[3], sidePanelProjectorR = p[4]
        };

        MyRims rims = Obj("Rims", car.transform).AddComponent<MyRims>();
        rims.ppfRim = Key(c, "rim");
        rims.ppfLastRimColor = Key(c, "rim_color");
        // Four rim objects, each with a MeshRenderer, under one MyRims. The car's allRims holds
        // only that single MyRims.
        rims.allRims = Enumerable.Range(1, 4).Select(i => { GameObject r = Obj("Rim " + i, rims.transform); r.AddComponent<MeshRenderer>(); return r; }).ToArray();
        gc.allRims = new[] { rims };

        // Places a child at a car-local point and aims it at another car-local point, converted to
        // world space by TransformPoint. The view then follows the car's placement.
        Transform View(string name, float x, float y, float z, float lx, float ly, float lz)
        {
            Transform t = Obj(name, car.transform, x, y, z).transform;
            t.LookAt(car.transform.TransformPoint(new Vector3(lx, ly, lz)));
            return t;
        }
        // Aims from outside the left side at (-0.8, 0.35, 1.3), which is exactly where CarBody
        // puts the front-left wheel.
        gc.rimPosition = View("Rim View", -2.5f, 0.6f, 1.3f, -0.8f, 0.35f, 1.3f);
        gc.bonnetPosition = View("Bonnet View", 0, 2.5f, 4, 0, 1, 1.5f);
        gc.roofPosition = View("Roof View", 0, 4, -1, 0, 1.4f, 0);
        gc.trunkPosition = View("Trunk View", 0, 2.5f, -4.5f, 0, 1, -1.8f);
        gc.sidePanelPosition = View("Side View", 4, 1.2f, 0, 0, 0.8f, 0);
        gc.buyPosition = View("Buy View", 3, 1.5f, 4, 0, 0.7f, 0);
        // Fixed car-local points for the bonnet, roof, side and trunk, kept apart from the camera
        // views above.
        gc.bonnetLR = Obj("Bonnet Anchor", car.transform, 0, 1, 1.8f).transform;
        gc.roofLR = Obj("Roof Anchor", car.transform, 0, 1.5f, 0).transform;
        gc.sidePanelLR = Obj("Side Anchor", car.transform, 1, 0.8f, 0).transform;
        gc.trunkLR = Obj("Trunk Anchor", car.transform, 0, 1, -1.8f).transform;
        // Two flare objects at the front, left and right of centre, each with its own Animator.
        gc.allFlares = new[] { Obj("Flare L", car.transform, -0.6f, 0.7f, 2).AddComponent<Animator>(), Obj("Flare R", car.transform, 0.6f, 0.7f, 2).AddComponent<Animator>() };
        gc.startSound = Sound("Start Sound", car.transform);
        return car;
    }

    /// <summary>Performance rows by upgrade level, shared by the garage car and the race car.</summary>
    public static Garage_Car.carConfig[] UpgradeLevels(int c, int count) => Enumerable.Range(0, count).Select(l => new Garage_Car.carConfig
    {
        levelName = "Level " + l,
        accelerationAmount = 20000 + 2000 * c + 5000 * l,
        topSpeedAmount = 200 + 15 * c + 20 * l,
        brakeAmount = 3000 + 200 * c + 500 * l,
        nitroDuration = 50 + 10 * l
    }).ToArray();
}
