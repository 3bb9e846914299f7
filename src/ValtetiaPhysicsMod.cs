/*
 * Tunes a Unity ragdoll's joint physics through Harmony patches and an on-screen settings window.
 * A scan, run after each call of the game's damper-multiplier lookup, pairs each found Rigidbody
 * with the ConfigurableJoint above it that connects to it and keeps that joint's spring. A
 * coroutine then rewrites each paired joint's damper at a set interval, and the damper drops as
 * the body spins faster. The window parses its text fields on every GUI pass into the static
 * settings in ValtetiaPysicsModState, and the coroutine and patches read those settings. Other
 * patches cap joint force from the spring and a maximum angle, and after strengths are set they
 * rescale body masses and attach a foot body to each knee.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using MoveClasses;
using PlayerHelpers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// BepInEx loads this MonoBehaviour as the plugin, and it owns the settings window, the damping
/// coroutine and the scene-load reset.
/// </summary>
[BepInPlugin("jp.valtetia.brivaBex", "brivaBex", "1.0.0")]
public class JointSpringMod : BaseUnityPlugin
{
    /// <summary>
    /// Set in Awake so the static scan in ValtetiaFixedDamper can log through the plugin's logger;
    /// it is null before Awake runs.
    /// </summary>
    internal static ManualLogSource LoggerInstance;
    /// <summary>
    /// Working divisor of the latest damper calculation; only the coroutine writes and reads it.
    /// </summary>
    private float mag;
    /// <summary>
    /// Kept so a scene load can stop the running loop before starting a new one; without that, two
    /// loops would rewrite the same joints.
    /// </summary>
    private Coroutine dampingCoroutineInstance;
    /// <summary>
    /// Text-field contents: on the first window pass these defaults are parsed and overwrite the
    /// initial values in ValtetiaPysicsModState, so MagAtMaxDamp becomes 5 rather than 0.01 and
    /// WeaponMassScale becomes 1.8 rather than 0.
    /// </summary>
    private string sprRatioStr = "1";
    private string legRatioStr = "2.5";
    private string spineRatioStr = "1";
    private string armRatioStr = "1";
    private string handRatioStr = "1";
    private string dampRatioStr = "0.7";
    private string legacyDampRatioStr = "0";
    private string maxDegreeStr = "10";
    private string massScaleStr = "1";
    private string WeaponMassScaleStr = "1.8";
    /// <summary>
    /// NeckLegacyDampStr has no text field in the window, so the value parsed from it on each pass
    /// stays 1.
    /// </summary>
    private string NeckLegacyDampStr = "1";
    private string LegMassStr = "10";
    private string LegLegacyDampStr = "0.04";
    private string magAtMaxDampStr = "5";
    
    private string dampingIntervalStr = "0.1";
    /// <summary>
    /// Window position and size in screen pixels; GUI.Window hands back the dragged rect each pass,
    /// and the 480 height reaches past the last field at y 450.
    /// </summary>
    private Rect windowRect = new Rect(100, 100, 300, 480);
    private Texture2D bgTexture;

    void Awake()
    {
        LoggerInstance = Logger;
        // PatchAll applies the [HarmonyPatch] classes of this assembly, among them the three
        // postfix patches below.
        Harmony harmony = new Harmony("com.example.jointmod");
        harmony.PatchAll();
        Logger.LogInfo("JointSpringMod loaded");
        // Each scene load then empties the pairs and stored masses and restarts the coroutine.
        SceneManager.sceneLoaded += OnSceneLoaded;
        // coroutine開始
        dampingCoroutineInstance = StartCoroutine(DampingCoroutine());
    }
    /// <summary>
    /// Runs for the plugin's lifetime and wakes every dampingInterval seconds. Each paired joint
    /// gets damper = damp_ratio / mag * value, where mag is the body's squared angular speed but at
    /// least MagAtMaxDamp, so MagAtMaxDamp sets the largest damper. With damp_ratio 0.7, spring 100
    /// and MagAtMaxDamp 5, a body at squared speed 2 gets 0.7 / 5 * 100 = 14, and a body at squared
    /// speed 20 gets 3.5.
    /// </summary>
    IEnumerator DampingCoroutine()
    {
        while (true)
        {
            // An empty or null list only logs a warning, and the loop keeps waiting until a scan
            // fills it.
            if (ValtetiaFixedDamper.rigidJointSprPairs != null && ValtetiaFixedDamper.rigidJointSprPairs.Count > 0)
            {
                Debug.Log($"rigidJointSprPairs.Count:{ValtetiaFixedDamper.rigidJointSprPairs.Count}");
                // Every writer swaps in a new list and fills it within one call, and this loop
                // does not yield, so each pass goes through one complete list.
                foreach (var (rigid, joint, value) in ValtetiaFixedDamper.rigidJointSprPairs)
                {
                    // A body or joint destroyed since the last scan equals null, and using it would
                    // throw and end this loop.
                    if (rigid == null || joint == null) continue;
                    // angularVelocity is in radians per second and is squared here, so above the
                    // floor doubling the spin divides the damper by four.
                    mag = Mathf.Max(rigid.angularVelocity.sqrMagnitude, ValtetiaPysicsModState.MagAtMaxDamp);

                    // JointDrive is a struct, so these are copies; only the assignments at the end
                    // of the pass apply the new dampers to the joint.
                    JointDrive xDrive = joint.angularXDrive;
                    JointDrive yzDrive = joint.angularYZDrive;

                    // Both drives get the same damper, and whatever positionDamper the joint had
                    // before is replaced, not added to.
                    xDrive.positionDamper = ValtetiaPysicsModState.damp_ratio / mag * value;
                    yzDrive.positionDamper = ValtetiaPysicsModState.damp_ratio / mag * value;

                    // Exact names of the knee and hip bodies only; they get LegLegacyDamp times
                    // the spring on top, for example 0.04 * 100 = 4 more with the window defaults.
                    if (rigid.name == "KNEE_RIGHT" ||
                        rigid.name == "KNEE_LEFT" ||
                        rigid.name == "HIP_JOINT_RIGHT" ||
                        rigid.name == "HIP_JOINT_LEFT")
                    {
                        xDrive.positionDamper += ValtetiaPysicsModState.LegLegacyDamp * value;
                        yzDrive.positionDamper += ValtetiaPysicsModState.LegLegacyDamp * value;
                    }

                    // LegacyDamp adds a share of the spring that does not depend on speed to every
                    // joint; at the window default 0 it adds nothing.
                    xDrive.positionDamper += ValtetiaPysicsModState.LegacyDamp * value;
                    yzDrive.positionDamper += ValtetiaPysicsModState.LegacyDamp * value;

                    joint.angularXDrive = xDrive;
                    joint.angularYZDrive = yzDrive;
                }
            }
            else
            {
                Debug.LogWarning("rigidJointSprPairsがありません");
            }
            
            // The interval is read again on each pass, so a change made in the window applies once
            // the current wait ends.
            yield return new WaitForSeconds(ValtetiaPysicsModState.dampingInterval);
        }
    }
    /// <summary>
    /// Unity calls OnGUI for each GUI event, so the window is drawn and its fields parsed several
    /// times a frame.
    /// </summary>
    void OnGUI()
    {
        // ウィンドウの表示
        windowRect = GUI.Window(0, windowRect, DrawWindowContents, "Ratio Input");
    }
    /// <summary>
    /// Draws the fields and copies every value that parses into ValtetiaPysicsModState on each
    /// call. A text that does not parse, such as an empty field or a lone minus sign, leaves the
    /// last good value in place. Each TextField is capped at 10 characters.
    /// </summary>
    void DrawWindowContents(int windowID)
    {
        // 背景
        GUIStyle bgStyle = new GUIStyle(GUI.skin.box);
        // The texture is made once: one made every pass would never be destroyed.
        if (bgTexture == null) bgTexture = MakeTex(1, 1, new Color(0f, 0f, 0f, 0.6f));
        bgStyle.normal.background = bgTexture;
        // The box starts below the 20-pixel title strip, the same strip DragWindow uses for
        // dragging.
        GUI.Box(new Rect(0, 20, windowRect.width, windowRect.height - 20), GUIContent.none, bgStyle);

        // テキストボックス
        GUI.Label(new Rect(10, 30, 100, 20), "Spr_ratio:");
        sprRatioStr = GUI.TextField(new Rect(110, 30, 100, 20), sprRatioStr, 10);
        GUI.Label(new Rect(10, 60, 100, 20), "damp_ratio:");
        dampRatioStr = GUI.TextField(new Rect(110, 60, 100, 20), dampRatioStr, 10);
        GUI.Label(new Rect(10, 90, 100, 20), "Max_degree:");
        maxDegreeStr = GUI.TextField(new Rect(110, 90, 100, 20), maxDegreeStr, 10);
        GUI.Label(new Rect(10, 120, 100, 20), "Mass_scale");
        massScaleStr = GUI.TextField(new Rect(110, 120, 100, 20), massScaleStr, 10);
        GUI.Label(new Rect(10, 150, 100, 20), "Leg_ratio:");
        legRatioStr = GUI.TextField(new Rect(110, 150, 100, 20), legRatioStr, 10);
        GUI.Label(new Rect(10, 180, 100, 20), "Spine_ratio:");
        spineRatioStr = GUI.TextField(new Rect(110, 180, 100, 20), spineRatioStr, 10);
        GUI.Label(new Rect(10, 210, 100, 20), "Arm_ratio:");
        armRatioStr = GUI.TextField(new Rect(110, 210, 100, 20), armRatioStr, 10);
        GUI.Label(new Rect(10, 240, 100, 20), "Hand_ratio:");
        handRatioStr = GUI.TextField(new Rect(110, 240, 100, 20), handRatioStr, 10);
        GUI.Label(new Rect(10, 270, 100, 20), "MagAtMaxDamp:");
        magAtMaxDampStr = GUI.TextField(new Rect(110, 270, 100, 20), magAtMaxDampStr, 10);
        GUI.Label(new Rect(10, 300, 100, 20), "LegacyDamp_ratio:");
        legacyDampRatioStr = GUI.TextField(new Rect(110, 300, 100, 20), legacyDampRatioStr, 10);
        GUI.Label(new Rect(10, 330, 100, 20), "WeaponMassScaleStr:");
        WeaponMassScaleStr = GUI.TextField(new Rect(110, 330, 100, 20), WeaponMassScaleStr, 10);
        GUI.Label(new Rect(10, 390, 100, 20), "LegMassStr:");
        LegMassStr = GUI.TextField(new Rect(110, 390, 100, 20), LegMassStr, 10);
        GUI.Label(new Rect(10, 420, 100, 20), "LegLegacyDampStr:");
        LegLegacyDampStr = GUI.TextField(new Rect(110, 420, 100, 20), LegLegacyDampStr, 10);
        GUI.Label(new Rect(10, 450, 100, 20), "dampingIntervalStr:");
        dampingIntervalStr = GUI.TextField(new Rect(110, 450, 100, 20), dampingIntervalStr, 10);
        // 入力値をsettingsに反映
        // The texts are read with a point for the decimal mark, as the defaults are written, whatever the locale.
        if (float.TryParse(sprRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var sprRatio)) ValtetiaPysicsModState.Spr_ratio = sprRatio;
        if (float.TryParse(dampRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var dampRatio)) ValtetiaPysicsModState.damp_ratio = dampRatio;
        if (float.TryParse(maxDegreeStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var maxDegree)) ValtetiaPysicsModState.M_degree = maxDegree;
        if (float.TryParse(massScaleStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var massScale)) ValtetiaPysicsModState.mass_scale = massScale;
        if (float.TryParse(legRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var legRatio)) ValtetiaPysicsModState.Leg_ratio = legRatio;
        if (float.TryParse(spineRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var spineRatio)) ValtetiaPysicsModState.Spine_ratio = spineRatio;
        if (float.TryParse(armRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var armRatio)) ValtetiaPysicsModState.Arm_ratio = armRatio;
        if (float.TryParse(handRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var handRatio)) ValtetiaPysicsModState.Hand_ratio = handRatio;
        // MagAtMaxDamp is the floor of the divisor in DampingCoroutine, so 0 or a negative value
        // is refused; with 0, a still body would give damp_ratio / 0.
        if (float.TryParse(magAtMaxDampStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var magAtMaxDamp) && magAtMaxDamp > 0) ValtetiaPysicsModState.MagAtMaxDamp = magAtMaxDamp;
        if (float.TryParse(legacyDampRatioStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var legacyDampRatio)) ValtetiaPysicsModState.LegacyDamp = legacyDampRatio;
        if (float.TryParse(WeaponMassScaleStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var weaponMassScale)) ValtetiaPysicsModState.WeaponMassScale = weaponMassScale;
        if (float.TryParse(NeckLegacyDampStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var neckLegacyDamp)) ValtetiaPysicsModState.NeckLegacyDamp = neckLegacyDamp;
        if (float.TryParse(LegMassStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var legMass)) ValtetiaPysicsModState.LegMass = legMass;
        if (float.TryParse(LegLegacyDampStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var legLegacyDamp)) ValtetiaPysicsModState.LegLegacyDamp = legLegacyDamp;
        if (float.TryParse(dampingIntervalStr, NumberStyles.Float, CultureInfo.InvariantCulture, out var dampingInterval)) ValtetiaPysicsModState.dampingInterval = dampingInterval;
        // ウィンドウドラッグによる移動
        GUI.DragWindow(new Rect(0, 0, windowRect.width, 20));
    }
    // シンプルな色付きテクスチャを作るユーティリティ
    Texture2D MakeTex(int width, int height, Color col)
    {
        // Fills every pixel with one colour; Apply uploads the set pixels to the GPU so the
        // texture draws with them.
        Color[] pix = new Color[width * height];
        for (int i = 0; i < pix.Length; i++)
            pix[i] = col;
        
        var result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();
        return result;
    }
    /// <summary>
    /// A null list stays null, and any other list is swapped for an empty one, so the coroutine
    /// idles with a warning until the next scan. Restarting the coroutine also restarts its wait.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (ValtetiaFixedDamper.rigidJointSprPairs != null)
        {
            ValtetiaFixedDamper.rigidJointSprPairs = new List<(Rigidbody, ConfigurableJoint, float)>();
        }
        // The unloaded scene's bodies are gone, so their base masses are dropped.
        Patch_MassScale.baseMasses.Clear();
        // 古いCoroutineを止める
        if (dampingCoroutineInstance != null)
        {
            StopCoroutine(dampingCoroutineInstance);
        }

        // 新しいCoroutineを開始
        dampingCoroutineInstance = StartCoroutine(DampingCoroutine());
    }
    
}

/// <summary>
/// Holds the body-joint pairs that DampingCoroutine damps, and a full scan of the scene rebuilds
/// them.
/// </summary>
public static class ValtetiaFixedDamper
{
    /// <summary>
    /// value is the joint's angularXDrive.positionSpring at scan time. The coroutine scales every
    /// damper from it, so a spring changed later is not seen until the next scan.
    /// </summary>
    public static List<(Rigidbody rigid, ConfigurableJoint joint, float value)> rigidJointSprPairs = new List<(Rigidbody, ConfigurableJoint, float)>();

    
    /// <summary>
    /// Called from the postfix on GetDamperMultiplierForJointType, so each call of that method
    /// rescans all loaded Rigidbodies and replaces the list; FindObjectsOfType skips inactive
    /// objects.
    /// </summary>
    public static void FindAllConnectedRigidbodies()
    {
        var rigidbodies = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
        JointSpringMod.LoggerInstance.LogInfo($"rigidbody count: {rigidbodies.Length}");
        rigidJointSprPairs = new List<(Rigidbody, ConfigurableJoint, float)>();

        foreach (var rigidbody in rigidbodies)
        {
            JointSpringMod.LoggerInstance.LogInfo($"Checking rigidbody: {rigidbody}");
            var joint = FindJointInParents(rigidbody.transform, rigidbody);
            JointSpringMod.LoggerInstance.LogInfo($"Found joint: {joint}");
            // A body with no joint connected to it anywhere up its hierarchy gets no entry.
            if (joint != null)
            {
                rigidJointSprPairs.Add((rigidbody, joint, joint.angularXDrive.positionSpring));
                JointSpringMod.LoggerInstance.LogInfo($"Added: {rigidbody.gameObject.name} {joint.angularXDrive.positionSpring}");
            }
        }

        if (rigidJointSprPairs.Count > 0)
        {
            JointSpringMod.LoggerInstance.LogInfo($": ConfigurableJointを持つRigidbodyが {rigidJointSprPairs.Count} 個見つかりました。");
        }
        else
        {
            JointSpringMod.LoggerInstance.LogWarning($": ConfigurableJointを持つRigidbodyが見つかりませんでした。");
        }
    }

    /// <summary>
    /// Walks from the body's own transform up to the root and checks every ConfigurableJoint on
    /// each level. It returns the first joint whose connectedBody is the target, so the nearest
    /// match wins, and null means none was found.
    /// </summary>
    private static ConfigurableJoint FindJointInParents(Transform current, Rigidbody target)
    {
        while (current != null)
        {
            var joints = current.GetComponents<ConfigurableJoint>();
            foreach (var joint in joints)
            {
                if (joint.connectedBody == target)
                {
                    return joint;
                }
            }
            current = current.parent;
        }
        return null;
    }
}


/// <summary>
/// Users read each field again on every use, so a change takes effect at the next damping pass,
/// SetInitialStrengths call or max-force lookup.
/// </summary>
public static class ValtetiaPysicsModState
{
    // English: Spring ratio
    // Japanese: 剛性比率
    public static float Spr_ratio = 1f;

    // English: Damping ratio
    // Japanese: 減衰比率
    public static float damp_ratio = 1f;

    // English: Max degree
    // Japanese: 最大角度
    public static float M_degree = 180f;

    // English: Mass scale
    // Japanese: 質量スケール
    public static float mass_scale = 1f;
    
    // English: Weapon mass scale
    // Japanese: 武器の質量スケール
    public static float WeaponMassScale = 0f;
    
    
    // English: Leg ratio
    // Japanese: 足の比率
    public static float Leg_ratio = 1f;

    // English: Spine ratio
    // Japanese: 背骨の比率
    public static float Spine_ratio = 1f;

    // English: Arm ratio
    // Japanese: 腕の比率
    public static float Arm_ratio = 1f;

    // English: Hand ratio
    // Japanese: 手の比率
    public static float Hand_ratio = 1f;
    
    
    // English: Magnitude at maximum damping
    // Japanese: 最大減衰時の値
    public static float MagAtMaxDamp = 0.01f;
    
    
    // English: Legacy damping ratio
    // Japanese: 古い減衰ratio
    public static float LegacyDamp = 0f;
    
    
    // English: Neck legacy damping ratio
    // Japanese: 首の古い減衰ratio
    public static float NeckLegacyDamp = 1f;
    
    // English: leg Mass
    // Japanese: 足の質量
    public static float LegMass = 10f;
    
    // English: leg legacy damping ratio
    // Japanese: 足の古い減衰ratio
    public static float LegLegacyDamp = 0.3f;
    
    
    // English: Damping interval
    // Japanese: 減衰の間隔
    public static float dampingInterval = 0.1f;

}


/// <summary>
/// The postfix leaves the multiplier unchanged and uses the call only to trigger a rescan, so the
/// pairs and springs are refreshed after each such lookup.
/// </summary>
[HarmonyPatch(typeof(PlayerJointHelpers), "GetDamperMultiplierForJointType")]
public static class JointDamperPatch
{
    static void Postfix(JointType jointType, bool legacy, ref float __result)
    {
        ValtetiaFixedDamper.FindAllConnectedRigidbodies();
    }
}

[HarmonyPatch(typeof(PlayerJointHelpers), "GetMaxForceForJointType")]
public static class JointMaxPatch
{
    static void Postfix(JointType jointType, bool legacy, ref float __result)
    {
        float springforce = PlayerJointHelpers.GetMaxJointSpringForJointType(jointType, legacy);
        // Replaces the game's max force with the joint type's spring times M_degree in radians,
        // using 3.14 for pi: spring 1000 and M_degree 10 give 1000 * 10 * 3.14 / 180 ≈ 174.4. The
        // game's own result is discarded.
        __result = springforce * ValtetiaPysicsModState.M_degree * 3.14f / 180f;
    }
}

/// <summary>
/// Its postfix changes every loaded body, not only those of the StaminaManager that was called.
/// </summary>
[HarmonyPatch(typeof(StaminaManager), "SetInitialStrengths")]
public class Patch_MassScale
{
    // Each body's mass before the first scaling, emptied on a scene load.
    internal static readonly Dictionary<Rigidbody, float> baseMasses = new Dictionary<Rigidbody, float>();

    /// <summary>
    /// Each call of SetInitialStrengths scales every body's mass from its mass before the first call,
    /// so calls do not compound. A weapon gets both factors: mass 2 with WeaponMassScale 1.8 and
    /// mass_scale 1 becomes 3.6.
    /// </summary>
    static void Postfix(StaminaManager __instance)
    {
        Debug.Log("SetInitialStrengths() が実行されました。質量を変更します（MOD）");

        // シーン内のすべてのRigidbodyを取得
        var allRigidbodies = UnityEngine.Object.FindObjectsOfType<Rigidbody>();
        foreach (var rb in allRigidbodies)
        {
            // The first time a body is seen, its current mass is stored; later calls start from
            // that stored value.
            if (!baseMasses.TryGetValue(rb, out var baseMass)) baseMasses[rb] = baseMass = rb.mass;
            rb.mass = baseMass;
            // 武器ならmassをWeaponMassScale倍にする
            var weapon = rb.GetComponent<Weapon>();
            if (weapon != null)
            {
                rb.mass *= ValtetiaPysicsModState.WeaponMassScale;
            }
            
            
            // 質量をmass_scale倍にする
            rb.mass *= ValtetiaPysicsModState.mass_scale;
            // 足のLowerRigidbodyにくっついてるFootBallMeshがあれば、
            // その調整をする
            if (rb != null && rb.name.Contains("KNEE"))
            {
                // LowerがいずれもKNEE_LEFTまたはKNEE_RIGHTの名前を持っていることを前提としている
                var footMeshTransform = rb.transform.Find("FootBallMesh");
                // continue skips only the foot setup for this knee, because its mass has already
                // been scaled above.
                if (footMeshTransform == null)
                {
                    Debug.LogWarning("FootBallMesh not found as child of " + rb.name);
                    continue;
                }

                var footMesh = footMeshTransform.gameObject;

                // Rigidbodyを取得または追加
                var footRb = footMesh.GetComponent<Rigidbody>();
                // The Rigidbody is added only the first time; a later call reuses it and sets its
                // mass and modes again.
                if (footRb == null)
                {
                    footRb = footMesh.AddComponent<Rigidbody>();
                }

                // 物理挙動設定
                footRb.mass = ValtetiaPysicsModState.LegMass; // 足の質量
                // Interpolation smooths the foot's drawn motion between physics steps, and
                // continuous dynamic collision checks its path between steps so a fast foot does
                // not pass through colliders.
                footRb.interpolation = RigidbodyInterpolation.Interpolate;
                footRb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                
                // KNEEに直接固定（FixedJoint）
                var fixedJoint = rb.GetComponent<FixedJoint>();
                if (fixedJoint == null)
                {
                    fixedJoint = rb.gameObject.AddComponent<FixedJoint>();
                }
                // The foot stays a separately simulated child body, and this joint is what holds
                // it to the knee. A later call reuses the knee's FixedJoint.
                fixedJoint.connectedBody = footRb;
                Debug.Log("FootBallMesh attached to " + rb.name + " with FixedJoint.");
            }
        }
    }
}
