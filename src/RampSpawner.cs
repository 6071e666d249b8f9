/*
 * A placeholder that on Awake replaces itself with a small or big jump ramp from the track
 * generator. The ramp keeps the placeholder's position, rotation, scale and parent, and its push
 * is scaled by power. Long spawns nothing, and the spawner object is destroyed either way.
 */
using UnityEngine;

public class RampSpawner : MonoBehaviour
{
    public Type type;
    public float power = 1;

    private void Awake()
    {
        JumpRamp prefab = null;

        switch (type)
        {
            case Type.Small:
                prefab = The.generateTrack.smallRampPrefab;
                break;
            case Type.Big:
                prefab = The.generateTrack.bigRampPrefab;
                break;
            case Type.Long:
                break;
        }

        if (prefab != null)
        {
            var jr = Instantiate(prefab, transform.position, transform.rotation);
            // Multiplies the prefab's own push, e.g. a prefab push of 2 with power 1.5 gives 3.
            jr.pushMultiplier *= power;
            // The ramp is deactivated while it is rescaled and reparented and activated
            // afterwards, so anything run on enable sees the final scale and parent.
            jr.gameObject.SetActive(false);
            jr.transform.localScale = transform.localScale;
            jr.transform.SetParent(transform.parent);
            jr.gameObject.SetActive(true);
        }

        Destroy(gameObject);
    }

    public enum Type
    {
        Small,
        Big,
        Long
    }
}
