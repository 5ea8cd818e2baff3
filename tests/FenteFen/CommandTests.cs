/*
 * Checks CmdDesc numbering, packing and pooling, Handle, and the MPLogger command log. Descs come
 * from CmdDesc.Get and go back with ReturnToPool, and the log test reads log text through
 * Application.logMessageReceived.
 */
using System.Collections.Generic;
using System.Linq;
using FenteFen;
using UnityEngine;
using Xunit;

namespace Tests.FenteFen
{
	using Assert = Xunit.Assert;

	public class CommandTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so TestNet.Init runs before each one.
		/// </summary>
		public CommandTests()
		{
			TestNet.Init();
		}

		/// <summary>
		/// Borrows a desc only to read its AssembleType and returns it to the pool at once.
		/// </summary>
		private static int IdOf<T>() where T : CmdDesc
		{
			var desc = CmdDesc.Get<T>();
			desc.ReturnToPool();
			return desc.AssembleType;
		}

		[Fact]
		public void DescsAreNumberedFromTheirContainerStartOrderedFirstThenByName()
		{
			// Ids start at 0 in one range and 30000 in another; Veto precedes Chat although Chat
			// sorts first by name, and an id between the ranges gives null.
			Assert.Equal(new[] { 0, 1, 2 }, new[] { IdOf<CmdPingAnswerDesc>(), IdOf<CmdPingDesc>(), IdOf<CmdSyncGameTimeDesc>() });
			Assert.Equal(new[] { 30000, 30001 }, new[] { IdOf<CmdVetoDesc>(), IdOf<CmdChatDesc>() });
			Assert.IsType<CmdChatDesc>(CmdDesc.GetDesc(30001));
			Assert.Null(CmdDesc.GetDesc(29999));
		}

		[Fact]
		public void PackUnpackRoundTripsThroughThePool()
		{
			var chat = TestNet.Chat("hello");
			// Pack's array is exactly len long, and Unpack must report reading all len bytes.
			byte[] data = CmdDesc.Pack(chat, out int len);
			Assert.Equal(len, data.Length);
			chat.ReturnToPool();

			var back = Assert.IsType<CmdChatDesc>(CmdDesc.Unpack(data, 0, len, out int readed));
			Assert.Equal(("hello", len), (back.Text, readed));
			back.ReturnToPool();
			// Veto descs are used by this class alone, so no other test fills their pool meanwhile.
			var veto = CmdDesc.Get<CmdVetoDesc>();
			veto.ReturnToPool();
			// The returned veto must be among the next 50 handed out, showing that Get reuses
			// pooled descs.
			var handedOut = Enumerable.Range(0, 50).Select(_ => CmdDesc.Get<CmdVetoDesc>()).ToList();
			Assert.Contains(veto, handedOut);
			handedOut.ForEach(desc => desc.ReturnToPool());

			// A truncated buffer and two malformed arrays each give null rather than throwing.
			Assert.Null(CmdDesc.Unpack(data, 0, 3, out readed));
			Assert.Null(CmdDesc.Unpack(new byte[] { 0x39, 0x30, 0, 0, 9 }));
			Assert.Null(CmdDesc.Unpack(new byte[] { 1, 2, 3, 4 }));
		}

		[Fact]
		public void HandleValidatesThenExecutes()
		{
			TestNet.Handled.Clear();
			var chat = TestNet.Chat("run");
			chat.From = 5;
			// A chat with From set handles and records "5:run"; Veto and Ping descs fresh from the
			// pool return false and record nothing.
			Assert.True(chat.Handle());
			Assert.False(CmdDesc.Get<CmdVetoDesc>().Handle());
			Assert.False(CmdDesc.Get<CmdPingDesc>().Handle());
			Assert.Equal(new[] { "5:run" }, TestNet.Handled);
		}

		/// <summary>
		/// Traps only sent chats, through both send overloads, so their log lines are dropped.
		/// </summary>
		private class TrapChat : IMPLogFilter
		{
			public bool IsTrapCmdReceived(CmdDesc desc) { return false; }
			public bool IsTrapCmdSended(CmdDesc desc, CmdSendMode mode) { return desc is CmdChatDesc; }
			public bool IsTrapCmdSended(CmdDesc desc, int playerId) { return desc is CmdChatDesc; }
			public bool IsTrapCmdValidate(SM_Core.LogType logType, CmdDesc desc, string msg) { return false; }
			public bool IsTrapCmdExecute(SM_Core.LogType logType, CmdDesc desc, string msg) { return false; }
		}

		[Fact]
		public void CommandLogGoesThroughLoggerUnlessTheFilterTrapsIt()
		{
			var logs = new List<string>();
			Application.LogCallback collect = (message, stack, type) => logs.Add(message);
			Application.logMessageReceived += collect;
			var server = TestNet.Host();
			try
			{
				// Filter is static, so it is reset here and in finally to leave other tests'
				// logging unchanged.
				MPLogger.Filter = null;
				server.Send(TestNet.Chat("logged"), server.LocalId);
				MPLogger.Filter = new TrapChat();
				server.Send(TestNet.Chat("trapped"), server.LocalId);
			}
			finally
			{
				MPLogger.Filter = null;
				Application.logMessageReceived -= collect;
				TestNet.Close(server);
			}
			// The untrapped send logs desc name, id, target 1 and field values; the trapped one
			// logs nothing.
			Assert.Contains(logs, l => l.StartsWith("[MPLogger] [CmdChatDesc:30001] Sended to 1") && l.Contains("Text = logged"));
			Assert.DoesNotContain(logs, l => l.Contains("Text = trapped"));
		}
	}
}
