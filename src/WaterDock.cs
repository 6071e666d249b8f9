using UnityEngine;

/// <summary>
/// Dock model a level places beside the start line.
/// </summary>
public class WaterDock : MonoBehaviour
{
}
