/*
 * Checks that DBcsvData lookups, through CSVManager, agree with a plain comma split of each listed
 * table's CSV file, and that a row past the end or an unknown tag gives null or -1. Both facts
 * load a table before reading it, and the "engine" collection keeps them from running in parallel
 * with the other tests in it.
 */
using Xunit;

// The data rules: DBcsvData finds a value by its column tag and its id's line, and answers
// null / -1 where there is none.
[Collection("engine")]
public class DataTests
{
	static readonly string[] TABLES = { "DB - Item", "DB - Equip", "DB - Enemy", "DB - EnemyAction", "DB - Quest",
		"DB - QuestFloor", "DB - QuestFloorEvent", "DB - Treasure", "DB - MaterialSkill", "DB - Research" };

	static DBcsvData Table(string name)
	{
		// The load has to come first, since GetDBcsvData hands back what LoadDBData stored.
		CSVManager.instance.LoadDBData(name);
		return CSVManager.instance.GetDBcsvData(name);
	}

	[Fact]
	public void EveryTagFindsItsColumnAndEveryIdItsLine()
	{
		foreach (string name in TABLES) {
			string[][] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", name + ".csv")).Select(l => l.Split(',')).ToArray();
			DBcsvData db = Table(name);
			// ColumnSize counts the header line too, so a file with a header and 3 rows gives 4,
			// with ids 1 to 3.
			Assert.Equal(lines.Length, db.ColumnSize);
			for (int id = 1; id < lines.Length; id++) {
				Assert.Equal(id, db.GetData2Int("id", id));
				for (int column = 0; column < lines[0].Length - 1; column++)
					Assert.Equal(lines[id][column], db.GetData(lines[0][column], id));
			}
		}
	}

	[Fact]
	public void AMissingTagOrRowAnswersNullAndMinusOne()
	{
		DBcsvData db = Table("DB - Enemy");
		// ColumnSize is one past the last id, so it names a row that does not exist.
		Assert.Null(db.GetData("name", db.ColumnSize));
		Assert.Equal(-1, db.GetData2Int("hp", db.ColumnSize));
		Assert.Null(db.GetData("no_such_tag", 1));
		Assert.Equal(-1, db.GetData2Int("no_such_tag", 1));
		// A field that is not a number also gives -1.
		Assert.Equal(-1, db.GetData2Int("name", 1));
	}
}
