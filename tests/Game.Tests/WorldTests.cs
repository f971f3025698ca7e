// One test a world job (W1-W17 in jobs.md), played through the host's commands from the garage.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the game's world modes end to end by passing text commands such as "wait", "hold", "key",
/// "mouse" and "call Class.Method" to Do, then reading scene state back through Shown, Text, Obj,
/// Money, Car and components fetched with Host.Get. Most tests open a mode with EnterWorld, passing
/// the garage start method and, for levels, a level index. They then share DriveLevel to finish a
/// level. Commands run in the order given, and "wait" and "hold" let game time pass, so the asserts
/// depend on these timings. Some tests first seed PlayerPrefs or Best_Times.instance, and the later
/// checks read those values back.
/// </summary>
public class WorldTests : Play
{
    /// <summary>Waits out the countdown, then drives through the level's gates and waits for its end prompt.</summary>
    void DriveLevel()
    {
        // The first three seconds cover the countdown, so the throttle held after it is the first
        // input the car acts on.
        Do("wait 3", "hold W 1");
        // The loop stops early once CR.playerInRace turns false. Otherwise it holds W at most 40 ×
        // 0.5 = 20 seconds, so a car that never finishes cannot keep the test running forever.
        for (int i = 0; i < 40 && CR.playerInRace; i++) Do("hold W 0.5");
        // These six seconds pass whether or not the loop ended on a finish, so callers check the
        // end prompt themselves.
        Do("wait 6");
    }

