/*
 * The master server stand-in's handlers: one for each command MasterServerClient sends, each
 * answering its sender from the hosts MasterServer.Current keeps.
 */
using System.Collections.Generic;
using System.Linq;
using FenteFen;
using SM_MasterServerCommands;

namespace MasterServerStandIn
{
	public class CmdConnectToMasterServer : CmdHandler<CmdConnectToMasterServerDesc>
	{
		public override void Execute()
		{
			var answer = CmdDesc.Get<CmdConnectedToMasterServerDesc>();
			answer.Version = CmdDesc.Version;
			MasterServer.Current.Send(answer, m_desc.From);
		}
	}

	public class CmdRegisterHost : CmdHandler<CmdRegisterHostDesc>
	{
		public override void Execute()
		{
			var result = MasterServer.Current.Register(m_desc.From, m_desc.HostInfo);
			if (result == null)
			{
				return;
			}
			var answer = CmdDesc.Get<CmdRegisterHostAnswerDesc>();
			answer.RegisterHostAnswer = result.Value;
			answer.HTTPServerUrl = answer.RegisterHostAnswer == CmdRegisterHostAnswerDesc.RegisterHostResult.Success
				? MasterServer.Current.Settings.HttpServerUrl
				: string.Empty;
			MasterServer.Current.Send(answer, m_desc.From);
		}
	}

	public class CmdUnregisterHost : CmdHandler<CmdUnregisterHostDesc>
	{
		public override void Execute()
		{
			MasterServer.Current.Unregister(m_desc.From);
		}
	}

	public class CmdUpdateHost : CmdHandler<CmdUpdateHostDesc>
	{
		public override void Execute()
		{
			MasterServer.Current.Update(m_desc.From, m_desc.PlayersCount, m_desc.PlayersLimit);
		}
	}

	public class CmdRequestHostList : CmdHandler<CmdRequestHostListDesc>
	{
		public override void Execute()
		{
			var answer = CmdDesc.Get<CmdHostListDesc>();
			answer.HostList = MasterServer.Current.Hosts(m_desc.GameType).Select(h => h.Info).ToList();
			MasterServer.Current.Send(answer, m_desc.From);
		}
	}

	public class CmdFindGame : CmdHandler<CmdFindGameDesc>
	{
		public override void Execute()
		{
			var found = MasterServer.Current.HostsWithRoom(m_desc.GameType).FirstOrDefault();
			var answer = CmdDesc.Get<CmdGameFoundDesc>();
			answer.GameFound = found != null;
			answer.HostInfo = found == null ? null : found.Info;
			MasterServer.Current.Send(answer, m_desc.From);
		}
	}

	public class CmdFindGameByPing : CmdHandler<CmdFindGameByPingDesc>
	{
		public override void Execute()
		{
			var comparer = new IpAddresComparer();
			var pings = new Dictionary<IpAddres, int>(comparer);
			for (int i = 0; i < m_desc.Hosts.Count && i < m_desc.PingTime.Count; i++)
			{
				pings[m_desc.Hosts[i]] = m_desc.PingTime[i];
			}

			int ping;
			var answer = CmdDesc.Get<CmdHostsFoundDesc>();
			answer.HostsInfo = MasterServer.Current.HostsWithRoom(m_desc.GameType)
				.Select(h => h.Address)
				.Distinct(comparer)
				.OrderBy(address => pings.TryGetValue(address, out ping) ? ping : int.MaxValue)
				.ToList();
			answer.HostsCount = answer.HostsInfo.Count;
			MasterServer.Current.Send(answer, m_desc.From);
		}
	}
}
