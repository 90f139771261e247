/*
 * Tracks total experience and level, signalling each gain and each level-up.
 */
using Godot;

public partial class LevelComponent : Node
{
	[Signal]
	public delegate void LevelUpEventHandler(int level);
	[Signal]
	public delegate void ExperienceGainedEventHandler(uint experience);

	private int level = 0;
	private int levelUpRequirement = 100;
	private uint experience = 0;

	public uint Experience { get => experience; }

	public int LevelUpRequirement => levelUpRequirement;

	public void AddExperience(uint amount)
	{
		experience += amount;
		// Experience is never reset, so thresholds are cumulative, and at most one level is gained
		// per call.
		if (experience >= levelUpRequirement)
		{
			level += 1;
			// Becomes (level+1)² × 100, so 400 after level 1 and 900 after level 2.
			levelUpRequirement = Pow(level + 1, 2) * 100;
			EmitSignal(nameof(LevelUp), level);
		}
		EmitSignal(nameof(ExperienceGained), experience);
	}

	private int Pow(int x, int y)
	{
		var result = 1;
		for (var i = 0; i < y; i++)
			result *= x;
		return result;
	}
}
