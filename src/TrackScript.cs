/*
 * Runs one spawned track piece. On Start it joins the generator's water list, batches its meshes,
 * takes the level's water material and may reveal one mystery box. Each LateUpdate it finds its
 * farthest end point and destroys itself once that point is 40 units behind the camera; otherwise
 * it raises its wave shader height and collider together as the player nears. OnDestroy takes it
 * back out of the water list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;

public class TrackScript : MonoBehaviour
{
    public enum pieceType { Jump, Obstacle, Finishline }
    public pieceType Type = pieceType.Jump;
    public bool isWater = false;
    public Transform endPoint;
    /// <summary>
    /// Extra end points. LateUpdate uses whichever of these and endPoint lies farthest along z.
    /// </summary>
    internal List<Transform> endPoints = new List<Transform>();
    public bool batchMeshes = true;
    public Transform finishSpawnPoint;
    public Transform rampSpawnPoint;
    public int buffersNeeded;
    public bool raiseWave;
    public MeshRenderer rend;
    public MeshCollider meshCollider;
    public bool isTransition;
    bool startedSkyChange;
    float waveHeight = 0;
    [HideInInspector]
    public bool lowerWave;
    public MysteryBox[] mysteryBoxes;

    float endZ;
    float destroyDist = 40;

    void Start()
    {
        if (isWater)
        {
            The.generateTrack.waterPieces.Add(this);
        }

        if (batchMeshes)
        {
            StaticBatchingUtility.Combine(gameObject);
        }

        // Finish-line pieces keep their own material.
        if (rend && Type != pieceType.Finishline)
        {
            rend.material = The.generateTrack.currentlevel.waterMaterial;
        }
        

        endZ = endPoint.position.z;

        if (mysteryBoxes.Length > 0)
        {

            
            // Every box starts hidden. At most one per run is shown, guarded by
            // Var.mysteryBoxSpawned.
            foreach (MysteryBox box in mysteryBoxes)
            {
                box.gameObject.SetActive(false);
            }

            // Player progress through the level, clamped to 0..1. With start 100, length 1000 and
            // player z 850 it is 0.75, which passes the 0.70 check below.
            float finishPerc =
                Mathf.Clamp01((The.playerControl.transform.position.z - Var.levelDistanceStart) /
                              (float)Var.levelCompleteDistance);

            if (Var.mysteryBoxRun && !Var.mysteryBoxSpawned)
            {
                // Finish-line pieces always qualify; other pieces pass about 40% of the time.
                if (name.Contains("WaterPiece_Finishline") || Random.value > 0.6f)
                {
                    if (Var.tutorialCompleted && finishPerc > 0.70f)
                    {
                        Var.mysteryBoxSpawned = true;
                        mysteryBoxes[Random.Range(0, mysteryBoxes.Length)].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    void LateUpdate()
    {
        float playerZ = The.playerControl.transform.position.z;

        endZ = endPoint.position.z;
        if (endPoints.Count > 0)
        {
            foreach (Transform trans in endPoints)
            {
                if (trans.position.z > endZ)
                {
                    endZ = trans.position.z;
                }
            }
        }

        // Pieces are never removed while the tutorial is still running.
        if (endZ + destroyDist < The.gameCamera.transform.position.z && Var.tutorialCompleted)
        {
            Destroy(gameObject);
        }
        else if (raiseWave && rend && meshCollider)
        {
            // Growth stops once the height reaches 1.
            if (waveHeight < 1)
            {
                float currentPlayerZ = The.playerControl.transform.position.z;
                if (Mathf.Abs(transform.position.z - currentPlayerZ) < 50f)
                {
                    // The height is 0 at 50 units ahead of the player and 1 at the player and
                    // behind. A piece 20 units ahead gets (20 - 50) / (0 - 50) = 0.6. The height
                    // only rises, never falls back.
                    float newHeight = Mathf.InverseLerp(currentPlayerZ + 50, currentPlayerZ, transform.position.z);
                    // During the tutorial the height eases toward that target by 5 times deltaTime
                    // per frame instead of jumping.
                    if (!Var.tutorialCompleted)
                        newHeight = Mathf.Lerp(waveHeight, Mathf.InverseLerp(currentPlayerZ + 50, currentPlayerZ, transform.position.z), Time.deltaTime*5);
                    if (newHeight > waveHeight)
                        waveHeight = newHeight;
                }
                if (lowerWave)
                {
                    rend.material.SetFloat("_Height", 0);
                    waveHeight = 0;
                }
                else
                    rend.material.SetFloat("_Height", waveHeight);

                // The collider's height follows the visual wave.
                meshCollider.transform.localScale = new Vector3(1, waveHeight, 1);
            }
        }
       
    }

    void OnDestroy()
    {
        if (isWater)
        {
            The.generateTrack.waterPieces.Remove(this);
        }
    }
}
