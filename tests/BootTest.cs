/*
 * Boots the game from the boot scene and from the launcher with notification arguments, checking
 * the logo, the move to the world map and the launch-from-notification flag.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class BootTest : GameTest
{
	[Fact]
	public void FirstRunShowsTheLogosThenLoadsTheWorldMap()
	{
		Start(Scenes.Boot, "wait 3");
		Assert.Equal(1f, GameObjectColor("company_logo"));
		Run("wait 8");
		Assert.False(Inventory.FirstIntroMessage);
		Assert.Equal("_1_WorldMap", SceneManager.GetActiveScene().name);
		Assert.True(UnityEngine.GameObject.Find("_0_MenuScene").activeInHierarchy);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<WMap>());
		Assert.Equal(eBackButtonFocus.MainMenu, BackButtonScanner.current_focus);
	}

	[Fact]
	public void ALaunchFromTheReminderNotificationIsKnownToTheGame()
	{
		Program.Launch(new[] { "--notification", "1" });
		Run("wait 1");
		Assert.True(TELROZONative.WasLoadedFromNotification);
		Assert.Contains("Was launched from notification: True", Printed);
	}

	/// <summary>
	/// Alpha of the named object's Image, so 1f means fully opaque.
	/// </summary>
	static float GameObjectColor(string name) => UnityEngine.GameObject.Find(name).GetComponent<UnityEngine.UI.Image>().color.a;
}
