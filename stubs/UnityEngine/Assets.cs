// Stands in for the Unity engine: asset types and Resources.Load. Text assets come from the game's
// Resources folder next to the program; any other asset is a blank placeholder named after its path.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public sealed class Sprite : Object
	{
		internal Sprite() { }
	}

	public class Material : Object
	{
		internal Material() { }
	}

	public class Texture : Object
	{
		internal Texture() { }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() : this(null, 1f) { }

		// For the host: a clip with a name and a length in seconds.
		public AudioClip(string name, float length) { this.name = name; this.length = length; }

		public float length { get; private set; }
	}

	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string name = Path.GetFileName(path);
			if (typeof(T) == typeof(TextAsset))
			{
				foreach (string ext in new string[] { ".json", ".txt", ".bytes" })
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file))
						return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = name };
				}
				return null;
			}
			T asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = name;
			return asset;
		}
	}
}
