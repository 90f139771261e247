/*
 * Level-up menu for choosing upgrades. On load it gathers the upgrade scenes from a resource
 * folder and gives that list and the creature to each button. A level-up opens the menu, which
 * fills the buttons and pauses the tree. A button's Upgraded signal closes it, clearing the
 * buttons and unpausing.
 */
using Godot;
using System;
using System.Collections.Generic;

public partial class UpgradeMenu : Control
{
	[Export] private LivingCreature upgradee;
	[Export] private LevelComponent levelComponent;
	[Export] private VBoxContainer upgradeButtonContainer;

	private List<PackedScene> upgradeComponents;

	private const string UPGRADE_COMPONENT_PATH = "res://Assets/UpgradeComponents";
	public override void _Ready()
	{
		this.upgradeComponents = new List<PackedScene>();
		foreach (string fileName in DirAccess.GetFilesAt(UPGRADE_COMPONENT_PATH))
		{
			// Exported builds list scenes as .remap files, so the suffix is stripped before the
			// extension check and the load.
			string trimmedFilename = fileName.TrimSuffix(".remap");
			if (trimmedFilename.GetExtension().Equals("tscn"))
			{
				PackedScene packedScene = ResourceLoader.Load<PackedScene>(UPGRADE_COMPONENT_PATH + "/" + trimmedFilename, cacheMode: ResourceLoader.CacheMode.Reuse);
				this.upgradeComponents.Add(packedScene);
			}
		}

		this.levelComponent.LevelUp += (level) => this.Open();
		// Every child must be an UpgradeButton, because the foreach cast throws on any other node
		// type.
		foreach (UpgradeButton button in this.upgradeButtonContainer.GetChildren())
		{
			button.UpgradeComponents = this.upgradeComponents;
			button.Upgradee = this.upgradee;
			button.Upgraded += this.Close;
		}
	}
	public void Open()
	{
		this.CreateUpgrades();
		this.Visible = true;
		this.GetTree().Paused = true;
	}
	public void Close()
	{
		this.DeleteUpgrades();
		this.Visible = false;
		this.GetTree().Paused = false;
	}
	public void CreateUpgrades()
	{
		foreach (UpgradeButton button in this.upgradeButtonContainer.GetChildren())
		{
			button.CreateUpgrade();
		}
	}
	public void DeleteUpgrades()
	{
		foreach (UpgradeButton button in this.upgradeButtonContainer.GetChildren())
		{
			button.RemoveUpgrade();
		}
	}

}
