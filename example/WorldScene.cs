// Scene 1, the world, built in code the way its Unity scene file would hold it: the manager object,
// the HUD and prompts, the six race cars, the race camera, 40 start positions with their races, a
// speed trap, a ramp and a wall, and a baked MagMesh with its route finder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static SceneKit;

/// <summary>
/// Holds only static members. StartPosition is shared by Build, BuildStart and the signs, so
/// markers, races and signs agree on where each start stands.
/// </summary>
public static class WorldScene
{
    /// <summary>Where start position i stands: levels in a far row, the free-roam races just ahead of
    /// the car's spawn point (0, 0, -100). Each race runs from its start along +z.</summary>
    public static Vector3 StartPosition(int i) => i < 35 ? new Vector3((i - 17) * 50f, 0, 1000f) : new Vector3((i - 35) * 40f, 0, -85f);

    /// <summary>
    /// Order matters. The MagMesh is generated before the cars, since each car's route finder takes
    /// nodes from it by child index. Cars and start positions are assigned last, after every HUD
    /// reference they might reach exists.
    /// </summary>
    public static void Build()
    {
        // Car_Selection, World_Objects_Manager, Selected_Car_UI and GetRewards must share this one
        // object. Car_Selection.Start and Checkpoint.Start both find World_Objects_Manager through
        // GetComponent on the Car_Selection's object.
        GameObject manager = Obj("World Manager");
        Car_Selection cs = manager.AddComponent<Car_Selection>();
        World_Objects_Manager wom = manager.AddComponent<World_Objects_Manager>();
        Selected_Car_UI ui = manager.AddComponent<Selected_Car_UI>();
        GetRewards rewards = manager.AddComponent<GetRewards>();
        // Matches the 40 start positions built below: 35 levels plus five free-roam races.
        rewards.totalLevels = 40;

        DataCollector dc = Obj("Data Collector").AddComponent<DataCollector>();
        dc.theSCUI = ui;
        Unity_Ads ads = Ads();
        ui.theUADS = ads;

        Sound_Manager sm = Obj("Sound Manager").AddComponent<Sound_Manager>();
        sm.nonEventSound = Sound("Roam Music", sm.transform, true);
        sm.eventSound = Sound("Race Music", sm.transform, true);
        sm.allUISound = Obj("UI Sounds", sm.transform).transform;
        Sound("Click", sm.allUISound);
        sm.cpSound = Sound("Checkpoint Sound", sm.transform);
        sm.gameSounds = new Sound_Manager.inGameSounds { theCS = cs };
        sm.dullOnStart = false;
        ui.theSM = sm;

        // HUD, prompts and screens
        GameObject canvas = UI("Canvas", null);
        // Most HUD pieces hang under Game UI; only the photo screen sits beside it on the canvas.
        GameObject game = ui.gameUI = UI("Game UI", canvas.transform);
        ui.photographyUI = ScreenObj("Photo UI", canvas.transform);
        Txt("Photo Hint", ui.photographyUI.transform, "PHOTO MODE");
        ui.selectedCarSpeedTxt = Txt("Speed", game.transform);
        ui.selectedCarSpeedIMG = UI("RPM Gauge", game.transform).AddComponent<Image>();
        ui.nitroFillImage = UI("Nitro Gauge", game.transform).AddComponent<Image>();
        Txt("Money", game.transform).gameObject.AddComponent<ShowMoney>().suffix = " $";
        MobileButton gas = UI("Gas Pedal", game.transform).AddComponent<MobileButton>();
        MobileButton brake = UI("Brake Pedal", game.transform).AddComponent<MobileButton>();
        brake.direction = -1;
        Fenlano_Pan pan = UI("Pan Area", game.transform).AddComponent<Fenlano_Pan>();
        pan.touching = false;

        ui.raceStartPrompt = ScreenObj("Race Start Prompt", game.transform, true);
        ui.raceStartPrompt_HeadingTxt = Txt("Race Heading", ui.raceStartPrompt.transform);
        ui.raceStartPrompt_RewardTxt = Txt("Race Reward", ui.raceStartPrompt.transform);
        ui.countDownScreen = ScreenObj("Countdown", game.transform);
        Txt("Countdown Text", ui.countDownScreen.transform, "3 2 1 GO!");

        ui.raceEndPrompt_FreeRoam = ScreenObj("Free Roam Race Complete", game.transform);
        ui.freeRoam_RewardTxt = Txt("Free Roam Reward", ui.raceEndPrompt_FreeRoam.transform);
        // The three end screens' transforms are kept as parents for their stars and their next and
        // 2x buttons. The reflection loop below also uses them to place score texts.
        Transform parkourEnd = (ui.raceEndPrompt_Parkour = ScreenObj("Parkour Complete", game.transform)).transform;
        Transform cpEnd = (ui.raceEndPrompt_Checkpoint = ScreenObj("Checkpoint Complete", game.transform)).transform;
        Transform driftEnd = (ui.raceEndPrompt_Drift = ScreenObj("Drift Complete", game.transform)).transform;
        ui.checkpointLose_Screen = ScreenObj("Checkpoint Lost", game.transform);
        // The level and free-roam lose screens both pass the same Checkpoint_Continue handler name
        // to Wire. The free-roam field keeps the returned object itself rather than its
        // GameObject.
        ui.continueRewarded_CP = Wire(Btn("Continue By Ad", ui.checkpointLose_Screen.transform), "Selected_Car_UI.Checkpoint_Continue").gameObject;
        ui.driftLose_Screen = ScreenObj("Drift Lost", game.transform);
        ui.freeRoamLose_Screen_CP = ScreenObj("Free Roam Checkpoint Lost", game.transform);
        ui.continueRewarded_CP_FR = Wire(Btn("Continue By Ad (Free Roam)", ui.freeRoamLose_Screen_CP.transform), "Selected_Car_UI.Checkpoint_Continue");
        Txt("Continue Text", ui.continueRewarded_CP_FR.transform, "CONTINUE +10s");
        ui.freeRoamLose_Screen_Drift = ScreenObj("Free Roam Drift Lost", game.transform);
        Txt("Lost Text", ui.checkpointLose_Screen.transform, "TIME OUT!");
        Txt("Lost Text", ui.driftLose_Screen.transform, "TARGET NOT REACHED!");

        ui.raceNextBTN_Parkour = Btn("Next Parkour", parkourEnd).gameObject;
        ui.raceNextBTN_Checkpoint = Btn("Next Checkpoint", cpEnd).gameObject;
        ui.raceNextBTN_Drift = Btn("Next Drift", driftEnd).gameObject;
        ui.claim2x_Parkour = Wire(Btn("Claim 2x Parkour", parkourEnd), "Selected_Car_UI.Double_Reward").gameObject;
        ui.claim2x_CP = Wire(Btn("Claim 2x Checkpoint", cpEnd), "Selected_Car_UI.Double_Reward").gameObject;
        ui.claim2x_Drift = Wire(Btn("Claim 2x Drift", driftEnd), "Selected_Car_UI.Double_Reward").gameObject;
        // The double-reward buttons start hidden on all three end screens.
        foreach (GameObject claim in new[] { ui.claim2x_Parkour, ui.claim2x_CP, ui.claim2x_Drift }) claim.SetActive(false);
        (ui.star1Parkour, ui.star2Parkour, ui.star3Parkour) = Stars(parkourEnd);
        (ui.star1CP, ui.star2CP, ui.star3CP) = Stars(cpEnd);
        (ui.star1Drift, ui.star2Drift, ui.star3Drift) = Stars(driftEnd);
        // Every public Text field of Selected_Car_UI that is still null here gets a Text named
        // after the field; fields assigned above keep their own parents. timerText,
        // checkpointsCollectedText, driftPercentage, levelNumberTxt and nextBTNText are used below
        // without being set anywhere else, so they come from this loop.
        foreach (var f in typeof(Selected_Car_UI).GetFields().Where(f => f.FieldType == typeof(Text) && f.GetValue(ui) == null))
        {
            // The parent is picked by name, and the first match wins. Names with 'Parkour', plus
            // noResetTxt and airTimeRewardTxt, go to the parkour screen. 'drift' in any case,
            // except driftTimeRewardTxt, or 'NOS' goes to the drift screen. 'CP', noDamageTxt and
            // driftTimeRewardTxt go to the checkpoint screen; the rest go to Game UI.
            Transform parent = f.Name.Contains("Parkour") || f.Name == "noResetTxt" || f.Name == "airTimeRewardTxt" ? parkourEnd
                : f.Name.ToLower().Contains("drift") && f.Name != "driftTimeRewardTxt" || f.Name.Contains("NOS") ? driftEnd
                : f.Name.Contains("CP") || f.Name == "noDamageTxt" || f.Name == "driftTimeRewardTxt" ? cpEnd : game.transform;
            f.SetValue(ui, Txt(f.Name, parent));
        }

        // timer is shared by the parkour and checkpoint UI sets, and counted by the checkpoint and
        // drift sets. Neither name has 'CP', 'drift' or 'Parkour', so the loop put both under Game
        // UI.
        GameObject timer = ui.timerText.gameObject;
        GameObject counted = ui.checkpointsCollectedText.gameObject;
        ui.driftMeterIMG = UI("Drift Meter", game.transform).AddComponent<Image>();
        ui.driftMeterIMG2 = UI("Drift Meter 2", game.transform).AddComponent<Image>();
        // The shake Animator sits on the first drift meter only.
        ui.driftShake = ui.driftMeterIMG.gameObject.AddComponent<Animator>();
        // Moves the loop-made percentage text onto the drift meter; false keeps its local position
        // values rather than its world position.
        ui.driftPercentage.transform.SetParent(ui.driftMeterIMG.transform, false);
        ui.fireParticles = UI("Fire", game.transform);
        ui.wrongSideDrift = ScreenObj("Wrong Way", game.transform);
        Txt("Wrong Way Text", ui.wrongSideDrift.transform, "WRONG WAY!");
        ui.allParkoutUI = new[] { timer, UI("Skip Checkpoint", game.transform) };
        ui.allCheckpointModeUI = new[] { timer, counted };
        ui.allDriftModeUI = new[] { counted, ui.driftMeterIMG.gameObject, ui.driftMeterIMG2.gameObject };

        ui.speedTrapPrompt = ScreenObj("Speed Trap Prompt", game.transform, true);
        Text trapSpeed = Txt("Trap Speed", ui.speedTrapPrompt.transform);
        // The reward text is a child of the speed text, not of the prompt.
        Txt("Trap Reward", trapSpeed.transform);
        UI("Trap Reward Click", ui.speedTrapPrompt.transform);

        ui.pauseUI = ScreenObj("Pause", game.transform);
        ui.pause_InRace_FreeRoam = ScreenObj("Pause In Free Roam Race", ui.pauseUI.transform);
        ui.pause_In_Race_Normal = ScreenObj("Pause In Level", ui.pauseUI.transform);
        ui.pause_NotInRace = ScreenObj("Pause Not In Race", ui.pauseUI.transform);
        // Takes levelNumberTxt from Game UI, where the loop put it, so it is shown and hidden with
        // the pause screen.
        ui.levelNumberTxt.transform.SetParent(ui.pauseUI.transform, false);

        ui.tutorialInterface = ScreenObj("Tutorial", game.transform);
        ui.part1 = ScreenObj("Tutorial Part 1", ui.tutorialInterface.transform);
        Txt("Tip 1", ui.part1.transform, "W/S: gas and brake, A/D: steer, SPACE: handbrake, N: nitro");
        ui.part2 = ScreenObj("Tutorial Part 2", ui.tutorialInterface.transform);
        Txt("Tip 2", ui.part2.transform, "R: reset the car, C: change the camera, M: route");
        ui.part3 = ScreenObj("Tutorial Part 3", ui.tutorialInterface.transform);
        Txt("Tip 3", ui.part3.transform, "Stop at a marker to start its race");
        ui.nextBTNText.transform.SetParent(ui.tutorialInterface.transform, false);
        // Only tutorial part 1 is visible at first.
        ui.part2.SetActive(false);
        ui.part3.SetActive(false);
        // A plain object; the left and right drift texts below are parented to it.
        ui.Canvas_3D = Obj("Canvas 3D").transform;
        Fill(ui, game.transform);

        // Race camera and its drift and air texts
        GameObject panner = Obj("Camera Panner");
        // The race camera is a child of the panner object.
        GameObject camObj = Obj("Race Camera", panner.transform);
        camObj.AddComponent<Camera>();
        camObj.AddComponent<Animator>();
        camObj.AddComponent<VignetteAndChromaticAberration>();
        // The camera takes the pan area above as its touch input. The close view (4 back, 1.5 up)
        // is the nearer variant of the default 6 and 2.
        Fenlano_Camera cam = camObj.AddComponent<Fenlano_Camera>();
        cam.theMP = pan;
        cam.enableDriftCam = true;
        cam.enablePanning = true;
        cam.useColorAberration = true;
        cam.camDistance = 6;
        cam.camHeight = 2;
        cam.closeCamDistance = 4;
        cam.closeCamHeight = 1.5f;

        // Two MagCam_3d_Drift components share the camera. This one drives the left and right
        // texts on Canvas 3D. The second, flagged interiorText, drives a 2D counter and a reward
        // popup on Game UI.
        MagCam_3d_Drift drift3D = camObj.AddComponent<MagCam_3d_Drift>();
        drift3D.theMC = cam;
        drift3D.theCS = cs;
        drift3D.leftDrift = Obj("Left Drift", ui.Canvas_3D);
        drift3D.rightDrift3D = Obj("Right Drift", ui.Canvas_3D);
        drift3D.leftDriftTxt = drift3D.leftDrift.AddComponent<Text>();
        drift3D.rightDriftTxt3D = drift3D.rightDrift3D.AddComponent<Text>();
        MagCam_3d_Drift drift2D = camObj.AddComponent<MagCam_3d_Drift>();
        drift2D.theMC = cam;
        drift2D.theCS = cs;
        drift2D.interiorText = true;
        drift2D.Drift2D = UI("Drift Counter", game.transform);
        drift2D.DriftTxt2D = drift2D.Drift2D.AddComponent<Text>();
        drift2D.driftRewardObj = ScreenObj("Drift Reward", game.transform, true);
        drift2D.driftRewardAnimator = drift2D.driftRewardObj.GetComponent<Animator>();
        drift2D.complimentTxt = Txt("Drift Compliment", drift2D.driftRewardObj.transform);
        drift2D.moneyTxt = Txt("Drift Money", drift2D.driftRewardObj.transform);

        // Air time gets the DataCollector rather than Car_Selection.
        MagCam_3d_Air air = camObj.AddComponent<MagCam_3d_Air>();
        air.theDC = dc;
        air.airUI = UI("Air Time", game.transform);
        air.airText = air.airUI.AddComponent<Text>();
        air.airTimeRewardObj = ScreenObj("Jump Reward", game.transform, true);
        air.airTimeRewardAnimator = air.airTimeRewardObj.GetComponent<Animator>();
        air.complimentTxt = Txt("Jump Compliment", air.airTimeRewardObj.transform);
        air.moneyTxt = Txt("Jump Money", air.airTimeRewardObj.transform);

        // FinishCamera.Awake stores this local position as its offset. Attach reapplies it after
        // parenting to the chosen car, so (4, 3, 30) becomes its place relative to the car.
        GameObject finish = Obj("Finish Camera", null, 4, 3, 30);
        finish.AddComponent<Camera>();
        FinishCamera finishCam = finish.AddComponent<FinishCamera>();
        GameObject photo = Obj("Photo Camera");
        photo.AddComponent<Camera>();
        ui.thePSC = photo.AddComponent<Photography_CameraScript>();
        // Photography_CameraScript switches this effect on when photo mode is entered and off when
        // it is left.
        ui.thePSC.postProcessing = photo.AddComponent<VignetteAndChromaticAberration>();

        // Route nodes, baked as the editor button would
        MagMesh mm = Obj("MagMesh", null, 0, 0, -130).AddComponent<MagMesh>();
        // Nine nodes in a 3 by 3 grid, 40 apart: node i sits at local (40*(i%3), 0, 40*(i/3)). So
        // node 5 is at (80, 0, 40), world (80, 0, -90). Child index equals node number, which
        // BuildCar relies on.
        for (int i = 0; i < 9; i++) Obj("Node " + i, mm.transform, (i % 3) * 40f, 0, (i / 3) * 40f);
        // and one amid the levels' row, so that a node is within reach wherever a race runs
        Obj("Node 9", mm.transform, 0, 0, 1250);
        // A bit mask holding only Host.MagMeshLayer.
        mm.rayCollisionLayers = 1 << Host.MagMeshLayer;
        mm.gg = new Texture("Good Node");
        mm.bg = new Texture("Bad Node");
        // No agents are registered before the bake.
        mm.allAgents = new MagMesh_API.MagMeshAgent[0];
        // Runs only after all ten nodes and the layer mask are in place.
        mm.Generate();
        ui.theMM = mm;

        // The six race cars
        cs.allCars = Enumerable.Range(0, 6).Select(c => BuildCar(c, cs, wom, ui, finishCam, mm)).ToArray();

        // Start positions with their races
        wom.allStartPositions = Enumerable.Range(0, 40).Select(i => BuildStart(i)).ToArray();

        // Things around free roam: a speed trap, a ramp to jump from, a wall, signs
        GameObject trap = Obj("Speed Trap", null, 0, 1, 150);
        // Turned 180 degrees about y, so its forward is -z.
        trap.transform.eulerAngles = new Vector3(0, 180, 0);
        BoxCollider trapBox = trap.AddComponent<BoxCollider>();
        trapBox.isTrigger = true;
        // A thin trigger across the road: 20 wide, 4 high, 2 deep.
        trapBox.size = new Vector3(20, 4, 2);
        trap.AddComponent<AudioSource>();
        trap.AddComponent<speedTrap>().winningSpeed = 120;
        // 24 box steps form a ramp. Step s is 1 deep, centred at z -59.5 + s and at half its
        // height, so each stands on the ground. The first is 0.125 high; the last (s = 23) is 3
        // high at z -36.5.
        for (int s = 0; s < 24; s++)
        {
            GameObject step = Obj("Ramp Step " + (s + 1), null, 60, 0.0625f * (s + 1), -59.5f + s);
            // Ramp and wall use Host.ObstacleLayer, the only layer in each car's
            // Checkpoint_Resetter.collideLayers.
            step.layer = Host.ObstacleLayer;
            step.transform.localScale = new Vector3(8, 0.125f * (s + 1), 1);
            step.AddComponent<BoxCollider>();
        }
        // Centred 2 up with height 4, so the wall stands on the ground.
        GameObject wall = Obj("Wall", null, -60, 2, -40);
        wall.layer = Host.ObstacleLayer;
        wall.transform.localScale = new Vector3(20, 4, 1);
        wall.AddComponent<BoxCollider>();
        // Signs exist only for starts 35 to 37. Each stands 10 units past its start and 4 up, with
        // the race camera as its target.
        foreach (int i in new[] { 35, 36, 37 })
            Obj("Sign " + i, null, StartPosition(i).x, 4, StartPosition(i).z + 10).AddComponent<UI_LookAtCamera>().target = cam;
    }

