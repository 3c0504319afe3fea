// Stand-in for UnityEngine.Resources, written from this game's calls:
// Load(path, typeof(TextAsset)) reads <AppContext.BaseDirectory>/Resources/<path>.csv (or .txt)
// into a TextAsset named after the path's last part; Load<UIAtlas>/Load<Texture> for the
// dungeon backgrounds (there is no art here); LoadAssetAtPath (the fallback CSVData never
// reaches, as Load never gives null); UnloadUnusedAssets. Any asset that is not there comes
// back as an empty asset of the asked type, never null.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			int slash = path.LastIndexOf('/');
			string name = slash >= 0 ? path.Substring(slash + 1) : path;
			if (systemTypeInstance == typeof(TextAsset))
			{
				TextAsset text = new TextAsset();
				string file = FindFile(path);
				if (file != null) text.text = File.ReadAllText(file);
				asset = text;
			}
			else
			{
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			}
			asset.name = name;
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			return Load(assetPath, type);
		}

		public static void UnloadUnusedAssets() { }

		static string FindFile(string path)
		{
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".csv", ".txt" })
				if (File.Exists(baseName + ext)) return baseName + ext;
			return null;
		}
	}
}
