/*
 * Tests for the loaded plugin, run through the stubs' engine and settings window. Each test types
 * settings into the window, builds a fighter and calls SetInitialStrengths, then runs frames and
 * checks the joint drives, masses, window text or log that result. Set, Fight and Damp carry the
 * order these steps need. Settings and Harmony patches carry over between tests, so each test sets
 * every field it depends on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MoveClasses;
using PlayerHelpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The plugin is loaded once for the run, as BepInEx's loader does, since Harmony's patches are
// process-wide. Each test starts on a new scene and sets the window's fields it rests on.
public class ModTests
{
    static readonly JointSpringMod plugin = Program.LoadPlugin();

    /// <summary>
    /// The constructor runs before each test. Loading a scene removes earlier tests' fighters but
    /// keeps the plugin's object, since that object is marked DontDestroyOnLoad. The frame then
    /// draws the window, so GUI.Type can find its fields.
    /// </summary>
    public ModTests()
    {
        Assert.NotNull(plugin);
        SceneManager.LoadScene("Test");
        Engine.Frame(0f);
    }

    /// <summary>
    /// A typed value only reaches the setting when the next frame's TextField reads it, so the
    /// frame here is needed.
    /// </summary>
    static void Set(string field, string text)
    {
        Assert.True(GUI.Type(field, text));
        Engine.Frame(0f);
    }

    /// <summary>
    /// Returns the StaminaManager so a test can call SetInitialStrengths on it a second time.
    /// </summary>
    static StaminaManager Fight()
    {
        var stamina = Program.BuildFighter().GetComponent<StaminaManager>();
        stamina.SetInitialStrengths();
        return stamina;
    }

    // With damp_ratio 0.7 and MagAtMaxDamp 5, starts a fight, spins the bodies and runs the damping loop once.
    static void Damp(string legacyDamp, string legLegacyDamp, params (string body, Vector3 spin)[] spins)
    {
        Set("damp_ratio", "0.7");
        Set("MagAtMaxDamp", "5");
        Set("LegacyDamp_ratio", legacyDamp);
        Set("LegLegacyDampStr", legLegacyDamp);
        Fight();
        foreach (var (body, spin) in spins) Program.Body(body).angularVelocity = spin;
        // One interval's frame wakes the damping loop once. With spin (0,3,4), spin² is 25.
        Engine.Frame(ValtetiaPysicsModState.dampingInterval);
    }

    /// <summary>
    /// Single throws if a body has no pair or has more than one.
    /// </summary>
    static ConfigurableJoint Joint(string body) => ValtetiaFixedDamper.rigidJointSprPairs.Single(p => p.rigid.name == body).joint;

    static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // The finally block puts the console back even if the action throws.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Reads x and y from the window's first line, "title at x,y".
    /// </summary>
    static float[] WindowAt() => GUI.window.Split('\n')[0].Split(" at ")[1].Split(',').Select(float.Parse).ToArray();

    [Fact]
    public void LoadedPluginCapsTheGamesMaxForce()
    {
        Set("Max_degree", "10");
        // 1000 × 10 × 3.14 / 180 = 174.4, using KNEE_LEFT's spring of 1000.
        Assert.Equal(174.4f, PlayerJointHelpers.GetMaxForceForJointType(JointType.KNEE_LEFT, false), 1);
    }

    [Fact]
    public void ScanPairsEachBodyWithTheJointThatHoldsIt()
    {
        Program.BuildFighter();
        var hip = Program.Body("HIP");
        var between = new GameObject("Between");
        between.transform.parent = hip.transform;
        // The "Between" object has no Rigidbody, so Deep's joint is on HIP and not on its parent.
        var deep = Program.Held(hip, Program.Body("Deep", between.transform));
        var deepJoint = hip.GetComponents<ConfigurableJoint>().Last();
        deepJoint.angularXDrive = new JointDrive { positionSpring = 300f };

        // Calling the patched helper is what runs the joint scan.
        PlayerJointHelpers.GetDamperMultiplierForJointType(JointType.ARM_LEFT, false);

        var pairs = ValtetiaFixedDamper.rigidJointSprPairs;
        Assert.Equal(new[] { "HIP_JOINT_LEFT", "KNEE_LEFT", "ARM_LEFT", "HIP_JOINT_RIGHT", "KNEE_RIGHT", "ARM_RIGHT", "Deep" }, pairs.Select(p => p.rigid.name));
        // Each pair's joint is on the holding body. KNEE_LEFT's joint is on HIP_JOINT_LEFT.
        Assert.Same(Program.Body("HIP_JOINT_LEFT").gameObject, pairs[1].joint.gameObject);
        Assert.Equal((deep, deepJoint, 300f), pairs[6]);
    }

    [Fact]
    public void DampingLoopSetsDampersFromSpinAndSpring()
    {
        Damp("0.1", "0.04", ("KNEE_LEFT", new Vector3(0f, 3f, 4f)), ("ARM_LEFT", new Vector3(0f, 3f, 4f)));

        // 0.7 / 25 * 1000 + 0.1 * 1000 + 0.04 * 1000, and the arm's without the leg's share
        Assert.Equal(168f, Joint("KNEE_LEFT").angularXDrive.positionDamper, 3);
        Assert.Equal(168f, Joint("KNEE_LEFT").angularYZDrive.positionDamper, 3);
        // 0.7 / 25 × 400 + 0.1 × 400 = 11.2 + 40.
        Assert.Equal(51.2f, Joint("ARM_LEFT").angularYZDrive.positionDamper, 3);

        // A body destroyed since the scan is passed over, and the rest are still damped.
        var arm = Joint("ARM_LEFT");
        Object.Destroy(Program.Body("KNEE_LEFT").gameObject);
        Program.Body("ARM_LEFT").angularVelocity = new Vector3(0f, 6f, 8f);
        Engine.Frame(ValtetiaPysicsModState.dampingInterval);
        // Spin (0,6,8) gives spin² 100: 0.7 / 100 × 400 + 0.1 × 400 = 2.8 + 40 = 42.8.
        Assert.Equal(42.8f, arm.angularXDrive.positionDamper, 3);
    }

    [Fact]
    public void DampingFloorsRestingSpinQuartersForDoubleSpinAndKeepsTheSpring()
    {
        Damp("0", "0", ("ARM_LEFT", new Vector3(0f, 3f, 4f)), ("ARM_RIGHT", new Vector3(0f, 6f, 8f)));

        // 0.7 / 25 * 400, a quarter of that at twice the spin, and 0.7 / 5 * 1000 for the resting hip
        Assert.Equal(11.2f, Joint("ARM_LEFT").angularXDrive.positionDamper, 3);
        Assert.Equal(2.8f, Joint("ARM_RIGHT").angularXDrive.positionDamper, 3);
        // The hip rests at spin² 0 and is treated as 5, the MagAtMaxDamp value.
        Assert.Equal(140f, Joint("HIP_JOINT_LEFT").angularXDrive.positionDamper, 3);
        Assert.Equal(400f, Joint("ARM_RIGHT").angularXDrive.positionSpring);
    }

    [Fact]
    public void SetInitialStrengthsCapsEachJointsForce()
    {
        Set("Max_degree", "20");
        Fight();
        Assert.Equal(1000f * 20f * 3.14f / 180f, Joint("KNEE_RIGHT").angularXDrive.maximumForce, 3);
        Assert.Equal(400f * 20f * 3.14f / 180f, Joint("ARM_RIGHT").angularXDrive.maximumForce, 3);
    }

    [Fact]
    public void SetInitialStrengthsScalesMassesAndHoldsAFootBodyUnderEachKnee()
    {
        Set("Mass_scale", "1");
        Set("WeaponMassScaleStr", "1.8");
        Set("LegMassStr", "10");
        Fight().SetInitialStrengths();

        // The sword's mass of 2 times 1.8 gives 3.6.
        Assert.Equal(3.6f, Program.Body("Sword").mass, 3);
        var knee = Program.Body("KNEE_LEFT");
        var foot = knee.transform.Find("FootBallMesh").GetComponent<Rigidbody>();
        Assert.Equal(10f, foot.mass);
        Assert.Equal(RigidbodyInterpolation.Interpolate, foot.interpolation);
        Assert.Equal(CollisionDetectionMode.ContinuousDynamic, foot.collisionDetectionMode);
        Assert.Same(foot, Assert.Single(knee.GetComponents<FixedJoint>()).connectedBody);
    }

    [Fact]
    public void KneeWithoutFootIsWarnedAboutAndStillScaled()
    {
        Set("Mass_scale", "2");
        var fighter = new GameObject("Fighter");
        var knee = Program.Body("KNEE_LEFT", fighter.transform);

        // Output captures the warning that SetInitialStrengths prints.
        var log = Output(() => fighter.AddComponent<StaminaManager>().SetInitialStrengths());

        Assert.Contains("FootBallMesh not found as child of KNEE_LEFT", log);
        // The knee's mass of 1 times a Mass_scale of 2 gives 2, though no foot body was added.
        Assert.Equal(2f, knee.mass);
        Assert.Null(knee.GetComponent<FixedJoint>());
    }

    [Fact]
    public void WindowShowsItsFieldsAndTypedNumbersReachTheSettings()
    {
        Assert.StartsWith("Ratio Input at ", GUI.window);
        Assert.Contains("Mass_scale ", GUI.window);
        var made = Texture2D.made;
        var culture = CultureInfo.CurrentCulture;
        // A German culture writes decimals with a comma. The test expects "0.5" to still parse as
        // one half.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Set("damp_ratio", "0.5"); } finally { CultureInfo.CurrentCulture = culture; }
        // The texture count stays the same, so redrawing the window makes no new textures.
        Assert.Equal(made, Texture2D.made);
        Assert.Contains("damp_ratio: 0.5", GUI.window);
        Assert.Equal(0.5f, ValtetiaPysicsModState.damp_ratio);
    }

    [Fact]
    public void WindowKeepsTheSettingOnTextThatIsNoNumberAndMovesByItsTitleStrip()
    {
        Set("damp_ratio", "0.5");
        Set("damp_ratio", "abc");
        Assert.Equal(0.5f, ValtetiaPysicsModState.damp_ratio);

        var at = WindowAt();
        // The press at (150, 10) falls inside the window's drag strip.
        GUI.Drag(150f, 10f, 30f, 40f);
        Engine.Frame(0f);
        // The first frame moves the returned rect. The window text only shows the new place on the
        // second frame, because Window writes the rect it was given.
        Engine.Frame(0f);
        Assert.Equal(new[] { at[0] + 30f, at[1] + 40f }, WindowAt());
    }

    [Fact]
    public void SceneLoadEmptiesThePairsAndKeepsOneDampingLoop()
    {
        Fight();
        Assert.NotEmpty(ValtetiaFixedDamper.rigidJointSprPairs);

        SceneManager.LoadScene("Next");
        Assert.Empty(ValtetiaFixedDamper.rigidJointSprPairs);
        var log = Output(() => Engine.Frame(ValtetiaPysicsModState.dampingInterval));
        // A single matching line shows that one damping loop is still running after the load, not
        // none or two.
        Assert.Single(log.Split('\n'), line => line.Contains("rigidJointSprPairsがありません"));
    }
}
