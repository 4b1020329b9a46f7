// Stand-in for the Unity engine: renderers, sprites, textures, canvas sorting and particles.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		string m_SortingLayerName = "Default";
		[SerializeField]
		int m_SortingOrder;

		public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField]
		Sprite m_Sprite;
		[SerializeField]
		Color m_Color = Color.white;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Color color { get => m_Color; set => m_Color = value; }
	}

	public class Sprite : Object
	{
		/// <summary>
		/// Only the texture's name is kept: rect, pivot and pixelsPerUnit are ignored here, whereas
		/// Unity's sprite carries them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { name = texture.name };
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public struct SortingLayer
	{
		static readonly List<string> s_Names = new List<string> { "Default" };

		public static int NameToID(string name)
		{
			int i = s_Names.IndexOf(name);
			if (i < 0)
			{
				s_Names.Add(name);
				i = s_Names.Count - 1;
			}
			return i;
		}
	}

	public sealed class Canvas : Behaviour
	{
		[SerializeField]
		bool m_OverrideSorting;
		[SerializeField]
		int m_SortingOrder, m_SortingLayerID;

		public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
		public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
		public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
		public string sortingLayerName { set => m_SortingLayerID = SortingLayer.NameToID(value); }
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
