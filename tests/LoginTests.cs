/*
 * Drives the player and server processes with text commands (wait, click, type, show) and checks
 * both outputs. The tests cover picking a server, remembering an account, refusals, role names,
 * entering the game and reconnecting. Until lets the player keep running frames while it watches
 * either process's output, so a step waits for the server's reply instead of a fixed time. Tests
 * that run the player twice share a persist folder so the second run sees what the first saved.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The login jobs: the player against the server stand-in, as a user drives them.
/// </summary>
public class LoginTests
{
	const string Login = "UICanvas/UILayer/PanelLogin(Clone)";
	const string Create = "UICanvas/UILayer/PanelCreateRole(Clone)";
	const string Name = Create + "/BottomCenter/NameInput/InputField";

	// Runs the player's frames (and shows the screen) until the server's reply has done its work.
	static string Until(Proc player, Proc who, string text)
	{
		// The condition may watch the server, yet the player is what advances; the returned text
		// drops \r so the asserts can match lines ending in \n.
		player.Until(() => who.Output.Contains(text), "\"" + text + "\"", 15);
		return player.Output.Replace("\r", "");
	}

	/// <summary>
	/// CallerFilePath fills in this source file's path at compile time, so the test can find the
	/// client's data folder beside the tests folder.
	/// </summary>
	static string Source([CallerFilePath] string path = "")
	{
		return path;
	}

	[Fact]
	public void PickedServerIsShownAndConnectedAlsoWithAnAccountSet()
	{
		using (var server = Proc.Server())
		using (var player = Proc.Player())
		{
			player.Send("wait 3", "click " + Login + "/BtnCurServer", "show");
			// Returns once server 3's button is listed; servers 1 and 2 must be listed too, and no
			// entry named BtnServer.
			string shown = player.WaitFor(Login + "/ServerListView/ServerList/3 [button]");
			Assert.Contains(Login + "/ServerListView/ServerList/1 [button]", shown);
			Assert.Contains(Login + "/ServerListView/ServerList/2 [button]", shown);
			Assert.DoesNotContain("ServerList/BtnServer", shown);

			player.Send("click " + Login + "/ServerListView/ServerList/3", "type " + Login + "/AccountView/UserName/InputAccountField picker",
				"click " + Login + "/AccountView/Btn_AccountEnter");
			Until(player, player, "Enter State CreateRole");
			Assert.Contains("account=picker server=3 -> 0 role(s)", server.Output);
			// Going back and picking server 2 logs in again with picker already set; the server
			// refuses it for maintenance, and the button shows server 2.
			player.Send("click " + Create + "/BtnReturn", "click " + Login + "/BtnCurServer", "click " + Login + "/ServerListView/ServerList/2", "show");
			Until(player, server, "account=picker server=2 -> refused: 服务器维护中");
			Assert.Contains(Login + "/BtnCurServer/Text \"2:本地二服\"", player.Output);
		}
	}

	[Fact]
	public void AccountLoginIsRememberedEmptyIsRefusedAndMaintenanceTipShown()
	{
		// Both player runs use this folder, so the second sees the account and server the first
		// saved.
		string persist = Proc.NewFolder();
		using (var server = Proc.Server())
		{
			using (var player = Proc.Player(persist))
			{
				player.Send("wait 3", "click " + Login + "/BtnAccount", "click " + Login + "/AccountView/Btn_AccountEnter", "show",
					"click " + Login + "/BtnCurServer", "click " + Login + "/ServerListView/ServerList/3");
				player.Send(Proc.EnterAccount("alice").Skip(1).ToArray());
				string output = Until(player, player, "Enter State CreateRole");
				Assert.Contains("account=alice server=3 -> 0 role(s)", server.Output);
				// The first enter, with no account typed, left a LabTip line with no text after
				// it, and only alice's login went through Connecting.
				Assert.Contains(Login + "/AccountView/LabTip\n", output);
				Assert.Single(Regex.Matches(output, "Enter State Connecting"));
				player.Quit();
			}
			using (var player = Proc.Player(persist))
			{
				// The first show, before server 2 is picked, must already show server 3 and alice
				// from the saved data; Btn_Enter on maintenance server 2 then gives the tip and
				// never connects.
				player.Send("wait 3", "click " + Login + "/BtnAccount", "show", "click " + Login + "/BtnCurServer",
					"click " + Login + "/ServerListView/ServerList/2", "click " + Login + "/AccountView", "click " + Login + "/Btn_Enter", "wait 1", "show");
				string output = player.WaitFor("TipContainer/LabTipPrefab(Clone) \"<color=#FFFFFF>服务器维护中");
				Assert.Contains(Login + "/BtnCurServer/Text \"3:本地三服\"", output);
				Assert.Contains("InputAccountField [input \"alice\"]", output);
				Assert.DoesNotContain("Enter State Connecting", player.Quit());
			}
		}
	}

	[Fact]
	public void CreateRoleNamesFilterRefusalEmptyAndBothHeroes()
	{
		using (var server = Proc.Server())
		{
			using (var first = Proc.Player())
			{
				first.Send("wait 3").Send(Proc.EnterAccount("acc1"));
				Until(first, first, "Enter State CreateRole");
				first.Send("click " + Create + "/RightInfo/Sex/ButtonBoy", "type " + Name + " 阿强", "click " + Create + "/RightInfo/BtnEnter");
				// The first player takes the name 阿强 as the boy hero, which the server logs as
				// hero 10002, sex 2.
				Until(first, server, "name=阿强 hero=10002 sex=2 -> role");
			}
			using (var player = Proc.Player())
			{
				player.Send("wait 3").Send(Proc.EnterAccount("acc2"));
				Until(player, player, "Enter State CreateRole");
				// Later checks cut the output from here, so they see only this role-creation run.
				int start = player.Output.Length;
				// In order: a random name, a name with 小GM in it, then 阿强, which the first player
				// already holds.
				player.Send("click " + Create + "/BottomCenter/NameInput/BtnRadom", "show",
					"type " + Name + " 小GM", "click " + Create + "/RightInfo/BtnEnter", "show",
					"type " + Name + " 阿强", "click " + Create + "/RightInfo/BtnEnter");
				Until(player, player, "该名字已被使用");
				// An empty name, then the girl hero with 阿珍, which the server takes as hero 10001,
				// sex 1.
				player.Send("type " + Name + " \"\"", "click " + Create + "/RightInfo/BtnEnter", "show",
					"click " + Create + "/RightInfo/Sex/ButtonGirl", "type " + Name + " 阿珍", "click " + Create + "/RightInfo/BtnEnter");
				Until(player, server, "name=阿珍 hero=10001 sex=1 -> role");
				string output = player.Output.Replace("\r", "").Substring(start);

				// Rows of RoleName.txt after its first three lines, split on tabs.
				string[][] rows = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(Source()), "..", "001_Client", "data", "Config", "RoleName.txt")).Skip(3).Select(r => r.Split('\t')).ToArray();
				string random = Regex.Match(output, Regex.Escape(Name) + " \\[input \"([^\"]*)\"\\]").Groups[1].Value;
				// The random name must be the column-2 text of some row followed by the column-3
				// text of any row, both trimmed; with X in one row's column 2 and Y in another's
				// column 3, XY passes.
				Assert.Contains(rows, r => rows.Any(s => random == r[2].Trim() + s[3].Trim()));
				// The filtered part of 小GM is shown masked in the input.
				Assert.Contains(Name + " [input \"小**\"]", output);
				int refused = output.IndexOf("该名字已被使用");
				// No LabTip line before the refusal of 阿强; one after it, from the empty name.
				Assert.DoesNotContain(Create + "/RightInfo/LabTip\n", output.Substring(0, refused));
				Assert.Contains(Create + "/RightInfo/LabTip\n", output.Substring(refused));
				// Four tries but two requests: the refused 阿强 and the accepted 阿珍, so the masked
				// and empty names stop in the client.
				Assert.Equal(2, Regex.Matches(server.Output, "m_client_create_role_tos acc2").Count);
			}
		}
	}

	[Fact]
	public void EnterGameNewRoleStartsTheGuideAndRoleShowsOnMainUI()
	{
		string persist = Proc.NewFolder();
		using (var server = Proc.Server())
		{
			using (var player = Proc.Player(persist))
			{
				player.Send("wait 3").Send(Proc.EnterAccount("dave"));
				Until(player, player, "Enter State CreateRole");
				player.Send("type " + Name + " 大卫", "click " + Create + "/RightInfo/BtnEnter");
				// A new role goes straight into guide stage 1, after the connected message.
				Assert.Contains("成功登录上服务器!", Until(player, player, "StageNameText \"地图名称:新手指引1\""));
			}
			using (var player = Proc.Player(persist))
			{
				// The second run reuses the saved account, selects the role it made and reaches
				// the main screen with that role's name.
				player.Send("wait 3", "click " + Login + "/BtnAccount", "click " + Login + "/AccountView/Btn_AccountEnter");
				string output = Until(player, player, "HeadInfo/Lab_Lev \"1500\"");
				Assert.Contains("MainUIRoot_Canvas/UILayer/PanelLayer/Panel_MainUI(Clone)/LeftTop/HeadInfo/Lab_Name \"大卫\"", output);
				Assert.Contains("m_client_select_tos dave", server.Output);
			}
		}
	}

	[Fact]
	public void BackFromCreateRoleAndReconnectAfterTheLinkIsLost()
	{
		using (var player = Proc.Player())
		{
			using (var server = Proc.Server())
			{
				player.Send("wait 3").Send(Proc.EnterAccount("eve"));
				Until(player, player, "Enter State CreateRole");
				// Returning from role creation drops the link on purpose, so the login panel comes
				// back without the lost-link alert.
				player.Send("click " + Create + "/BtnReturn", "show");
				string output = Until(player, server, "eve disconnected");
				Assert.Contains(Login + "/BtnCurServer [button]", output);
				Assert.DoesNotContain("与服务器的连接已断开", output);
			}
			player.Send("click " + Login + "/BtnAccount", "click " + Login + "/AccountView/Btn_AccountEnter");
			// With the server gone, the login fails after its retries and shows the lost-link
			// alert.
			Assert.Contains("3次连接失败后返回", Until(player, player, "Center/Message \"与服务器的连接已断开\""));
			using (var server = Proc.Server())
			{
				player.Send("click UICanvas/TipLayer/AlertContainer/AlertBox(Clone)/Buttons/BtnOK");
				// The alert's OK, with a new server up, logs in again and reaches role creation a
				// second time.
				player.Until(() => Regex.Matches(player.Output, "Enter State CreateRole").Count == 2, "a second CreateRole", 15);
				Assert.Contains("account=eve server=1 -> 0 role(s)", server.Output);
			}
		}
	}

	[Fact]
	public void GameVersionComparesWithNull()
	{
		GameVersion none = null;
		// Every case goes through the == and != operators, none through Equals.
		GameVersion version = GameVersion.AnalyseVersion("1.2.3");
		// The overloaded operators must take null on either side, and two parses of the same text
		// must compare equal.
		Assert.True(none == null);
		Assert.False(version == none);
		Assert.True(version != null);
		Assert.True(version == GameVersion.AnalyseVersion("1.2.3"));
	}
}
