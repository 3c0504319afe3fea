using Xunit;

// Compo (issue 18): crafting a weapon from a blueprint and materials, reached from the Menu as a
// player does.
[Collection("engine")]
public class CompoTests
{
	const string CELL = "send m_prefabItemListViewCell(Clone)000 SelectItem";

	// A save past the tutorial: a Wooden Sword blueprint (ATK 5, price 10; Metal + Plant), an
	// Iron (ATK 1) and a Herb (HP 2), 5 coins each.
	static HostRun SaveWith(int coins, int crystals = 0, int compoExp = 0)
	{
		return SaveTests.SavedAt(13, p => {
			p.deleteCoin(p.coin - coins);
			p.addExCoin(crystals);
			p.addCompoExp(compoExp);
			p.addEquip(1);
			p.addItem(1);
			p.addItem(2);
		});
	}

	// Title, Menu, Compo, "weapon", the blueprint list.
	static readonly string[] ToBaseList = [.. SaveTests.ToMenu, "send m_goCompoButton OnClick", "frames 240",
		"send Compo OnButton1", "frames 60", "send Compo OnButton1", "frames 60"];

	// The blueprint, then the Iron and the Herb in its two slots, then "Next" to the bonus stats.
	static readonly string[] ToAdditional = [.. ToBaseList, CELL, "frames 60", "send Compo OnButton2", "frames 60", CELL, "frames 60",
		"send Compo OnButton3", "frames 60", CELL, "frames 60", "send Compo OnButtonOK", "frames 60"];

	[Fact]
	public void CraftingPaysCoinsUsesTheMaterialsAndAddsTheChosenStats()
	{
		HostRun run = SaveWith(100, compoExp: 95);
		// ATK and DEF, +2 each at level 1; HP is one more than the two allowed.
		string screen = run.Play([.. ToAdditional, "send m_additional OnAddAtk", "send m_additional OnAddDef", "send m_additional OnAddHp",
			"send Compo OnButtonOK", "frames 60", "send Compo OnButtonOK", "frames 60", "send Compo OnButtonOK", "frames 300", "screen",
			"send Compo OnButtonOK", "frames 30", "screen"]);

		Assert.Contains("m_tweenFinished/CreatedItem/CreatedItemParam: HP+2 ATK+8 DEF+2 ", screen);
		Assert.Contains("m_labelMessage: Crafting LV upgrade!", screen);
		Player save = run.Save();
		EquipInv sword = save.equipInvs.Single();
		Assert.Equal((Const.EQUIP_CREATED, 2, 8, 2), (sword.created, sword.hp, sword.atk, sword.def));
		Assert.Equal(80, save.coin);
		Assert.Empty(save.itemInvs);
		Assert.Equal((105, 2), (save.compoExp, save.compoLevel));
	}

	[Fact]
	public void TooFewCoinsGreyTheBlueprintAndItCannotBeChosen()
	{
		HostRun run = SaveWith(5);
		string screen = run.Play([.. ToBaseList, "screen", CELL, "frames 60", "send ItemSelectView CloseButton", "frames 60",
			"send Compo OnButtonOK", "frames 60", "screen"]);

		Assert.Contains("m_prefabItemListViewCell(Clone)000/Price/PriceLabel: [FF0000]10", screen);
		Assert.Contains("Compo/m_base/BaseName: (Weapon)", screen);
		Assert.DoesNotContain("CreatedItemName: Wooden Sword", screen);
	}

	[Fact]
	public void ABoostAndARetryCostCrystals()
	{
		HostRun run = SaveWith(100, crystals: 15);
		// The skill-rate boost at level 1 (5 crystals), Yes; then Retry, Yes (10 crystals).
		run.Play([.. ToAdditional, "send Compo OnButtonOK", "frames 60", "send m_tweenSkillInfo OnAddSkill2", "send Compo OnButtonOK", "frames 60",
			"send Compo OnButtonOK", "frames 5", "send m_buttonYes OnClick", "frames 300",
			"send Compo OnButtonRetry", "frames 5", "send m_buttonYes OnClick", "frames 300"]);

		Player save = run.Save();
		Assert.Equal(0, save.exCoin);
		Assert.Equal((5, 10), (save.mm_iSkillRateUpConsumption, save.mm_iOneRoomReleaseConsumption));
		Assert.Equal(Const.EQUIP_CREATED, save.equipInvs.Single().created);
	}

	[Fact]
	public void ARetryAnsweredNoChargesNothingLater()
	{
		HostRun run = SaveWith(100, crystals: 20, compoExp: 95);
		// Retry, No; then the finished screen's OK and the level-up message's OK.
		string screen = run.Play([.. ToAdditional, "send Compo OnButtonOK", "frames 60", "send Compo OnButtonOK", "frames 60", "send Compo OnButtonOK", "frames 300",
			"send Compo OnButtonRetry", "frames 5", "send m_buttonNo OnClick", "frames 30", "send Compo OnButtonOK", "frames 30", "screen", "send m_buttonOK OnClick", "frames 300"]);

		Assert.Contains("m_labelMessage: Crafting LV upgrade!", screen);
		Player save = run.Save();
		Assert.Equal((20, 0), (save.exCoin, save.mm_iOneRoomReleaseConsumption));
	}
}
