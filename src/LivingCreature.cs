/*
 * A Godot body freed when its health component raises Die; on ready it applies every upgrade node
 * under its upgrades node, and later upgrades are moved there and applied.
 */
using Godot;

public partial class LivingCreature : CharacterBody2D
{
    [Export] private HealthComponent healthComponent;
    public HealthComponent HealthComponent => healthComponent;

    [Export] private Node upgrades;

    public float SpeedBonus {get; set;}
    public float AttackBonus {get; set;}
    public bool HasFirework {get; set;}

    public override void _Ready()
    {
        // Zero counts as unset, so it defaults to 100.
        if (AttackBonus == 0) AttackBonus = 100;

        healthComponent.Die += Die;

        if (upgrades != null)
        {
            // Each child is cast to UpgradeComponent, so any other node type throws here.
            foreach (Node n in upgrades.GetChildren())
            {
                ((UpgradeComponent)n).ApplyUpgrade(this);
            }
        }
    }

    public virtual void AddUpgrade(UpgradeComponent upgrade)
    {
        upgrade.Reparent(upgrades);
        upgrade.ApplyUpgrade(this);
    }

    public virtual void RemoveUpgrade(UpgradeComponent upgrade)
    {
        upgrade.RemoveUpgrade(this);
        upgrade.QueueFree();
    }

    public virtual void Die()
    {
        QueueFree();
    }
}
