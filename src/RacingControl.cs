/*
 * Spawns bot racers, one per GenerateRacer call until racerCount is reached, and places the player
 * one position behind all of them. Before the tutorial is completed there are no bots. The last
 * bot spawned is marked as the boss.
 */
using UnityEngine;

public class RacingControl : MonoBehaviour
{
    public GameObject botPrefab;
    public int racerCount;
    public int lastSpawnFormFinish;
    public Transform racerParent;

    [HideInInspector] public int racersSpawned;

    private void Awake()
    {
        The.racingControl = this;
    }

    private void Start()
    {
        if (!Var.tutorialCompleted)
        {
            racerCount = 0;
        }

        // With 5 racers the player starts in position 6; during the tutorial it starts in position
        // 1.
        The.playerControl.SetPosition(1 + racerCount);
    }

    public void GenerateRacer(Vector3 position)
    {
        if (!Var.tutorialCompleted)
        {
            return;
        }

        if (racersSpawned < racerCount)
        {
            RaycastHit hit;
            // Casts down from 1000 units above, for up to 3000 units, to put the bot 1 unit above
            // the water; on a miss it keeps the given height.
            if (Physics.Raycast(position + new Vector3(0, 1000, 0), Vector3.down, out hit, 3000, The.gameLogic.waterLayer))
            {
                position.y = hit.point.y + 1;
            }

            GameObject bot = Instantiate(botPrefab, position, botPrefab.transform.rotation, racerParent);
            racersSpawned++;

            // Only the final bot, the one reaching racerCount, becomes the boss.
            if (racersSpawned == racerCount)
            {
                bot.GetComponent<BotBoat>().isBoss = true;
            }
        }
    }
}
