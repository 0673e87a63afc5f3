/*
 * Scales the start size of the particle system beside it by the given factor (the character's
 * display scale), from the size it has when called.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public void SetStartSize(float _scale)
    {
        ParticleSystem particle = GetComponent<ParticleSystem>();
        particle.startSize = particle.startSize * _scale;
    }
}
