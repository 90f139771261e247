// Stands in for the engine: the user interface nodes.
using System;

namespace Godot;

public partial class Control : CanvasItem { }
public partial class VBoxContainer : Control { }

public partial class Label : Control
{
	public string Text { get; set; } = "";
}

public partial class Button : Control
{
	public string Text { get; set; } = "";
	public Texture2D Icon { get; set; }

	public event Action Pressed { add => Connect("pressed", value); remove => Disconnect("pressed", value); }
}

public partial class TextureProgressBar : Control
{
	double value;

	public double MaxValue { get; set; } = 100;

	public double Value
	{
		get => value;
		// Minimum fixed at 0; Godot's Range has a settable MinValue.
		set => this.value = Math.Clamp(value, 0, MaxValue);
	}
}
