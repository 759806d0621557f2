/*
 * Raises trapCrossed the first time a collider tagged Player enters or stays in this trigger;
 * isTriggered stops it firing again for the life of the component.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TrapCrossedScript : MonoBehaviour {

    bool isTriggered;

    /// <summary>
    /// The empty default delegate means invoking the event works with no subscribers.
    /// </summary>
    public event Action trapCrossed = delegate { };

    void Start () {
        isTriggered = false;
    }

    void OnTriggerEnter (Collider other) {
        if (other.CompareTag ("Player")) {
            if (isTriggered)
                return;
            isTriggered = true;
            trapCrossed ();
        }
    }
    void OnTriggerStay (Collider other) {
        if (other.CompareTag ("Player")) {
            if (isTriggered)
                return;
            isTriggered = true;
            trapCrossed ();
        }
    }
}
