/*
 * Checks the wire layer. MessageCodec.Encode builds a frame from a message, and PacketReader
 * collects appended bytes and returns one decoded message per Next call, or null while a frame is
 * incomplete. Its constructor flag chooses the direction: true for replies a client reads, false
 * for requests a server reads. The last test connects NetAppLayer to a loopback listener and
 * checks that a written reply reaches the handler registered for its type.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Client;
using ServerSocket;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class NetTests
{
	[Fact]
	public void CodecRoundTripsNestedRecordsAcrossSplitFrames()
	{
		var result = new m_room_competition_result_toc();
		result.map_id = 1019;
		result.other_role = new[] { Rank(7, "甲", 61000), Rank(8, "乙", 62500) };
		result.today_best_role = result.other_role[0];
		byte[] frame = MessageCodec.Encode(result);

		var reader = new PacketReader(true);
		// All but the last three bytes go in first. The frame is incomplete, so Next gives null
		// until the rest is appended; once the one message is taken, the reader yields nothing
		// more.
		reader.Append(frame, frame.Length - 3);
		Assert.Null(reader.Next());
		reader.Append(new ArraySegment<byte>(frame, frame.Length - 3, 3).ToArray(), 3);
		var decoded = Assert.IsType<m_room_competition_result_toc>(reader.Next());

		Assert.Equal(1019, decoded.map_id);
		Assert.Equal(2, decoded.other_role.Length);
		Assert.Equal("乙", decoded.other_role[1].role_name);
		Assert.Equal(62500, decoded.other_role[1].today_time);
		Assert.Equal(7L, decoded.today_best_role.role_id);
		Assert.Null(reader.Next());
	}

	[Fact]
	public void RequestAndReplyShareAnIdAndDecodeByDirection()
	{
		var tos = new m_client_create_role_tos();
		tos.role_name = "小红";
		tos.hero_id = 10001;
		byte[] frame = MessageCodec.Encode(tos);
		var server = new PacketReader(false);
		server.Append(frame, frame.Length);
		var decoded = Assert.IsType<m_client_create_role_tos>(server.Next());
		Assert.Equal("小红", decoded.role_name);
		Assert.Equal(10001, decoded.hero_id);

		var client = new PacketReader(true);
		var toc = new m_client_create_role_toc();
		toc.reason = new p_msg();
		toc.reason.msg = "该名字已被使用";
		frame = MessageCodec.Encode(toc);
		client.Append(frame, frame.Length);
		Assert.Equal("该名字已被使用", Assert.IsType<m_client_create_role_toc>(client.Next()).reason.msg);
	}

	[Fact]
	public void ReplyFromTheServerReachesTheHandlerRegisteredForItsType()
	{
		Engine.Init(System.IO.Path.GetTempPath(), System.IO.Path.GetTempPath());
		// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		NetAppLayer net = new GameObject("ClientSocket").AddComponent<NetAppLayer>();
		bool? connected = null;
		net.SetConnectBack(result => connected = result);
		net.ConnectServer("127.0.0.1", port);
		using (TcpClient peer = listener.AcceptTcpClient())
		{
			// The connect result comes through the callback during frames, so the test pumps up to
			// 300 frames, sleeping 5 ms between them, until it arrives.
			for (int i = 0; i < 300 && connected == null; i++)
			{
				System.Threading.Thread.Sleep(5);
				Engine.Frame();
			}
			Assert.True(connected);
			Assert.True(net.IsConnected());

			object handled = null;
			NetAppLayer.AddTocHandle(typeof(m_hero_add_score_toc), toc => handled = toc);
			var score = new m_hero_add_score_toc();
			score.now_score = 42;
			byte[] frame = MessageCodec.Encode(score);
			peer.GetStream().Write(frame, 0, frame.Length);
			for (int i = 0; i < 300 && handled == null; i++)
			{
				System.Threading.Thread.Sleep(5);
				// ProcessToc is pumped by hand here. With one frame written, no call returns more
				// than one message.
				Assert.True(net.ProcessToc().Count <= 1);
			}
			Assert.Equal(42, Assert.IsType<m_hero_add_score_toc>(handled).now_score);
			net.Close(true);
		}
		listener.Stop();
	}

	internal static p_rank_role_info Rank(long roleId, string name, int time)
	{
		var info = new p_rank_role_info();
		info.role_id = roleId;
		info.role_name = name;
		info.today_time = time;
		return info;
	}
}
