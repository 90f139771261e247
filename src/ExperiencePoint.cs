/*
 * Holds an experience value that is set in the editor and read-only to other classes.
 */
using Godot;

public partial class ExperiencePoint : Node2D
{
	[Export] public uint ExperienceValue { get; private set; }
}
