// The start: plays BepInEx's loader and the game around the mod, on the stand-ins in stubs/.
// dotnet run --project example -- [Name=value ...], Name being a field's label in the settings window.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        LoadPlugin();

        // The game's part: a fighter, as its prefab would be, and a frame that draws the settings window.
        var fighter = BuildFighter();
        Engine.Frame(0f);
        Console.WriteLine("== Settings window ==\n" + GUI.window);
        foreach (var arg in args)
        {
            var parts = arg.Split('=', 2);
            if (parts.Length < 2 || !GUI.Type(parts[0], parts[1]))
            {
                Console.Error.WriteLine($"No field labelled {parts[0]} in the settings window");
                return 1;
            }
        }
        Engine.Frame(0f);
        Console.WriteLine("== Settings ==");
        foreach (var field in typeof(ValtetiaPysicsModState).GetFields()) Console.WriteLine($"{field.Name} = {field.GetValue(null)}");

        Console.WriteLine("== The fight starts: SetInitialStrengths ==");
        fighter.GetComponent<StaminaManager>().SetInitialStrengths();
        Console.WriteLine("== Joint scan ==");
        foreach (var (rigid, joint, value) in ValtetiaFixedDamper.rigidJointSprPairs) Console.WriteLine($"{rigid.name}: spring {value}");
        Console.WriteLine("== Joint force cap ==");
        foreach (var joint in Object.FindObjectsOfType<ConfigurableJoint>()) Console.WriteLine($"{joint.connectedBody.name}: maximumForce {joint.angularXDrive.maximumForce}");
        Console.WriteLine("== Masses ==");
        foreach (var body in Object.FindObjectsOfType<Rigidbody>())
        {
            var held = string.Concat(body.GetComponents<FixedJoint>().Select(j => $", FixedJoint to {j.connectedBody.name}"));
            Console.WriteLine($"{body.transform.parent.name}/{body.name}: mass {body.mass}{held}");
        }

        Console.WriteLine("== Damping loop ==");
        Body("HIP_JOINT_LEFT").angularVelocity = new Vector3(0f, 0f, 0f);
        Body("KNEE_LEFT").angularVelocity = new Vector3(1f, 2f, 2f);
        Body("ARM_LEFT").angularVelocity = new Vector3(0f, 8f, 6f);
        Engine.Frame(ValtetiaPysicsModState.dampingInterval);
        foreach (var (rigid, joint, value) in ValtetiaFixedDamper.rigidJointSprPairs)
        {
            Console.WriteLine($"{rigid.name}: spin² {rigid.angularVelocity.sqrMagnitude}, damper x {joint.angularXDrive.positionDamper}, yz {joint.angularYZDrive.positionDamper}");
        }

        Console.WriteLine("== Scene load ==");
        SceneManager.LoadScene("Arena2");
        Console.WriteLine($"pairs after load: {ValtetiaFixedDamper.rigidJointSprPairs.Count}");
        Engine.Frame(ValtetiaPysicsModState.dampingInterval);
        Engine.Frame(ValtetiaPysicsModState.dampingInterval);
        return 0;
    }

    // BepInEx's part: its manager object, kept across scenes, loads the plugin.
    public static JointSpringMod LoadPlugin()
    {
        var manager = new GameObject("BepInEx_Manager");
        Object.DontDestroyOnLoad(manager);
        return manager.AddComponent<JointSpringMod>();
    }

    /// <summary>
    /// A fighter: HIP holds both hip joints and both arms, each hip joint holds its knee, each knee has a
    /// FootBallMesh child without a body, and the right arm carries a sword. Each joint is a
    /// ConfigurableJoint on the holding body whose connectedBody is the held one.
    /// </summary>
    public static GameObject BuildFighter()
    {
        var fighter = new GameObject("Fighter");
        fighter.AddComponent<StaminaManager>();
        var hip = Body("HIP", fighter.transform);
        foreach (var side in new[] { "LEFT", "RIGHT" })
        {
            var hipJoint = Held(hip, Body("HIP_JOINT_" + side, hip.transform));
            var knee = Held(hipJoint, Body("KNEE_" + side, hipJoint.transform));
            new GameObject("FootBallMesh").transform.parent = knee.transform;
            Held(hip, Body("ARM_" + side, hip.transform));
        }
        Body("Sword", Body("ARM_RIGHT").transform, 2f).gameObject.AddComponent<Weapon>();
        return fighter;
    }

    public static Rigidbody Body(string name, Transform parent, float mass = 1f)
    {
        var body = new GameObject(name).AddComponent<Rigidbody>();
        body.transform.parent = parent;
        body.mass = mass;
        return body;
    }

    public static Rigidbody Body(string name) => Object.FindObjectsOfType<Rigidbody>().First(b => b.name == name);

    public static Rigidbody Held(Rigidbody holder, Rigidbody body)
    {
        holder.gameObject.AddComponent<ConfigurableJoint>().connectedBody = body;
        return body;
    }
}
