/*
 * Mirrors a level component's experience on a progress bar, updating on each gain and once when
 * ready.
 */
using Godot;

public partial class ExperienceBar : TextureProgressBar
{
    [Export] LevelComponent levelComponent;

    public override void _Ready()
    {
        levelComponent.ExperienceGained += (experience) =>
        {
            SetValue(experience);
        };
        SetValue(levelComponent.Experience);
    }
    public void SetValue(float experience)
    {
        // Max is refreshed on every update.
        MaxValue = levelComponent.LevelUpRequirement;
        Value = experience;
    }
}
