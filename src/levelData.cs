/*
 * Editor asset holding one level's data: its environment, transition and track pieces, length and
 * tile length, water material, gradient and foam colors, particle colors, dock, ramp, cloud and
 * racer prefabs, and the obstacle material and meshes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "Level data")]
public class levelData : ScriptableObject
{
	public TrackScript environment;
	public TrackScript transition;
	public TrackScript[] levelTrackPieces;
	public int length;
	public Material waterMaterial;
	public Color GradientTopColor = Color.blue;
	public Color GradientBotColor = Color.white;
	public float tileLength = 7.5f;
	[Header("Water")]
	public Color waterColor = Color.blue;
	public Color foamColor = Color.cyan;
	public Color shoreFoamColor = Color.white;

	[Header("Foam Particles")]
	public Color ParticleColor1 = new Color(0.78f, 0.91f, 1f);
	public Color ParticleColor2 = new Color(0.93f, 0.97f, 1f);

	[Header("Prefabs")]
	public WaterDock dock;
	public JumpRamp ramp;
	public Cloud[] clouds;
	public ShipSkin[] regularRacers;
	public ShipSkin bossRacer;

	[Header("Obstacle models")]
	public Material obstacleMaterial;
	public Mesh barrel;
	public Mesh bigBouy;
	public Mesh pole;
	public Mesh net;
	public Mesh smallTriangleBouy;
	public Mesh smallRoundBouy;
}
