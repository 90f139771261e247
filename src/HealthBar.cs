/*
 * Mirrors a health component's hitpoints on a progress bar, redrawing whenever health changes.
 */
using Godot;

public partial class HealthBar : TextureProgressBar
{
    [Export] HealthComponent healthComponent;

    public override void _Ready()
    {
        healthComponent.HealthChanged += (hp) =>
        {
            SetValue(hp);
        };
    }
    public void SetValue(float hp)
    {
        // Max is reread on every change.
        MaxValue = healthComponent.MaxHealth;
        Value = hp;
    }
}
