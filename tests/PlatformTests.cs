using Xunit;

/// <summary>
/// The platform job (issue 11): with gameDefine's isActiveSDK on (the data folder laid out from
/// gameDefine.sdk.txt), the sign-in service's stand-in signs in the player's --account.
/// </summary>
public class PlatformTests
{
	[Fact]
	public void PlatformSignInThroughBtnEnterReachesTheRoleStep()
	{
		using (var server = Proc.Server())
		using (var player = Proc.Player(null, "--account erin", Proc.SdkDataDir))
		{
			player.Send("wait 3", "click UICanvas/UILayer/PanelLogin(Clone)/Btn_Enter", "wait 2", "show");
			server.WaitFor("m_client_login_tos account=erin server=1 -> 0 role(s)");
			string output = player.WaitFor("UICanvas/UILayer/PanelCreateRole(Clone)/RightInfo/BtnEnter [button]");
			Assert.Contains("CallJavaMethod(platformLogin#)", output);
			Assert.Contains("Android_LoginPlatformCallback", output);
		}
	}
}
