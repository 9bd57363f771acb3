using System;
using UnityEngine;
using Xunit;

// Job G20: pausing an offline match (time, audio, tweens), resuming it, and quitting it from the pause menu with confirmation.
public class G20_PauseTests : IDisposable
{
	public void Dispose() { Engine.Reset(); }

	// A match whose common objects hold the pause menu (blank art: a text clip, two items with text meshes) and the cursor.
	static void Match(int players)
	{
		MatchScene.Prepare(EGameModes.TeamDeathmatch, players);
		MatchScene.ExtraCommonObjects += root =>
		{
			MatchScene.Obj("Cursor", root.transform, typeof(KSCursor));
			var menu = MatchScene.Obj("PauseMenu", root.transform);
			MatchScene.Obj("PauseText", menu.transform, typeof(MeshRenderer), typeof(MovieClipBehaviour)).GetComponent<MovieClipBehaviour>().symbolName = "PauseText";
			foreach (var (name, type) in new[] { ("Resume", typeof(ResumeGameItem)), ("Quit", typeof(QuitGameItem)) })
			{
				var item = MatchScene.Obj(name, menu.transform, typeof(BoxCollider));
				MatchScene.Obj("Text", item.transform, typeof(MeshRenderer), typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>().text = name;
				((AbstractMenuItem)item.AddComponent(type)).orderIndex = name == "Quit" ? 1 : 0;
			}
			menu.AddComponent<PauseMenu>();
		};
		Assert.True(MatchScene.Launch());
	}

	[Fact]
	public void G20_PauseFreezesTheMatchResumeThawsItAndQuitGoesBackToTheMenusAfterConfirmation()
	{
		Match(1);
		var player = MatchScene.Players[0].GetComponent<PlayerControls>();
		AudioController.RegisterAudioItem("Loop", "SFX", 10f, true);
		var sound = AudioController.Play("Loop");
		var mover = new GameObject("Mover");
		iTween.MoveBy(mover, iTween.Hash("x", 10f, "time", 2f));
		Engine.Run(0.5f);

		// Escape pauses: time, sounds and tweens stop, the player's knight is held and the menu opens on "Resume".
		MenuScene.Press(KeyCode.Escape);
		float x = mover.transform.position.x, time = Time.time;
		Engine.Run(1f);
		Assert.True(PauseManager.Instance.IsGamePaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(sound.IsPaused());
		Assert.Equal(x, mover.transform.position.x, 3);
		Assert.Equal(time, Time.time, 3);
		Assert.False(player.mIsEnabled);
		Assert.True(PauseMenu.Instance.gameObject.activeSelf);
		Assert.Equal("- Resume -", PauseMenu.Instance.transform.Find("Resume/Text").GetComponent<tk2dTextMesh>().text);

		// Confirming "Resume" unpauses after a tenth of a real second.
		MenuScene.Press(KeyCode.Return);
		Engine.Run(0.2f);
		Assert.False(PauseManager.Instance.IsGamePaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(sound.IsPaused());
		Assert.True(player.mIsEnabled);
		Assert.False(PauseMenu.Instance.gameObject.activeSelf);
		Assert.True(mover.transform.position.x > x);

		// "Quit" asks first: refusing keeps the game paused with the menu usable; accepting leaves for the menus.
		MenuScene.Press(KeyCode.Escape);
		MenuScene.Press(KeyCode.DownArrow);
		MenuScene.Press(KeyCode.Return);
		var popup = PopupSpawner.Instance.GetActivePopupOfType<ConfirmationPopup>(EPopupTypes.ONLINE_IN_GAME_LEAVE_CONFIRMATION);
		Assert.NotNull(popup);
		Assert.True(PauseMenu.Instance.Locked);
		MenuScene.Press(KeyCode.Escape);
		Engine.Run(0.5f);
		Assert.False(PauseMenu.Instance.Locked);
		Assert.True(PauseManager.Instance.IsGamePaused);
		MenuScene.Press(KeyCode.Return);
		MenuScene.Press(KeyCode.Return);
		Assert.True(MatchScene.RunUntil(() => Application.loadedLevelName == "StartMenus", 10f));
		Engine.Run(1.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(BoltNetwork.isRunning);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G20_OnlyThePlayerWhoPausedDrivesThePauseMenu()
	{
		Match(2);
		var pad = MatchScene.Pad(1);
		PlayerControls keyboardKnight = null, padKnight = null;
		foreach (var p in MatchScene.Players)
			if (p.GetComponent<PlayerControls>().Controls is KeyboardControls) keyboardKnight = p.GetComponent<PlayerControls>(); else padKnight = p.GetComponent<PlayerControls>();

		MenuScene.Press(pad, InControl.InputControlType.Start, 0.1f, 0.1f);
		Assert.True(PauseManager.Instance.IsGamePaused);
		Assert.Equal(new[] { padKnight.Controls }, PauseMenu.Instance.Controls);
		Assert.False(padKnight.mIsEnabled);
		Assert.True(keyboardKnight.mIsEnabled);
		// The keyboard neither closes the menu nor picks its items.
		MenuScene.Press(KeyCode.Escape);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(0.5f);
		Assert.True(PauseManager.Instance.IsGamePaused);
		// The pad picks "Quit"; in the confirmation a stick held down for a tenth of a second moves the highlight once, to "No".
		MenuScene.Press(pad, InControl.InputControlType.LeftStickY, 0.1f, 0.2f, -1f);
		MenuScene.Press(pad, InControl.InputControlType.Action1, 0.05f, 0.2f);
		Assert.NotNull(PopupSpawner.Instance.GetActivePopupOfType<ConfirmationPopup>(EPopupTypes.ONLINE_IN_GAME_LEAVE_CONFIRMATION));
		MenuScene.Press(pad, InControl.InputControlType.LeftStickY, 0.1f, 0.2f, -1f);
		MenuScene.Press(pad, InControl.InputControlType.Action1, 0.05f, 0.2f);
		Engine.Run(0.5f);
		Assert.False(PauseMenu.Instance.Locked);
		Assert.True(PauseManager.Instance.IsGamePaused);
		pad.SetControlValue(InControl.InputControlType.Start, 1f);
		Engine.Run(0.3f);
		Assert.False(PauseManager.Instance.IsGamePaused);
		Assert.True(padKnight.mIsEnabled);
		Assert.Empty(Engine.Exceptions);
	}
}
