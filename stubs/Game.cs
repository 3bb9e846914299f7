// Stand-in for the game's own classes that the mod patches and reads, which can't be had here. Its
// values are the stand-in's own, not the game's: legs are stiffer than arms.
using System;
using System.Runtime.CompilerServices;
using MoveClasses;
using PlayerHelpers;
using UnityEngine;

namespace MoveClasses
{
    // The fighter's joints, named as their GameObjects are.
    public enum JointType { HIP_JOINT_LEFT, HIP_JOINT_RIGHT, KNEE_LEFT, KNEE_RIGHT, ARM_LEFT, ARM_RIGHT }
}

namespace PlayerHelpers
{
    // NoInlining keeps every caller going through the method that Harmony patches.
    public static class PlayerJointHelpers
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetMaxJointSpringForJointType(JointType jointType, bool legacy) => jointType <= JointType.KNEE_RIGHT ? 1000f : 400f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetDamperMultiplierForJointType(JointType jointType, bool legacy) => 0.05f;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetMaxForceForJointType(JointType jointType, bool legacy) => GetMaxJointSpringForJointType(jointType, legacy) / 2f;
    }
}

public class StaminaManager : MonoBehaviour
{
    /// <summary>
    /// Gives each ConfigurableJoint under this fighter its drives, the joint type taken from the connected
    /// body's name. The spring is set before the damper multiplier is asked for.
    /// </summary>
    public void SetInitialStrengths()
    {
        foreach (var joint in FindObjectsOfType<ConfigurableJoint>())
        {
            var owner = joint.transform;
            while (owner != null && owner != transform) owner = owner.parent;
            if (owner == null) continue;

            var jointType = Enum.Parse<JointType>(joint.connectedBody.name);
            var drive = joint.angularXDrive;
            drive.positionSpring = PlayerJointHelpers.GetMaxJointSpringForJointType(jointType, false);
            joint.angularXDrive = joint.angularYZDrive = drive;
            drive.positionDamper = drive.positionSpring * PlayerJointHelpers.GetDamperMultiplierForJointType(jointType, false);
            drive.maximumForce = PlayerJointHelpers.GetMaxForceForJointType(jointType, false);
            joint.angularXDrive = joint.angularYZDrive = drive;
        }
    }
}

// Marks a weapon's body.
public class Weapon : MonoBehaviour { }
