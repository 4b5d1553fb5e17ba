/*
 * Drives a jet particle effect from jump events. Energy pickups and unlimited jumps start a
 * short-lifetime flame, and a jump switches to a long lifetime. Half a second after a jump the
 * effect stops, unless the character still has a stored jump or unlimited jumps.
 */
using System.Collections;
using System.Collections.Generic;
using Quest1.Character;
using UnityEngine;

public class RocketJump : MonoBehaviour
{
    private ParticleSystem particleSystem;
    private float startJump;
    private float smallLifetime = 0.05f;
    private float bigLifetime = 0.2f;

    void Start()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
        CommonEvents.Jump += JumpHandler;
        CommonEvents.GetJumpEnergy += JumpEnergyHandler;
        CommonEvents.UnlimJump += UnlimJumpHandler;
        // Applies the unlimited-jump effect at start when infinite jumps are already owned, not
        // only when the event fires.
        if (AssetManager.HasInfiniteJumps())
        {
            UnlimJumpHandler();
        }
    }

    private void UnlimJumpHandler()
    {
        particleSystem.Play();
        particleSystem.startLifetime = smallLifetime;
    }

    private void OnDestroy()
    {
        CommonEvents.Jump -= JumpHandler;
        CommonEvents.GetJumpEnergy -= JumpEnergyHandler;
        CommonEvents.UnlimJump -= UnlimJumpHandler;
    }

    private void JumpEnergyHandler(int e)
    {
        particleSystem.Play();
        particleSystem.startLifetime = smallLifetime;
    }

    private void JumpHandler()
    {
        // Each jump starts its own coroutine, so overlapping jumps each run their own 0.5 s check.
        particleSystem.startLifetime = bigLifetime;
        startJump = Time.timeSinceLevelLoad;
        StartCoroutine(AfterJumpFire());
    }

    private IEnumerator AfterJumpFire()
    {
        while (true)
        {
            if (Time.timeSinceLevelLoad > startJump + 0.5f)
            {
                // The effect keeps playing, with the long lifetime set by the jump, when either
                // condition holds.
                if (!CharacterJumpEnergieTrigger.HasJump && !CharacterMotions.UnlimJump)
                {
                    particleSystem.Stop();
                }
                yield break;
            }

            yield return null;
        }
    }
}
