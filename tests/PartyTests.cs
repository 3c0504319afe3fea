/*
 * Each test starts from a new game's Player. Levels come from adding exp and are checked against
 * each character's HP, ATK and DEF tables, indexed by level. Equipment is crafted through Craft
 * and worn by noman, so its stats, craft bonus and material stats show in his totals.
 */
using Xunit;

// The party and its equipment: levelling by the exp table and the stats that worn equipment adds.
[Collection("engine")]
public class PartyTests
{
	readonly Player m_player;

	public PartyTests()
	{
		m_player = SaveTests.NewGame(new HostRun());
	}

	static int First(string table, Func<int, bool> match)
	{
		// Scans ids 1 to ColumnSize - 1 and returns the first that matches; Enumerable.First
		// throws if none does.
		return Enumerable.Range(1, CSVManager.instance.GetDBcsvData(table).ColumnSize - 1).First(match);
	}

	static readonly int WEAPON = First("DB - Equip", i => Equip.ID(i).type == Const.EQUIP_TYPE_WEAPON);
	static readonly int ACCE = First("DB - Equip", i => Equip.ID(i).type == Const.EQUIP_TYPE_ACCE);

	// Crafts a new piece as CompoMain does: the blueprint and the materials go in, the crafted item comes out.
	EquipInv Craft(int equipId, EquipBonus bonus, params int[] items)
	{
		m_player.addEquip(equipId);
		foreach (int id in items) m_player.addItem(id);
		// With no materials it passes null rather than an empty array.
		return m_player.compoEquip(equipId, bonus, items.Length > 0 ? items : null);
	}

	/// <summary>
	/// Rows follow the characters' order (noman, celis, lily), and each row is indexed by level.
	/// </summary>
	static readonly int[][] HP = { Const.CHARA_NOMAN_HP_TABLE, Const.CHARA_CELIS_HP_TABLE, Const.CHARA_LILY_HP_TABLE };
	static readonly int[][] ATK = { Const.CHARA_NOMAN_ATK_TABLE, Const.CHARA_CELIS_ATK_TABLE, Const.CHARA_LILY_ATK_TABLE };
	static readonly int[][] DEF = { Const.CHARA_NOMAN_DEF_TABLE, Const.CHARA_CELIS_DEF_TABLE, Const.CHARA_LILY_DEF_TABLE };

	[Fact]
	public void ExpRaisesTheLevelAtEachThresholdUpToFifty()
	{
		// addCharaExp returns the levels each character gained: one exp short of level 2 gives
		// none, and the last exp gives one each.
		Assert.Equal(new[] { 0, 0, 0 }, m_player.addCharaExp(Const.CHARA_EXP_TABLE[2] - 1));
		Assert.Equal(new[] { 1, 1, 1 }, m_player.addCharaExp(1));
		for (int i = 0; i < 3; i++) {
			Character c = m_player.characters[i];
			Assert.Equal((2, HP[i][2], ATK[i][2], DEF[i][2]), (c.level, c.hp, c.atk, c.def));
		}
		Character lily = m_player.lily;
		Assert.Equal(2, lily.addExp(Const.CHARA_EXP_TABLE[4] - lily.exp));
		Assert.Equal(4, lily.level);
		// Exp past the top stops at CHARA_LEVEL_MAX, so the return counts only the levels from 4
		// up to it.
		Assert.Equal(Const.CHARA_LEVEL_MAX - 4, lily.addExp(100000000));
		Assert.Equal((Const.CHARA_LEVEL_MAX, HP[2][Const.CHARA_LEVEL_MAX]), (lily.level, lily.hp));
		Assert.True(lily.hp > HP[2][Const.CHARA_LEVEL_MAX - 1]);
	}

	[Fact]
	public void WornEquipmentAddsItsStatsAndCraftBonusAndAReplacementDoesNotStack()
	{
		int herb = First("DB - Item", i => Item.ID(i).atk > 0);
		EquipInv sword = Craft(WEAPON, new EquipBonus { atk = 3 }, herb);
		EquipInv charm = Craft(ACCE, new EquipBonus { def = 2 });
		// With no blueprint of it left, crafting gives the blank entry.
		Assert.Same(EquipInv.getBlank(), m_player.compoEquip(ACCE, new EquipBonus()));
		Character noman = m_player.noman;
		noman.setEquipInv(sword);
		noman.setEquipInv(charm);
		Equip w = Equip.ID(WEAPON), a = Equip.ID(ACCE);
		Item h = Item.ID(herb);
		// The herb used as a material adds its stats into the sword's.
		Assert.Equal(HP[0][1] + w.hp + h.hp + a.hp, noman.hp);
		Assert.Equal(ATK[0][1] + w.atk + 3 + h.atk + a.atk, noman.atk);
		Assert.Equal(DEF[0][1] + w.def + h.def + a.def + 2, noman.def);
		Assert.Equal(w.fire + h.fire + a.fire, noman.fire);

		// A second sword takes the first one's place.
		noman.setEquipInv(Craft(WEAPON, new EquipBonus()));
		// A charaId of -1 marks the replaced sword as worn by no one.
		Assert.Equal(-1, sword.charaId);
		Assert.Equal(ATK[0][1] + w.atk + a.atk, noman.atk);
		// Celis wears nothing, so her attack stays at her level-1 table value.
		Assert.Equal(ATK[1][1], m_player.celis.atk);
	}
}
