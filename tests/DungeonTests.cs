using System.Reflection;
using UnityEngine;
using Xunit;

// Exploring: a new game's prologue dungeon, the Quest map's departures, the Dungeon's rooms and
// battles, and the Result's rewards, played under the host as a player plays them.
public class NewGameTests
{
	[Fact]
	public void ANewGamePlaysThePrologueAndReachesTheMenuAtStep1()
	{
		var run = new HostRun();
		string screen = run.Play([.. DungeonTests.Start, .. DungeonTests.Taps("Dungeon", 120, DungeonTests.OK), .. DungeonTests.Taps("Result", 8), "send Result ClickOK", "frames 120", "screen"]);
		Assert.Contains("SceneTitle/Title: メニュー", screen);
		Player p = run.Save();
		// Prologue rooms 1-3: 40 coins, 40 exp, the Wooden Sword blueprint, Iron and Herb.
		Assert.Equal((1, 140, null), (p.step, p.coin, p.getCurrentQuestInv()));
		Assert.All(p.characters, c => Assert.Equal(40, c.exp));
		Assert.Equal(new[] { 1, 2 }, p.itemInvs.Select(i => i.id).Order());
		Assert.Equal(new[] { 1 }, p.equipInvs.Select(e => e.equipId));
	}
}

[Collection("engine")]
public class DungeonTests
{
	internal static readonly string[] Start = { "frames 240", "send m_goStartButton OnClick" };
	static readonly string[] ToQuest = [.. Start, "frames 240", "send m_goQuestButton OnClick", "frames 120"];
	internal const string OK = "send m_goCommonMessageWindowPref(Clone)/m_buttonOK OnClick";
	const string YES = "send m_goCommonMessageWindowPref(Clone)/m_buttonYes OnClick";

	// Taps on the screen (paging texts and talks), half a second apart, each with those commands.
	internal static IEnumerable<string> Taps(string scene, int n, params string[] also)
	{
		return Enumerable.Repeat(new[] { "frames 30", "send " + scene + " OnClick" }.Concat(also), n).SelectMany(x => x);
	}

	[Fact]
	public void DepartingFromTheQuestMapRunsTheDungeonToTheResult()
	{
		// Step 7: dungeon 2 has come out (one floor); the party is at level 14.
		HostRun run = SaveTests.SavedAt(7, p => p.addCharaExp(15000));
		string screen = run.Play([.. ToQuest, "send QuestPoint2 OnButton", "frames 30", "send Quest OnUArrow", "send Quest OnDeparture", "frames 120",
			.. Taps("Dungeon", 120, "screen"), "frames 600", "screen", "send item_01 OnPressed", "frames 30", "screen", OK, "frames 30", "send Result ClickOK", "frames 120"]);
		Assert.Contains("City\\n2 floor can be explored now.", screen);
		// The City's talks before its first room and after its last; a treasure row pressed names what it holds.
		foreach (QuestFloorEvent talk in new[] { QuestFloor.ID(7).beforeEvent, QuestFloor.ID(9).afterEvent }) {
			Assert.NotEqual(0, talk.talkLength);
			for (int i = 0; i < talk.talkLength; i++) Assert.Contains("m_balloon: " + talk.getTalk(i)[1], screen);
		}
		Assert.Matches(@"m_labelGetItemInfo: \S.* × \d+", screen);
		Player p = run.Save();
		// The prologue moved the step on (7 -> 8), the first floor's end opened the second (-> 9);
		// City rooms 1-3 give 120 coins and 120 exp.
		Assert.Equal((9, 220, null), (p.step, p.coin, p.getCurrentQuestInv()));
		Assert.All(p.characters, c => Assert.Equal(15120, c.exp));
	}

