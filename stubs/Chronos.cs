// Stand-in for the Chronos time-control package: a Timekeeper of named clocks, and a Timeline
// whose deltaTime follows its clock.
using System.Collections.Generic;
using UnityEngine;

namespace Chronos
{
    public class Clock
    {
        public float localTimeScale = 1;
    }

    public class Timekeeper : MonoBehaviour
    {
        public static Timekeeper instance;
        readonly Dictionary<string, Clock> clocks = new Dictionary<string, Clock>();

        void Awake() => instance = this;

        public Clock Clock(string key)
        {
            if (!clocks.TryGetValue(key, out var clock)) clocks[key] = clock = new Clock();
            return clock;
        }
    }

    public class Timeline : MonoBehaviour
    {
        public string clockKey;

        public float deltaTime => Time.deltaTime * Timekeeper.instance.Clock(clockKey).localTimeScale;
    }
}
