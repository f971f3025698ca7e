/*
 * Drives one car in a garage scene. It loads saved performance levels, paint, window tint, decals
 * and suspension/camber from PlayerPrefs and shows them on the car's materials, projectors and RCC
 * wheel colliders. It saves the player's choices back. Most customisations follow a preview,
 * commit or revert cycle: an UpdateTemp or Change call shows a value, an Apply or Save call stores
 * it in PlayerPrefs and in the "last" or "current" fields, and a Remove call rebuilds the stored
 * value. Awake decodes the packed upgrade levels and applies specs and paint, then Start restores
 * decals and tuning, while rim work is forwarded to each MyRims entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class Garage_Car : MonoBehaviour
{
    //To Make Sure Decals Are Applied Only Top Selected Decals
    [Header("Decals")]
    public decalDetails decals;

    /// <summary>
    /// Supplies the decal textures: decals for static decals and animatedDecals for animated ones,
    /// indexed from the decal numbers stored in PlayerPrefs.
    /// </summary>
    public Fenlano_Garage_Manager theMGM;

    /// <summary>
    /// Each flag is true when that area's restored decal is animated; while it is true, colour
    /// previews for that area show white and leave tempColor untouched.
    /// </summary>
    [HideInInspector] public bool animatedBonnet;
    [HideInInspector] public bool animatedRoof;
    [HideInInspector] public bool animatedTrunk;
    [HideInInspector] public bool animatedSide;

    /// <summary>
    /// Suspension levels map linearly between these two distances, level 0 giving the minimum and
    /// level 10 the maximum (see ChangeSuspension).
    /// </summary>
    [Header("Tuning")]
    public float minSuspensionDistance;
    public float maxSuspensionDistance;
    [Tooltip("If no playerPref is found, give default suspension level")]
    public int defaultSuspension;

    /// <summary>
    /// Gloss written to the body shader's _GlossOut property when no gloss has been saved yet.
    /// </summary>
    [Range(0, 1)] public float defaultMetalBody = 1;

    /// <summary>
    /// Camber levels map linearly from minCamber at level 0 to maxCamber at level 10 (see
    /// ChangeCamber).
    /// </summary>
    public float minCamber;
    public float maxCamber = 25;

    /// <summary>
    /// PlayerPrefs keys under which the suspension and camber levels are stored as ints.
    /// </summary>
    public string ppfSuspension;
    public string ppfCamber;

    /// <summary>
    /// Committed tuning levels; they change only in GetSuspensionAndCamber, SaveTuningChanges and
    /// ResetTuning.
    /// </summary>
    [HideInInspector] public int currentSuspension;
    [HideInInspector] public int currentCamber;

    /// <summary>
    /// Levels last shown by ChangeSuspension or ChangeCamber; SaveTuningChanges copies them into
    /// the current fields.
    /// </summary>
    private int tempSuspension;
    private int tempCamber;

    private void Awake()
    {
        theRCCV3 = GetComponent<RCC_CarControllerV3>();
        // The four upgrade levels are packed into one int as decimal digits: thousands and above
        // for nitro, hundreds for acceleration, tens for top speed, units for brakes. Example:
        // 2135 decodes to nitro 2, acceleration 1, top speed 3, brakes 5. A missing key reads as 0
        // and leaves every level at 0.
        int j = PlayerPrefs.GetInt(configPlayerPref);
            if(j == 0)
            {
                levelAccel = 0;
                levelTS = 0;
                levelBrakes = 0;
                levelNitro = 0;
            }
            else
            {
                levelAccel = (j % 1000) / 100;
                levelTS = (j % 100) / 10;
                levelBrakes = (j % 10);
                levelNitro = j / 1000;
            }

        // Applied here so specs, paint and tint are in place before Start restores decals and
        // tuning.
        UpdateVehicleConfig();
    }

    private void Start()
    {
        GetOlderDecals();
        // Needs theRCCV3, which Awake fills in, because it drives the wheel colliders directly.
        GetSuspensionAndCamber();
        Debug.Log("<color=red>Press Shift + 3 to clear rim and body colors</color>");
    }

    private void FixedUpdate()
    {
        //Just to make sure car is at standstill, handbrake is always ON in Garage!
        theRCCV3.handbrakeInput = 1;
    }

    private void Update()
    {
        //Just For Emergency Use
        //To clear color applied to body and windows
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha3))
        {
            Debug.Log("<color=green> Clearing color for body, glass and rims</color>");
            // Blanking these keys makes the next UpdateVehicleConfig fall back to defaultColor and
            // defaultColorWindows. Only the first rim's colour key is cleared, and gloss is not
            // touched.
            PlayerPrefs.SetString(bodyColorPlayerPref, string.Empty);
            PlayerPrefs.SetString(glassColorPlayerPref, string.Empty);
            PlayerPrefs.SetString(allRims[0].ppfLastRimColor, string.Empty);
        }
    }

    #region Specs Update On Start and After Upgrades
    /// <summary>
    /// Rebuilds currentLevel by taking each stat from the upgradeLevels row of that stat's own
    /// level. Each of levelAccel, levelTS, levelBrakes and levelNitro must therefore be a valid
    /// index into upgradeLevels. It then derives the display values and reapplies saved or default
    /// body colour, gloss and glass tint. Called from Awake and after every upgrade.
    /// </summary>
    public void UpdateVehicleConfig()
    {
        currentLevel.levelName = "Can't Give Name, Coz Each Upgrade property can have different level!";

        // Example: with levelAccel 2 and levelBrakes 0, accelerationAmount comes from row 2 and
        // brakeAmount from row 0.
        currentLevel.accelerationAmount = upgradeLevels[levelAccel].accelerationAmount;
        currentLevel.topSpeedAmount = upgradeLevels[levelTS].topSpeedAmount;
        currentLevel.brakeAmount = upgradeLevels[levelBrakes].brakeAmount;
        currentLevel.nitroDuration = upgradeLevels[levelNitro].nitroDuration;

        // The displays count down from fixed bases. An accelerationAmount of 20000 shows 7 - 2 =
        // 5, a brakeAmount of 100000 shows 50 - 10 = 40, and a nitroDuration of 30 shows 3.
        accelerationDisplay = 7.0f - currentLevel.accelerationAmount / 10000;
        brakesDisplay = 50.0f - (currentLevel.brakeAmount / 10000);
        topSpeedDisplay = currentLevel.topSpeedAmount;
        nitroDisplay = currentLevel.nitroDuration / 10;

        // GetString returns an empty string for a missing key, so empty means nothing saved; the
        // default is then used and saved as "#RRGGBB". If a stored string fails to parse,
        // lastColor keeps whatever value it already had.
        if (PlayerPrefs.GetString(bodyColorPlayerPref) == string.Empty)
        {
            lastColor = defaultColor;
            PlayerPrefs.SetString(bodyColorPlayerPref, "#" + ColorUtility.ToHtmlStringRGB(lastColor));
        }
        else
        {
            string hexString = PlayerPrefs.GetString(bodyColorPlayerPref);
            Color newCol = new Color();
            if (ColorUtility.TryParseHtmlString(hexString, out newCol))
            {
                lastColor = newCol;
            }
        }

        if(PlayerPrefs.GetString(bodyGlossPlayerPref) == string.Empty)
        {
            lastMetalBody = defaultMetalBody;
            PlayerPrefs.SetString(bodyGlossPlayerPref, lastMetalBody.ToString());
            bodyMat.SetFloat("_GlossOut", defaultMetalBody);
        }
        else
        {
            // Stored with float.ToString and read back with float.Parse, so a string that doesn't
            // parse throws here.
            lastMetalBody = float.Parse(PlayerPrefs.GetString(bodyGlossPlayerPref));
            bodyMat.SetFloat("_GlossOut", lastMetalBody);
        }

        if (PlayerPrefs.GetString(glassColorPlayerPref) == string.Empty)
        {
            lastColorWindows = defaultColorWindows;
            // Window alpha is fixed at 40/255, about 0.16. The saved hex holds RGB only, so the
            // alpha is set again after loading, before the tint reaches glassMat.
            lastColorWindows.a = 40.0f / 255.0f;
            PlayerPrefs.SetString(glassColorPlayerPref, "#" + ColorUtility.ToHtmlStringRGB(lastColorWindows));
        }
        else
        {
            string hexString = PlayerPrefs.GetString(glassColorPlayerPref);
            Color newCol = new Color();
            if (ColorUtility.TryParseHtmlString(hexString, out newCol))
            {
                lastColorWindows = newCol;
            }
        }

        // Gloss has already gone to bodyMat above; colour and tint reach the materials only here,
        // once both have been resolved.
        bodyMat.color = lastColor;
        lastColorWindows.a = 40.0f / 255.0f;
        glassMat.color = lastColorWindows;
    }
    #endregion

    #region Body and Tint
    //Update Temp Color on Body
    public void UpdateTempColorToBody(Color temp)
    {
        // Kept in tempColor for ApplyTempColorToBody to commit; RemoveTempColorFromBody puts
        // lastColor back instead.
        tempColor = temp;
        bodyMat.color = tempColor;
    }

    public void UpdateTempShineToBody(float f)
    {
        // Only the material changes here. ApplyTempColorToBody later reads the value back from the
        // material to save it, and RemoveTempColorFromBody restores lastMetalBody.
        bodyMat.SetFloat("_GlossOut", f);
    }

    //Update Temp Color on Windows
    public void UpdateTempColorToGlass(Color temp)
    {
        tempColor = temp;
        // Forced to the fixed tint alpha so the preview matches what ApplyTempColorToWindows will
        // store.
        tempColor.a = 40.0f / 255.0f;
        glassMat.color = tempColor;
    }

    //Finalize the temp color applied to body
    public void ApplyTempColorToBody()
    {
        // tempColor is shared by body, glass and every decal preview, so this commits the latest
        // preview from any of them, not only from UpdateTempColorToBody.
        lastColor = tempColor;
        bodyMat.color = lastColor;
        PlayerPrefs.SetString(bodyColorPlayerPref, "#" + ColorUtility.ToHtmlStringRGB(lastColor));

        // Gloss is read from the material, so the last UpdateTempShineToBody value is saved even
        // when only the colour was changed.
        lastMetalBody = bodyMat.GetFloat("_GlossOut");
        PlayerPrefs.SetString(bodyGlossPlayerPref, lastMetalBody.ToString());
    }

    //Finalize the temp color applied to windows
    public void ApplyTempColorToWindows()
    {
        lastColorWindows = tempColor;
        // The alpha is reset because the saved hex keeps RGB only and the shared tempColor may
        // carry another alpha.
        lastColorWindows.a = 40.0f / 255.0f;
        glassMat.color = lastColorWindows;
        PlayerPrefs.SetString(glassColorPlayerPref, "#" + ColorUtility.ToHtmlStringRGB(lastColorWindows));
    }

    //Go back to old color!
    public void RemoveTempColorFromBody()
    {
        // Undoes UpdateTempColorToBody and UpdateTempShineToBody together by restoring both colour
        // and gloss.
        bodyMat.color = lastColor;
        bodyMat.SetFloat("_GlossOut", lastMetalBody);
    }

    //Go back to old color
    public void RemoveTempColorFromWindows()
    {
        // lastColorWindows already carries the fixed alpha from loading or applying, so it can be
        // assigned as is.
        glassMat.color = lastColorWindows;
    }
    #endregion

    #region Decals
    /// <summary>
    /// Restores the saved decal of the bonnet, roof, trunk and side panels in turn. Each area
    /// follows the same steps: read the stored index, show its texture, then settle its colour.
    /// Index 0 means no decal, 1 to 99 select theMGM.decals[i - 1], and 101 and above select
    /// theMGM.animatedDecals[i - 101] and switch on Animate_Projector. Called from Start.
    /// </summary>
    public void GetOlderDecals()
    {
        // A missing bonnet projector ends the whole method, so the roof, trunk and side panels are
        // skipped as well.
        if (decals.bonnetProjector == null)
        {
            return;
        }

        int i = PlayerPrefs.GetInt(decals.ppfDecalsBonnet);
        animatedBonnet = false;

        if (i==0)
        {
            // An empty area has both the projector and its Animate_Projector switched off.
            decals.bonnetProjector.enabled = false;
            decals.bonnetProjector.GetComponent<Animate_Projector>().enabled = false;
        }
        else
        {
            decals.bonnetProjector.enabled = true;

            // Example: a stored 3 shows decals[2]; a stored 104 shows animatedDecals[3].mainTex
            // and hands its otherTexs to Animate_Projector.
            if (i < 100)
            {
                decals.bonnetProjector.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.bonnetProjector.GetComponent<Animate_Projector>().enabled = false;
                animatedBonnet = false;
            }
            else
            {
                decals.bonnetProjector.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i-101].mainTex);
                decals.bonnetProjector.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.bonnetProjector.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.bonnetProjector.GetComponent<Animate_Projector>().enabled = true;
                animatedBonnet = true;
            }
        }

        // For a static decal, an empty key gives white, which is saved. A parsed opaque black is
        // replaced by white and saved, so a decal is never restored as black. A string that fails
        // to parse leaves lastBonnetDecalColor as it was, and unlike the other areas nothing is
        // logged.
        if (!animatedBonnet)
        {
            //In Case Of Animated Textures, Set Color To White!
            if (PlayerPrefs.GetString(decals.ppfDecalsBonnet_Color) == string.Empty)
            {
                decals.lastBonnetDecalColor = Color.white;
                PlayerPrefs.SetString(decals.ppfDecalsBonnet_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastBonnetDecalColor));
            }
            else
            {
                string hexString = PlayerPrefs.GetString(decals.ppfDecalsBonnet_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    if (newCol != new Color(0f, 0f, 0f))
                    {
                        decals.lastBonnetDecalColor = newCol;
                    }
                    else
                    {
                        decals.lastBonnetDecalColor = Color.white;
                        PlayerPrefs.SetString(decals.ppfDecalsBonnet_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastBonnetDecalColor));
                    }
                }
            }
            decals.bonnetProjector.material.SetColor("_Color", decals.lastBonnetDecalColor);
        }
        else
        {
            // Animated decals are always tinted white, and the white is saved over any colour
            // stored for the area.
            decals.bonnetProjector.material.SetColor("_Color", Color.white);
            decals.lastBonnetDecalColor = Color.white;
            PlayerPrefs.SetString(decals.ppfDecalsBonnet_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastBonnetDecalColor));
        }




        // The roof follows the bonnet logic with its own key, projector and flag; a colour that
        // fails to parse is logged.
        i = PlayerPrefs.GetInt(decals.ppfDecalsRoof);
        animatedRoof = false;
        if (i == 0)
        {
            decals.roofProjector.enabled = false;
            decals.roofProjector.GetComponent<Animate_Projector>().enabled = false;
        }
        else
        {
            decals.roofProjector.enabled = true;

            if (i < 100)
            {
                decals.roofProjector.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.roofProjector.GetComponent<Animate_Projector>().enabled = false;
                animatedRoof = false;
            }
            else
            {
                decals.roofProjector.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.roofProjector.GetComponent<Animate_Projector>().enabled = true;
                decals.roofProjector.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.roofProjector.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                animatedRoof = true;
            }
        }

        if (!animatedRoof)
        {
            //In Case Of Animated Textures, Set Color To White!
            if (PlayerPrefs.GetString(decals.ppfDecalsRoof_Color) == string.Empty)
            {
                Debug.Log("Since there was no last for roof decal, applying white!");
                decals.lastRoofDecalColor = Color.white;
                PlayerPrefs.SetString(decals.ppfDecalsRoof_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastRoofDecalColor));
            }
            else
            {
                string hexString = PlayerPrefs.GetString(decals.ppfDecalsRoof_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    if (newCol != new Color(0f, 0f, 0f))
                    {
                        decals.lastRoofDecalColor = newCol;
                    }
                    else
                    {
                        decals.lastRoofDecalColor = Color.white;
                        PlayerPrefs.SetString(decals.ppfDecalsRoof_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastRoofDecalColor));
                    }
                }
                else
                {
                    Debug.Log("<color=red>Unable To get last color for roof decal!</color>");
                }
            }
            decals.roofProjector.material.SetColor("_Color", decals.lastRoofDecalColor);
        }
        else
        {
            decals.roofProjector.material.SetColor("_Color", Color.white);
            decals.lastRoofDecalColor = Color.white;
            PlayerPrefs.SetString(decals.ppfDecalsRoof_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastRoofDecalColor));
        }




        // The trunk follows the same logic with its own key, projector and flag.
        i = PlayerPrefs.GetInt(decals.ppfDecalsTrunk);
        animatedTrunk = false;
        if (i == 0)
        {
            decals.trunkProjector.enabled = false;
            decals.trunkProjector.GetComponent<Animate_Projector>().enabled = false;
        }
        else
        {
            decals.trunkProjector.enabled = true;

            if (i < 100)
            {
                decals.trunkProjector.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.trunkProjector.GetComponent<Animate_Projector>().enabled = false;
                animatedTrunk = false;
            }
            else
            {
                decals.trunkProjector.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.trunkProjector.GetComponent<Animate_Projector>().enabled = true;
                decals.trunkProjector.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.trunkProjector.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                animatedTrunk = true;
            }
        }

        if (!animatedTrunk)
        {
            //In Case Of Animated Textures, Set Color To White!
            if (PlayerPrefs.GetString(decals.ppfDecalsTrunk_Color) == string.Empty)
            {
                Debug.Log("Since there was no last for trunk decal, applying white!");
                decals.lastTrunkDecalColor = Color.white;
                PlayerPrefs.SetString(decals.ppfDecalsTrunk_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastTrunkDecalColor));
            }
            else
            {
                string hexString = PlayerPrefs.GetString(decals.ppfDecalsTrunk_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    if (newCol != new Color(0f, 0f, 0f))
                    {
                        decals.lastTrunkDecalColor = newCol;
                    }
                    else
                    {
                        decals.lastTrunkDecalColor = Color.white;
                        PlayerPrefs.SetString(decals.ppfDecalsTrunk_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastTrunkDecalColor));
                    }
                }
                else
                {
                    Debug.Log("<color=red>Unable To get last color for trunk decal!</color>");
                }
            }
            decals.trunkProjector.material.SetColor("_Color", decals.lastTrunkDecalColor);
        }
        else
        {
            decals.trunkProjector.material.SetColor("_Color", Color.white);
            decals.lastTrunkDecalColor = Color.white;
            PlayerPrefs.SetString(decals.ppfDecalsTrunk_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastTrunkDecalColor));
        }




        // One index key and one colour key drive both the left and right projectors, so the two
        // sides always show the same decal.
        i = PlayerPrefs.GetInt(decals.ppfDecalsSP);
        animatedSide = false;
        if (i == 0)
        {
            decals.sidePanelProjectorL.enabled = false;
            decals.sidePanelProjectorR.enabled = false;
            decals.sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = false;
            decals.sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = false;
        }
        else
        {
            decals.sidePanelProjectorL.enabled = true;
            decals.sidePanelProjectorR.enabled = true;

            if (i < 100)
            {
                decals.sidePanelProjectorL.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.sidePanelProjectorR.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = false;
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = false;
                animatedSide = false;
            }
            else
            {
                decals.sidePanelProjectorL.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.sidePanelProjectorR.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = true;
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = true;
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                animatedSide = true;
            }
        }

        if (!animatedSide)
        {
            //In Case Of Animated Textures, Set Color To White!
            if (PlayerPrefs.GetString(decals.ppfDecalsSP_Color) == string.Empty)
            {
                Debug.Log("Since there was no last for side panel decal, applying white!");
                decals.lastSPDecalColor = Color.white;
                PlayerPrefs.SetString(decals.ppfDecalsSP_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastSPDecalColor));
            }
            else
            {
                string hexString = PlayerPrefs.GetString(decals.ppfDecalsSP_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    if (newCol != new Color(0f, 0f, 0f))
                    {
                        decals.lastSPDecalColor = newCol;
                    }
                    else
                    {
                        decals.lastSPDecalColor = Color.white;
                        PlayerPrefs.SetString(decals.ppfDecalsSP_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastSPDecalColor));
                    }
                }
                else
                {
                    Debug.Log("<color=red>Unable To get last color for side panel decal!</color>");
                }
            }
            decals.sidePanelProjectorL.material.SetColor("_Color", decals.lastSPDecalColor);
            decals.sidePanelProjectorR.material.SetColor("_Color", decals.lastSPDecalColor);
        }
        else
        {
            decals.sidePanelProjectorL.material.SetColor("_Color", Color.white);
            decals.sidePanelProjectorR.material.SetColor("_Color", Color.white);
            decals.lastSPDecalColor = Color.white;
            PlayerPrefs.SetString(decals.ppfDecalsSP_Color, "#" + ColorUtility.ToHtmlStringRGB(decals.lastSPDecalColor));
        }
    }

    #region Decals_Bonnet
    public void UpdateTempColorToBonnetDecals(Color temp)
    {
        // Unlike the roof, trunk and side panels, the bonnet preview keeps the alpha of temp as
        // passed. For an animated bonnet it shows white and leaves tempColor unchanged.
        if (!animatedBonnet)
        {
            tempColor = temp;
            decals.bonnetProjector.material.color = temp;
        }
        else
        {
            decals.bonnetProjector.material.color = Color.white;
        }
    }

    /// <summary>
    /// Reverts bonnet previews by rebuilding the area from PlayerPrefs. Index 0 disables only the
    /// projector and leaves Animate_Projector as it was. The stored colour is parsed without the
    /// empty and black fallbacks of GetOlderDecals, and if parsing fails lastBonnetDecalColor keeps
    /// its value.
    /// </summary>
    public void RemoveTempBonnetDecal()
    {
        int i = PlayerPrefs.GetInt(decals.ppfDecalsBonnet);

        if (i == 0)
        {
            decals.bonnetProjector.enabled = false;
        }
        else
        {
            decals.bonnetProjector.enabled = true;

            if (i < 100)
            {
                decals.bonnetProjector.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.bonnetProjector.GetComponent<Animate_Projector>().enabled = false;

                string hexString = PlayerPrefs.GetString(decals.ppfDecalsBonnet_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    decals.lastBonnetDecalColor = newCol;
                }

                decals.bonnetProjector.material.SetColor("_Color", decals.lastBonnetDecalColor);

                animatedBonnet = false;
            }
            else
            {
                decals.bonnetProjector.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.bonnetProjector.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.bonnetProjector.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.bonnetProjector.GetComponent<Animate_Projector>().enabled = true;

                decals.bonnetProjector.material.SetColor("_Color", Color.white);
            }

            Debug.Log("Removing Temporary Decal From Bonnet!");
        }
    }

    /// <summary>
    /// Commits decal number i for the bonnet, with the shared tempColor for i below 100 and white
    /// otherwise. Only the stored index, the colour field and the material colour change here; the
    /// projector's texture and enabled state stay as they are.
    /// </summary>
    public void ApplyTempBonnetDecal(int i)
    {
        if (i < 100)
        {
            decals.lastBonnetDecalColor = tempColor;
            decals.bonnetProjector.material.color = decals.lastBonnetDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsBonnet, i);
            // Saved as RGBA hex, while GetOlderDecals writes RGB; TryParseHtmlString reads both
            // forms.
            PlayerPrefs.SetString(decals.ppfDecalsBonnet_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastBonnetDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastBonnetDecalColor);
        }
        else
        {
            decals.lastBonnetDecalColor = Color.white;
            decals.bonnetProjector.material.color = decals.lastBonnetDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsBonnet, i);
            PlayerPrefs.SetString(decals.ppfDecalsBonnet_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastBonnetDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastBonnetDecalColor);
        }

    }
    #endregion

    #region Decals_Roof
    public void UpdateTempColorToRoofDecals(Color temp)
    {
        if (!animatedRoof)
        {
            // Alpha is forced to 1, so the previewed roof colour, and the colour later saved from
            // tempColor, is opaque.
            temp.a = 1;
            tempColor = temp;
            decals.roofProjector.material.color = temp;
        }
        else
        {
            decals.roofProjector.material.color = Color.white;
        }

    }

    public void RemoveTempRoofDecal()
    {
        // Reverts roof previews from PlayerPrefs the same way RemoveTempBonnetDecal does for the
        // bonnet.
        int i = PlayerPrefs.GetInt(decals.ppfDecalsRoof);

        if (i == 0)
        {
            decals.roofProjector.enabled = false;
        }
        else
        {
            decals.roofProjector.enabled = true;

            if (i < 100)
            {
                decals.roofProjector.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.roofProjector.GetComponent<Animate_Projector>().enabled = false;

                string hexString = PlayerPrefs.GetString(decals.ppfDecalsRoof_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    decals.lastRoofDecalColor = newCol;
                }

                decals.roofProjector.material.SetColor("_Color", decals.lastRoofDecalColor);

                animatedRoof = false;
            }
            else
            {
                decals.roofProjector.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.roofProjector.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.roofProjector.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.roofProjector.GetComponent<Animate_Projector>().enabled = true;

                decals.roofProjector.material.SetColor("_Color", Color.white);
            }

            Debug.Log("Removing Temporary Decal From Roof!");
        }
    }

    public void ApplyTempRoofDecal(int i)
    {
        // Commits roof decal number i with the shared tempColor below 100 and white otherwise; the
        // texture is not changed here.
        if (i < 100)
        {
            decals.lastRoofDecalColor = tempColor;
            decals.roofProjector.material.color = decals.lastRoofDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsRoof, i);
            PlayerPrefs.SetString(decals.ppfDecalsRoof_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastRoofDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastRoofDecalColor);
        }
        else
        {
            decals.lastRoofDecalColor = Color.white;
            decals.roofProjector.material.color = decals.lastRoofDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsRoof, i);
            PlayerPrefs.SetString(decals.ppfDecalsRoof_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastRoofDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastRoofDecalColor);
        }
    }
    #endregion

    #region Decals_Trunk
    public void UpdateTempColorToTrunkDecals(Color temp)
    {
        if (!animatedTrunk)
        {
            // Alpha is forced to 1 for the trunk preview, as for the roof.
            temp.a = 1;
            tempColor = temp;
            decals.trunkProjector.material.color = temp;
        }
        else
        {
            decals.trunkProjector.material.color = Color.white;
        }
    } 

    public void RemoveTempTrunkDecal()
    {
        // Reverts trunk previews from PlayerPrefs, with the same rules as the bonnet revert.
        int i = PlayerPrefs.GetInt(decals.ppfDecalsTrunk);

        if (i == 0)
        {
            decals.trunkProjector.enabled = false;
        }
        else
        {
            decals.trunkProjector.enabled = true;

            if (i < 100)
            {
                decals.trunkProjector.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.trunkProjector.GetComponent<Animate_Projector>().enabled = false;

                string hexString = PlayerPrefs.GetString(decals.ppfDecalsTrunk_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    decals.lastTrunkDecalColor = newCol;
                }

                decals.trunkProjector.material.SetColor("_Color", decals.lastTrunkDecalColor);

                animatedTrunk = false;
            }
            else
            {
                decals.trunkProjector.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.trunkProjector.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.trunkProjector.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.trunkProjector.GetComponent<Animate_Projector>().enabled = true;

                decals.trunkProjector.material.SetColor("_Color", Color.white);
            }

            Debug.Log("Removing Temporary Decal From Trunk!");
        }
    }

    public void ApplyTempTrunkDecal(int i)
    {
        // Commits trunk decal number i with the shared tempColor below 100 and white otherwise.
        if (i < 100)
        {
            decals.lastTrunkDecalColor = tempColor;
            decals.trunkProjector.material.color = decals.lastTrunkDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsTrunk, i);
            PlayerPrefs.SetString(decals.ppfDecalsTrunk_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastTrunkDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastTrunkDecalColor);
        }
        else
        {
            decals.lastTrunkDecalColor = Color.white;
            decals.trunkProjector.material.color = decals.lastTrunkDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsTrunk, i);
            PlayerPrefs.SetString(decals.ppfDecalsTrunk_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastTrunkDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastTrunkDecalColor);
        }
    }
    #endregion

    #region Decals_SP
    public void UpdateTempColorToSPDecals(Color temp)
    {
        if (!animatedSide)
        {
            // Both side projectors get the same opaque preview colour.
            temp.a = 1;
            tempColor = temp;
            decals.sidePanelProjectorL.material.color = temp;
            decals.sidePanelProjectorR.material.color = temp;
        }
        else
        {
            decals.sidePanelProjectorL.material.color = Color.white;
            decals.sidePanelProjectorR.material.color = Color.white;
        }
    }

    public void RemoveTempSPDecal()
    {
        // Rebuilds both side projectors from the one stored index and colour.
        int i = PlayerPrefs.GetInt(decals.ppfDecalsSP);

        if (i == 0)
        {
            decals.sidePanelProjectorL.enabled = false;
            decals.sidePanelProjectorR.enabled = false;
        }
        else
        {
            decals.sidePanelProjectorL.enabled = true;
            decals.sidePanelProjectorR.enabled = true;

            if (i < 100)
            {
                decals.sidePanelProjectorL.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.sidePanelProjectorR.material.SetTexture("_ShadowTex", theMGM.decals[i - 1]);
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = false;
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = false;

                string hexString = PlayerPrefs.GetString(decals.ppfDecalsSP_Color);
                Color newCol = new Color();
                if (ColorUtility.TryParseHtmlString(hexString, out newCol))
                {
                    decals.lastSPDecalColor = newCol;
                }


                decals.sidePanelProjectorL.material.SetColor("_Color", decals.lastSPDecalColor);
                decals.sidePanelProjectorR.material.SetColor("_Color", decals.lastSPDecalColor);

                animatedSide = false;
            }
            else
            {
                decals.sidePanelProjectorL.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.sidePanelProjectorR.material.SetTexture("_ShadowTex", theMGM.animatedDecals[i - 101].mainTex);
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().sprites = new Texture[theMGM.animatedDecals[i - 101].otherTexs.Length];
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().sprites = theMGM.animatedDecals[i - 101].otherTexs;
                decals.sidePanelProjectorL.GetComponent<Animate_Projector>().enabled = true;
                decals.sidePanelProjectorR.GetComponent<Animate_Projector>().enabled = true;

                decals.sidePanelProjectorL.material.SetColor("_Color", Color.white);
                decals.sidePanelProjectorR.material.SetColor("_Color", Color.white);
            }
        }
    }

    public void ApplyTempSPDecal(int i)
    {
        // Commits one index and one colour that cover both side projectors.
        if (i < 100)
        {
            decals.lastSPDecalColor = tempColor;
            decals.sidePanelProjectorL.material.color = decals.lastSPDecalColor;
            decals.sidePanelProjectorR.material.color = decals.lastSPDecalColor;
            
            PlayerPrefs.SetInt(decals.ppfDecalsSP, i);
            PlayerPrefs.SetString(decals.ppfDecalsSP_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastSPDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastSPDecalColor);
        }
        else
        {
            decals.lastSPDecalColor = Color.white;
            decals.sidePanelProjectorL.material.color = decals.lastSPDecalColor;
            decals.sidePanelProjectorR.material.color = decals.lastSPDecalColor;

            PlayerPrefs.SetInt(decals.ppfDecalsSP, i);
            PlayerPrefs.SetString(decals.ppfDecalsSP_Color, "#" + ColorUtility.ToHtmlStringRGBA(decals.lastSPDecalColor));

            Debug.Log("Saving Decal " + i + " of color : " + decals.lastSPDecalColor);
        }
    }
    #endregion

    /// <summary>
    /// Per-area decal settings set in the Inspector: PlayerPrefs keys, the projectors, and the
    /// colours last restored or saved.
    /// </summary>
    [System.Serializable]
    public class decalDetails
    {
        /// <summary>
        /// Keys holding each area's decal index as an int, where 0 means none, 1–99 a static decal
        /// and 101 and above an animated decal.
        /// </summary>
        public string ppfDecalsBonnet, ppfDecalsRoof, ppfDecalsTrunk, ppfDecalsSP;
        /// <summary>
        /// Keys holding each area's decal colour as a "#"-prefixed hex string.
        /// </summary>
        public string ppfDecalsBonnet_Color, ppfDecalsRoof_Color, ppfDecalsTrunk_Color, ppfDecalsSP_Color;
        public Projector bonnetProjector;
        public Projector roofProjector;
        public Projector trunkProjector;
        public Projector sidePanelProjectorL, sidePanelProjectorR;

        /// <summary>
        /// Filled by GetOlderDecals, the RemoveTemp methods and the ApplyTemp methods, and read
        /// back when a projector is recoloured.
        /// </summary>
        [HideInInspector] public Color lastBonnetDecalColor;
        [HideInInspector] public Color lastRoofDecalColor;
        [HideInInspector] public Color lastTrunkDecalColor;
        [HideInInspector] public Color lastSPDecalColor;
    }
    #endregion

    #region Rims
    public void CheckRim(int i)
    {
        // Passes the rim number to every MyRims entry, which handles the preview itself.
        foreach(MyRims R in allRims)
        {
            R.CheckRim(i);
        }
    }

    public void RemoveTemporaryRims()
    {
        foreach (MyRims R in allRims)
        {
            R.CancelRim();
        }
    }

    public void ApplyRims()
    {
        foreach(MyRims R in allRims)
        {
            R.ApplyRim();
        }
    }

    public void SeeColorOnRims(Color col)
    {
        foreach (MyRims R in allRims)
        {
            R.SeeColorOnRims(col);
        }
    }

    public void UpdateRimColor()
    {
        foreach (MyRims R in allRims)
        {
            R.GetRimsColor();
        }
    }

    public Color GetActiveRimsColor()
    {
        // Only the first entry is read, so allRims must hold at least one rim.
        return allRims[0].lastRimColor;
    }

    public bool LookingAtAppliedRim()
    {
        // Only the first entry answers, so allRims must hold at least one rim.
        return allRims[0].SelectedAppliedRim();
    }

    #endregion

    #region Suspension And Camber
    private void GetSuspensionAndCamber()
    {
        // A stored suspension of 0 is treated as unsaved and replaced by defaultSuspension, so
        // level 0 does not survive a reload.
        currentSuspension = PlayerPrefs.GetInt(ppfSuspension);

        if(currentSuspension == 0)
        {
            currentSuspension = defaultSuspension;
            PlayerPrefs.SetInt(ppfSuspension, currentSuspension);
        }

        // Going through ChangeSuspension and ChangeCamber also fills the temp fields, so an
        // immediate SaveTuningChanges keeps the loaded levels.
        ChangeSuspension(currentSuspension);

        currentCamber = PlayerPrefs.GetInt(ppfCamber);
        // Camber 0 is a valid stored value and is used as read, with no default substitution.
        ChangeCamber(currentCamber);
    }

    /// <summary>
    /// Preview only: sets one suspension distance on all four wheel colliders and records the level
    /// in tempSuspension without saving it. Example: with a minimum of 0.1, a maximum of 0.3 and
    /// value 5, the distance is 0.1 + 5 × 0.1 × 0.2 = 0.2. Nothing clamps the value, so levels
    /// above 10 go past the maximum.
    /// </summary>
    public void ChangeSuspension(int value)
    {
        tempSuspension = value;
        float val = minSuspensionDistance + (float)value * 0.1f * (maxSuspensionDistance - minSuspensionDistance);
        theRCCV3.FrontLeftWheelCollider.wheelCollider.suspensionDistance = val;
        theRCCV3.FrontRightWheelCollider.wheelCollider.suspensionDistance = val;
        theRCCV3.RearLeftWheelCollider.wheelCollider.suspensionDistance = val;
        theRCCV3.RearRightWheelCollider.wheelCollider.suspensionDistance = val;
    }

    /// <summary>
    /// Same linear mapping for camber. With minCamber 0, maxCamber 25 and value 4, every wheel gets
    /// 0 + 4 × 0.1 × 25 = 10. WheelAlign is called right after each wheel's camber is written.
    /// </summary>
    public void ChangeCamber(int value)
    {
        tempCamber = value;
        float val = minCamber + (float)value * 0.1f * (maxCamber - minCamber);
        theRCCV3.FrontLeftWheelCollider.camber = val;
        theRCCV3.FrontLeftWheelCollider.WheelAlign();

        theRCCV3.FrontRightWheelCollider.camber = val;
        theRCCV3.FrontRightWheelCollider.WheelAlign();

        theRCCV3.RearLeftWheelCollider.camber = val;
        theRCCV3.RearLeftWheelCollider.WheelAlign();

        theRCCV3.RearRightWheelCollider.camber = val;
        theRCCV3.RearRightWheelCollider.WheelAlign();
    }

    /// <summary>
    /// Reapplies the saved values, and the temp fields hold them again, so saving without a new
    /// preview keeps the saved tuning.
    /// </summary>
    public void RemoveTemporaryTuningChanges()
    {
        ChangeSuspension(currentSuspension);
        ChangeCamber(currentCamber);
        tempCamber = currentCamber;
        tempSuspension = currentSuspension;
    }

    public void SaveTuningChanges()
    {
        // Commits the latest previewed levels. Only the ints are stored; distances and angles are
        // recomputed from them on load.
        currentSuspension = tempSuspension;
        currentCamber = tempCamber;

        PlayerPrefs.SetInt(ppfSuspension, currentSuspension);
        PlayerPrefs.SetInt(ppfCamber, currentCamber);
    }

    public void ResetTuning()
    {
        // Restores defaultSuspension and camber 0, saves them at once and applies them; the temp
        // fields follow through ChangeSuspension and ChangeCamber.
        currentSuspension = defaultSuspension;
        currentCamber = 0;

        PlayerPrefs.SetInt(ppfSuspension, currentSuspension);
        PlayerPrefs.SetInt(ppfCamber, currentCamber);

        ChangeSuspension(currentSuspension);
        ChangeCamber(0);
    }
    #endregion

    #region Performance Upgrade
    /// <summary>
    /// Stat values for one upgrade level. upgradeLevels holds one entry per level, indexed from 0,
    /// and currentLevel is assembled from several entries.
    /// </summary>
    [System.Serializable]
    public class carConfig
    {
        public string levelName;
        public float accelerationAmount;
        public float topSpeedAmount;
        public float brakeAmount;
        public float nitroDuration;
    }

    public void Upgrade_Engine()
    {
        // Adds 100 to the packed int, the hundreds digit for acceleration, then reapplies specs.
        // Example: 2135 becomes 2235, giving acceleration 2.
        levelAccel++;
        int i = PlayerPrefs.GetInt(configPlayerPref);
        i = i + 100;
        PlayerPrefs.SetInt(configPlayerPref, i);
        UpdateVehicleConfig();
    }

    public void Upgrade_Tires()
    {
        // The units digit holds brakes, so 2135 becomes 2136.
        levelBrakes++;
        int i = PlayerPrefs.GetInt(configPlayerPref);
        i = i + 1;
        PlayerPrefs.SetInt(configPlayerPref, i);
        UpdateVehicleConfig();
    }

    public void Upgrade_Body()
    {
        // The tens digit holds top speed, so 2135 becomes 2145.
        levelTS++;
        int i = PlayerPrefs.GetInt(configPlayerPref);
        i = i + 10;
        PlayerPrefs.SetInt(configPlayerPref, i);
        UpdateVehicleConfig();
    }

    public void Upgrade_Nitro()
    {
        // The thousands hold nitro, so 2135 becomes 3135.
        levelNitro++;
        int i = PlayerPrefs.GetInt(configPlayerPref);
        i = i + 1000;
        PlayerPrefs.SetInt(configPlayerPref, i);
        UpdateVehicleConfig();
    }

    public void ClearUpgrades()
    {
        // Zeroes the packed int and all four levels; UpdateVehicleConfig then takes every stat
        // from row 0.
        PlayerPrefs.SetInt(configPlayerPref, 0);
        levelAccel = 0;
        levelBrakes = 0;
        levelNitro = 0;
        levelTS = 0;
        UpdateVehicleConfig();
    }
    #endregion

    #region Start System
    //To Call this function from UI Button
    public void StartCar()
    {
        foreach(Animator a in allFlares)
        {
            // Each flare Animator must have a state with exactly this name for Play to find it.
            a.Play("Garage_Flare_Engine_Start");
        }

        startSound.Play();
    }
    #endregion

    #region Set Car To Equip Or Show BuyPanel
    public void BuyCar()
    {

    }
    #endregion

    #region Variables
    public string name;
    /// <summary>
    /// Overwritten in Awake with the controller on the same GameObject, so any Inspector value is
    /// replaced.
    /// </summary>
    public RCC_CarControllerV3 theRCCV3;

    /// <summary>
    /// lastColor is the committed body colour; defaultColor is used and saved when nothing is
    /// stored.
    /// </summary>
    public Color lastColor, defaultColor;

    /// <summary>
    /// Committed _GlossOut value, restored by RemoveTempColorFromBody.
    /// </summary>
    public float lastMetalBody;

    public Color lastColorWindows, defaultColorWindows;

    /// <summary>
    /// The one preview colour shared by body, glass and all decal areas; each Apply method commits
    /// whatever it holds.
    /// </summary>
    private Color tempColor;

    /// <summary>
    /// Rebuilt by UpdateVehicleConfig from the upgradeLevels rows chosen by the four level fields.
    /// </summary>
    public carConfig currentLevel;
    public List<carConfig> upgradeLevels;

    /// <summary>
    /// configPlayerPref holds the packed digit int, the colour keys hold "#" hex strings, and
    /// bodyGlossPlayerPref holds a float written with ToString.
    /// </summary>
    public string configPlayerPref, bodyColorPlayerPref, bodyGlossPlayerPref, glassColorPlayerPref; //ppf = playerPref
    /// <summary>
    /// Decoded from configPlayerPref in Awake and each raised by one in the matching Upgrade
    /// method.
    /// </summary>
    public int levelAccel, levelTS, levelBrakes, levelNitro;
    /// <summary>
    /// Derived in UpdateVehicleConfig from currentLevel for display only.
    /// </summary>
    public float accelerationDisplay, topSpeedDisplay, brakesDisplay, nitroDisplay;

    /// <summary>
    /// Both materials are edited directly: bodyMat for colour and _GlossOut, and glassMat for the
    /// tint with its fixed alpha.
    /// </summary>
    public Material bodyMat, glassMat;

    [Header("For Rims")]
    public MyRims[] allRims;

    [Header("For Camera Views")]
    public Transform rimPosition;
    public Transform bonnetPosition, sidePanelPosition, trunkPosition, roofPosition;
    public Transform buyPosition;

    [Header("For Car Start")]
    public Animator[] allFlares;
    public AudioSource startSound;

    [Header("For Line Renderers")]
    public Transform bonnetLR;
    public Transform sidePanelLR, trunkLR, roofLR;
    #endregion
}
