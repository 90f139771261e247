/*
 * Pauses the game, scores the run as experience plus 50 per kill, keeps the best score in a 64-bit
 * save file, and shows both scores; Close unpauses and hides the menu.
 */
using Godot;

public partial class GameOverMenu : Control
{
	[Export] private Label highScoreLabel;
	[Export] private Label scoreLabel;
	[Export] private LevelComponent levelComponent;

	private const string HIGHSCORE_LOCATION = "user://Saves/score.save";
	
	public void Open()
	{
		GetTree().Paused = true;
		ulong highScore = LoadHighScore();
		// For example, 300 experience and 4 kills give 300 + 200 = 500.
		ulong score = levelComponent.Experience + levelComponent.GetParent<PlayerController>().KillCount * 50;
		
		// A tie leaves the saved file untouched.
		if (score > highScore)
		{
			SaveHighScore(score);
			highScore = score;
		}
		
		highScoreLabel.Text = highScore.ToString();
		scoreLabel.Text = score.ToString();
		Visible = true;
	}

	private void SaveHighScore(ulong score)
	{
		if (!DirAccess.DirExistsAbsolute("user://Saves"))
		{
			DirAccess.MakeDirAbsolute("user://Saves");
		}

		// Write mode replaces any earlier score in the file.
		using var highScoreFile = FileAccess.Open(HIGHSCORE_LOCATION, FileAccess.ModeFlags.Write);
		highScoreFile.Store64(score);
	}

	private ulong LoadHighScore()
	{
		if (FileAccess.FileExists(HIGHSCORE_LOCATION))
		{
			using var highScoreFile = FileAccess.Open(HIGHSCORE_LOCATION, FileAccess.ModeFlags.Read);
			return highScoreFile.Get64();
		}
		else
		{
			// With no save file, any positive score becomes the first high score.
			return 0;
		}
	}
	
	public void Close()
	{
		GetTree().Paused = false;
		Visible = false;
		scoreLabel.Text = "0";
	}
}
