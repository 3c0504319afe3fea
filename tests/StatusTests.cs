/*
 * Builds saves past the tutorial with crafted weapons, then reaches Status from the title through
 * the Menu's status button. It scripts taps and checks the printed stat labels and which character
 * each saved weapon belongs to. The last test calls the player's equip methods directly on a new
 * game, without the host.
 */
using Xunit;

// Status (issue 19): equipping in the Status scene, reached from the Menu as a player does.
[Collection("engine")]
public class StatusTests
{
	/// <summary>
	/// A cell index is appended to this prefix: CELL + "1" gives
	/// "m_prefabItemListViewCell(Clone)001", the second list entry.
	/// </summary>
	const string CELL = "m_prefabItemListViewCell(Clone)00";

	// A save past the tutorial with crafted weapons (equip id, wearer or -1).
	static HostRun SaveWith(bool exploring, params (int id, int wearer)[] weapons)
	{
		return SaveTests.SavedAt((int)Const.GAME_STEP.TUTORIAL_END + 1, p => {
			// Each weapon is added and composed into an EquipInv. A wearer of 0 or more puts it on
			// that character; -1 leaves it unworn.
			foreach (var (id, wearer) in weapons) {
				p.addEquip(id);
				EquipInv inv = p.compoEquip(id, new EquipBonus());
				if (wearer >= 0) p.characters[wearer].setEquipInv(inv);
			}
			// This quest makes the save count as exploring, and the exploration test depends on
			// that for its refusal.
			if (exploring) p.addQuest(1, 3);
		});
	}

	static string ToStatus(HostRun run, params string[] lines)
	{
		string[] start = { "frames 240", "send m_goStartButton OnClick", "frames 240", "send m_goStatusButton OnClick", "frames 120" };
		return run.Play(start.Concat(lines).ToArray());
	}

	[Fact]
	public void CelisSwapsHerWoodenSwordForAnIronSword()
	{
		// Celis is character 1 and wears the Wooden Sword (id 1); the Iron Sword (id 3) is unworn.
		HostRun run = SaveWith(false, (1, 1), (3, -1));
		// The list: the blank entry (she wears a weapon), then the unworn Iron Sword.
		string screen = ToStatus(run, "send RightArrow OnClick", "frames 60", "send Status Button1", "frames 60",
			"send " + CELL + "1 SelectItem", "frames 60", "send Status OnEquipChangeYes", "frames 60", "screen");
		Assert.Contains("CharStatus2/CharParam/ParamCell4/value: 22 ( 12 )", screen);
		Player save = run.Save();
		// After the swap, the Iron Sword belongs to Celis and the Wooden Sword to no one (-1).
		Assert.Equal(1, save.equipInvs.Find(e => e.equipId == 3).charaId);
		Assert.Equal(-1, save.equipInvs.Find(e => e.equipId == 1).charaId);
	}

	[Fact]
	public void TheArrowsPageTheThreeAndStopAtTheEnds()
	{
		// Left is refused on the first page. Two Rights reach the third page, where a further
		// Right is refused. These must be the only two refusals, in this order.
		string output = ToStatus(SaveWith(false), "send LeftArrow OnClick", "send RightArrow OnClick", "frames 60", "send RightArrow OnClick", "frames 60",
			"send RightArrow OnClick", "send LeftArrow OnClick", "frames 60", "screen");
		Assert.Equal(["refused: LeftArrow is inactive", "refused: RightArrow is inactive"], output.Split('\n').Where(l => l.StartsWith("refused")));
		Assert.Contains("CharStatus3/ClassCaption", output);
	}

	[Fact]
	public void TheBlankEntryUnequipsAndNoKeepsTheWeapon()
	{
		// Norman (character 0) wears the Wooden Sword, and the blank entry is cell 0.
		HostRun run = SaveWith(false, (1, 0));
		string[] pickBlank = { "send Status Button1", "frames 60", "send " + CELL + "0 SelectItem", "frames 60" };
		string screen = ToStatus(run, pickBlank.Concat(new[] { "send Status OnEquipChangeNo", "frames 60", "screen" }).ToArray());
		Assert.Contains("CharStatus1/CharParam/ParamCell4/value: 15 ( 10 )", screen);
		// No keeps the sword on Norman, shown as 15 (10). The second ToStatus plays again from the
		// title on the same run, and Yes there drops the value to 10 (10).
		Assert.Equal(0, run.Save().equipInvs[0].charaId);
		screen = ToStatus(run, pickBlank.Concat(new[] { "send Status OnEquipChangeYes", "frames 60", "screen" }).ToArray());
		Assert.Contains("CharStatus1/CharParam/ParamCell4/value: 10 ( 10 )", screen);
		Assert.Equal(-1, run.Save().equipInvs[0].charaId);
	}

	[Fact]
	public void EquipmentCannotChangeDuringAnExploration()
	{
		HostRun run = SaveWith(true, (1, -1));
		string screen = ToStatus(run, "send Status Button1", "frames 60", "screen");
		Assert.Contains("Cannot change Equipment\\n during exploration", screen);
		// The refusal message appears instead of the weapon list.
		Assert.DoesNotContain("WeaponList", screen);
	}

	// A weapon worn by another leaves its wearer; the stats (those the battle reads) follow.
	[Fact]
	public void EquippingAWornWeaponTakesItFromItsWearer()
	{
		// On a new game, the same EquipInv goes to Norman and then to Celis.
		Player p = SaveTests.NewGame(new HostRun());
		p.addEquip(3);
		EquipInv sword = p.compoEquip(3, new EquipBonus { atk = 2 });
		int normanAtk = p.noman.atk, celisAtk = p.celis.atk;
		p.noman.setEquipInv(sword);
		p.celis.setEquipInv(sword);
		// Norman falls back to the blank weapon and his attack returns to its earlier value, while
		// Celis gains 12.
		Assert.Equal(Const.EQUIP_BLANK_ID, p.noman.weapon.equipId);
		Assert.Equal((normanAtk, celisAtk + 12), (p.noman.atk, p.celis.atk));
	}
}
