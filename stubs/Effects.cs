// Stand-ins for the packages that only play or draw: the CinemaDirector cutscene (it runs for its
// duration, then fires the events a scene put on its timeline), the blur and blood image effects
// (renderer stand-ins that keep their settings) and the ragdoll helper.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public float duration;
        public UnityEvent timelineEnd;

        public void Play() => StartCoroutine(Run());

        IEnumerator Run()
        {
            yield return new WaitForSeconds(duration);
            timelineEnd.Invoke();
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}

public class CameraFilterPack_AAA_BloodOnScreen : MonoBehaviour
{
    public float Blood_On_Screen;
}

/// <summary>Ends the ragdoll after the delay: the animator takes the body again.</summary>
public class RagdollHelper : MonoBehaviour
{
    public void CallGetUp(float delay) => Invoke(nameof(GetUp), delay);

    void GetUp() => GetComponent<Animator>().enabled = true;
}