    [Fact]
    public void W1_enter_the_world_with_the_chosen_car_and_its_customizations()
    {
        PlayerPrefs.SetInt("ppf_Tut", 0);
        PlayerPrefs.SetInt("car1_config", 1234);
        PlayerPrefs.SetInt("car1_decal_bonnet", 102);
        PlayerPrefs.SetInt("car1_suspension", 10);
        PlayerPrefs.SetString("ppf_Cars_Unlocked", "ULLLL");
        MainMenu();
        Do("call Fenlano_Garage_Manager.Next_Car");
        Do("call Fenlano_Garage_Manager.ChooseCar true", "wait 1", "call Fenlano_Garage_Manager.StartFreeMode", "wait 3.5");
        Assert.Equal("Race Cooper", Car.name);
        Assert.Single(Host.Get<Car_Selection>().allCars, c => c.gameObject.activeSelf);
        Assert.Same(Car, Host.Get<Fenlano_Camera>().target);
        // The expected torque and top speed are read from GarageScene.UpgradeLevels(1, 10) entries
        // 2 and 3 rather than written as numbers, so these asserts follow that table when it
        // changes.
        Assert.Equal(GarageScene.UpgradeLevels(1, 10)[2].accelerationAmount, Car.engineTorque);
        Assert.Equal(GarageScene.UpgradeLevels(1, 10)[3].topSpeedAmount, Car.maxspeed);
        // The last argument is xUnit's decimal precision, so the suspension distance only has to
        // match 0.3 to four places.
        Assert.Equal(0.3f, Car.FrontLeftWheelCollider.wheelCollider.suspensionDistance, 4);
        Assert.True(Car.transform.Find("Bonnet Projector").GetComponent<Animate_Projector>().enabled);
        // The speed readout pads with four spaces, and the test compares the exact string.
        Assert.Equal("0    km/h", Text("Speed"));
        Do("wait 2");
        Assert.True(Shown("Tutorial Part 1"));
        // Time is frozen while the tutorial shows, and three Next_Tutorial calls are needed to get
        // past it.
        Assert.Equal(0f, Time.timeScale);
        Do("call Selected_Car_UI.Next_Tutorial", "call Selected_Car_UI.Next_Tutorial", "call Selected_Car_UI.Next_Tutorial");
        Assert.False(Shown("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("ppf_Tut"));
        Do("hold W 2");
        // Only the number before the first space is parsed. Two seconds of throttle from rest must
        // land between 30 and 100 km/h.
        Assert.InRange(int.Parse(Text("Speed").Split(' ')[0]), 30, 100);
        Assert.True(Obj("RPM Gauge").GetComponent<UnityEngine.UI.Image>().fillAmount > 0);
    }

    [Fact]
    public void W2_free_roam_race_from_a_marker()
    {
        EnterWorld("StartFreeMode");
        // Marker 35 is the free-roam race start near the spawn, which one second of throttle
        // reaches.
        Assert.True(Shown("Start Position 35"));
        Do("hold W 1", "wait 4");
        Assert.True(Shown("Race Start Prompt"));
        Assert.Equal("PARKOUR 1", Text("Race Heading"));
        Assert.Equal("800", Text("Race Reward"));
        Do("call Selected_Car_UI.RejectRace", "wait 0.3");
        // Rejecting plays the prompt's animation in reverse instead of hiding the prompt at once.
        Assert.Equal("Race Start Reversed", Obj("Race Start Prompt").GetComponent<Animator>().currentState);
        Do("wait 0.5", "call Selected_Car_UI.StartRace", "wait 0.1");
        Assert.True(CR.playerInRace);
        Assert.False(Shown("Start Position 35"));
        DriveLevel();
        Assert.True(Shown("Free Roam Race Complete"));
        Assert.Equal("800", Text("Free Roam Reward"));
        // The credited amount matches the displayed reward of 800.
        Assert.Equal(800, Money);
        Do("call Selected_Car_UI.OK_Race_Complete", "wait 0.5");
        // After confirming the result, scene 1 is still loaded and the race marker is back, so the
        // player stays in free roam.
        Assert.Equal(1, Engine.loadedScene);
        Assert.True(Shown("Start Position 35"));
    }

    [Fact]
    public void W3_parkour_level_to_its_end()
    {
        // Level index 0 is the first parkour level.
        EnterWorld("StartParkour", 0);
        Assert.Equal("TIMER: 00m00s", Text("timerText"));
        // The timer starts at 00m00s, and twelve seconds pass before DriveLevel begins.
        Do("wait 12");
        DriveLevel();
        Assert.True(Shown("Parkour Complete"));
        Assert.True(Host.Get<FinishCamera>().GetComponent<Camera>().enabled);
        Assert.Equal(3, CR.checkpointsCollected);
        Assert.Equal("1000", Text("completionRewardParkourTxt"));
        Assert.Equal("500", Text("noResetTxt"));
        // The total of 1500 is the 1000 completion reward plus the 500 bonus shown in noResetTxt.
        Assert.Equal("1500", Text("totalRewardParkourTxt"));
        Assert.Equal(1500, Money);
        // On a first run the best time equals this run's time.
        Assert.Equal(Text("completionTimeParkourTxt"), Text("bestCompletionTimeParkourTxt"));
        // allTimes[0] stores the run time in seconds for level 0.
        Assert.InRange(Best_Times.instance.allTimes[0], 16f, 29f);
        Do("wait 3");
        Assert.True(Shown("Star 3"));
        // Finishing level 0 unlocks the entry at index 1.
        Assert.False(Best_Times.instance.allLocked[1]);
        Do("call Selected_Car_UI.OK_Race_Complete", "wait 0.5");
        MainMenu();
        Do("call Fenlano_Garage_Manager.ChooseCar true", "wait 1", "call Fenlano_Garage_Manager.StartParkour", "wait 1");
        // Host.Screen returns a text dump of the UI, and the three stars must show against level 1
        // in the garage.
        Assert.Contains("Parkour Level 1: open\n  Image_Star_1: *\n  Image_Star_2: *\n  Image_Star_3: *", Host.Screen());
    }

    [Fact]
    public void W3_skip_a_parkour_checkpoint_by_ad()
    {
        EnterWorld("StartParkour", 0);
        Do("wait 3.5", "call Selected_Car_UI.SkipCP", "wait 0.1");
        // SkipCP moves the car 60 units along z from level 0's start, compared to one decimal
        // place.
        Assert.Equal(WorldScene.StartPosition(0).z + 60, Car.transform.position.z, 1);
    }

    [Fact]
    public void W4_checkpoint_level_times_out_continues_once_and_finishes()
    {
        EnterWorld("StartCheckpoints", 10);
        Do("wait 3.5");
        // After 3.5 seconds the countdown text begins "TIMER: 00m 4", so the level allows under a
        // minute.
        Assert.StartsWith("TIMER: 00m 4", Text("timerText"));
        Assert.Equal("0/4", Text("checkpointsCollectedText"));
        // Only one checkpoint is active at a time.
        Assert.Single(CR.allCPs, t => t.gameObject.activeSelf);
        Assert.True(Shown("Helper Arrow"));
        // Forty-five seconds without driving runs the clock out.
        Do("wait 45");
        Assert.True(Shown("Checkpoint Lost"));
        Assert.True(Shown("Continue By Ad"));
        Do("call Selected_Car_UI.Checkpoint_Continue", "wait 0.1");
        Assert.False(Shown("Checkpoint Lost"));
        // A continue restores the clock to 9 seconds.
        Assert.Equal("TIMER: 00m 09s", Text("timerText"));
        Do("wait 10");
        Assert.True(Shown("Checkpoint Lost"));
        // The second timeout no longer offers a continue, so a level gives only one per attempt.
        Assert.False(Shown("Continue By Ad"));
        Do("call Selected_Car_UI.Retry_Race_Complete", "wait 8");
        DriveLevel();
        Assert.True(Shown("Checkpoint Complete"));
        Assert.Equal("2000", Text("totalRewardCPTxt"));
        Assert.Equal(2000, Money);
        // For checkpoint level 10, allTimes[10] records the completion time in seconds.
        Assert.InRange(Best_Times.instance.allTimes[10], 16f, 19f);
        Assert.True(Shown("Star 3"));

        // a race left after its continue offers the continue again in the next race
        Do("call Selected_Car_UI.OK_Race_Complete", "wait 1");
        EnterWorld("StartFreeMode");
        // The run is repeated twice so that the second race also offers a continue after the first
        // was used and left.
        for (int race = 0; race < 2; race++)
        {
            Place(40, -95);
            Do("hold W 1", "wait 4", "call Selected_Car_UI.StartRace", "wait 50");
            Assert.True(Shown("Free Roam Checkpoint Lost"));
            Assert.True(Obj("Continue By Ad (Free Roam)").GetComponent<UnityEngine.UI.Button>().interactable);
            // The race is left directly after continuing, which sets up the next pass of the loop.
            Do("call Selected_Car_UI.Checkpoint_Continue", "call Selected_Car_UI.LeaveCurrentRace");
        }
    }

    [Fact]
    public void W5_drift_level_scores_while_drifting()
    {
        // Level index 25 is a drift level.
        EnterWorld("StartDriftMode", 25);
        Do("wait 3", "hold W 4", "hold Space 1");
        // One second of Space after four seconds of throttle must already score more than 5.
        Assert.True(CR.driftModeCurrentDrift > 5);
        Assert.EndsWith(" %", Text("driftPercentage"));
        Do("hold Space 2");
        Assert.Equal("100 %", Text("driftPercentage"));
        Assert.True(Shown("Fire"));
        // The points text stays hidden while the drift runs and only appears on the result screen.
        Assert.False(Shown("driftPointsTxt"));
        Do("hold W 1", "hold Space 3", "hold W 12", "wait 6");
        Assert.True(Shown("Drift Complete"));
        // A score between 30 and 99 earns the first star but not the second.
        Assert.InRange(CR.driftModeCurrentDrift, 30f, 99f);
        Assert.True(Shown("Star 1"));
        Assert.False(Shown("Star 2"));
        // The result text is the score formatted with one decimal ("f1"), for example 42.35 shows
        // as "42.4" under usual rounding.
        Assert.Equal(CR.driftModeCurrentDrift.ToString("f1"), Text("driftPointsTxt"));
        Assert.Equal("2800", Text("totalRewardDriftTxt"));
        Assert.Equal(2800, Money);
        // For drift levels the allTimes slot holds the drift score instead of a time.
        Assert.Equal(CR.driftModeCurrentDrift, Best_Times.instance.allTimes[25]);
    }

    [Fact]
    public void W5_drift_level_below_target_loses_and_wrong_way_shows()
    {
        EnterWorld("StartDriftMode", 25);
        // Reversing for four seconds drives against the course and triggers the wrong-way warning.
        Do("wait 3", "hold S 4");
        Assert.True(Shown("Wrong Way"));
        // Sixteen seconds of straight throttle ends the level with too little drift, so it is lost
        // and nothing is paid.
        Do("hold W 16", "wait 1");
        Assert.True(Shown("Drift Lost"));
        Assert.Equal(0, Money);
    }

    [Fact]
    public void W6_double_reward_by_ad_and_owned()
    {
        EnterWorld("StartParkour", 0);
        DriveLevel();
        // The 1500 parkour reward is doubled, so money goes from 1500 to 3000.
        Do("call Selected_Car_UI.Double_Reward");
        Assert.Equal(3000, Money);
        Assert.Equal("3000", Text("doubleRewardTxt_Parkour"));
        // host.Run returns false on a second Double_Reward call, and the balance stays at 3000.
        Assert.False(host.Run("call Selected_Car_UI.Double_Reward"));
        Assert.Equal(3000, Money);
        Do("call Selected_Car_UI.Retry_Race_Complete", "wait 0.1");
        // With doubleAllRewards set, the retry pays 1500 × 2 = 3000 on top of the existing 3000,
        // giving 6000.
        CR.doubleAllRewards = true;
        DriveLevel();
        Assert.Equal(6000, Money);
    }

    [Fact]
    public void W7_pause_next_retry_leave_and_home()
    {
        // A time is recorded for level index 3 before level index 4 is played.
        Best_Times.instance.SetTimeForLevel(3, 40);
        EnterWorld("StartParkour", 4);
        Do("wait 3.5", "call Selected_Car_UI.ShowPauseUI true");
        Assert.Equal(0f, Time.timeScale);
        // Level index 4 is shown as "LVL.05".
        Assert.Equal("LVL.05", Text("levelNumberTxt"));
        Assert.True(Shown("Pause In Level"));
        // Pausing turns on the high-pass filter on the race music.
        Assert.True(Obj("Race Music").GetComponent<AudioHighPassFilter>().enabled);
        Do("call Selected_Car_UI.ShowPauseUI false");
        Assert.Equal(1f, Time.timeScale);
        DriveLevel();
        Do("call Selected_Car_UI.NextRace", "wait 0.1");
        // NextRace moves both the world manager's lastPlayedLevel and InterLevelInfo's levelChoice
        // from 4 to 5, and it starts the race at once.
        Assert.Equal(5, Host.Get<World_Objects_Manager>().lastPlayedLevel);
        Assert.Equal(5, InterLevelInfo.instance.levelChoice);
        Assert.True(CR.playerInRace);
        Do("call Selected_Car_UI.LeaveCurrentRace");
        Assert.False(CR.playerInRace);
        Do("call Selected_Car_UI.Home", "wait 0.1");
        // Home reloads scene 0.
        Assert.Equal(0, Engine.loadedScene);
        EnterWorld("StartDriftMode", 25);
        Do("wait 3.5", "call Selected_Car_UI.ShowPauseUI true");
        // Drift level 25 shows "LVL.01", so the shown number is not always the index plus one.
        Assert.Equal("LVL.01", Text("levelNumberTxt"));
    }

    [Fact]
    public void W8_reset_and_repair()
    {
        EnterWorld("StartParkour", 0);
        // The first gate is kept so the resets can be compared against its z position.
        Transform gate = CR.allCPs[0];
        Do("wait 3");
        while (CR.checkpointsCollected == 0) Do("hold W 0.5");
        Do("key R", "wait 0.5");
        // Key R puts the car back at the last collected gate and counts one reset in
        // DataCollector.
        Assert.Equal(gate.position.z, Car.transform.position.z);
        Assert.Equal(1, DataCollector._instance.noOfResets);
        Do("call Selected_Car_UI.ExtremeReset", "wait 0.5");
        Assert.Equal(gate.position.z, Car.transform.position.z);
        DriveLevel();
        Assert.True(Shown("Parkour Complete"));
        // The car is taken out of the race, then driven and turned so that the next reset happens
        // in free roam.
        Do("call Selected_Car_UI.Retry_Race_Complete", "wait 3.5", "call Selected_Car_UI.LeaveCurrentRace", "hold W 1", "hold D 1", "call Selected_Car_UI.ResetCar");
        Vector3 here = Car.transform.position;
        // A free-roam reset lifts the car above 1.9 and levels its pitch to 0, compared to two
        // decimal places.
        Assert.True(here.y > 1.9f);
        Assert.Equal(0f, Car.transform.eulerAngles.x, 2);
        Do("call Selected_Car_UI.ExtremeReset");
        Transform node = Host.Get<MagMesh>().FindClosestTransform(here);
        // Outside a race, ExtremeReset moves the car to the MagMesh node closest to where it
        // stood, 2 units up.
        Assert.Equal(node.position + Vector3.up * 2, Car.transform.position);
        Do("wait 1", "hold W 2");
        Assert.NotEqual("0    km/h", Text("Speed"));
        Do("call Selected_Car_UI.RepairCar");
        // RepairCar leaves repairNow cleared after it runs.
        Assert.False(Car.repairNow);
    }

    [Fact]
    public void W9_race_cameras()
    {
        EnterWorld("StartFreeMode");
        Fenlano_Camera cam = Host.Get<Fenlano_Camera>();
        Transform sign = Obj("Sign 35").transform;
        // The sign is placed 6 up and 20 ahead of the camera.
        sign.position = cam.transform.position + new Vector3(0, 6, 20);
        Do("wait 1");
        // A dot product above 0.95 means the sign's forward lies within about 18° of the
        // camera-to-sign direction.
        Assert.True(Vector3.Dot(sign.forward, (sign.position - cam.transform.position).normalized) > 0.95f);
        Do("key C");
        // Key C switches to the driver camera, and ChangeCamera plus another C brings back the
        // default camera.
        Assert.Equal(Fenlano_Camera.AllCams.driverCamera, cam.currentCamera);
        Do("call Fenlano_Camera.ChangeCamera", "key C");
        Assert.Equal(Fenlano_Camera.AllCams.defaultCamera, cam.currentCamera);
        Do("hold W 3", "hold N 1");
        Assert.Equal("Camera Shake", cam.GetComponent<Animator>().currentState);
        // Holding N at speed plays the shake state and widens the field of view past 65.
        Assert.True(cam.GetComponent<Camera>().fieldOfView > 65);
        Do("hold W 2", "hold D 0.5");
        Assert.True(cam.camTilted);
        Assert.True(cam.rightDrift);
        Do("hold S 6", "hold S 2");
        Assert.True(cam.reversing);
        // Mathf.Repeat wraps the yaw difference into 0–360. For example, car yaw 10 and camera yaw
        // 190 give 180, so a range of 150–210 means the camera faces roughly opposite the car.
        float behind = Mathf.Repeat(cam.transform.eulerAngles.y - Car.transform.eulerAngles.y, 360);
        Assert.InRange(behind, 150, 210);
        // The drag goes from x 500 to x 700, and afterwards the panner's yaw must differ from the
        // car's.
        Do("mouse 500 500", "call Fenlano_Pan.OnBeginDrag", "mouse 700 500", "call Fenlano_Pan.OnDrag", "wait 0.2");
        Assert.NotEqual(0f, Obj("Camera Panner").transform.eulerAngles.y - Car.transform.eulerAngles.y);
    }

    [Fact]
    public void W10_drift_counter_and_jump_rewards()
    {
        EnterWorld("StartFreeMode");
        Do("hold W 5", "hold D 3.2");
        // A 3.2-second steered slide at speed rates "GOOD DRIFT!" and offers 200.
        Assert.Equal("GOOD DRIFT!", Text("Drift Compliment"));
        Assert.Equal("+200$", Text("Drift Money"));
        Do("wait 2");
        // The drift money is only credited after the two-second wait.
        Assert.Equal(200, Money);
        Place(60, -80);
        Do("hold W 3");
        // The test polls every 0.1 s, up to 2 seconds, until the air-time text appears.
        for (int i = 0; i < 20 && Text("Air Time") == ""; i++) Do("wait 0.1");
        // The pattern accepts only airtimes under one second written as "0.Xs".
        Assert.Matches(@"^0\.\ds$", Text("Air Time"));
        Do("wait 1");
        Assert.Equal("GOOD JUMP!", Text("Jump Compliment"));
        Do("wait 1");
        // The jump adds another 200 to the earlier 200.
        Assert.Equal(400, Money);
    }

    [Fact]
    public void W11_speed_trap()
    {
        EnterWorld("StartFreeMode");
        Do("hold W 11");
        // Eleven seconds of throttle passes the trap at a speed whose text starts with 1.
        Assert.StartsWith("SPEED : 1", Text("Trap Speed"));
        Assert.Equal("+2000$", Text("Trap Reward"));
        Assert.Equal(2000, Money);
        Do("wait 4");
        // The trap prompt hides itself within four seconds.
        Assert.False(Shown("Speed Trap Prompt"));
    }

    [Fact]
    public void W11_speed_trap_too_slow()
    {
        EnterWorld("StartFreeMode");
        Do("hold W 6", "wait 12");
        // When the car passes too slowly, the reward text is replaced by the target speed and
        // nothing is paid.
        Assert.Equal("Pass at 120 to win reward.", Text("Trap Reward"));
        Assert.Equal(0, Money);
    }

    [Fact]
    public void W12_brake_lights_and_air_drag()
    {
        EnterWorld("StartFreeMode");
        Do("hold W 2");
        // The trail is hidden under throttle and appears when braking.
        Assert.False(Shown("Trail L"));
        Do("hold S 0.3");
        Assert.Equal(1f, Obj("Brake Light L").GetComponent<LensFlare>().brightness);
        Assert.True(Shown("Trail L"));
        Do("key R", "wait 0.4");
        // Just after key R the car is off the ground with drag 0.2, and once grounded a second
        // later drag drops to 0.05.
        Assert.Equal(0.2f, Car.GetComponent<Rigidbody>().drag);
        Assert.False(Car.GetComponent<In_Air_Controls>().grounded);
        Do("wait 1");
        Assert.Equal(0.05f, Car.GetComponent<Rigidbody>().drag);
    }

    [Fact]
    public void W13_race_music_and_crashes()
    {
        EnterWorld("StartFreeMode");
        AudioSource roam = Obj("Roam Music").GetComponent<AudioSource>(), race = Obj("Race Music").GetComponent<AudioSource>();
        Assert.True(roam.enabled);
        Do("hold W 1", "wait 4", "call Selected_Car_UI.StartRace", "wait 3.5");
        Assert.True(race.enabled);
        Assert.False(roam.enabled);
        // The car is placed where two seconds of throttle cause a crash.
        Place(-60, -50);
        Do("hold W 2");
        Assert.True(DataCollector._instance.tookDamageLastRace);
        // Damage turns on the race music's high-pass filter, and it is off again within three
        // seconds.
        Assert.True(race.GetComponent<AudioHighPassFilter>().enabled);
        Do("wait 3");
        Assert.False(race.GetComponent<AudioHighPassFilter>().enabled);
        Do("call Selected_Car_UI.LeaveCurrentRace");
        // Leaving the race brings back the roam music.
        Assert.True(roam.enabled);
    }

    [Fact]
    public void W14_photo_mode()
    {
        EnterWorld("StartFreeMode");
        Do("call Selected_Car_UI.Start_PhotographyMode true");
        Assert.False(Shown("Game UI"));
        Assert.True(Shown("Photo UI"));
        // Photo mode freezes time, hides the game UI and enables post-processing, and turning it
        // off restores time and the UI.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Host.Get<Photography_CameraScript>().postProcessing.enabled);
        Do("call Selected_Car_UI.Start_PhotographyMode false");
        Assert.True(Shown("Game UI"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void W15_route_line_through_the_route()
    {
        EnterWorld("StartFreeMode");
        MagMesh_Finder finder = Host.Get<MagMesh_Finder>();
        Transform first = finder.route[0], second = finder.route[1];
        Do("key M");
        Assert.True(finder.theLR.enabled);
        // The route line has four points: point 1 is the next route node and point 3 is
        // finder.point.
        Assert.Equal(4, finder.theLR.positionCount);
        Assert.Equal(first.position, finder.theLR.GetPosition(1));
        Assert.Equal(finder.point.position, finder.theLR.GetPosition(3));
        Do("hold W 1");
        // One second of driving consumes the first node, so point 1 moves to the second node and
        // one route entry remains.
        Assert.Equal(second.position, finder.theLR.GetPosition(1));
        Assert.Single(finder.route);
    }

    [Fact]
    public void W16_magmesh_bake()
    {
        EnterWorld("StartFreeMode");
        MagMesh mm = Host.Get<MagMesh>();
        Do("call MagMesh.RemoveBakedData");
        // RemoveBakedData empties allRoutes before Generate rebuilds them.
        Assert.Empty(mm.GetComponent<MagMesh_BakedData>().allRoutes);
        Do("call MagMesh.Generate");
        // Generate names each child agent after its index.
        Assert.Equal("MagMesh_Agent_4", mm.transform.GetChild(4).name);
        var routes = mm.GetComponent<MagMesh_BakedData>().allRoutes;
        Assert.Equal("_6_7", routes[0].routeCode);
        // The first baked route joins agents 6 and 7 over 40 units, compared to three decimals.
        Assert.Equal(40f, routes[0].routeDistance, 3);
        var n0 = mm.allAgents[0].neighbours;
        // Only the first three neighbours are sorted and checked, and agent 2 must not be a
        // neighbour at all.
        Assert.Equal(new[] { "MagMesh_Agent_1", "MagMesh_Agent_3", "MagMesh_Agent_4" }, n0.Take(3).Select(t => t.name).OrderBy(n => n));
        Assert.DoesNotContain(n0, t => t.name == "MagMesh_Agent_2");
        // An offset of (1,1,1) from agent 8 still resolves to agent 8.
        Assert.Equal("MagMesh_Agent_8", mm.FindClosestTransform(mm.transform.GetChild(8).position + Vector3.one).name);
    }

    [Fact]
    public void W17_rewards_from_the_shipped_file_and_a_template()
    {
        EnterWorld("StartFreeMode");
        GetRewards gr = Host.Get<GetRewards>();
        // The shipped reward file has 40 entries.
        Assert.Equal(40, gr.allRewards.Length);
        Assert.Equal("Parkour 1", gr.allRewards[0].levelName);
        Assert.Equal(2000, gr.allRewards[25].completionReward);
        gr.rewardDataFileName = "test-template.json";
        string path = Path.Combine(Application.streamingAssetsPath, gr.rewardDataFileName);
        try
        {
            // The template file must not exist before CreateData writes it. GetData then loads 40
            // template entries, the last named "Level40".
            Assert.False(gr.DoesDataExists());
            gr.CreateData();
            gr.GetData();
            Assert.Equal(40, gr.allRewards.Length);
            Assert.Equal("Level40", gr.allRewards[39].levelName);
        }
        finally { File.Delete(path); }
        gr.ClearData();
        // ClearData leaves allRewards empty.
        Assert.Empty(gr.allRewards);
    }
}
