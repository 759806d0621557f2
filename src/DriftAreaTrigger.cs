/*
 * Shows pre_DriftMat on a drift area's mesh until the player first stays inside its trigger, then
 * switches to post_DriftMat 0.35 s later. swapMaterial is never reset, so the switch happens only
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DriftAreaTrigger : MonoBehaviour
{
    public Material pre_DriftMat;
    public Material post_DriftMat;
    Material currentMat;

    bool swapMaterial;

    MeshRenderer driftMesh;

    void Start()
    {
        swapMaterial = false;

        driftMesh = GetComponent<MeshRenderer>();
        driftMesh.material = pre_DriftMat;
    }

    void OnTriggerStay(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            if(!swapMaterial)
            {
                swapMaterial = true;
                StartCoroutine(delayChangeMat());
            }
        }
    }

    IEnumerator delayChangeMat()
    {
        yield return new WaitForSeconds(0.35f);
        driftMesh.material = post_DriftMat;
    }
}
