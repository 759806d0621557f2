/*
 * Acts as a trap that tags its object "trap" and moves it to layer 2 (Unity's Ignore Raycast
 * layer) at Start, which makes CarPositionStatus treat it as a trap. blastOff hides the trap's
 * main parent and throws a physics box prefab in its place.
 */
using UnityEngine;

public class DeathTrap : MonoBehaviour
{
    public GameObject TrapMainParent;

    [Space]
    public GameObject blastBoxes_Prefab;

    Rigidbody rig;

    void Start()
    {
        gameObject.tag = "trap";
        gameObject.layer = 2;
    }

    void OnTriggerEnter(Collider other)
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
       
        }
    }

    public void blastOff()
    {
        print("Blast Trap");

        // The "Destroyed" rename is the only marker, so later calls do nothing once the trap has
        // been blasted.
        if (!TrapMainParent.name.Contains("Destroyed"))
        {
            TrapMainParent.SetActive(false);
            TrapMainParent.name = "DestroyedTrap";

            Rigidbody brokenBox = Instantiate(blastBoxes_Prefab, TrapMainParent.transform.position, Quaternion.identity).GetComponent<Rigidbody>();
            brokenBox.AddForce(Vector3.one * 500f, ForceMode.Impulse);
        }
    }
}
