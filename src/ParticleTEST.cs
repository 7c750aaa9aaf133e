/*
 * Turns ParticleObject on and restarts every listed particle system from the start (Stop with
 * children, then Play), or turns ParticleObject off.
 */
using UnityEngine;

public class ParticleTEST : MonoBehaviour {

    public GameObject ParticleObject;
    public ParticleSystem[] pParticles;

    void ParticlePlay()
    {
        ParticleObject.SetActive(true);
        for (int i = 0; i < pParticles.Length; i++)
        {
            pParticles[i].Stop(true);
            pParticles[i].Play();
        }
    }

    void ParticleOff()
    {
        ParticleObject.SetActive(false);
    }
}
