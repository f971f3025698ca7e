// The rules the jobs rest on, related cases grouped.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests : Play
{
    [Fact]
    public void Packed_upgrade_number_reads_back_into_levels()
    {
        // 2314 packs nitro 2, acceleration 3, top speed 1 and brakes 4, which a fresh host reads
        // back.
        PlayerPrefs.SetInt("car0_config", 2314);
        host = new Host();
        Garage_Car gc = Garage.currentGC;
        Assert.Equal((2, 3, 1, 4), (gc.levelNitro, gc.levelAccel, gc.levelTS, gc.levelBrakes));
        // The current stats come from upgradeLevels at the acceleration level. The 0-60 time is 7
        // minus the acceleration amount / 10000, so an amount of 20000 would show 5.0.
        Assert.Equal(gc.upgradeLevels[3].accelerationAmount, gc.currentLevel.accelerationAmount);
        Assert.Equal(7f - gc.upgradeLevels[3].accelerationAmount / 10000, gc.accelerationDisplay, 3);
    }

    [Fact]
    public void Unlock_string_marks_one_car_per_letter()
    {
        Economy_Manager em = Host.Get<Economy_Manager>();
        Assert.Equal("LLLLL", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
        // The letters stand for cars 1 to 5, and Hatch has none. Unlocking cars 3 and 5 changes
        // the third and fifth letters.
        em.UnlockCar(3);
        em.UnlockCar(5);
        Assert.Equal("LLULU", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
        Assert.False(em.carsUnlocked.mercLocked);
        Assert.False(em.carsUnlocked.chironLocked);
        Assert.True(em.carsUnlocked.jeepLocked);
        // With ppf_allCars set to 1, a fresh host treats every car as unlocked, whatever the
        // string says.
        PlayerPrefs.SetInt("ppf_allCars", 1);
        host = new Host();
        Assert.False(Host.Get<Economy_Manager>().carsUnlocked.jeepLocked);
    }

    [Fact]
    public void A_call_reaches_only_what_a_players_button_reaches()
    {
        MainMenu();
        Do("call Fenlano_Garage_Manager.Prev_Car");
        // Commands reach only what an enabled button reaches. A callback no button calls is
        // refused and logged, and so is customising locked Chiron. Buying needs the buy interface
        // open first, and wallet fields can't be set.
        Assert.Contains("no button does", Log(() => Assert.False(host.Run("call Fenlano_Garage_Manager.BuyCarDirectly_CallBack"))));
        Assert.False(host.Run("call Fenlano_Garage_Manager.OpenCustomization true"));
        Assert.False(host.Run("call Fenlano_Garage_Manager.BuyCurrentCar"));
        Assert.False(host.Run("set Player_Wallet Player_Wallet.money 500000"));
        Do("call Fenlano_Garage_Manager.Next_Car", "call Fenlano_Garage_Manager.ChooseCar true", "wait 1", "call Fenlano_Garage_Manager.StartParkour", "wait 1");
        // Only the first parkour level is open, so PlayLevel 2 is refused. No scene loads, and
        // neither cars nor coins change.
        Assert.Contains("Parkour Level 1: open\n  Parkour Level 2: locked\n  Parkour Level 3: locked", Host.Screen());
        Assert.False(host.Run("call Fenlano_Garage_Manager.PlayLevel 2"));
        Do("wait 3");
        Assert.Equal(0, Engine.loadedScene);
        Assert.Equal("LLLLL", PlayerPrefs.GetString("ppf_Cars_Unlocked"));
        Assert.Equal(0, Money);
    }

    [Fact]
    public void Level_locks_and_stars_by_mode()
    {
        Best_Times bt = Best_Times.instance;
        // The first level of each mode starts unlocked: parkour at 0, checkpoints at 10, drift at
        // 25.
        Assert.False(bt.allLocked[0]);
        Assert.False(bt.allLocked[10]);
        Assert.False(bt.allLocked[25]);
        Assert.True(bt.allLocked[1]);
        // A time for level 0 unlocks level 1 but not level 2.
        bt.SetTimeForLevel(0, 50);
        bt.SetTimeForLevel(25, 150);
        bt.SetTimeForLevel(26, 250);
        Assert.False(bt.allLocked[1]);
        Assert.True(bt.allLocked[2]);
        MainMenu();
        Do("call Fenlano_Garage_Manager.ChooseCar true", "wait 1", "call Fenlano_Garage_Manager.StartParkour");
        // A parkour time of 50 gives 2 stars, and drift scores of 150 and 250 give 2 and 3.
        Assert.Equal(2, Garage.allPOLevels[0].starsScored);
        Assert.Equal(0, Garage.allPOLevels[1].starsScored);
        Do("call Fenlano_Garage_Manager.Back", "wait 1", "call Fenlano_Garage_Manager.StartDriftMode");
        Assert.Equal(2, Garage.allDriftLevels[0].starsScored);
        Assert.Equal(3, Garage.allDriftLevels[1].starsScored);
        Assert.True(Garage.allDriftLevels[3].isLocked);
        // With ppf_allLevels set to 1, every level unlocks once GetTimes reads the saves again.
        PlayerPrefs.SetInt("ppf_allLevels", 1);
        bt.GetTimes();
        Assert.DoesNotContain(true, bt.allLocked);
    }

    [Fact]
    public void Time_text_and_level_label()
    {
        Best_Times.instance.SetTimeForLevel(20, 30);
        // A time on level 20 unlocks level 21, the twelfth checkpoint level (21 - 10 + 1), shown
        // as LVL.12.
        EnterWorld("StartCheckpoints", 21);
        MethodInfo time = typeof(Checkpoint_Resetter).GetMethod("GetTimeFromFloat", BindingFlags.Instance | BindingFlags.NonPublic);
        // The private formatter drops fractions: 125.7 s is 02m 05s, and 9.9 s is 00m 09s.
        Assert.Equal("02m 05s", time.Invoke(CR, new object[] { 125.7f }));
        Assert.Equal("01m 00s", time.Invoke(CR, new object[] { 60f }));
        Assert.Equal("00m 09s", time.Invoke(CR, new object[] { 9.9f }));
        Do("call Selected_Car_UI.ShowPauseUI true");
        Assert.Equal("LVL.12", Text("levelNumberTxt"));
        Do("call Selected_Car_UI.ShowPauseUI false", "call Selected_Car_UI.LeaveCurrentRace", "call Selected_Car_UI.ShowPauseUI true");
        // After leaving the race, the pause screen shows its not-in-race panel and no level
        // number.
        Assert.True(Shown("Pause Not In Race"));
        Assert.False(Shown("levelNumberTxt"));
    }

    [Fact]
    public void Clamp_angle_keeps_the_arc()
    {
        // Results come back in the range 0 to 360, so a limit of -20 gives 340. For
        // UI_LookAtCamera an input over 180 counts as negative: 200 is -160, which clamps to -10,
        // shown as 350.
        Assert.Equal(340f, Fenlano_Camera.ClampAngle(-30, -20, 30), 3);
        Assert.Equal(30f, Fenlano_Camera.ClampAngle(100, -20, 30), 3);
        Assert.Equal(15f, Fenlano_Camera.ClampAngle(15, -20, 30), 3);
        Assert.Equal(350f, UI_LookAtCamera.ClampAngle(200, -10, 10), 3);
        Assert.Equal(10f, UI_LookAtCamera.ClampAngle(30, -10, 10), 3);
        Assert.Equal(20f, Fenlano_Garage_Cam.ClampAngle(45, -5, 20), 3);
        Assert.Equal(355f, Fenlano_Garage_Cam.ClampAngle(-30, -5, 20), 3);
    }

    [Fact]
    public void Reward_sums_drop_lost_bonuses_and_pay_drift_seconds()
    {
        EnterWorld("StartCheckpoints", 10);
        // The run drives the car, then holds Space to drift. Marking damage afterwards drops the
        // no-damage bonus to 0.
        Do("wait 3", "hold W 4", "hold Space 2.5");
        DataCollector._instance.tookDamageLastRace = true;
        // The car keeps driving in half-second steps, at most 40 of them, until the race ends.
        for (int i = 0; i < 40 && CR.playerInRace; i++) Do("hold W 0.5");
        Do("wait 6");
        Assert.Equal("0", Text("noDamageTxt"));
        int seconds = (int)DataCollector._instance.totalDriftTimeLastRace;
        Assert.InRange(seconds, 1, 3);
        Assert.StartsWith(50 * seconds + " (", Text("driftTimeRewardTxt"));
        // Drift pays 50 per whole second. For example, 2 s gives 100, so the total is 1500 + 100 =
        // 1600, and all of it is credited.
        Assert.Equal((1500 + 50 * seconds).ToString(), Text("totalRewardCPTxt"));
        Assert.Equal(1500 + 50 * seconds, Money);
    }

    [Fact]
    public void Rewards_file_reads_one_reward_a_line()
    {
        GetRewards gr = new GameObject("Rewards Reader").AddComponent<GetRewards>();
        gr.rewardDataFileName = "test-lines.json";
        string path = Path.Combine(Application.streamingAssetsPath, gr.rewardDataFileName);
        try
        {
            // Two rewards, one per line, with no final newline give a single reward. Once the file
            // ends in a newline, both rewards are read.
            File.WriteAllText(path, "{\"levelName\":\"A\",\"completionReward\":5}\n{\"levelName\":\"B\",\"completionReward\":7}");
            gr.GetData();
            Assert.Single(gr.allRewards);
            File.AppendAllText(path, "\n");
            gr.GetData();
            Assert.Equal(7, gr.allRewards[1].completionReward);
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void Ad_handler_guard_and_one_time_callbacks()
    {
        Unity_Ads ads = Host.Get<Unity_Ads>();
        int paid = 0;
        void Reward() => paid++;
        Unity_Ads.onCompletedRewarded += Reward;
        MethodInfo m = ((Unity_Ads.OnCompletedRewarded)Reward).Method;
        // IsEventHandlerRegistered finds a handler by its method. A method never subscribed is not
        // found.
        Assert.True(ads.IsEventHandlerRegistered(m));
        Assert.False(ads.IsEventHandlerRegistered(typeof(RulesTests).GetMethod(nameof(Ad_handler_guard_and_one_time_callbacks))));
        // Two shows pay only once, and the handler is gone after the first.
        ads.ShowRewardedAd();
        ads.ShowRewardedAd();
        Assert.Equal(1, paid);
        Assert.False(ads.IsEventHandlerRegistered(m));
    }

    [Fact]
    public void Not_enough_money_opens_the_in_app_screen()
    {
        MainMenu();
        // With 0 coins, an upgrade opens the in-app screen and leaves the config at 0. A body
        // colour is likewise left unsaved.
        Do("call Fenlano_Garage_Manager.OpenCarUpgradeScreen true", "call Fenlano_Garage_Manager.UpgradeSelectedPart");
        Assert.True(Shown("In-App Screen"));
        Assert.Equal(0, PlayerPrefs.GetInt("car0_config"));
        Do("call Fenlano_Garage_Manager.OpenInApps false", "call Fenlano_Garage_Manager.Back", "wait 1",
           "call Fenlano_Garage_Manager.OpenCustomization true", "wait 1", "call Fenlano_Garage_Manager.OpenColorCustomization true",
           "set pickerBody ColorPicker.CurrentColor #0000FF", "call Fenlano_Garage_Manager.ApplyBodyColor");
        Assert.True(Shown("In-App Screen"));
        Assert.NotEqual("#0000FF", PlayerPrefs.GetString("car0_body"));
        Do("call Fenlano_Garage_Manager.OpenInApps false");
        // Closing the in-app screen returns to the colour customisation screen.
        Assert.Equal(Fenlano_Garage_Manager.screens.customizationColor, Garage.currentScreen);
    }

    [Fact]
    public void Magmesh_routes_follow_the_nearest_node_then_each_bud()
    {
        EnterWorld("StartFreeMode");
        MagMesh mm = Host.Get<MagMesh>();
        MagMesh_BakedData baked = mm.GetComponent<MagMesh_BakedData>();
        baked.InitializeBakeData();
        mm.FindRouteBetween(mm.allAgents[0], mm.allAgents[8]);
        // The route from node 0 to node 8 goes through node 1: 40 + √(40² + 80²) ≈ 40 + 89.44 =
        // 129.44. Through node 4 it is 2 × √3200 ≈ 113.14.
        Assert.Equal("_0_1_8", baked.allRoutes[0].routeCode);
        Assert.Equal(40f + (float)System.Math.Sqrt(40 * 40 + 80 * 80), baked.allRoutes[0].routeDistance, 2);
        Assert.All(baked.allRoutes, r => Assert.Matches("^_0(_\\d)*_8$", r.routeCode));
        Assert.Contains(baked.allRoutes, r => r.routeCode == "_0_4_8" && Mathf.Abs(r.routeDistance - 2 * (float)System.Math.Sqrt(3200)) < 0.01f);

        // node 9, far from the rest, has no neighbour: the search ends with no route
        Assert.Empty(mm.allAgents[9].neighbours);
        baked.InitializeBakeData();
        // The search runs with a 10 s limit, so a search that never ends fails the test instead of
        // hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => mm.FindRouteBetween(mm.allAgents[9], mm.allAgents[0])).Wait(10000));
        Assert.Empty(baked.allRoutes);

        // two-digit codes: the bud "_012" lets the walk through node 12, not node 2
        for (int i = 10; i < 13; i++) SceneKit.Obj("Node " + i, mm.transform, 120, 0, (i - 10) * 40f);
        // Generate rebuilds the agents after nodes 10 to 12 are added at x 120 and z 0, 40 and 80.
        mm.Generate();
        mm.FindRouteBetween(mm.allAgents[0], mm.allAgents[10]);
        Assert.Contains(baked.allRoutes, r => r.routeCode == "_012_810");

        // a mesh of fewer than eight nodes links its nodes and bakes no route
        MagMesh small = SceneKit.Obj("Small Mesh").AddComponent<MagMesh>();
        for (int i = 0; i < 3; i++) SceneKit.Obj("Node " + i, small.transform, i * 40f, 0, 500);
        // The small mesh uses the main mesh's ray layers, and its first agent links to agent 1.
        small.rayCollisionLayers = mm.rayCollisionLayers;
        small.Generate();
        Assert.Equal("MagMesh_Agent_1", small.allAgents[0].neighbours[0].name);
        Assert.Empty(small.GetComponent<MagMesh_BakedData>().allRoutes);
    }

    [Fact]
    public void Markers_offer_their_race_by_kind()
    {
        EnterWorld("StartFreeMode");
        // A car placed at (40, -95) and driven for a second reaches a checkpoint marker: race 2,
        // type 2, 45 s to finish.
        Place(40, -95);
        Do("hold W 1", "wait 4");
        Assert.Equal("CHECKPOINT RACE 2", Text("Race Heading"));
        Assert.Equal(2, CR.raceType);
        Assert.Equal(45f, CR.timeToComplete);
        // Rejecting clears the prompt before the car is moved to the next marker.
        Do("call Selected_Car_UI.RejectRace");
        Place(80, -95);
        Do("hold W 1", "wait 4");
        // At (80, -95) there is a drift marker: race 3, type 3, with 20 to beat. At (200, -95) no
        // marker is in reach and no prompt shows.
        Assert.Equal("DRIFT 3", Text("Race Heading"));
        Assert.Equal(3, CR.raceType);
        Assert.Equal(20, CR.driftScoreToBeat);
        Do("call Selected_Car_UI.RejectRace");
        Place(200, -95);
        Do("wait 1");
        Assert.False(Shown("Race Start Prompt"));
    }

    [Fact]
    public void Screen_timing_later_call_wins()
    {
        Animated_Entry info = Garage.infoScreen;
        // EnableObject shows the screen only after its delay. A SetActive(false) before then
        // cancels it, so the later call wins.
        info.EnableObject(1f);
        Do("wait 0.5");
        Assert.False(info.screen.activeSelf);
        info.SetActive(false);
        Do("wait 1");
        Assert.False(info.screen.activeSelf);
        info.EnableObject(0.2f);
        Do("wait 0.3");
        Assert.True(info.screen.activeSelf);
        // DisableObject plays Exit, keeps the screen up during the animation, and hides it after
        // maxPossibleAnimationTime.
        info.DisableObject();
        Do("wait 0.1");
        Assert.True(info.screen.activeSelf);
        Assert.Equal("Exit", info.screen.GetComponent<Animator>().currentState);
        Do("wait " + info.maxPossibleAnimationTime);
        Assert.False(info.screen.activeSelf);
    }
}