    static (GameObject, GameObject, GameObject) Stars(Transform parent) => (UI("Star 1", parent), UI("Star 2", parent), UI("Star 3", parent));

    /// <summary>
    /// All six cars spawn at (0, 0, -100); Car_Selection.Awake later leaves only the chosen one
    /// active.
    /// </summary>
    static RCC_CarControllerV3 BuildCar(int c, Car_Selection cs, World_Objects_Manager wom, Selected_Car_UI ui, FinishCamera finish, MagMesh mm)
    {
        GameObject car = Obj("Race " + CarNames[c], null, 0, 0, -100);
        RCC_CarControllerV3 rcc = CarBody(car);
        Rigidbody rb = car.AddComponent<Rigidbody>();
        rb.mass = 1200;
        In_Air_Controls iac = car.AddComponent<In_Air_Controls>();
        Fenlano_Camera_Config config = car.AddComponent<Fenlano_Camera_Config>();
        config.defaultCamPoint = Obj("Camera Point", car.transform, 0, 1.2f, 0).transform;
        config.camPanner = Obj("Camera Panner Point", car.transform, 0, 1, 0).transform;
        config.internalCamPoint = Obj("Driver Point", car.transform, -0.4f, 1.1f, 0.2f).transform;
        config.canvas3DPoint = Obj("Canvas 3D Point", car.transform, 0, 2, 0).transform;
        config.camPosOffset = Vector3.zero;

        Fenlano_Brakes brakes = car.AddComponent<Fenlano_Brakes>();
        // Brake lights and trails both sit 2 behind the car's centre and 0.8 up, with left and
        // right 0.6 to each side.
        brakes.brakeLights = Obj("Brake Lights", car.transform, 0, 0.8f, -2);
        Obj("Brake Light L", brakes.brakeLights.transform, -0.6f, 0, 0).AddComponent<LensFlare>();
        Obj("Brake Light R", brakes.brakeLights.transform, 0.6f, 0, 0).AddComponent<LensFlare>();
        brakes.trailLights = Obj("Trails", car.transform, 0, 0.8f, -2);
        Obj("Trail L", brakes.trailLights.transform, -0.6f, 0, 0).AddComponent<TrailRenderer>();
        Obj("Trail R", brakes.trailLights.transform, 0.6f, 0, 0).AddComponent<TrailRenderer>();

        // Indices 0 to 4 are used as bonnet, roof, trunk, left side and right side, in that order.
        Projector[] p = Projectors(car.transform);
        GetMyCustomizations gmc = car.AddComponent<GetMyCustomizations>();
        // Every PlayerPrefs key is built by Key from the car index c and a part name.
        gmc.ppfDecalsBonnet = Key(c, "decal_bonnet");
        gmc.ppfDecalsRoof = Key(c, "decal_roof");
        gmc.ppfDecalsTrunk = Key(c, "decal_trunk");
        gmc.ppfDecalsSP = Key(c, "decal_side");
        gmc.ppfDecalsBonnet_Color = Key(c, "decal_bonnet_color");
        gmc.ppfDecalsRoof_Color = Key(c, "decal_roof_color");
        gmc.ppfDecalsTrunk_Color = Key(c, "decal_trunk_color");
        gmc.ppfDecalsSP_Color = Key(c, "decal_side_color");
        (gmc.bonnetProjector, gmc.roofProjector, gmc.trunkProjector, gmc.sidePanelProjectorL, gmc.sidePanelProjectorR) = (p[0], p[1], p[2], p[3], p[4]);
        gmc.ppfSuspension = Key(c, "suspension");
        // Suspension ranges 0.1 to 0.3; camber ranges 0 to 25.
        gmc.minSus = 0.1f;
        gmc.maxSus = 0.3f;
        gmc.ppfCamber = Key(c, "camber");
        gmc.minCamber = 0;
        gmc.maxCamber = 25;
        gmc.theCS = cs;
        gmc.carConfigPPF = Key(c, "config");
        // The garage's upgrade levels for this car are copied into GetMyCustomizations' own
        // carConfig type, five fields each.
        gmc.allLevels = GarageScene.UpgradeLevels(c, 10).Select(l => new GetMyCustomizations.carConfig
        { levelName = l.levelName, accelerationAmount = l.accelerationAmount, topSpeedAmount = l.topSpeedAmount, brakeAmount = l.brakeAmount, nitroDuration = l.nitroDuration }).ToArray();
        // Three animated decals, four frames each.
        gmc.allAnimatedDecals = Enumerable.Range(1, 3).Select(i => new GetMyCustomizations.animatedDecals { sprites = Textures("Animated Decal " + i + " Frame", 4) }).ToArray();

        // The body collider is a child object, hence seperateCollider. Its Checkpoint_Resetter is
        // stored on the controller as theCR. Car_Selection.Awake copies that into currentCarCR,
        // which the start markers call.
        GameObject colliderObj = Obj("Collider", car.transform, 0, 0.8f, 0);
        BoxCollider box = colliderObj.AddComponent<BoxCollider>();
        box.size = new Vector3(1.8f, 1.2f, 4.2f);
        Checkpoint_Resetter cr = colliderObj.AddComponent<Checkpoint_Resetter>();
        cr.theWOM = wom;
        cr.theSCUI = ui;
        cr.finishCamera = finish;
        cr.seperateCollider = true;
        cr.theIAC = iac;
        cr.useHelper = true;
        cr.helper = Obj("Helper Arrow", car.transform, 0, 2.5f, 1).transform;
        cr.collideLayers = 1 << Host.ObstacleLayer;
        cr.groundCheckPos = new Vector3(0, 0.7f, 0);
        cr.groundCheckScale = new Vector3(0.9f, 0.2f, 2);
        rcc.theCR = cr;

        GameObject audio = Obj("All Audio Sources", car.transform);
        Sound("Engine Sound", audio.transform);
        Sound("Skid Sound", audio.transform);

        // The finder starts with a route through nodes 3 and 4 and a point at node 5, all taken by
        // child index from the MagMesh.
        MagMesh_Finder finder = Obj("Route Finder", car.transform, 0, 1, 0).AddComponent<MagMesh_Finder>();
        finder.theMM = mm;
        finder.theLR = finder.gameObject.AddComponent<LineRenderer>();
        finder.route = new List<Transform> { mm.transform.GetChild(3), mm.transform.GetChild(4) };
        finder.point = mm.transform.GetChild(5);
        return rcc;
    }

