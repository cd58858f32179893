// Stand-in for the Unity engine's runtime services: time, log, PlayerPrefs, application, quality,
// audio, materials, the Animator, yield instructions, attributes and (drawing nothing) Gizmos.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Unlike Unity, where time and deltaTime are read-only, all three are plain fields here
        /// that the host sets.
        /// </summary>
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Settable here, as a device's network would change it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var value) ? value : Color.black;
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>Keeps its parameters and IK goals; it plays no animation.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Vector3[] ikPositions = new Vector3[4];
        readonly Quaternion[] ikRotations = new Quaternion[4];
        readonly float[] ikPositionWeights = new float[4], ikRotationWeights = new float[4];

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays true until set again, since nothing here plays a transition that would
        /// reset it as Unity does.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && (bool)value;
        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[(int)goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions[(int)goal];
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[(int)goal] = goalRotation;
        public Quaternion GetIKRotation(AvatarIKGoal goal) => ikRotations[(int)goal];
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeights[(int)goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikPositionWeights[(int)goal];
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeights[(int)goal] = value;
        public float GetIKRotationWeight(AvatarIKGoal goal) => ikRotationWeights[(int)goal];
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal Action build;
        internal int buildIndex;
        internal LoadSceneMode mode;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>Editor drawing: a renderer stand-in that draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
