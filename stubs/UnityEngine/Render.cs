// Stand-in for Unity's rendering, audio, animation and particles: plain holders that keep what
// the code sets, so it can be read back. Nothing is drawn or played. StaticBatchingUtility and
// Gizmos do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();
		static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

		public static void SetGlobalColor(string propertyName, Color value)
		{
			globalColors[propertyName] = value;
		}

		public static Color GetGlobalColor(string propertyName)
		{
			return globalColors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
		}

		public static void SetGlobalFloat(string propertyName, float value)
		{
			globalFloats[propertyName] = value;
		}
	}

	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return floats.TryGetValue(propertyName, out float f) ? f : 0f;
		}

		public void SetColor(string propertyName, Color value)
		{
			colors[propertyName] = value;
		}
	}

	public class Mesh : Object
	{
		/// <summary>
		/// A new mesh has unit-size bounds about the origin here, unlike Unity, where an empty mesh
		/// has zero-size bounds.
		/// </summary>
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			// Gives the shared mesh itself, unlike Unity, which first gives the filter its own
			// copy, so edits here reach every user of that mesh.
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	/// <summary>Renderer: its material and, for MeshRenderer, bounds from the mesh beside it.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;

		/// <summary>Like Unity, the first read gives this renderer its own copy of the material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial is null ? new Material() : new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = false;
			}
		}

		public Material[] materials
		{
			// Only one material is kept: the getter gives a one-element array and the setter keeps
			// only the first, unlike Unity, which keeps one per submesh.
			get { return new[] { material }; }
			set { material = value.Length > 0 ? value[0] : null; }
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter is null || filter.sharedMesh is null ? new Bounds(Vector3.zero, Vector3.one) : filter.sharedMesh.bounds;
				Vector3 e = local.extents;
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				}
				return world;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Color backgroundColor = Color.black;
		public Matrix4x4 cullingMatrix;
		/// <summary>
		/// A plain field, null until code sets it, unlike Unity, where main finds the enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main;

		public Matrix4x4 worldToCameraMatrix
		{
			// Only the position is used, unlike Unity, whose matrix also undoes the camera's
			// rotation and flips the z axis.
			get { return Matrix4x4.Translate(-transform.position); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = Mathf.Max(local.z, 0.01f);
			float scale = Screen.height * 0.5f / (Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad));
			return new Vector3(Screen.width * 0.5f + local.x / depth * scale, Screen.height * 0.5f + local.y / depth * scale, local.z);
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor = Color.white;
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}

		public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
		{
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>Records the triggers, bools, floats and states it is given.</summary>
	public class Animator : Behaviour
	{
		[NonSerialized] public readonly List<string> triggers = new List<string>();
		[NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] public string state;

		public void SetTrigger(string triggerName)
		{
			triggers.Add(triggerName);
		}

		public void SetBool(string boolName, bool value)
		{
			bools[boolName] = value;
		}

		public bool GetBool(string boolName)
		{
			return bools.TryGetValue(boolName, out bool b) && b;
		}

		public void SetFloat(string floatName, float value)
		{
			floats[floatName] = value;
		}

		public float GetFloat(string floatName)
		{
			return floats.TryGetValue(floatName, out float f) ? f : 0f;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			state = stateName;
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float minDistance = 1f;
		public float spatialBlend;
		[NonSerialized] public bool isPlaying;

		public void Play()
		{
			// isPlaying stays true once set, unlike Unity, which clears it when the clip ends.
			isPlaying = true;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	/// <summary>Particles: plays and stops, keeps its colours and emission rate.</summary>
	public class ParticleSystem : Component
	{
		[NonSerialized] public bool isPlaying;
		public MainModule mainModule = new MainModule();
		public EmissionModule emissionModule = new EmissionModule();

		public MainModule main
		{
			get { return mainModule; }
		}

		public EmissionModule emission
		{
			get { return emissionModule; }
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Clear()
		{
		}

		[Serializable]
		public class MainModule
		{
			public MinMaxGradient startColor = new MinMaxGradient(Color.white);
			public Transform customSimulationSpace;
			public float duration = 1f;
			public bool loop;
		}

		[Serializable]
		public class EmissionModule
		{
			public float rate = 10f;
			public bool enabled = true;

			public MinMaxCurve rateOverTime
			{
				get { return new MinMaxCurve(rate); }
				set { rate = value.constant; }
			}
		}

		[Serializable]
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		[Serializable]
		public struct MinMaxGradient
		{
			public Color colorMin;
			public Color colorMax;

			public MinMaxGradient(Color color)
			{
				colorMin = color;
				colorMax = color;
			}

			public MinMaxGradient(Color min, Color max)
			{
				colorMin = min;
				colorMax = max;
			}

			public Color color
			{
				get { return colorMax; }
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}
	}
}
