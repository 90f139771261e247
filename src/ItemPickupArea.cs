/*
 * Collects experience pickups on contact, crediting their value and removing them.
 */
using Godot;

public partial class ItemPickupArea : Area2D
{
	[Export]
	private LevelComponent levelComponent;

	public override void _Ready()
	{
		AreaEntered += PickUpItem;
	}

	public void PickUpItem(Area2D itemArea)
	{
		// Areas whose parent is not an experience pickup are ignored.
		if (itemArea.GetParent() is ExperiencePoint pickup)
		{
			levelComponent.AddExperience(pickup.ExperienceValue);
			pickup.QueueFree();
		}
	}
}
