/*
 * Removes a scenery segment once its end passes the camera, and raises its decoration holder as
 * the camera approaches the segment's start.
 */
using UnityEngine;

public class TrackSegment : MonoBehaviour
{
    public Transform startPoint;
    public Transform endPoint;
    public Transform detailHolder;
    bool detailsRisen;
    public float detailMinHeight = -7;
    public float farDistance = 180;
    public float nearDistance = 110;

    private void LateUpdate()
    {
        if (endPoint)
        {
            if (endPoint.position.z < The.gameCamera.transform.position.z)
            {
                Destroy(this.gameObject);
            }
        }

        // Details stay hidden until the camera is within 180 units of the start. They then move
        // until 110 units, where they stay fixed.
        if (startPoint && detailHolder && !detailsRisen)
        {
            float farZ = startPoint.position.z - farDistance;
            float nearZ = startPoint.position.z - nearDistance;

            float currentZ = The.gameCamera.transform.position.z;
            if (farZ < currentZ)
            {
                // d falls from 1 at 180 units out to 0 at 110 units out; a camera 145 units out
                // gives 0.5. The offset is the curve value at d times -7, applied on local z.
                float d = Mathf.InverseLerp(nearZ, farZ, currentZ);
                float newHeight = The.generateTrack.objectAppearCurve.Evaluate(d) * detailMinHeight;


                detailHolder.localPosition = new Vector3(0, 0, newHeight);

                detailHolder.gameObject.SetActive(true);

                // Once the details have fully risen, the renderers are marked static and this
                // block never runs again.
                if (d <= 0)
                {
                    detailsRisen = true;
                    MeshRenderer[] rends = transform.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer rend in rends)
                    {
                        rend.gameObject.isStatic = true;
                    }
                }
            }
            else
                detailHolder.gameObject.SetActive(false);
        }
    }
}