	[Fact]
	public void RetireIsOffInTheTutorialAndOnInTheNextDungeonOnceItHasEnded()
	{
		// Step 9: dungeon 2's second floor, retire refused; its clear leads to the lab tutorial (step 11),
		// whose end (step 13) comes in the same run before dungeon 1 and its retire button.
		HostRun run = SaveTests.SavedAt(9, p => p.addCharaExp(15000));
		string output = run.Play([.. ToQuest, "send QuestPoint2 OnButton", "frames 30", "send Quest OnUArrow", "send Quest OnDeparture", "frames 120", "send RetireButton OnClick",
			.. Taps("Dungeon", 200), "frames 600", OK, "frames 30", "send Result ClickOK", "frames 240",
			.. LaboratoryTests.LabTutorial,
			"send m_goQuestButton OnClick", "frames 120", "send QuestPoint1 OnButton", "frames 30", "send Quest OnDeparture", "frames 120", "send RetireButton OnClick", "frames 30", "screen"]);

		Assert.Single(output.Split('\n'), l => l == "refused: RetireButton's collider is off");
		Assert.Contains("m_labelMessage: Quit?", output);
	}

	[Fact]
	public void AnInstantReturnWithTooFewCrystalsIsRefused()
	{
		// 2 crystals: one floor's instant return costs 3.
		HostRun run = SaveTests.SavedAt(7, p => p.addExCoin(2));
		string screen = run.Play([.. ToQuest, "send QuestPoint2 OnButton", "frames 30", "send Quest OnSpeedDeparture", "frames 30", YES, "frames 30", "screen"]);
		Assert.Contains("m_labelMessage: Not enough Crystal.\\n\\n Purchase?", screen);
		Player p = run.Save();
		Assert.Equal((2, null), (p.exCoin, p.getCurrentQuestInv()));
	}

	[Fact]
	public void TheResultCreditsTheRunLevelsUpAndChangesClassAtLevel15()
	{
		// Step 13, dungeon 1 long finished; 10 exp short of level 15; an instant return for 3 crystals.
		HostRun run = SaveTests.SavedAt(13, p => { p.addCharaExp(Const.CHARA_EXP_TABLE[15] - 10); p.addExCoin(3); });
		IEnumerable<string> classChange(string button) => ["frames 120", "send m_goClassChangeWindowPref(Clone) " + button, "frames 60", OK, "frames 60", "send Result ClickLvUpFinish"];
		run.Play([.. ToQuest, "send QuestPoint1 OnButton", "frames 30", "send Quest OnSpeedDeparture", "frames 30", YES, "frames 30", "send Quest OnDepartureCheckButton", "frames 120",
			.. Taps("Dungeon", 120), .. Taps("Result", 8),
			.. classChange("OnClassAButton"), .. classChange("OnClassBButton"), .. classChange("OnClassAButton"), "frames 120", "send Result ClickOK", "frames 120"]);
		Player p = run.Save();
		Assert.Equal(new[] { 15, 15, 15 }, p.characters.Select(c => c.level));
		Assert.Equal(new[] { 10, 20, 10 }, p.characters.Select(c => c.classType));
		// Polluted Street rooms 1-3: 80 coins, Water x2, the Charm blueprint; a second full run of a
		// cleared dungeon moves no step and gives no first-clear crystals.
		Assert.Equal((13, 180, 0, null), (p.step, p.coin, p.exCoin, p.getCurrentQuestInv()));
		Assert.Equal(new[] { 3, 3 }, p.itemInvs.Select(i => i.id));
		Assert.Equal(new[] { 2 }, p.equipInvs.Select(e => e.equipId));
	}

	[Fact]
	public void FloorsOpenedByTheClockNeverOutnumberThoseLeft()
	{
		QuestInv quest = SaveTests.NewGame(new HostRun()).addQuest(3, 9);
		for (int i = 0; i < 20; i++) quest.UnlockNextFloor();
		Assert.Equal(9, quest.nextFloor);
	}

	[Fact]
	public void ATreasureChestShowsItsOpenedFrame()
	{
		SaveTests.NewGame(new HostRun()).addQuest(1, 3);
		TreasureBox box = new UnityEngine.GameObject("box").AddComponent<TreasureBox>().Begin(1);
		Assert.Equal("Treasure1_1", box.transform.Find("TreasurBox/TreasureBoxOpened").GetComponent<UISprite>().spriteName);
		box.gameObject.SetActive(false);
	}
}

