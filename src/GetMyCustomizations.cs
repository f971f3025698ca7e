/*
 * Applies a car's saved customizations at startup by reading integers from PlayerPrefs under keys
 * set in the Inspector. Start caches the RCC_CarControllerV3 on the same object and then runs
 * three steps. It shows or hides the decal projectors, sets suspension distance and camber on all
 * four wheels, and loads upgrade levels from one packed integer. A missing key reads as 0, which
 * means no decal, minimum suspension and camber, and level 0 for every upgrade.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
public class GetMyCustomizations : MonoBehaviour
{
    /// <summary>
    /// Each string is a PlayerPrefs key for one body area. The stored int is 0 for no decal, above
    /// 100 for an animated decal, and any other value for a static one.
    /// </summary>
    [Header("Decals And Its Colors")] 
    public string ppfDecalsBonnet;
    [Header("Decals And Its Colors")] 
    public string ppfDecalsRoof;
    [Header("Decals And Its Colors")]
    public string ppfDecalsTrunk;
    [Header("Decals And Its Colors")] 
    public string ppfDecalsSP;
    public string ppfDecalsBonnet_Color;
    public string ppfDecalsRoof_Color;
    public string ppfDecalsTrunk_Color;
    public string ppfDecalsSP_Color;
    /// <summary>
    /// The GameObject of each projector needs an Animate_Projector component, because
    /// DisableUnusedDecals fetches it and dereferences it.
    /// </summary>
    public Projector bonnetProjector;
    public Projector roofProjector;
    public Projector trunkProjector;
    public Projector sidePanelProjectorL;
    public Projector sidePanelProjectorR;
    Color lastBonnetDecalColor;
    Color lastRoofDecalColor;
    Color lastTrunkDecalColor;
    Color lastSPDecalColor;

    [Header("Camber And Suspension")]
    public string ppfSuspension;
    /// <summary>
    /// Bounds for the suspension distance. Stored step 0 gives minSus and step 10 gives maxSus.
    /// </summary>
    public float minSus, maxSus;
    public string ppfCamber;
    /// <summary>
    /// Unless overridden in the Inspector, camber spans 0 to 15.
    /// </summary>
    public float minCamber, maxCamber = 15;

    public Car_Selection theCS;

    RCC_CarControllerV3 theRCCV3;

    /// <summary>
    /// Indexed by single digits of the packed value in GetUpgrades, so it needs an entry for every
    /// digit that can be stored.
    /// </summary>
    [Header("UpgradeLevels")]
    public carConfig[] allLevels;
    /// <summary>
    /// PlayerPrefs key of the packed upgrade integer.
    /// </summary>
    public string carConfigPPF;
    
    /// <summary>
    /// Frame sets for animated decals. Stored id 101 selects index 0, 102 selects index 1, and so
    /// on.
    /// </summary>
    public animatedDecals[] allAnimatedDecals;

    private void Start()
    {
        // Cached first, because GetSuspensionsAndCamber and GetUpgrades both write to this
        // controller.
        theRCCV3 = GetComponent<RCC_CarControllerV3>();
        
        DisableUnusedDecals();
        GetSuspensionsAndCamber();
        GetUpgrades();
    }


  


    /// <summary>
    /// Frames of one animated decal, handed to Animate_Projector.sprites.
    /// </summary>
    [Serializable]
    public class animatedDecals
    {
        public Texture[] sprites;
    }

    /// <summary>
    /// Handles the bonnet, roof, trunk and side panels in that order. For each area it reads the
    /// key and sets both the projector and its frame animator.
    /// </summary>
    public void DisableUnusedDecals()
    {
        // If the bonnet projector is unassigned, the method returns here, so the roof, trunk and
        // side panels are left as they are too.
        if (bonnetProjector == null)
        {
            return;
        }
        int requiredDecalOId = PlayerPrefs.GetInt(ppfDecalsBonnet);
        // Zero, which is also the value for a missing key, turns off both the projector and its
        // animation.
        if (requiredDecalOId == 000)
        {
            bonnetProjector.enabled = false;
            
            bonnetProjector.GetComponent<Animate_Projector>().enabled = false;
            Debug.Log("No Decal applied at Bonnet!");
        }
        else
        {
            bonnetProjector.enabled = true;

            // Ids above 100 are animated, so 104 picks allAnimatedDecals[3]. Every other nonzero
            // id shows the projector with animation off.
            if (requiredDecalOId > 100)
            {
                bonnetProjector.GetComponent<Animate_Projector>().enabled = true;
                bonnetProjector.GetComponent<Animate_Projector>().sprites = new Texture[allAnimatedDecals[requiredDecalOId-101].sprites.Length];
                // After this line the animator holds the same array as the chosen animatedDecals
                // entry.
                bonnetProjector.GetComponent<Animate_Projector>().sprites = allAnimatedDecals[requiredDecalOId-101].sprites;
            }
            else
            {
                bonnetProjector.GetComponent<Animate_Projector>().enabled = false;
            }
        }



        requiredDecalOId = PlayerPrefs.GetInt(ppfDecalsRoof);
        if (requiredDecalOId == 000)
        {
            roofProjector.enabled = false;
            roofProjector.GetComponent<Animate_Projector>().enabled = false;
            Debug.Log("No Decal applied at Roof!");
        }
        else
        {
            roofProjector.enabled = true;
            if (requiredDecalOId > 100)
            {
                roofProjector.GetComponent<Animate_Projector>().enabled = true;
                roofProjector.GetComponent<Animate_Projector>().sprites = new Texture[allAnimatedDecals[requiredDecalOId-101].sprites.Length];
                roofProjector.GetComponent<Animate_Projector>().sprites = allAnimatedDecals[requiredDecalOId-101].sprites;
            }
            else
            {
                roofProjector.GetComponent<Animate_Projector>().enabled = false;
            }
        }



        requiredDecalOId = PlayerPrefs.GetInt(ppfDecalsTrunk);
        if (requiredDecalOId == 000)
        {
            trunkProjector.enabled = false;
            trunkProjector.GetComponent<Animate_Projector>().enabled = false;
            Debug.Log("No Decal applied at trunk!");
        }
        else
        {
            trunkProjector.enabled = true;
            Debug.Log("Decal applied at trunk : "+requiredDecalOId);

            if (requiredDecalOId > 100)
            {
                trunkProjector.GetComponent<Animate_Projector>().enabled = true;
                trunkProjector.GetComponent<Animate_Projector>().sprites = new Texture[allAnimatedDecals[requiredDecalOId-101].sprites.Length];
                trunkProjector.GetComponent<Animate_Projector>().sprites = allAnimatedDecals[requiredDecalOId-101].sprites;
            }
            else
            {
                trunkProjector.GetComponent<Animate_Projector>().enabled = false;
            }
        }



        // One key drives both side projectors, so the left and right sides always match.
        requiredDecalOId = PlayerPrefs.GetInt(ppfDecalsSP);
        if (requiredDecalOId == 000)
        {
            sidePanelProjectorL.enabled = false;
            sidePanelProjectorR.enabled = false;
            sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = false;
            sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = false;
            Debug.Log("No Decal applied at Side panels");
        }
        else
        {
            sidePanelProjectorL.enabled = true;
            sidePanelProjectorR.enabled = true;
            if (requiredDecalOId > 100)
            {
                sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = true;
                sidePanelProjectorL.GetComponent<Animate_Projector>().sprites = new Texture[allAnimatedDecals[requiredDecalOId-101].sprites.Length];
                sidePanelProjectorL.GetComponent<Animate_Projector>().sprites = allAnimatedDecals[requiredDecalOId-101].sprites;
                
                sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = true;
                sidePanelProjectorR.GetComponent<Animate_Projector>().sprites = new Texture[allAnimatedDecals[requiredDecalOId-101].sprites.Length];
                sidePanelProjectorR.GetComponent<Animate_Projector>().sprites = allAnimatedDecals[requiredDecalOId-101].sprites;
            }
            else
            {
                sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = false;
                sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Both settings map a stored step linearly onto their min to max range.
    /// </summary>
    public void GetSuspensionsAndCamber()
    {
        int requiredDecalOId = PlayerPrefs.GetInt(ppfSuspension);
        // Step 0 gives minSus and step 10 gives maxSus. With minSus 0.1 and maxSus 0.3, step 5
        // yields 0.1 + 0.5 * 0.2 = 0.2. Steps above 10 go past maxSus.
        float requiredPPFCamber = minSus + (requiredDecalOId * 0.1f) * (maxSus - minSus);
       
        // All four wheels get the same suspension distance.
        theRCCV3.FrontLeftWheelCollider.wheelCollider.suspensionDistance = requiredPPFCamber;
        theRCCV3.FrontRightWheelCollider.wheelCollider.suspensionDistance = requiredPPFCamber;
        theRCCV3.RearLeftWheelCollider.wheelCollider.suspensionDistance = requiredPPFCamber;
        theRCCV3.RearRightWheelCollider.wheelCollider.suspensionDistance = requiredPPFCamber;


        requiredDecalOId = PlayerPrefs.GetInt(ppfCamber);
        // With the default range of 0 to 15, step 4 gives 0 + 0.4 * 15 = 6.
        requiredPPFCamber = minCamber + (requiredDecalOId * 0.1f) * (maxCamber - minCamber);
        theRCCV3.FrontLeftWheelCollider.camber = requiredPPFCamber;
        theRCCV3.FrontRightWheelCollider.camber = requiredPPFCamber;
        theRCCV3.RearLeftWheelCollider.camber = requiredPPFCamber;
        theRCCV3.RearRightWheelCollider.camber = requiredPPFCamber;
    }


    /// <summary>
    /// One upgrade level. Each field is read when the matching digit of the packed value points at
    /// this entry.
    /// </summary>
    [Serializable]
    public class carConfig
    {
        public string levelName;
        public float accelerationAmount;
        public float topSpeedAmount;
        public float brakeAmount;
        public float nitroDuration;
    }

    public void GetUpgrades()
    {
        // The value is packed as decimal digits: units for brake, tens for speed, hundreds for
        // engine, and thousands and above for nitro. For 2130: engine is 130 / 100 = 1, speed is
        // 30 / 10 = 3, brake is 0, and nitro is 2130 / 1000 = 2.
        int carConfigInt = PlayerPrefs.GetInt(carConfigPPF);

        //engine
        var tempEngineConfig = carConfigInt % 1000;
        var tempEngineLevel = tempEngineConfig / 100;
        theRCCV3.engineTorque = allLevels[tempEngineLevel].accelerationAmount;

        
        //speed
        var tempSpeedConfig =carConfigInt % 100;
        var tempSpeedLevel = tempSpeedConfig / 10;
        theRCCV3.maxspeed = allLevels[tempSpeedLevel].topSpeedAmount;
        

        //brake
        var tempBrakeConfig = carConfigInt % 10;
        var tempBrakeLevel = tempBrakeConfig;
        theRCCV3.brakeTorque = allLevels[tempBrakeLevel].brakeAmount;
       
        
        //nitro
        var tempNitroConfig = carConfigInt/1000;
        // Nitro takes everything from the thousands up, so a value of 12000 would index
        // allLevels[12].
        var tempNitroLevel = tempNitroConfig;
        theRCCV3.maxNOS = allLevels[tempNitroLevel].nitroDuration;

        // Called only after the new engine, speed, brake and nitro values are assigned.
        theRCCV3.SetTorqueCurves();

    }
}
