// Stands in for the engine: resources kept in memory at their res:// paths, and user:// files on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Godot;

public class Resource
{
	public string ResourcePath { get; internal set; }
}

public class Texture2D : Resource { }

public class PackedScene : Resource
{
	readonly Func<Node> build;

	public PackedScene(Func<Node> build) => this.build = build;

	public Node Instantiate()
	{
		var scene = build();
		scene.SceneFilePath = ResourcePath;
		return scene;
	}

	public T Instantiate<T>() where T : Node => (T)Instantiate();
}

public static class ResourceSaver
{
	internal static readonly Dictionary<string, Resource> saved = new();

	public static void Save(Resource resource, string path) => (saved[path] = resource).ResourcePath = path;
}

public static class ResourceLoader
{
	public enum CacheMode { Ignore, Reuse }

	/// <summary>
	/// Ignores the type hint and cache mode, and throws KeyNotFoundException for an unsaved path,
	/// where Godot returns null.
	/// </summary>
	public static T Load<T>(string path, string typeHint = null, CacheMode cacheMode = CacheMode.Reuse) where T : Resource => (T)ResourceSaver.saved[path];
}

public static class DirAccess
{
	public static string[] GetFilesAt(string path) =>
		ResourceSaver.saved.Keys.Where(key => key[..key.LastIndexOf('/')] == path).Select(key => key[(key.LastIndexOf('/') + 1)..]).Order().ToArray();

	public static bool DirExistsAbsolute(string path) => Directory.Exists(FileAccess.Globalize(path));
	public static void MakeDirAbsolute(string path) => Directory.CreateDirectory(FileAccess.Globalize(path));
}

public class FileAccess : IDisposable
{
	public enum ModeFlags { Read = 1, Write = 2 }

	readonly FileStream stream;

	FileAccess(FileStream stream) => this.stream = stream;

	// user:// is the engine's folder for this game's data on Linux.
	internal static string Globalize(string path) => path.StartsWith("user://")
		? Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME") is { Length: > 0 } data ? data : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share"), "godot/app_userdata/Game", path[7..])
		: path;

	/// <summary>
	/// Throws on failure, where Godot's Open returns null.
	/// </summary>
	public static FileAccess Open(string path, ModeFlags flags) =>
		new(new FileStream(FileAccess.Globalize(path), flags == ModeFlags.Write ? FileMode.Create : FileMode.Open));

	public static bool FileExists(string path) => File.Exists(FileAccess.Globalize(path));

	public void Store64(ulong value) => new BinaryWriter(stream).Write(value);
	public ulong Get64() => new BinaryReader(stream).ReadUInt64();
	public void Dispose() => stream.Dispose();
}