// The battle rules the Dungeon's rooms rest on: DungeonBattleManager simulates a room's whole
// battle at once from these, and the replay and the floor's outcome read what it recorded.
[Collection("engine")]
public class BattleRuleTests
{
	public BattleRuleTests()
	{
		// A new game's level-1 party (its CSV tables loaded).
		SaveTests.NewGame(new HostRun());
	}

	static int EnemyColumn(string tag, int id) => CSVManager.instance.GetDBcsvData("DB - Enemy").GetData2Int(tag, id);

	[Fact]
	public void DamageIsAttackLessHalfDefenceSpreadByInfect()
	{
		BattleManager bm = BattleManager.instance;
		Assert.Equal(80, bm.normalDamage(100, 40, 0));
		Assert.Equal(1, bm.normalDamage(10, 40, 0));
		// infect 20: 100 - 10 .. 100 + 9 percent of 80.
		var spread = Enumerable.Range(0, 3000).Select(_ => bm.normalDamage(100, 40, 20)).ToHashSet();
		Assert.Equal((72, 87), (spread.Min(), spread.Max()));
		// A room's normal hit at the action's power: Norman (atk 10) on a Rat (def 2) at 200%.
		var norman = new DungeonBattleManager.PlayerActor(0, 999);
		Assert.Equal(18, DungeonBattleManager.GetElementDamage(norman, new DungeonBattleManager.EnemyActor(0, 1), 0, 200));
	}

	[Fact]
	public void TheBattleOrderShuffleGivesEachOrderAlike()
	{
		// 6000 shuffles of three: each of the six orders about 1000 times.
		var counts = Enumerable.Range(0, 6000).GroupBy(_ => string.Join(",", Util.ShuffleListInt(new List<int> { 0, 1, 2 }))).Select(g => g.Count()).ToList();
		Assert.Equal(6, counts.Count);
		Assert.All(counts, n => Assert.InRange(n, 850, 1150));
	}

	[Fact]
	public void ElementDamageOnlyWhenTheAttackElementBeatsTheResistance()
	{
		BattleManager bm = BattleManager.instance;
		Assert.Equal(47, bm.elementDamage(100, 30, 10));
		Assert.Equal(0, bm.elementDamage(100, 10, 10));
		Assert.Equal(0, bm.elementDamage(100, 10, 30));
		Assert.Equal(0, bm.elementDamage(100, 0, -5));
	}

	[Fact]
	public void TheEnemyActsByTurnAndEveryoneGetsTheTimeUpActionAtTurn99()
	{
		int boss = Enumerable.Range(1, 20).First(i => Enemy.ID(i).type == Const.ENEMY_TYPE_BOSS);
		foreach (int id in new[] { 1, boss }) {
			Enemy e = Enemy.ID(id);
			Assert.Equal(EnemyColumn("action1", id), e.getAction(1).id);
			Assert.Equal(EnemyColumn("action2", id), e.getAction(2).id);
			Assert.Equal(EnemyColumn("action1", id), e.getAction(3).id);
			Assert.Equal(EnemyColumn(id == boss ? "action3" : "action2", id), e.getAction(5).id);
			Assert.Equal(EnemyColumn(id == boss ? "action3" : "action2", id), e.getAction(10).id);
			Assert.Equal(Const.ENEMY_TIMEUP_ACTION_ID, e.getAction(Const.QUEST_TIMEUP_TURN).id);
		}
	}

	[Fact]
	public void ARoomIsWonOrLostByTheHpSlots()
	{
		Player p = Player.instance;
		p.mm_battleCharHP = new[] { 0, -3, 0, 5, 0, 0 };
		Assert.Equal((true, false), (p.IsPlayerLose(), p.IsPlayerWin()));
		p.mm_battleCharHP = new[] { 0, 0, 1, 0, -2, 0 };
		Assert.Equal((false, true), (p.IsPlayerLose(), p.IsPlayerWin()));
	}

