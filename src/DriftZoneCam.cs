/*
 * Holds a camera point transform for a drift zone.
 */
using UnityEngine;

public class DriftZoneCam : MonoBehaviour
{
    public Transform camPoint;
}
