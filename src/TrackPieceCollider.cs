/*
 * Points a collider back at its owning TrackScript, which is found among its parents on editor
 * Reset.
 */
using UnityEngine;

public class TrackPieceCollider : MonoBehaviour
{
    public TrackScript owner;

    void Reset()
    {
        owner = GetComponentInParent<TrackScript>();
    }
}