	[Fact]
	public void DrainAndHealAreRecordedAsHealsOnTheActor()
	{
		var dbm = new DungeonBattleManager();
		// Prologue room 3, its boss from turn 5 (a boss turn: it heals itself by the action's pow).
		dbm.SetBattleHP(999, 999, 999);
		dbm.CreateBattleData(QuestFloor.ID(3), 5);
		var feast = dbm.battleRecorder.GetTurnRecorder(5).actorRecorders.Single(a => a.m_sendActor.m_actor.IsEnemyActor());
		var heal = feast.GetReceiveActorList(0).Single();
		Assert.Same(feast.m_sendActor.m_actor, heal.m_actor);
		Assert.Equal((6, 5), (heal.m_damageRecords[0].m_iNum, heal.m_damageRecords[0].m_iType));
		// Prologue room 2 from turn 2 (the Bat's draining turn): what it drains is healed, one slot later.
		var drains = new List<DungeonBattleManager.ActorRecorder>();
		for (int i = 0; i < 300 && drains.Count == 0; i++) {
			dbm.SetBattleHP(999, 999, 999);
			dbm.CreateBattleData(QuestFloor.ID(2), 2);
			drains.AddRange(dbm.battleRecorder.GetTurnRecorder(2).actorRecorders.Where(a => a.m_sendActor.m_actor.GetEnemyActor()?.m_enemy.id == 2));
		}
		foreach (var drain in drains) {
			int damage = drain.GetReceiveActorList(0).Single().m_damageRecords.Single().m_iNum;
			var healed = drain.GetReceiveActorList(1).Single();
			Assert.Same(drain.m_sendActor.m_actor, healed.m_actor);
			Assert.Equal((damage, 5), (healed.m_damageRecords[0].m_iNum, healed.m_damageRecords[0].m_iType));
		}
		Assert.NotEmpty(drains);
	}

	// A new game's party member's live attack (rolled as it goes, not replayed) on Tower room 3's Dragon, in
	// this process: the Dungeon scene's conductor and party (its DungeonMain and SceneManager off,
	// the root in a box as SceneManager keeps it). Returns the Dragon's HP lost and the skill names called.
	static (int, int) LiveAttack(int id, Action<Player> set)
	{
		Player p = SaveTests.NewGame(new HostRun());
		p.addQuest(7, 3);
		set(p);
		GameHost.RegisterScenes();
		Application.LoadLevel("Dungeon");
		Application.LoadLevelAdditive("MessageSystem");
		GameObject root = HeadlessPlayer.Find("Dungeon");
		root.GetComponent<DungeonMain>().enabled = root.GetComponent<SceneManager>().enabled = false;
		root.transform.parent = new GameObject("__MainSceneBox").transform;
		BattleConductor bc = root.GetComponent<BattleConductor>();
		HeadlessPlayer.Frame();
		bc.Prep(QuestFloor.ID(24));
		bc.GetChar(id).SetAttackFunc(bc);
		HeadlessPlayer.Frame();
		int names = bc.GetChar(id).m_skillNameDraws.Count;
		for (int f = 0; f < 1200 && bc.m_funcBattleList.Count > 0; f++) HeadlessPlayer.Frame();
		EnemyActor dragon = bc.GetEnemy(0);
		foreach (GameObject go in HeadlessPlayer.AllObjects.Where(go => go.transform.parent == null).ToList()) UnityEngine.Object.Destroy(go);
		HeadlessPlayer.Frame();
		return (dragon.maxHP - dragon.hp, names);
	}

	// Crafts that blueprint for Norman with these skills (the state's power at 4).
	static void Wear(Player p, int equipId, int state, int element, int elementPow)
	{
		p.addEquip(equipId);
		EquipInv e = p.compoEquip(equipId, new EquipBonus());
		foreach (var (field, value) in new[] { ("_exState", state), ("_exStatePow", 4), ("_exElement", element), ("_exElementPow", elementPow) })
			typeof(EquipInv).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(e, value);
		p.setCharaEquipInv(0, e);
	}

