// Part of a plain stand-in for the Unity engine, for running the game's scripts without Unity.
// Renderers, meshes, materials, textures, text assets, animation, audio and the GUI elements. Nothing is drawn
// and no sound is played: these keep the state the scripts set and read.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class RenderTexture : Texture { }

	public class TextAsset : Object
	{
		private string mText;

		internal TextAsset(string text) { mText = text; }

		public string text { get { return mText; } }
	}

	public class Material : Object
	{
		private Color mColor = Color.white;

		internal Material() { }

		public Material(Material source)
		{
			mColor = source.mColor;
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Color color
		{
			get { return mColor; }
			set { mColor = value; }
		}

		public Texture mainTexture { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		private bool mEnabled = true;
		private Material mMaterial;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		// Each renderer owns its material (Instantiate gives the copy its own).
		public Material material
		{
			get
			{
				if (mMaterial == null)
				{
					mMaterial = new Material();
				}
				return mMaterial;
			}
			set { mMaterial = value; }
		}

		public Material sharedMaterial
		{
			get { return mMaterial; }
			set { mMaterial = value; }
		}

		// the mesh's bounds through the transform, as a world box
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = (filter == null || filter.mesh == null) ? new Bounds(Vector3.zero, Vector3.zero) : filter.mesh.bounds;
				return local.Through(transform);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class AnimationClip : Object { }

	public class AnimationState
	{
		internal AnimationState(string name) { this.name = name; speed = 1; }

		public string name { get; private set; }
		public float speed { get; set; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> mStates = new List<AnimationState>();
		private string mPlaying;

		public void AddClip(AnimationClip clip, string newName) { mStates.Add(new AnimationState(newName)); }

		// No blending: the clip named is the one playing from now on.
		public void CrossFade(string animation)
		{
			foreach (AnimationState s in mStates)
			{
				if (s.name == animation)
				{
					mPlaying = animation;
				}
			}
		}

		public IEnumerator GetEnumerator() { return mStates.GetEnumerator(); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		private bool mPlaying;

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get { return mPlaying && clip != null; } }

		public void Play() { mPlaying = true; }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		private static float sVolume = 1;

		public static float volume
		{
			get { return sVolume; }
			set { sVolume = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	// GUIText and GUITexture sit at their transform's position read as a viewport point (0..1 across the screen).
	public class GUIText : Behaviour
	{
		private string mText = string.Empty;

		public string text
		{
			get { return mText; }
			set { mText = value ?? string.Empty; }
		}

		public Vector2 pixelOffset { get; set; }

		// bottom-left origin; the text's top-left corner at the position; 10 px a character, 20 px a line
		public Rect GetScreenRect()
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			float h = 20 * lines.Length;
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y - h, 10 * longest, h);
		}

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }

		// bottom-left origin: the position as a viewport point, plus the pixel inset
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Rect r = pixelInset;
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}
}
