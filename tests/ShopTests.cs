using UnityEngine;
using Xunit;

// The Shop (issue 20): sales and storage expansion played through the host from a save past the
// tutorial; crystal crediting in this process, with the store stand-in set up to pay.
[Collection("engine")]
public class ShopTests
{
	// From the title to the Shop as a player goes: the start button, the Menu's shop button.
	static readonly string[] TO_SHOP = { "frames 240", "send m_goStartButton OnClick", "frames 120", "send m_goShopButton OnClick", "frames 120" };

	static string[] Then(params string[] lines) { return TO_SHOP.Concat(lines).ToArray(); }

	[Fact]
	public void SellingConsumablesPaysTenPercentAndRemovesThem()
	{
		HostRun run = SaveTests.SavedAt(13, p => p.addItem(7, 3));	// Rare Herb, price 20: sells for 2
		run.Play(Then("send Shop ClickItemSell", "frames 30",
			"send m_prefabItemListViewCell(Clone)000 SelectItem", "frames 20",
			"send ItemSelectView OnSelectCountUpPress", "send ItemSelectView OnSelectCountUpRelease",
			"send ItemSelectView OnSelectCountUpPress", "send ItemSelectView OnSelectCountUpRelease",
			"send ItemSelectView OnSelectCountOK", "frames 20", "send ItemSelectView OnOKButton", "frames 30",
			"send m_buttonOK OnClick", "frames 30", "send m_buttonYes OnClick", "frames 30", "send m_buttonOK OnClick", "frames 60"));
		Player saved = run.Save();
		Assert.Equal(100 + 2 * 2, saved.coin);
		Assert.Single(saved.itemInvs, i => i.id == 7);
	}

	[Fact]
	public void ASaleAnsweredNoSellsNothingLater()
	{
		HostRun run = SaveTests.SavedAt(13, p => { p.addItem(7, 3); p.addExCoin(20); });
		// Sell, Confirm, No; then "Expand Consumables", No: the idle frames after it.
		run.Play(Then("send Shop ClickItemSell", "frames 30", "send m_prefabItemListViewCell(Clone)000 SelectItem", "frames 20",
			"send ItemSelectView OnSelectCountUpPress", "send ItemSelectView OnSelectCountUpRelease", "send ItemSelectView OnSelectCountOK", "frames 20",
			"send ItemSelectView OnOKButton", "frames 30", "send m_buttonOK OnClick", "frames 30", "send m_buttonNo OnClick", "frames 30", "send Shop ClickItemHaveUp", "frames 30", "send m_buttonNo OnClick", "frames 60"));
		Player saved = run.Save();
		Assert.Equal((100, 3), (saved.coin, saved.itemInvs.Count(i => i.id == 7)));
	}

	[Fact]
	public void SellingEquipmentOffersOnlyWhatIsNotWorn()
	{
		HostRun run = SaveTests.SavedAt(13, p => {
			p.addEquip(1);
			p.setCharaEquipInv(0, p.compoEquip(1, new EquipBonus()));	// a Wooden Sword Norman wears
			p.addEquip(3);	// Iron Sword, price 30: sells for 3
		});
		string screen = run.Play(Then("send Shop ClickWeaponSell", "frames 30", "screen",
			"send m_prefabItemListViewCell(Clone)000 SelectItem", "frames 20", "send ItemSelectView OnOKButton", "frames 30",
			"send m_buttonOK OnClick", "frames 30", "send m_buttonYes OnClick", "frames 30", "send m_buttonOK OnClick", "frames 60"));
		Assert.DoesNotContain("Wooden Sword", screen);
		Player saved = run.Save();
		Assert.Equal(100 + 3, saved.coin);
		Assert.Equal(new[] { 1 }, saved.equipInvs.Select(e => e.equipId));
	}

	[Fact]
	public void AnExpansionAtTheCapIsRefused()
	{
		HostRun run = SaveTests.SavedAt(13, p => { p.addExCoin(20); p.itemMax = 300; });
		string screen = run.Play(Then("send Shop ClickItemHaveUp", "frames 30", "screen", "send m_buttonOK OnClick", "frames 30"));
		Assert.Contains("maximum storage space of your Consumables Inventory", screen);
		Player saved = run.Save();
		Assert.Equal(300, saved.itemMax);
		Assert.Equal(20, saved.exCoin);
	}

	[Fact]
	public void NoTypedCommandReachesTheStoresListener()
	{
		HostRun run = SaveTests.SavedAt(13, p => p.addExCoin(5));
		string output = run.Play(Then("send InfectionGoogleIABEventListener billingSupportedEvent", "send Shop ClickExCoinBuy", "frames 30",
			"send InfectionGoogleIABEventListener purchaseSucceededEvent", "set InfectionGoogleIABEventListener enabled false", "frames 60"));
		Assert.Equal(3, output.Split('\n').Count(l => l == "refused: InfectionGoogleIABEventListener belongs to a phone service"));
		Assert.Equal(5, run.Save().exCoin);
	}

	// In this process: the engine, the store listener and SceneManager's crystal shop as the game
	// joins them, the store stand-in set up here to pay (then to fail) for the 60-crystal pack.
	[Fact]
	public void APaidPackIsCreditedOnceAndAFailedPurchaseNotAtAll()
	{
		SaveTests.SavedAt(13);
		Player p = Player.instance;
		var packs = Const.STORE_PRODUCT_ID.Select((id, i) => new GoogleSkuInfo { productId = id, title = "Crystal", description = "", price = "¥" + SceneManager.m_RMDataList[i].m_iRM });
		GoogleIAB.TestSetUp(true, packs, purchaseSucceeds: true, consumeSucceeds: true);
		try {
			Time.timeScale = 1f;
			GameHost.RegisterScenes();
			Application.LoadLevel("Loading");
			Frames(240); Send("m_goStartButton", "OnClick"); Frames(120); Send("m_goShopButton", "OnClick"); Frames(120);

			Send("Shop", "ClickExCoinBuy"); Frames(30); Send("m_prefabItemListViewCell(Clone)001", "SelectItem"); Frames(60);
			Assert.Equal("Purchase successful.", Message());
			Send("m_buttonOK", "OnClick"); Frames(120);
			Assert.Equal(60, p.exCoin);
			Assert.Equal(500, p.GetRMCount());

			GoogleIAB.TestSetUp(true, packs, purchaseSucceeds: false);
			Send("Shop", "ClickExCoinBuy"); Frames(30); Send("m_prefabItemListViewCell(Clone)001", "SelectItem"); Frames(60);
			Assert.StartsWith("You canceled the purchase", Message());
			Assert.Equal(60, p.exCoin);
		} finally {
			GoogleIAB.TestReset();
			// The game's resident objects go too, so that later engine tests start from an empty
			// world (SceneManager's statics stay: the game boots once a test process).
			foreach (GameObject go in HeadlessPlayer.AllObjects.Where(go => go.transform.parent == null).ToList()) UnityEngine.Object.Destroy(go);
			HeadlessPlayer.Frame();
		}
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) HeadlessPlayer.Frame(); }

	// A tap, as the host's send: the mouse goes down and the object gets the message.
	static void Send(string name, string method)
	{
		GameObject go = HeadlessPlayer.Find(name);
		HeadlessPlayer.Tap();
		go.SendMessage(method, go);
	}

	static string Message() { return HeadlessPlayer.Find("m_labelMessage").GetComponent<UILabel>().text; }
}
