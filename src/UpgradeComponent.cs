/*
 * Base node for upgrades: an editor-set name and icon, plus apply and remove hooks that subclasses
 * override to change a creature.
 */
using Godot;

public partial class UpgradeComponent : Node
{
	[Export] public string UpgradeName { get; protected set; }
	[Export] public Texture2D UpgradeIcon { get; protected set; }
	public override void _Ready()
	{

	}
	public virtual void ApplyUpgrade(LivingCreature upgradee) { }
	public virtual void RemoveUpgrade(LivingCreature upgradee) { }


}
