/*
 * Checks the IG multiplayer command set. Every description in its assembly gets a consecutive type
 * code from 10000 in ordinal name order, the version is 2, and the host info reads back what was
 * written. Each description, filled by reflection with non-default values, packs, unpacks and
 * repacks to the same bytes. A fully populated start-game command sent from a hosted server
 * reaches a joined client byte for byte. A local handler keeps the last received start-game
 * description in a static field that the network test polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FenteFen;
using IG.MultiplayerCommands;
using Tests.FenteFen;
using UnityEngine;
using Xunit;

namespace Tests.IG
{
	using Assert = Xunit.Assert;

	public class CmdStartGame : CmdHandler<CmdStartGameDesc>
	{
		/// <summary>
		/// Static, so it outlives each test; the network test sets it to null before sending.
		/// </summary>
		public static CmdStartGameDesc Received;

		public override void Execute()
		{
			Received = m_desc;
		}
	}

	public class GameCommandTests
	{
		public GameCommandTests()
		{
			// xUnit builds a new instance per test, so both calls run every time. Init makes
			// TestNet's static constructor load the test commands before the multiplayer set is
			// loaded.
			TestNet.Init();
			CmdDesc.LoadDescs(new MultiplayerCommands());
		}

		[Fact]
		public void TheSetLoadsAt10000WithVersion2AndNamesItsHostInfo()
		{
			// Ordinal order compares character codes, so "CmdZ" sorts before "Cmda". That is the
			// order the codes are expected to follow.
			var types = typeof(MultiplayerCommands).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(CmdDesc))).OrderBy(t => t.Name, StringComparer.Ordinal).ToList();
			// With three description types this expects 10000, 10001 and 10002 in that order.
			Assert.Equal(Enumerable.Range(10000, types.Count), types.Select(t => CmdDesc.GetDesc(t).AssembleType));
			Assert.Equal(2, CmdDesc.Version);

			var sent = new IGHostInfo { HostName = "arena-host", Port = 7777, ArenaType = 3, GameType = 2 };
			var stream = new MemoryStream();
			sent.WriteTo(new BinaryWriter(stream));
			stream.Position = 0;
			// Asking for the base HostInfo must yield the IG subtype once the multiplayer set is
			// loaded. IsType checks the exact type.
			var read = Assert.IsType<IGHostInfo>(HostInfo.GetHostInfo<HostInfo>());
			read.ReadFrom(new BinaryReader(stream));
			Assert.Equal(("arena-host", 7777, 3, 2), (read.HostName, read.Port, read.ArenaType, read.GameType));
		}

		[Fact]
		public void EveryCommandRoundTripsWhole()
		{
			foreach (var type in typeof(MultiplayerCommands).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(CmdDesc))))
			{
				var desc = CmdDesc.GetDesc(type);
				Fill(desc, 1);
				// Comparing whole byte arrays, rather than fields, catches any member that fails
				// to serialize.
				byte[] packed = CmdDesc.Pack(desc, out int len);
				desc.ReturnToPool();
				var back = CmdDesc.Unpack(packed);
				Assert.IsType(type, back);
				// Repacking the unpacked copy must give identical bytes, which shows that the type
				// and every filled value survived.
				Assert.Equal(packed, CmdDesc.Pack(back, out _));
				back.ReturnToPool();
			}
		}

		/// <summary>Sets every public field and property to a value that is not its default.</summary>
		private static object Fill(object target, int seed)
		{
			// The seed rises by one for each member filled, so two members of the same type get
			// different values and a swapped pair would show up.
			foreach (var member in target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				var field = member as FieldInfo;
				var property = member as PropertyInfo;
				// Skips readonly fields, properties without a setter, indexers and properties
				// whose setter is internal; only writable public members are filled.
				if ((field == null || field.IsInitOnly) && (property == null || !property.CanWrite || property.GetIndexParameters().Length > 0 || property.SetMethod.IsAssembly))
					continue;
				var type = field != null ? field.FieldType : property.PropertyType;
				object value = ValueOf(type, seed++);
				// A null from ValueOf means the type is not handled, and the member keeps its
				// default.
				if (value == null) continue;
				if (field != null) field.SetValue(target, value); else property.SetValue(target, value);
			}
			return target;
		}

		private static object ValueOf(Type type, int seed)
		{
			if (type == typeof(string)) return "s" + seed;
			if (type == typeof(bool)) return true;
			// The last declared enum value is taken.
			if (type.IsEnum) return Enum.GetValues(type).Cast<object>().Last();
			// Maps any seed to 1..200, which fits even a byte and is never zero. Seed 5 gives 6,
			// seed 199 gives 200 and seed 200 wraps to 1.
			if (type.IsPrimitive) return Convert.ChangeType(seed % 200 + 1, type);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				list.Add(ValueOf(type.GetGenericArguments()[0], seed));
				return list;
			}
			// Structs and classes with a parameterless constructor are created and filled
			// recursively. A struct comes back boxed with its fields set.
			if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) return Fill(Activator.CreateInstance(type), seed);
			return null;
		}

		/// <summary>
		/// Mixes filled and default entries, nested lists, an empty action list and a nested punch
		/// record, so packing is tested on more than flat values.
		/// </summary>
		private static CmdStartGameDesc StartGame()
		{
			var punch = new PunchInfo { DamageDone = 12.5f, EnemyIndex = 1, EnemyIndexes = new List<byte> { 1, 3 }, WeaponUID = 40, PartCutoff = CharacterPart.None };
			var start = CmdDesc.Get<CmdStartGameDesc>();
			start.LastWeaponUID = 41;
			start.PlayersRespawnData = new List<RespawnData>
			{
				new RespawnData { m_playerId = 2, m_currentHealth = 80f, m_needApplyLastRecievedPunch = true, m_lastRecievedPunch = punch,
					m_rotation = new Quaternion(0f, 0.7f, 0f, 0.7f), m_activeActions = new List<byte> { 5 } },
				new RespawnData { m_playerId = 3, m_activeActions = new List<byte>() },
			};
			start.WeaponsInfo = new List<WeaponInfo>
			{
				new WeaponInfo { m_id = 1, m_uniqueID = 40, m_isAttached = true, m_playerID = 2 },
				new WeaponInfo { m_id = 2, m_uniqueID = 41, m_pos = new Vector3(1f, 0f, -2f), m_rot = new Quaternion(0f, 0f, 0f, 1f) },
			};
			start.PotionsInfo = new List<PotionInfo> { new PotionInfo { m_pos = new Vector3(4f, 0f, 4f), m_rot = new Quaternion(0f, 1f, 0f, 0f) } };
			start.TrapsInfo = new List<TrapInfo>
			{
				new TrapInfo { TrapIndex = 0, TrapType = 2, Position = new Vector3(3f, 1f, 3f), CharacterOwnerIndex = 1, IsActive = true, RemainingTime = 2.5f },
				new TrapInfo { TrapIndex = 1, TrapType = 1, State = 4 },
			};
			start.ButtonsInfo = new List<ButtonInfo> { new ButtonInfo { ButtonIndex = 2, IsPressed = true, RemainingTime = 1f } };
			start.BindedInfo = new List<BindInfo> { new BindInfo { CharacterIndex = 1, TrapIndex = 0 } };
			start.TrapsVictimsInfo = new List<TrapVictimInfo> { new TrapVictimInfo { TrapIndex = 0, CharacterIndex = 1, InitiatorIndex = 0 } };
			start.PlayerProgresses = new List<PlayerProgress> { new PlayerProgress { Id = 2, IsLeader = true, Scores = 300, Wins = 2, Stars = 3 } };
			return start;
		}

		private static byte[] Packed(CmdStartGameDesc desc)
		{
			byte[] packed = CmdDesc.Pack(desc, out _);
			desc.ReturnToPool();
			return packed;
		}

		[Fact]
		public void AFullStartGameCrossesAConnectionWhole()
		{
			var server = TestNet.Host();
			var client = TestNet.Join(server);
			CmdStartGame.Received = null;
			// The expected bytes come from a second StartGame call, because Packed returns its
			// description to the pool. The comparison relies on StartGame building the same
			// content every time.
			byte[] expected = Packed(StartGame());
			server.SendAllClients(StartGame());
			Assert.True(TestNet.Pump(() => CmdStartGame.Received != null, server, client));

			var got = CmdStartGame.Received;
			// Byte equality on a repack covers the whole command. The asserts after it spot-check
			// nested values so a failure points at a field.
			Assert.Equal(expected, CmdDesc.Pack(got, out _));
			Assert.Equal(12.5f, got.PlayersRespawnData[0].m_lastRecievedPunch.DamageDone);
			Assert.Equal(new byte[] { 1, 3 }, got.PlayersRespawnData[0].m_lastRecievedPunch.EnemyIndexes);
			Assert.Equal(new Vector3(1f, 0f, -2f), got.WeaponsInfo[1].m_pos);
			Assert.Equal((true, 2), (got.WeaponsInfo[0].m_isAttached, got.WeaponsInfo[0].m_playerID));
			Assert.Equal(new Vector3(3f, 1f, 3f), got.TrapsInfo[0].Position);
			Assert.Equal(((byte)4, 1), (got.TrapsInfo[1].State, got.BindedInfo.Count));
			Assert.True(got.ButtonsInfo[0].IsPressed);
			Assert.Equal(300, got.PlayerProgresses[0].Scores);
			// The client is closed before the server.
			TestNet.Close(client, server);
		}
	}
}
