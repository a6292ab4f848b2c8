/*
 * Checks the loot tables' draw rules: weighted choice, the number of drops per roll, unique and
 * always-dropped entries, null entries that yield nothing, and a dynamic item whose probability
 * changes between rolls until it drops.
 */
using rds;
using Xunit;

// The loot tables are pure, but they draw from UnityEngine.Random as the in-process scene does, so they share its collection.
[Collection("in-process")]
public class RdsTests
{
	static RDSItem Entry(RDSTable table, double weight, bool always = false)
	{
		var item = new RDSItem(0, 0) { rdsAlways = always };
		table.AddEntry(item, weight);
		return item;
	}

	[Fact]
	public void TableDropsByWeightCountUniqueAlwaysAndNull()
	{
		UnityEngine.Random.InitState(1);
		var table = new RDSTable();
		Entry(table, 1);
		var heavy = Entry(table, 3);
		// Weights 1 and 3 give the heavy entry three quarters of the draws, about 3000 of 4000;
		// the range allows 150 either way.
		Assert.InRange(Enumerable.Range(0, 4000).Count(_ => table.rdsResult.Single() == heavy), 2850, 3150);

		table.rdsCount = 3;
		heavy.rdsUnique = true;
		heavy.rdsProbability = 1000;
		var drops = table.rdsResult.ToList();
		Assert.Equal(3, drops.Count);
		Assert.Single(drops, o => o == heavy);

		var always = Entry(table, 0, true);
		Assert.Contains(always, table.rdsResult);
		table.rdsCount = 1;
		Assert.Same(always, table.rdsResult.Single());

		var withNull = new RDSTable();
		withNull.AddEntry(new RDSNullValue(1), 1);
		Entry(withNull, 1);
		// A null entry of weight 1 beside an item of weight 1 empties about half the rolls, 500 of
		// 1000 within 70.
		Assert.InRange(Enumerable.Range(0, 1000).Count(_ => !withNull.rdsResult.Any()), 430, 570);
		// The null entry is never returned itself; it only leaves the roll empty.
		Assert.DoesNotContain(Enumerable.Range(0, 100).SelectMany(_ => withNull.rdsResult), o => o is RDSNullValue);
	}

	[Fact]
	public void DynamicItemGrowsEveryRollUntilItDropsThenResets()
	{
		var table = new RDSTable();
		var always = Entry(table, 0, true);
		var item = new DRDSItem("grows", 2);
		table.AddEntry(item, 0.5);
		for (int i = 0; i < 3; i++)
			Assert.Same(always, table.rdsResult.Single());
		Assert.Equal(4, item.rdsProbability);
		// With the always entry disabled, the dynamic item is the only choice left, so its drop
		// and its probability back at 0.5 can be checked.
		always.rdsEnabled = false;
		Assert.Same(item, table.rdsResult.Single());
		Assert.Equal(0.5, item.rdsProbability);
	}
}