    /// <summary>Parkour levels 0-9, checkpoint 10-24, drift 25-34, then five free-roam races.</summary>
    static GameObject BuildStart(int i)
    {
        // Kind 1 is parkour, 2 checkpoint, 3 drift, as Checkpoint.raceType reads it. Free-roam
        // races cycle on (i - 35) % 3: 35 parkour, 36 checkpoint, 37 drift, 38 parkour, 39
        // checkpoint. kinds[0] is never picked.
        byte kind = i < 10 ? (byte)1 : i < 25 ? (byte)2 : i < 35 ? (byte)3 : (byte)(1 + (i - 35) % 3);
        string[] kinds = { "", "PARKOUR", "CHECKPOINT RACE", "DRIFT" };
        // StartPosition(12) is ((12-17)*50, 0, 1000) = (-250, 0, 1000). StartPosition(37) is (80,
        // 0, -85), 15 units ahead of the car spawn.
        GameObject start = Obj("Start Position " + i, null, StartPosition(i).x, 0, StartPosition(i).z);
        GameObject marker = Obj("Marker", start.transform, 0, 1, 0);
        BoxCollider zone = marker.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        // The trigger zone is 8 by 8 and 3 high, raised 1 unit.
        zone.size = new Vector3(8, 3, 8);
        Checkpoint cp = marker.AddComponent<Checkpoint>();
        marker.AddComponent<CheckpointTrigger>().theC = cp;
        cp.raceType = kind;
        // For i = 12 this gives "CHECKPOINT RACE LEVEL 3", for i = 27 "DRIFT LEVEL 3", and for i =
        // 36 "CHECKPOINT RACE 2".
        cp.heading = kinds[kind] + (i < 35 ? " LEVEL " + (i < 10 ? i + 1 : i < 25 ? i - 9 : i - 24) : " " + (i - 34));
        // The race stays out of the start position, which is hidden while it runs.
        cp.raceObj = Obj("Race " + i, null, StartPosition(i).x, 0, StartPosition(i).z);
        // Checkpoint races get four gates, parkour and drift three. Gate n stands 60n along the
        // race's +z, so from 60 to 240 with four.
        int count = kind == 2 ? 4 : 3;
        cp.allCheckpoints = Enumerable.Range(1, count).Select(n =>
        {
            GameObject gate = Obj("Checkpoint " + n, cp.raceObj.transform, 0, 2, 60 * n);
            BoxCollider gateBox = gate.AddComponent<BoxCollider>();
            gateBox.isTrigger = true;
            gateBox.size = new Vector3(20, 6, 4);
            return gate.transform;
        }).ToArray();
        // Race objects start hidden.
        cp.raceObj.SetActive(false);
        (cp.time3Stars, cp.time2Stars) = SceneKit.Stars(i);
        // Per Checkpoint's tooltip, this is a limit of 45 for checkpoint races and a drift score
        // of 20 to beat. Checkpoint casts it to int for drift. Parkour gets 0.
        cp.raceCompletionTime = kind == 2 ? 45 : kind == 3 ? 20 : 0;
        // Every start position starts hidden. Car_Selection.Start shows them all only in mode 0,
        // and otherwise starts the chosen level directly.
        start.SetActive(false);
        return start;
    }
}
