using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one opponent car while it overlaps a trap collider and lets it go shortly after it leaves.
/// </summary>
public class OpponentTrapDetector : MonoBehaviour
{

    public TweenController.OppCar oppCarRef;
    bool isWaiting;
    bool inTriggerRange;
    public bool allowPrints;

    // Use this for initialization
    void Start()
    {
        isWaiting = false;
        inTriggerRange = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("trap"))
        {
            // OnTriggerStay fires every physics step, so this flag makes only the first step stop
            // the car.
            if (inTriggerRange)
                return;
            if (allowPrints)
                print("Triggered");
            // A trap whose parent's name contains "Car" stops the car with the extra true
            // argument. The collider must have a parent, or this line throws.
            if(other.transform.parent.name.Contains("Car"))
            TweenController.instance.stopOppMovement(oppCarRef, true);
            else
            TweenController.instance.stopOppMovement(oppCarRef);

            inTriggerRange = true;
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("trap"))
        {
            if (allowPrints)
                print("Exit");
            inTriggerRange = false;
            StartCoroutine(waitAndMove());
        }
    }

    IEnumerator waitAndMove()
    {
        yield return new WaitForSeconds(0.05f);
        // Resumes only if no trap was entered in the 0.05 s gap, so passing straight from one trap
        // into another keeps the car stopped.
        if (!inTriggerRange)
        {
            TweenController.instance.allowOppMove(oppCarRef);
        }
    }

    IEnumerator pauseOppMovement(float delay)
    {
        isWaiting = true;
        print("Wait Started");
        TweenController.instance.stopOppMovement(oppCarRef);
        yield return new WaitForSeconds(delay);
        TweenController.instance.allowOppMove(oppCarRef);
        isWaiting = false;
        print("Wait Stopped");

    }


}
