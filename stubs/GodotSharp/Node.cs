// Stands in for the engine: objects with signals, the node tree, the scene tree and its frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Godot;

public class ExportAttribute : Attribute { }
public class SignalAttribute : Attribute { }

public class GodotObject
{
	readonly Dictionary<string, List<Delegate>> connections = new();

	public void Connect(string signal, Delegate handler)
	{
		if (!connections.TryGetValue(signal, out var handlers))
			connections[signal] = handlers = new();
		handlers.Add(handler);
	}

	public void Disconnect(string signal, Delegate handler) => connections.GetValueOrDefault(signal)?.Remove(handler);

	public void EmitSignal(string signal, params object[] args)
	{
		foreach (var handler in connections.GetValueOrDefault(signal)?.ToArray() ?? [])
			handler.DynamicInvoke(args);
	}

	// As a scene file does: an [Export] field or property, private ones and those of base classes included.
	public void Set(string name, object value)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (var type = GetType(); type != null; type = type.BaseType)
		{
			if (type.GetField(name, flags) is { } field) { field.SetValue(this, value); return; }
			if (type.GetProperty(name, flags) is { } property) { property.SetValue(this, value); return; }
		}
		// Throws for an unknown name, where Godot's Object.Set ignores it.
		throw new MissingMemberException(GetType().Name, name);
	}
}

public partial class Node : GodotObject
{
	public enum ProcessModeEnum { Inherit, Pausable, WhenPaused, Always, Disabled }

	readonly List<Node> children = new();
	Node parent;
	bool ready;
	internal SceneTree tree;

	public string Name { get; set; }
	public string SceneFilePath { get; internal set; }
	public ProcessModeEnum ProcessMode { get; set; }

	public Node() => Name = GetType().Name;

	public virtual void _Ready() { }
	public virtual void _Process(double delta) { }
	public virtual void _PhysicsProcess(double delta) { }

	/// <summary>
	/// Makes no check for an existing parent or a duplicate name; Godot refuses the first and
	/// renames the second.
	/// </summary>
	public void AddChild(Node node)
	{
		node.parent = this;
		children.Add(node);
		if (GetTree() != null)
			node.Enter();
	}

	void Enter()
	{
		foreach (var child in children.ToArray())
			child.Enter();
		if (!ready)
		{
			ready = true;
			_Ready();
		}
	}

	public void RemoveChild(Node node)
	{
		children.Remove(node);
		node.parent = null;
	}

	public void Reparent(Node newParent)
	{
		parent?.RemoveChild(this);
		newParent.AddChild(this);
	}

	/// <summary>
	/// Only detaches the node at the next flush; Godot also frees it.
	/// </summary>
	public void QueueFree() => GetTree()?.Later(() => parent?.RemoveChild(this));

	public Node GetParent() => parent;
	public T GetParent<T>() where T : Node => (T)parent;
	public List<Node> GetChildren() => children.ToList();
	public int GetChildCount() => children.Count;
	public SceneTree GetTree() => tree ?? parent?.GetTree();
	public Viewport GetViewport() => this as Viewport ?? parent?.GetViewport();

	/// <summary>
	/// Follows child names only, with none of the ".." or absolute forms that Godot's NodePath
	/// allows.
	/// </summary>
	public Node GetNode(string path)
	{
		var node = this;
		foreach (var name in path.Split('/'))
			node = node?.children.FirstOrDefault(child => child.Name == name);
		return node;
	}

	internal IEnumerable<Node> Subtree() => children.SelectMany(child => child.Subtree()).Prepend(this);

	internal ProcessModeEnum Mode() => ProcessMode != ProcessModeEnum.Inherit ? ProcessMode : parent?.Mode() ?? ProcessModeEnum.Pausable;

	public bool CanProcess() => GetTree() is { } tree && Mode() switch
	{
		ProcessModeEnum.Pausable => !tree.Paused,
		ProcessModeEnum.WhenPaused => tree.Paused,
		ProcessModeEnum.Always => true,
		_ => false,
	};
}

public partial class Viewport : Node
{
	internal Vector2 mouse;

	public void WarpMouse(Vector2 position) => mouse = position;
	public Camera2D GetCamera2D() => Subtree().OfType<Camera2D>().FirstOrDefault();
}

public class SceneTree : GodotObject
{
	/// <summary>
	/// Every frame passes this fixed delta to _Process too, where Godot passes the measured frame
	/// time.
	/// </summary>
	public const double FrameTime = 1 / 60.0;

	readonly List<Action> later = new();

	public Viewport Root { get; }
	public Node CurrentScene { get; private set; }
	public bool Paused { get; set; }
	public int? ExitCode { get; private set; }

	public SceneTree() => Root = new Viewport { Name = "root", tree = this };

	internal void Later(Action action) => later.Add(action);

	public void ChangeSceneToFile(string path)
	{
		if (CurrentScene != null)
			Root.RemoveChild(CurrentScene);
		var scene = ResourceLoader.Load<PackedScene>(path).Instantiate();
		CurrentScene = null;
		Later(() => Root.AddChild(CurrentScene = scene));
	}

	public void ReloadCurrentScene() => ChangeSceneToFile(CurrentScene.SceneFilePath);

	public void Quit(int exitCode = 0) => ExitCode = exitCode;

	// "reload_current_scene" runs ReloadCurrentScene at the next flush.
	public void CallDeferred(string method) =>
		Later(() => GetType().GetMethod(string.Concat(method.Split('_').Select(word => char.ToUpper(word[0]) + word[1..]))).Invoke(this, null));

	public void Flush()
	{
		while (later.Count > 0)
		{
			var action = later[0];
			later.RemoveAt(0);
			action();
		}
	}

	public void RunFrame()
	{
		Flush();
		Input.frame++;
		foreach (var node in Root.Subtree().ToList())
			if (node.CanProcess())
				node._PhysicsProcess(FrameTime);
		if (!Paused)
			Area2D.Step(Root.Subtree().OfType<Area2D>().Where(area => area.Mode() != Node.ProcessModeEnum.Disabled).ToList());
		foreach (var node in Root.Subtree().ToList())
			if (node.CanProcess())
				node._Process(FrameTime);
		Flush();
	}
}
