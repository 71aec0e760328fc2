using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The platform job: with gameDefine's isActiveSDK on (the data folder laid out from
/// gameDefine.sdk.txt), the sign-in service's stand-in signs in the player's --account and answers
/// the exit dialog.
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

	[Fact]
	public void EscapeOnTheLoginPanelAsksTheExitDialogOnce()
	{
		using (var server = Proc.Server())
		using (var player = Proc.Player(null, "--account fay", Proc.SdkDataDir))
		{
			player.Send("wait 3", "show").WaitFor("PanelLogin(Clone)/Btn_Enter [button]");
			string output = player.Send("key Escape", "wait 1").WaitFor("ExitCallback()");
			// One Escape must make exactly one ExitDialog call, counted over the whole output up
			// to the exit callback.
			Assert.Single(Regex.Matches(output, Regex.Escape("CallJavaMethod(ExitDialog")));
		}
	}

	[Fact]
	public void PcSpeechResultIsSentOnceForEachTalk()
	{
		WinPCSdk4399 sdk = new WinPCSdk4399();
		List<object> results = new List<object>();
		Action<object> heard = o => results.Add(o);
		EventManager.Regist(EventIdx.IflytekTalkCallBack, heard);
		IntPtr buf = Marshal.StringToHGlobalUni("你好");
		try
		{
			// A result sent before StartTalk is dropped. After one StartTalk, only the first of
			// two results is raised, so the list ends with a single "你好".
			sdk.RecognizeOver(buf, 4);
			sdk.CallSDKFun("StartTalk");
			sdk.RecognizeOver(buf, 4);
			sdk.RecognizeOver(buf, 4);
		}
		finally
		{
			Marshal.FreeHGlobal(buf);
			// Removed in finally so the handler does not stay registered for later tests.
			EventManager.UnRegist(EventIdx.IflytekTalkCallBack, heard);
		}
		Assert.Equal(new object[] { "你好" }, results.ToArray());
	}
}
