/*
 * Container whose constructor sets CmdDesc.Version and registers IGHostInfo as
 * HostInfo.HostInfoType; both are static assignments, so they hold for the whole process.
 */
using System;
using SM_Core;
using FenteFen;

namespace IG.MultiplayerCommands
{
	public class MultiplayerCommands : DescContainer
	{
        public MultiplayerCommands() 
            : base(10000)
		{
            CmdDesc.Version = 2;
            HostInfo.HostInfoType = typeof(IGHostInfo);
		}
	}
}
