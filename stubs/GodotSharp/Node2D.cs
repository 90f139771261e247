// Stands in for the engine: canvas items, 2D transforms, bodies, areas and their overlaps, particles, timers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Godot;

public partial class CanvasItem : Node
{
	public bool Visible { get; set; } = true;

	/// <summary>
	/// True for a visible node outside any tree, where Godot returns false.
	/// </summary>
	public bool IsVisibleInTree() => Visible && (GetParent() as CanvasItem)?.IsVisibleInTree() != false;
	/// <summary>
	/// Returns the warped viewport position unchanged; Godot maps it through the canvas transform,
	/// so a moved Camera2D would change it there.
	/// </summary>
	public Vector2 GetGlobalMousePosition() => GetViewport().mouse;
}

public partial class Node2D : CanvasItem
{
	public Vector2 Position { get; set; }
	public float Rotation { get; set; }

	float GlobalRotation => Rotation + ((GetParent() as Node2D)?.GlobalRotation ?? 0);

	public Vector2 GlobalPosition
	{
		get => GetParent() is Node2D parent ? parent.GlobalPosition + Position.Rotated(parent.GlobalRotation) : Position;
		set => Position = GetParent() is Node2D parent ? (value - parent.GlobalPosition).Rotated(-parent.GlobalRotation) : value;
	}
}

public partial class Sprite2D : Node2D { }
public partial class Camera2D : Node2D { }

public partial class CharacterBody2D : Node2D
{
	public Vector2 Velocity { get; set; }

	/// <summary>
	/// Moves by Velocity times the fixed frame time with no collision or sliding, unlike Godot.
	/// </summary>
	public void MoveAndSlide() => GlobalPosition += Velocity * (float)SceneTree.FrameTime;
}

public class CircleShape2D : Resource
{
	public float Radius { get; set; }
}

public partial class CollisionShape2D : Node2D
{
	public CircleShape2D Shape { get; set; }
}

public partial class Area2D : Node2D
{
	List<Area2D> overlapping = new();

	public bool Monitoring { get; set; } = true;
	public bool Monitorable { get; set; } = true;
	public uint CollisionLayer { get; set; } = 1;
	public uint CollisionMask { get; set; } = 1;

	public event Action<Area2D> AreaEntered { add => Connect("area_entered", value); remove => Disconnect("area_entered", value); }

	public List<Area2D> GetOverlappingAreas() => overlapping.ToList();

	bool Meets(Area2D other) => GetChildren().OfType<CollisionShape2D>().Any(mine => other.GetChildren().OfType<CollisionShape2D>()
		.Any(theirs => mine.GlobalPosition.DistanceTo(theirs.GlobalPosition) < mine.Shape.Radius + theirs.Shape.Radius));

	// One physics step over the areas in the tree that are not disabled.
	internal static void Step(List<Area2D> areas)
	{
		var entered = new List<(Area2D, Area2D)>();
		foreach (var area in areas)
		{
			var now = area.Monitoring
				? areas.Where(other => other != area && other.Monitorable && (area.CollisionMask & other.CollisionLayer) != 0 && area.Meets(other)).ToList()
				: new List<Area2D>();
			entered.AddRange(now.Except(area.overlapping).Select(other => (area, other)));
			area.overlapping = now;
		}
		foreach (var (area, other) in entered)
			area.EmitSignal("area_entered", other);
	}
}

public partial class GpuParticles2D : Node2D
{
	bool emitting;
	double age;

	public bool OneShot { get; set; }
	public double Lifetime { get; set; } = 1;

	public bool Emitting
	{
		get => emitting;
		set { emitting = value; age = 0; }
	}

	public override void _Process(double delta)
	{
		if (emitting && OneShot && (age += delta) >= Lifetime)
			emitting = false;
	}
}

public partial class Timer : Node
{
	double timeLeft;

	public double WaitTime { get; set; } = 1;
	public bool OneShot { get; set; }

	public event Action Timeout { add => Connect("timeout", value); remove => Disconnect("timeout", value); }

	public void Start() => timeLeft = WaitTime;

	public override void _Process(double delta)
	{
		if (timeLeft <= 0 || (timeLeft -= delta) > 1e-9)
			return;
		timeLeft = OneShot ? 0 : timeLeft + WaitTime;
		EmitSignal("timeout");
	}
}
