/*
 * Checks player records. PlayerInfo raises its change event on each Name assignment, even a
 * repeated one, but not for FamePoints. Copying with the flag set to true raises nothing, while a
 * plain copy raises once. PlayerStatisticPVP equals, and hashes, by Id alone, while EqualsData
 * compares the rest.
 */
using System.Collections.Generic;
using IG.MultiplayerCommands;
using Xunit;

namespace Tests.IG
{
	using Assert = Xunit.Assert;

	public class PlayerTests
	{
		[Fact]
		public void PlayerInfoReportsChangesButNotCopiesFromTheServer()
		{
			var changes = new List<string>();
			var info = new PlayerInfo();
			info.EventInfoChanged += p => changes.Add(p.Name);
			info.Name = "hero";
			info.Name = "hero";
			info.FamePoints = 3;
			// Both "hero" assignments raise the event even though the second changes nothing, and
			// the FamePoints assignment raises none.
			Assert.Equal(new[] { "hero", "hero" }, changes);

			var other = new PlayerInfo { Id = 4, Name = "rival", Token = "t", Platform = PlayerInfo.PlatformType.Android, CurrentState = PlayerInfo.State.Loaded, Version = 9 };
			changes.Clear();
			// With true as the second argument the data is copied but no change event is raised.
			info.CopyDataFrom(other, true);
			Assert.Empty(changes);
			Assert.Equal(("rival", 4, PlayerInfo.State.Loaded, 9), (info.Name, info.Id, info.CurrentState, info.Version));

			var local = new PlayerInfo();
			local.EventInfoChanged += p => changes.Add("local " + p.Name);
			// Without the flag the copy raises exactly one event, carrying the copied name.
			local.CopyDataFrom(other);
			Assert.Equal(new[] { "local rival" }, changes);

			var clone = other.Clone();
			Assert.Equal(("rival", "t", PlayerInfo.PlatformType.Android, 9), (clone.Name, clone.Token, clone.Platform, clone.Version));
		}

		[Fact]
		public void PlayerStatisticEqualsByIdAndCopiesData()
		{
			var stat = new PlayerStatisticPVP { Id = 1, Name = "hero", Score = 10, Stars = 2, Token = "t" };
			var sameId = new PlayerStatisticPVP { Id = 1, Name = "other" };
			// Id 1 on both sides makes them equal and gives equal hash codes, though their names
			// differ.
			Assert.True(stat.Equals(sameId));
			Assert.Equal(stat.GetHashCode(), sameId.GetHashCode());
			Assert.False(stat.EqualsData(sameId));
			Assert.False(stat.Equals(new PlayerStatisticPVP { Id = 2, Name = "hero", Score = 10, Stars = 2, Token = "t" }));

			// After copying, the data compares equal too.
			sameId.CopyDataFrom(stat);
			Assert.True(stat.EqualsData(sameId));
			var clone = stat.Clone();
			Assert.True(clone.Equals(stat) && clone.EqualsData(stat));
			Assert.NotSame(stat, clone);
		}
	}
}
