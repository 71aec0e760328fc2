/*
 * Boots the player, waits three seconds, shows the screen, and checks that the log and the screen
 * reached the login scene.
 */
using Xunit;

public class BootTests
{
	[Fact]
	public void PlayerBootsIntoTheLoginScene()
	{
		using (var player = Proc.Player())
		{
			string output = player.Send("wait 3", "show").Quit();
			Assert.Contains("Dll文件加载加载成功", output);
			Assert.Contains("gameDefine.dat download ok", output);
			Assert.Contains("LoginSceneLoaded()", output);
			Assert.Contains("/ProgressBar/Text", output);
		}
	}
}
