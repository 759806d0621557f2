/*
 * After each collision, sets playingSound for one second; collisions during that second start
 * coroutines that end at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrashSoundEffect : MonoBehaviour
{
    bool playingSound;

    void Start()
    {
        playingSound = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        StartCoroutine(crashSoundController());
    }

    IEnumerator crashSoundController()
    {
        if(!playingSound)
        {
            playingSound = true;

            yield return new WaitForSeconds(1f);

            playingSound = false;
        }
    }
}