	[Fact]
	public void ACounterStrikesBackAtTheEnemyThatAttacked()
	{
		// Norman at level 30 with Strike back 60%, in Tower room 2 (three enemies).
		Player p = SaveTests.NewGame(new HostRun());
		p.addCharaExp(Const.CHARA_EXP_TABLE[30]);
		Wear(p, 1, 0, DungeonConst.SKILL_COUNTER_ATTACK_ELEMENT, 4);
		var dbm = new DungeonBattleManager();
		int counters = 0;
		for (int i = 0; i < 100; i++) {
			dbm.SetBattleHP(999, 999, 999);
			dbm.CreateBattleData(QuestFloor.ID(23));
			foreach (var turn in dbm.battleRecorder.m_turnRecorders)
				foreach (var (before, counter) in turn.actorRecorders.Zip(turn.actorRecorders.Skip(1)).Where(t => !t.First.m_bCounter && t.Second.m_bCounter)) {
					Assert.Same(before.m_sendActor.m_actor, counter.GetReceiveActorList(0)[0].m_actor);
					counters++;
				}
		}
		Assert.True(counters > 0);
	}

	[Fact]
	public void LilysDoubleDamageDoublesEveryElementOfAHit()
	{
		// Lily at level 35 in her high class X (after B), 40 fire, on Tower room 3's Dragon.
		Player p = SaveTests.NewGame(new HostRun());
		p.addCharaExp(Const.CHARA_EXP_TABLE[35]);
		p.lily.classType = (int)Const.CLASS_TYPE.HIGH_CLASS_TYPEX + (int)Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB;
		p.addEquip(1);
		p.setCharaEquipInv(2, p.compoEquip(1, new EquipBonus { fire = 40 }));
		var dbm = new DungeonBattleManager();
		var hits = new HashSet<(int, int)>();
		for (int i = 0; i < 100; i++) {
			dbm.SetBattleHP(999, 999, 999);
			dbm.CreateBattleData(QuestFloor.ID(24));
			hits.UnionWith(dbm.battleRecorder.m_turnRecorders.SelectMany(t => t.actorRecorders)
				.Where(a => (a.m_sendActor.m_actor as DungeonBattleManager.PlayerActor)?.m_charactor == p.lily)
				.Select(a => a.GetReceiveActorList(0)[0].m_damageRecords)
				.Select(r => (r[0].m_iNum, r.First(d => d.m_iType == 1).m_iNum)));
		}
		// Her plain hit and the same hit doubled, never one part alone.
		var (atk, fire) = hits.Min();
		Assert.Equal(new[] { (atk, fire), (2 * atk, 2 * fire) }, hits.Order());
	}

	[Fact]
	public void LilysClassSkillRaisesHerHitAtHalfHpOrLess()
	{
		// Level 15, her intermediate class A, 30 of 63 HP: 26 ATK on the Dragon's 10 DEF, 21 x 1.15.
		var (lost, _) = LiveAttack(2, p => { p.addCharaExp(Const.CHARA_EXP_TABLE[15]); p.lily.classType = (int)Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA; p.mm_battleCharHP[2] = 30; });
		Assert.Equal(24, lost);
	}

	[Fact]
	public void EachHitOfADoubleAttackTakesItsOwnPlusDamageRoll()
	{
		// Norman's weapon and charm: Multi-strike 60% each (two hits always), the weapon's Hunt 45% a hit.
		// Until one roll of the two comes up (a name for the double attack, one for the Hunt): one hit more.
		int lost = 0, names = 0;
		for (int i = 0; i < 30 && names != 2; i++)
			(lost, names) = LiveAttack(0, p => { Wear(p, 1, Const.EQUIP_EX_STATE_ATK, Const.EQUIP_EX_ELEMENT_FIRE, 3); Wear(p, 2, Const.EQUIP_EX_STATE_ATK, 0, 3); });
		Assert.Equal((2, 3 * BattleManager.instance.normalDamage(Player.instance.noman.atk, Enemy.ID(13).def, 0)), (names, lost));
	}
}
