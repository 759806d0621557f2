/*
 * Holds the finish-line parking points in order. CarPositionStatus uses the entry at rank minus
 * one, or the last entry when the rank is higher.
 */
using UnityEngine;

public class FinishPointScript : MonoBehaviour
{
    public Transform[] endPoints;
}
