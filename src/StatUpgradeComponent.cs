/*
 * Upgrade subtype holding a float boost, with apply and remove left as no-ops.
 */
using Godot;

public partial class StatUpgradeComponent : UpgradeComponent
{
	private float statBoost;
}
