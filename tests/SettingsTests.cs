using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SettingsTests
{
	[Fact]
	public void ACustomKeyIsSavedAndEndsTheTurnAfterAFreshStart()
	{
		string data = Directory.CreateTempSubdirectory("game").FullName;
		EngineHost.FreshStart(data);
		KeyboardShortcuts.SetCustomShortcutKey(KbdShortcut.EndTurn, KeyCode.E);
		KeyboardShortcuts.SaveCustomChanges();

		BattleLevel.Load(data);
		Assert.Equal(KeyCode.E, KeyboardShortcuts.GetKeyCode(KbdShortcut.EndTurn));
		BattleLevel.ClickUI(BattleLevel.startTurnButton);
		Assert.Equal(1, Mission.turn);
		EngineHost.PressKey(KeyCode.Space);
		Assert.True(BattleLevel.endTurnButton.activeSelf);
		EngineHost.PressKey(KeyCode.E);
		Assert.False(BattleLevel.endTurnButton.activeSelf);
		Assert.True(EngineHost.RunUntil(() => BattleLevel.fight.newTurnWindow.activeSelf, 60));
	}
}
