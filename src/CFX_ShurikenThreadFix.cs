using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    ParticleSystem[] systems; //FIX: remember all child systems, because later we wont find any (they will be deactivated)

    void OnEnable()
    {
        //FIX: remember all child systems, because later we wont find any (they will be deactivated)
        systems = GetComponentsInChildren<ParticleSystem>();

        //Disable them now and enable next frame
        foreach (ParticleSystem s in systems) {
            s.enableEmission = false;
        }
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame()
    {
        // Resumes next frame; uses the systems cached in OnEnable, since inactive children would
        // not be found by then.
        yield return null;

        //Enable Emission and Restart all child systems
        foreach (ParticleSystem ps in systems)
        {
            ps.enableEmission = true;
            ps.Play(true);
        }
    }
}
