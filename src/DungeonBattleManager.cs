/*
 * Simulates a whole dungeon-floor battle in one synchronous call: three player actors (slots 0-2)
 * fight three enemy actors (slots 3-5) and every action is written into nested recorders.
 * CreateBattleData builds the actors through FloorInit, then steps a small state machine:
 * m_funcBattle points at the next step, each BattleLoop call runs it, and the battle ends when a
 * step sets it to null. A turn shuffles the living actors into m_iBattleOrder and lets each act
 * once, through the player or enemy BattleAction, which apply damage, heals and class/equipment
 * skills. All of this shares the static m_battlers array, which ActorRecorder.EndAction also reads
 * to snapshot HPs after each action.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonBattleManager 
{
	public UILabel label;
	public int iFloorID;
	/// <summary>
	/// Starting HP per slot, players at 0-2 and enemies at 3-5; SetBattleHP fills it and FloorInit
	/// overwrites it with the HP each actor really got after clamping.
	/// </summary>
	public int[] m_iInitHPs = new int[6];
	/// <summary>
	/// Filled only at the end of CreateBattleData with each slot's final HP.
	/// </summary>
	public int[] m_iEndHPs = new int[6];

	private int[] m_iHPs = new int[6];
	/// <summary>
	/// Static, so every manager and every ActorRecorder share the same six actors; running two
	/// battles at once would mix their snapshots.
	/// </summary>
	public static BattleActor[] m_battlers = new BattleActor[6];
	private PlayerActor[] m_battlePlayers = new PlayerActor[3];
	private EnemyActor[] m_battleEnemys = new EnemyActor[3];
	private BattleRecorder m_battleRecorder = new BattleRecorder();
	private TurnRecorder m_turnRecorder = new TurnRecorder();
	public BattleRecorder battleRecorder   {get{ return m_battleRecorder;}}

	private Player _player;
	private int m_iTurn;
	/// <summary>
	/// Slot indexes into m_battlers still to act this turn, consumed from the front.
	/// </summary>
	private List<int> m_iBattleOrder;
	/// <summary>
	/// The next state step; null means the battle is finished and stops the loop in
	/// CreateBattleData.
	/// </summary>
	private Util.ActionFunc m_funcBattle;



	void Awake () {
		_player= Player.instance;
	}
	
	void Update () 
	{
	
	}

	/// <summary>
	/// Missing entries default to 9999999, which the hp setter clamps to the actor's max HP, so
	/// SetBattleHP(50, 60) starts slots 2-5 at full HP. FloorInit reads m_iInitHPs, so call this
	/// first; otherwise the values left by the last FloorInit (or zeros on a new instance) are
	/// used.
	/// </summary>
	public void SetBattleHP (params int[] hp){
		for(int i = 0; i < m_battlers.Length; i++)
		{
			int iHP = 9999999;
			
			if(hp.Length > i)
			{
				iHP = hp[i];
			}
			
			m_iInitHPs[i] = iHP;
		}
	}

	/// <summary>
	/// Runs the whole battle before returning; iInitTurn is the first turn number, which picks
	/// enemy actions and numbers the recorders.
	/// </summary>
	public void CreateBattleData(QuestFloor floor,int iInitTurn = 1){
		FloorInit (floor,iInitTurn);


		// Each pass runs one state step; the empty body is intended, the work is all in the steps.
		while(BattleLoop()){
		}
		if(IsPlayerWin()){
			// Victory heal for each survivor: a tenth of max HP times skillRate, e.g. skill power
			// 50 gives 1.5 * 10 * 0.01 = 0.15, so 30 HP on a 200 max HP; the hp setter caps it at
			// max HP.
			for(int i = 0; i < 3; i++){
				if(m_battlePlayers[i].IsAlive()){
					int add = 0;
					float skillRate = 1;
					if(Util.HaveStateSkill(m_battlePlayers[i].m_charactor,Const.EQUIP_EX_STATE_HP)){
						skillRate+= Util.GetStateSkillPow(m_battlePlayers[i].m_charactor,Const.EQUIP_EX_STATE_HP)*0.01f;
					}
					add = Mathf.RoundToInt((skillRate *10f *0.01f)* m_battlePlayers[i].mhp);
					m_battlePlayers[i].AddHP(add);
				}
			}
		}
		// Only the three player slots are copied into Player.instance.mm_battleCharHP.
		for(int i = 0; i < m_iEndHPs.Length; i++){
			m_iEndHPs[i] = m_battlers[i].hp;
			if(i<3){
				Player.instance.mm_battleCharHP[i]= m_iEndHPs[i];
			}
		}
	}

	/// <summary>
	/// Enemy slots with no id still get an actor (id 0, HP 0) so all six slots are filled and count
	/// as dead. The final loop copies the HP each actor really received back into m_iInitHPs.
	/// </summary>
	private void FloorInit(QuestFloor floor,int iInitTurn = 1){
		for(int i = 0; i < 3; i++){

			// Players come from Player.instance.characters by slot index.
			m_battlePlayers[i] = new PlayerActor(i,m_iInitHPs[i]);
			m_battlers[i] = m_battlePlayers[i];
		}
		for(int i = 0; i < 3; i++){
			if(floor != null && floor.enemyIds != null && floor.enemyIds.Length > i){
				m_battleEnemys[i] = new EnemyActor(i,floor.enemyIds[i],m_iInitHPs[3+i]);
			}
			else{
				m_battleEnemys[i] = new EnemyActor(i,0,0);
			}
			m_battlers[i+3] = m_battleEnemys[i];
		}
		
		m_iTurn= iInitTurn;
		m_funcBattle = new Util.ActionFunc(BattleInitFunc);
		for(int iHP = 0 ; iHP <m_iHPs.Length; iHP ++){
			m_iHPs[iHP] = m_battlers[iHP].hp;
			m_iInitHPs[iHP] = m_battlers[iHP].hp;
		}
	}


	/// <summary>
	/// HP never goes below zero, so this is true once no enemy has HP left.
	/// </summary>
	public bool IsPlayerWin(){
		int hp = 0;
		for(int i = 0; i < 3; i++)
		{
			if(m_battleEnemys[i].hp > 0){
				hp+= m_battleEnemys[i].hp;
			}
		}
		return hp == 0;
	}
	/// <summary>
	/// Same test as IsPlayerWin for the three player slots.
	/// </summary>
	public bool IsPlayerLose(){
		int hp = 0;
		for(int i = 0; i < 3; i++)
		{
			if(m_battlePlayers[i].hp > 0){
				hp+= m_battlePlayers[i].hp;
			}
		}
		return hp == 0;
	}

	/// <summary>
	/// Returns true while another step remains after the one just run.
	/// </summary>
	private bool BattleLoop(){
		if(m_funcBattle != null){
			m_funcBattle();
		}
     	return m_funcBattle != null;
	}
	/// <summary>
	/// A fresh recorder per battle, so battleRecorder always exposes the latest battle.
	/// </summary>
	void BattleInitFunc(){
     	Util.DebugLogMethodName ();
     	m_battleRecorder = new BattleRecorder();
		m_battleRecorder.m_iInitTurn = m_iTurn;
     	m_funcBattle = new Util.ActionFunc(BattleTurnInitFunc);
	}
	/// <summary>
	/// The TurnRecorder is added before any action, and actions reach it through m_turnRecorder.
	/// </summary>
	void BattleTurnInitFunc(){
     	Util.DebugLogMethodName ();
		m_turnRecorder = new TurnRecorder();
		m_turnRecorder.m_iTurnNum = m_iTurn;
		m_battleRecorder.AddTurnRecorder(m_turnRecorder);
		if(m_iBattleOrder == null){
			m_iBattleOrder = new List<int>();
		}
     	m_iBattleOrder.Clear();
     	for(int i = 0; i < m_battlers.Length;i++){
     		bool isAlive = true;
     		if(!m_battlers[i].IsAlive()){
     			isAlive = false;
     		}
     		// With this class skill slot 1 is kept out of the shuffle and then put at the front,
     		// so it always acts first; if it is dead, BattleTurnLoopFunc skips it.
     		if(i ==1 && Util.HaveClassSkill(1,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA) ){
     			isAlive = false;
     		}
     		if(isAlive){
     			m_iBattleOrder.Add(i);
     		}
     	}
     	m_iBattleOrder = Util.ShuffleListInt(m_iBattleOrder);
     	if(Util.HaveClassSkill(1,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA) ){
     		m_iBattleOrder.Insert(0,1);
     	}
     	m_funcBattle = new Util.ActionFunc(BattleTurnLoopFunc);
	}
	/// <summary>
	/// Handles one actor per step; once the battle is decided, or the actor died earlier this turn,
	/// it does nothing but still removes the entry so the turn drains.
	/// </summary>
	void BattleTurnLoopFunc(){
     	Util.DebugLogMethodName ();

     	if(!IsPlayerWin() && !IsPlayerLose()){
     		BattleActor actor = m_battlers[m_iBattleOrder[0]];
     		if(actor.IsAlive()){
     			BattleAction(actor);
     		}
     	}
     	m_iBattleOrder.RemoveAt(0);
     	if(m_iBattleOrder.Count == 0){
     		m_funcBattle = new Util.ActionFunc(BattleTurnEndFunc);
     	}
	}
	/// <summary>
	/// The turn number rises before the end check, so the next turn's enemy actions use the new
	/// number.
	/// </summary>
	void BattleTurnEndFunc(){

		m_iTurn ++;
     	if(IsPlayerWin()||IsPlayerLose()){
     		m_funcBattle = new Util.ActionFunc(BattleEndFunc);
     	}
     	else{
     		m_funcBattle = new Util.ActionFunc(BattleTurnInitFunc);
     	}
		
	}
	void BattleEndFunc(){
     	Util.DebugLogMethodName ();
     	m_funcBattle = null;
	}

	void BattleAction(BattleActor send){
		if(send is PlayerActor){
			BattleAction(send as PlayerActor,false);
		}else if(send is EnemyActor){
			BattleAction(send as EnemyActor);
		}
	}
	/// <summary>
	/// Counters strike once and never drain. iAttackCount indexes hit groups in the recorder and
	/// each heal takes its own index: a double attack with drain records hit 0, heal 1, hit 2, heal
	/// 3.
	/// </summary>
	void BattleAction(PlayerActor send,bool bCounter,BattleActor counterTarget = null){
		if(IsPlayerWin()){
			return;
		}
		ActorRecorder ar = new ActorRecorder(send);
		ar.m_bCounter = bCounter;
		BattleActor target ;

		int attackCount = Util.IsDoubleAttack(send.m_charactor)&& !bCounter? 2: 1;
		bool bDrainAttack = Util.IsDrainAttack(send.m_charactor)&& !bCounter? true: false;

		int iAttackCount = 0;
		while(attackCount >0 && !IsPlayerWin()){
			int damage = 0;
			// A counter strikes back at the enemy that attacked, while it stands.
			target = counterTarget != null && counterTarget.IsAlive() ? counterTarget : GetTarget(send);
			// Lily's double damage is rolled once a hit and doubles every element of it.
			bool bLilyDouble = Util.HaveClassSkill(2,Const.CLASS_TYPE.HIGH_CLASS_TYPEX)
				&& send.m_charactor == Player.instance.lily && Util.CheckProbabilityHit(20);

			ReceiveActor ra = new ReceiveActor(target);
			string debug = string.Empty;


			// Element slots 0-4 (0 physical); a zero result is not recorded. Modifiers apply in
			// this order: noman +10% on non-physical, celis +30% on physical, Lily's HP scaling,
			// then the Lily double.
			for(int i = 0; i < 5; i++){
				int iDamage = GetElementDamage(send,target,i);
				if(iDamage == 0){
					continue;
				}
				if(i != 0 && Util.HaveClassSkill(0,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA)
					&& send.m_charactor == Player.instance.noman){
					iDamage = Mathf.RoundToInt(iDamage *110 * 0.01f);
				}
				if(i == 0 && Util.HaveClassSkill(1,Const.CLASS_TYPE.HIGH_CLASS_TYPEX)
					&& send.m_charactor == Player.instance.celis){
					iDamage = Mathf.RoundToInt(iDamage *130 * 0.01f);
				}

				if(Util.HaveClassSkill(2,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA)
					&& send.m_charactor == Player.instance.lily){
					// Integer arithmetic before the cast: hp 50 of 100 gives 30*50/100 = 15, so a
					// rate of 1.15; hp 33 gives 9, so 1.09. The range is 1.0 to 1.3.
					float lilySkillRate = (float)(30* send.hp/send.mhp +100)/100;
					lilySkillRate = Mathf.Clamp(lilySkillRate, 0, 100);
					iDamage = Mathf.RoundToInt(iDamage * lilySkillRate);
				}

				if(bLilyDouble){
					iDamage = Mathf.RoundToInt(iDamage * 2);
				}
				
				ra.AddDamageRecord(iDamage,i);
				damage+=iDamage;
				debug+= DungeonConst.DAMAGE_ELEMENT_COLOR[i]+ iDamage + "[-],";
				// The extra physical hit is a fresh unmodified roll recorded as a second type-0
				// entry; BattleInfo spots it because the first two records share a type.
				if(i==0 && Util.IsPlusDamage(send.m_charactor)){
					iDamage = GetElementDamage(send,target,i);
					ra.AddDamageRecord(iDamage,i);
					damage+=iDamage;
					debug+= DungeonConst.DAMAGE_ELEMENT_COLOR[i] + iDamage + "[-],";
				}
			}
			// All element damage lands at once after the loop; the setter stops HP at zero.
			target.AddHP(-damage);
			ar.AddReceiveActor(iAttackCount,ra);
			if(bDrainAttack){
				// Heals that percent of the attacker's max HP, recorded as type 5 in the next hit
				// group.
				float healPer = Util.GetElementSkillPow(send.m_charactor,DungeonConst.SKILL_DRAIN_ATTACK_ELEMENT) *0.01f;
				int healNum = Mathf.RoundToInt(send.mhp * healPer);
				ReceiveActor healOwn = new ReceiveActor(send);
				healOwn.AddDamageRecord(healNum,5);
				send.AddHP(healNum);
				iAttackCount ++;
				ar.AddReceiveActor(iAttackCount,healOwn);
			}
			if(Util.HaveClassSkill(1,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB) &&
				 send.m_charactor == Player.instance.celis &&
			   !target.IsAlive()){
				// About a tenth of max HP after a kill; m_bBreakHeal keeps BattleInfo from
				// counting it as a drain.
				float healPer = 0.099999994f;
				int healNum = Mathf.RoundToInt(send.mhp * healPer);
				ReceiveActor healOwn = new ReceiveActor(send);
				healOwn.AddDamageRecord(healNum,5);
				send.AddHP(healNum);
				healOwn.m_bBreakHeal = true;
				iAttackCount ++;
				ar.AddReceiveActor(iAttackCount,healOwn);
			}
			attackCount --;
			iAttackCount ++;
		}
		m_turnRecorder.AddActorRecorder(ar);
	}

	/// <summary>
	/// Callers only reach here while an enemy lives, so the list is never empty.
	/// </summary>
	BattleActor GetTarget(PlayerActor send){
		List<BattleActor> targetList= new List<BattleActor>();

		for(int i = 0; i < 3; i++){
			if(m_battleEnemys[i].IsAlive()){
				targetList.Add(m_battleEnemys[i]);
			}
		}
		// A uniform random order. For player 1 with this skill, CompareTarget then puts the lowest
		// HP ratio first.
		Util.ShuffleList(targetList);
		if(send == m_battlePlayers[1]&& Util.HaveClassSkill(1,Const.CLASS_TYPE.ELEMENTARY_CLASS)){
			targetList.Sort(CompareTarget);
		}
		return targetList[0];
	}

	


	/// <summary>
	/// The enemy's action for this turn repeats speed times while a player lives. Each target gets
	/// its own DefenseSkill modifiers. Players that counter are queued and strike back at this
	/// enemy only after its whole action is recorded.
	/// </summary>
	void BattleAction(EnemyActor send){
		List<BattleActor> counterAttacker= new List<BattleActor>();
		ActorRecorder ar = new ActorRecorder(send);
		EnemyAction enemyAction = send.m_enemy.getAction(m_iTurn);

		List<BattleActor> targets = new List<BattleActor>();
		int attackCount = enemyAction.speed;
		int iAttackCount = 0;
		DefenseSkill ds;
		while(attackCount >0 && !IsPlayerLose()){
			targets =GetTarget(send,enemyAction);
			bool bHaveRevive = false;

			if(targets.Count == 0){
				Debug.Log(targets.Count);
			}

			float allHealHP = 0;
			ReceiveActor raHeal = null;
			while(targets.Count > 0){
				float fDamage = -1.0f;
				float fHeal = -1.0f;
				ds = new DefenseSkill(targets[0],enemyAction,m_battlers);
				ReceiveActor raDamage = new ReceiveActor(targets[0]);
				// On cover, damage goes to slot 0 and is computed against that actor's stats; the
				// original target moves to m_cover.
				if(ds.m_bCover){
					raDamage.SetCover(m_battlers[0]);
				}
				if(ds.m_bDefenser){
					raDamage.m_bDefenser = true;
				}

				ReceiveActor raHealOwn = new ReceiveActor(targets[0]);
				ReceiveActor raNomanDamage = new ReceiveActor(m_battlers[0]);
				// Type 0 deals element damage; type 1 heals the target by pow% of max HP; type 2
				// deals damage and sums it to heal the sender once after all targets; type 3 takes
				// pow% of max HP, ignoring defense; type 4 has a pow% chance of dealing max HP.
				switch(enemyAction.type){
				case 0:
					fDamage = GetElementDamage(send,raDamage.m_actor,enemyAction.element,enemyAction.pow);
					if(enemyAction.element == 0){
						fDamage *= ds.m_fPhysicalDamageRate;
					}
					else{
						fDamage *= ds.m_fElementDamageRate;
					}
					break;
				case 1:
					fHeal = GetHealNum(raHealOwn.m_actor,enemyAction.pow);
					raDamage.m_bDefenser = false;
					break;
				case 2:
					fDamage = GetElementDamage(send,raDamage.m_actor,enemyAction.element,enemyAction.pow);
					if(enemyAction.element == 0){
						fDamage *= ds.m_fPhysicalDamageRate;
					}
					else{
						fDamage *= ds.m_fElementDamageRate;
					}
					if(raHeal == null){
						raHeal = new ReceiveActor(send);
					}
					allHealHP+= fDamage;
					break;
				case 3:
					fDamage = Mathf.RoundToInt(raDamage.m_actor.mhp *0.01f*enemyAction.pow);
					raDamage.m_bDefenser = false;
					break;
				case 4:
					fDamage = 0;
					if(Util.CheckProbabilityHit(enemyAction.pow)){
						fDamage = raDamage.m_actor.mhp;
					}
					raDamage.m_bDefenser = false;
					break;
				}
				Debug.Log("damage:"+fDamage+":"+enemyAction.type);
				// The -1 defaults mark "no damage" or "no heal", so a real 0 damage is still
				// recorded.
				if(fDamage >=0){
					raDamage.AddDamageRecord(fDamage,enemyAction.element);
					ar.AddReceiveActor(iAttackCount,raDamage);
					raDamage.m_actor.AddHP(-fDamage);
				}
				if(fHeal >=0){
					raHealOwn.AddDamageRecord(fHeal,5);
					// A heal shares the damage's hit group unless damage was also recorded, in
					// which case it takes the next index.
					if(fDamage >=0){
						iAttackCount++;
					}
					ar.AddReceiveActor(iAttackCount,raHealOwn);
					raHealOwn.m_actor.AddHP(fHeal);
				}

				// A target hit twice by a multi-hit action is queued twice and counters twice.
				if(ds.m_bCounter){
					counterAttacker.Add(raDamage.m_actor);
				}

				// Only for slot 0 killed by this hit, with the quest allowing it, the revive skill
				// and a turn below 99: slot 0 comes back at half max HP, recorded in the following
				// hit group, and the quest marks the revive as used.
				if(Player.instance.getCurrentQuestInv() != null
					&& Player.instance.getCurrentQuestInv().IsNomanRevive()
					&& raDamage.m_actor == m_battlePlayers[0]
					&& !raDamage.m_actor.IsAlive()
					&& ds.m_bRevive
                	&& m_iTurn < 99){
					raHealOwn.m_actor = raDamage.m_actor;
					fHeal = raNomanDamage.m_actor.mhp * 0.01f * 50;
					raHealOwn.m_actor.SetHP(fHeal);
					raNomanDamage.AddDamageRecord(fHeal,5);
					ar.AddReceiveActor(iAttackCount+1,raNomanDamage);
					Player.instance.getCurrentQuestInv().SetNomanRevived();
					bHaveRevive = true;

				}
				targets.RemoveAt(0);
			}
			// Keeps the next repeat's hits after the revive's group.
			if(bHaveRevive){
				iAttackCount++;
			}
			if(raHeal != null){
				raHeal.AddDamageRecord(allHealHP,5);
				iAttackCount ++;
				ar.AddReceiveActor(iAttackCount,raHeal);
				raHeal.m_actor.AddHP(allHealHP);
			}
			attackCount --;
			iAttackCount ++;
		}
		m_turnRecorder.AddActorRecorder(ar);

		while(counterAttacker.Count != 0){
			if(counterAttacker[0].IsAlive()){
				if(counterAttacker[0] is PlayerActor){
					BattleAction(counterAttacker[0] as PlayerActor,true,send);
				}
			}
			counterAttacker.RemoveAt(0);
		}
	}
	/// <summary>
	/// Type 0 picks one player by weighted lottery; type 1 takes every living player in slot order;
	/// type 2 targets the enemy itself. Any other value returns an empty list, so the action hits
	/// nobody.
	/// </summary>
	List<BattleActor> GetTarget(EnemyActor send, EnemyAction enemyAction){
		List<BattleActor> targetList= new List<BattleActor>();
		switch(enemyAction.target){
		case 0:
			// Each living player gets three tickets and slot 2 a fourth with its skill: with all
			// alive that is 3, 3 and 4 of 10, so slot 2 is picked 40% of the time.
			List<int> targetGageList= new List<int>();
			for(int i = 0; i < m_battlePlayers.Length; i++)
			{
				if(m_battlePlayers[i].IsAlive()){
					targetGageList.Add(i);
					targetGageList.Add(i);
					targetGageList.Add(i);
					if(i == 2 && Util.HaveClassSkill(2,Const.CLASS_TYPE.ELEMENTARY_CLASS) ){
						targetGageList.Add(i);
					}
				}
			}
			targetGageList = Util.ShuffleListInt(targetGageList);
			Debug.Log("targetList:" + targetGageList[0]);
			targetList.Add(m_battlePlayers[targetGageList[0]]);
			break;
		case 1:
			for(int i = 0; i < m_battlePlayers.Length; i++){
				if(m_battlePlayers[i].IsAlive()){
					targetList.Add(m_battlePlayers[i]);
				}
			}
			break;
		case 2:
			targetList.Add(send);
			break;
		}
		if(targetList.Count == 0){
			Debug.Log(targetList.Count);
		}

		return targetList;
	}






	void BattleInfoDebugShow(){
		
	}
	/// <summary>
	/// The base damage is scaled by pow percent and clamped to 0-99999: a raw 80 at pow 150 gives
	/// 120.
	/// </summary>
	static public int GetNormalDamage(BattleActor send, BattleActor receive,int pow = 100)
	{
		int add = Mathf.RoundToInt(BattleManager.instance.normalDamage(send.atk, receive.def, send.infect) *pow *0.01f);
		return Mathf.Clamp(add,0,99999);
	}

	static public int GetFireDamage(BattleActor send, BattleActor receive,int pow = 100)
	{
		int add = Mathf.RoundToInt(BattleManager.instance.elementDamage(send.atk,send.fire,receive.fire)*pow *0.01f);
		return Mathf.Clamp(add,0,99999);
	}

	static public int GetIceDamage(BattleActor send, BattleActor receive,int pow = 100)
	{
		int add = Mathf.RoundToInt(BattleManager.instance.elementDamage(send.atk,send.ice,receive.ice)*pow *0.01f);
		return Mathf.Clamp(add,0,99999);
	}

	static public int GetLightDamage(BattleActor send, BattleActor receive,int pow = 100)
	{
		int add = Mathf.RoundToInt(BattleManager.instance.elementDamage(send.atk,send.light,receive.light)*pow *0.01f);
		return Mathf.Clamp(add,0,99999);
	}

	static public int GetDarkDamage(BattleActor send, BattleActor receive,int pow = 100)
	{
		int add = Mathf.RoundToInt(BattleManager.instance.elementDamage(send.atk,send.dark,receive.dark)*pow *0.01f);
		return Mathf.Clamp(add,0,99999);
	}

	/// <summary>
	/// An unknown element returns 0, which the player loop treats as no hit.
	/// </summary>
	static public int GetElementDamage(BattleActor send, BattleActor receive,int element,int pow = 100){
		switch(element){
		case 0://normal
			return GetNormalDamage(send,receive,pow);
		case 1://fire
			return GetFireDamage(send,receive,pow);
		case 2://ice
			return GetIceDamage(send,receive,pow);
		case 3://light
			return GetLightDamage(send,receive,pow);
		case 4://dark
			return GetDarkDamage(send,receive,pow);
		}
		return 0;
	}

	/// <summary>
	/// pow percent of max HP, rounded: 30 of 350 gives 105.
	/// </summary>
	static public int GetHealNum(BattleActor receive,int iHPRate){
		return Mathf.RoundToInt(receive.mhp* iHPRate/100.0f);
	}
	public int ShuffleTarget(BattleActor a,BattleActor b){
		bool predicate = Util.CheckProbabilityHit(50);

		return predicate ?1 : -1;

	}
	/// <summary>
	/// Sorts by HP ratio, lowest first; a ratio of zero drops to -100 so dead actors come first,
	/// and equal ratios are settled by a coin flip.
	/// </summary>
	public int CompareTarget(BattleActor a,BattleActor b){
		float aprs =(float)a.hp/(float)a.mhp;
		float bprs =(float)b.hp/(float)b.mhp;
		if(aprs == 0){
			aprs-=100;
		}
		if(bprs == 0){
			bprs-=100;
		}
		if(aprs <bprs){
			return -1;
		}
		else if(aprs >bprs){
			return 1;
		}
		else{
			bool predicate = Util.CheckProbabilityHit(50);
			return predicate ?1 : -1;
		}
	}


	/// <summary>
	/// Damage modifiers for one target of one enemy hit; only player targets change the defaults of
	/// rate 1 and all flags false.
	/// </summary>
	public class DefenseSkill{
		public float m_fPhysicalDamageRate = 1;
		public float m_fElementDamageRate = 1;
		public bool m_bCover,m_bRevive,m_bCounter,m_bDefenser;

		public DefenseSkill(BattleActor target, EnemyAction enemyAction, BattleActor[] battlers){
			if(target is PlayerActor){
				Character chara = (target as PlayerActor).m_charactor;
				if(chara == Player.instance.noman){
					SetNomanData(enemyAction,battlers);
				}
				if(chara == Player.instance.celis){
					SetCelisData(enemyAction,battlers);
				}
				if(chara == Player.instance.lily){
					SetLilyData(enemyAction,battlers);
				}
			}
		}

		/// <summary>
		/// Equipment is read from slot 0 rather than from the target, which also fits the cover
		/// case where slot 0 takes the hit. The skill lowers the element rate to 0.8.
		/// </summary>
		public void SetNomanData(EnemyAction enemyAction,BattleActor[] battlers){
			Character chara = (battlers[0] as PlayerActor).m_charactor;

			if(Util.HaveClassSkill(0,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB) ){
				m_fElementDamageRate -= 0.19999999f;
			}
			m_bRevive = Util.HaveClassSkill(0,Const.CLASS_TYPE.HIGH_CLASS_TYPEY);




			SetEquipData(chara);
		}
		/// <summary>
		/// Cover needs the class 0 skill, a living slot 0, a single-target action and slot 1 at or
		/// below 25% HP; then slot 0's modifiers replace this actor's equipment.
		/// </summary>
		public void SetCelisData(EnemyAction enemyAction,BattleActor[] battlers){
			//noman skill
			Character chara = (battlers[1] as PlayerActor).m_charactor;
			float fHPRate = 1.0f*battlers[1].hp/battlers[1].mhp;
			m_bCover = Util.HaveClassSkill(0,Const.CLASS_TYPE.ELEMENTARY_CLASS) && battlers[0].IsAlive() 
				&& enemyAction.target == 0 
					&& fHPRate*100 <= 25 &&Util.CheckProbabilityHit(100);

			if(m_bCover){
				SetNomanData(enemyAction,battlers);
				return;
			}
			SetEquipData(chara);
		}
		/// <summary>
		/// Same cover rule for slot 2. Without cover, TYPEB cuts damage as HP rises: rate = 1 - 0.3
		/// * HP ratio, so 0.7 at full HP and 0.85 at half; TYPEY has a 20% chance to zero all
		/// damage.
		/// </summary>
		public void SetLilyData(EnemyAction enemyAction,BattleActor[] battlers){
			//noman skill
			Character chara = (battlers[2] as PlayerActor).m_charactor;
			float fHPRate = 1.0f*battlers[2].hp/battlers[2].mhp;
			m_bCover = Util.HaveClassSkill(0,Const.CLASS_TYPE.ELEMENTARY_CLASS) && battlers[0].IsAlive() 
				&& enemyAction.target == 0 
					&& fHPRate*100 <= 25 &&Util.CheckProbabilityHit(100);
			
			if(m_bCover){
				SetNomanData(enemyAction,battlers);
				return;
			}
			
			if(Util.HaveClassSkill(2,Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB)){
				float lilySkillRate = (fHPRate*-30 + 100)/100;
				lilySkillRate = Mathf.Clamp(lilySkillRate, 0, 100f);
				m_fElementDamageRate *=lilySkillRate;
				m_fPhysicalDamageRate *=lilySkillRate;
			}
			if(Util.HaveClassSkill(2,Const.CLASS_TYPE.HIGH_CLASS_TYPEY) && Util.CheckProbabilityHit(20)){
				m_fElementDamageRate *=0;
				m_fPhysicalDamageRate *=0;
			}
			SetEquipData(chara);
		}

		/// <summary>
		/// Defenser halves both rates after any skill multipliers; a null character sets neither
		/// flag.
		/// </summary>
		public void SetEquipData(Character chara){
			m_bCounter = chara == null? false:  Util.IsCounterAttack(chara);
			m_bDefenser = chara == null? false:  Util.IsDefenser(chara);
			if(m_bDefenser){
				m_fElementDamageRate *= 0.5f;
				m_fPhysicalDamageRate *= 0.5f;
			}
		}
	}

	/// <summary>
	/// Base of both sides; hp is clamped to 0..mhp on every write, and the base stats are 0 until a
	/// subclass overrides them.
	/// </summary>
	public class BattleActor
	{
		virtual public int hp { 
			get { return m_iHP; }
			protected set{ m_iHP = value > mhp?mhp: value < 0? 0:value;}
		}

		virtual public int mhp { get { return 0; } }
		virtual public int atk { get { return 0; } }
		
		virtual public int def { get { return 0; } }
		
		virtual public int fire { get { return 0; } }
		
		virtual public int ice { get { return 0; } }
		
		virtual public int light { get { return 0; } }
		
		virtual public int dark { get { return 0; } }
		virtual public int infect { get { return 0; } }
		
		virtual public string name { get { return string.Empty; } }


		protected int m_iNum;
		private int m_iHP;
		public int num {get {return m_iNum; }}


		public BattleActor (){
		}

		/// <summary>
		/// Rounds the change and returns whether the actor still lives.
		/// </summary>
		public bool AddHP (float add){
			hp += Mathf.RoundToInt(add);
			return IsAlive();

		}
		public bool SetHP (float set){
			hp = Mathf.RoundToInt(set);
			return IsAlive();
			
		}
		public bool IsAlive(){
			return hp >0;
		}

		public bool IsPlayerActor(){
			return this is PlayerActor;
		}
		public PlayerActor GetPlayerActor(){
			return IsPlayerActor()? this as PlayerActor:null;
		}
		public bool IsEnemyActor(){
			return this is EnemyActor;
		}
		public EnemyActor GetEnemyActor(){
			return IsEnemyActor()? this as EnemyActor:null;
		}
		
	}

	/// <summary>
	/// Sets m_charactor before hp because the hp setter reads mhp from it. Slot 0 with the skill
	/// has its four element stats scaled by 1.1: fire 40 becomes 44.
	/// </summary>
	public class PlayerActor : BattleActor
	{
		public Character m_charactor;
		public float m_fElementRate = 1f;
		public PlayerActor(int iCharNum, int iHP):base(){
			m_charactor = Player.instance.characters[iCharNum];
			hp= iHP;
			m_fElementRate = 1.0f;
			if(Util.HaveClassSkill(0,Const.CLASS_TYPE.HIGH_CLASS_TYPEX) && iCharNum == 0){
				m_fElementRate = 1.1f;
			}
			m_iNum = iCharNum;
		}

		override public int mhp { get { return m_charactor.hp; } }
		override public int atk { get { return m_charactor.atk; } }

		override public int def { get { return m_charactor.def; } }

		override public int fire { get { return Mathf.RoundToInt(m_charactor.fire * m_fElementRate);  } }

		override public int ice { get { return Mathf.RoundToInt(m_charactor.ice * m_fElementRate);  } }

		override public int light { get { return Mathf.RoundToInt(m_charactor.light * m_fElementRate);  } }

		override public int dark { get { return Mathf.RoundToInt(m_charactor.dark * m_fElementRate);  } }
		override public int infect { get { return m_charactor.infect; } }

		override public string name { get { return  "("+m_iNum +")"+ m_charactor.name;} }
	}
	/// <summary>
	/// Stats come from the Enemy looked up by id; the two-argument constructor starts at full HP.
	/// </summary>
	public class EnemyActor : BattleActor
	{
		public Enemy m_enemy;
		public EnemyActor(int iNum, int iEnemyID, int iHP):base(){
			m_enemy = Enemy.ID(iEnemyID);
			hp= iHP;
			m_iNum = iNum;
		}
		public EnemyActor(int iNum, int iEnemyID):base(){
			m_enemy = Enemy.ID(iEnemyID);
			hp= mhp;
			m_iNum = iNum;
		}

		override public int mhp {  get {return m_enemy.hp;  } }
		
		override public int atk {   get {return m_enemy.atk;  } }
		
		override public int def {  get {return m_enemy.def;  } }
		
		override public int fire {  get {return m_enemy.fire;  } }
		
		override public int ice {  get {return m_enemy.ice;  } }
		
		override public int light {  get {return m_enemy.light;  } }
		
		override public int dark {  get {return m_enemy.dark;  } }
		override public int infect {  get {return m_enemy.infect;  } }
		
		override public string name { get { return  "("+m_iNum +")"+ m_enemy.name;} }
	}
	/// <summary>
	/// Turns are stored from m_iInitTurn, and GetTurnRecorder maps an absolute turn to a list
	/// index: starting at 3 with two recorders, turn 3 gives index 0, turn 4 index 1, turn 5 null,
	/// and GetEndTurn returns 4.
	/// </summary>
	public class BattleRecorder
	{
		public int m_iInitTurn;
		public BattleRecorder (){
		}
		public TurnRecorder GetTurnRecorder(int iTurn){
			return GetTurnCount() <= (iTurn-m_iInitTurn) || iTurn < m_iInitTurn ? null:m_turnRecorders[iTurn-m_iInitTurn];
		}
		public int GetTurnCount(){
			return m_turnRecorders.Count;
		}
		public int GetEndTurn(){
			return m_turnRecorders.Count + m_iInitTurn - 1;
		}


		public List<TurnRecorder> m_turnRecorders = new List<TurnRecorder>();

		public void AddTurnRecorder (TurnRecorder turn){
			m_turnRecorders.Add(turn);
		}
	}

	/// <summary>
	/// AddActorRecorder takes the HP snapshot, so call it right after the action finishes.
	/// </summary>
	public class TurnRecorder
	{
		public int m_iTurnNum;
		protected List<ActorRecorder> m_actorRecorders = new List<ActorRecorder>();
		public TurnRecorder (){
		}

		public List<ActorRecorder> actorRecorders   {get{ return m_actorRecorders;}}

		public ActorRecorder GetActorRecorder(int iNum){

			return GetActorCount() <= iNum?null:m_actorRecorders[iNum];
		}

		public int GetActorCount(){
			return m_actorRecorders.Count;
		}

		public void AddActorRecorder (ActorRecorder actor){
			actor.EndAction();
			m_actorRecorders.Add(actor);
		}
	}

	/// <summary>
	/// Receivers are grouped by hit index; AddReceiveActor pads with empty lists so any index can
	/// be written out of order.
	/// </summary>
	public class ActorRecorder
	{
		public SendActor m_sendActor;

		private List<List<ReceiveActor>> m_receiveActors;

		private BattleInfo _battleInfo;

		public bool m_bCounter;

		public int[] m_iRestHPs;

		/// <summary>
		/// Built on first access and cached, so it reflects only the records present at that
		/// moment.
		/// </summary>
		public BattleInfo battleInfo   {get{ 
				if(_battleInfo == null){
					_battleInfo = new BattleInfo(this);
				}
				return _battleInfo;
			}}

		public ActorRecorder (BattleActor send){
			m_sendActor = new SendActor();
			m_sendActor.m_actor = send;
			m_receiveActors = new List<List<ReceiveActor>> ();
		}

		public void AddReceiveActor(int iAttackCount, ReceiveActor ra){


			Debug.Log(string.Format("{0}:{1}",iAttackCount,ra.m_actor.name));
			while(m_receiveActors.Count <= iAttackCount){
				m_receiveActors.Add(new List<ReceiveActor>());
			}
			m_receiveActors[iAttackCount].Add(ra);
		}
		public int GetReceiveActorCount(){
			return m_receiveActors.Count;
		}
		public List<ReceiveActor> GetReceiveActorList(int iAttackCount){
			if(GetReceiveActorCount() > iAttackCount){
				return m_receiveActors[iAttackCount];
			}
			else{
				return null;
			}
		}
		/// <summary>
		/// Snapshots all six HPs from the static m_battlers.
		/// </summary>
		public void EndAction(){
			m_iRestHPs = new int[6];
			for(int i =0; i < m_iRestHPs.Length; i++){
				m_iRestHPs[i]= m_battlers[i].hp;
			}
		}

	}
	/// <summary>
	/// Classifies a player action for display from its records. iDamageSum counts damage entries
	/// across all groups without resetting: one hit leaves it at 1 (normal), a second group raises
	/// it to 2 (double). A type-5 first record that is not a break heal marks a drain.
	/// m_bPlusDamage is indexed by the damage entries seen before, 0 for the first hit and 1 for
	/// the second.
	/// </summary>
	public class BattleInfo
	{
		public bool m_bEnemyAttack;
		public bool m_bNormalAttack;
		public bool m_bDrainAttack;
		public bool m_bDoubleAttack;
		public bool[] m_bPlusDamage = new bool[2];
		


		public BattleInfo(ActorRecorder ar){
			m_bEnemyAttack = ar.m_sendActor.m_actor is EnemyActor;
			if(!m_bEnemyAttack){


				int iDamageSum = 0;
				for(int attackCount = 0; attackCount < ar.GetReceiveActorCount(); attackCount ++){
					foreach(ReceiveActor ra in ar.GetReceiveActorList(attackCount)){
						if(ra.m_damageRecords.Count == 0){
							continue;
						}
						if(ra.m_damageRecords.Count >=2 && ra.m_damageRecords[0].m_iType == ra.m_damageRecords[1].m_iType){
							m_bPlusDamage[iDamageSum]= true;
						}
						if(ra.m_damageRecords[0].m_iType == 5){
							if(!ra.m_bBreakHeal){
								m_bDrainAttack = true;
							}
						}
						else{
							iDamageSum++;
						}
					}
					if(iDamageSum != 1){
						m_bDoubleAttack = true;
					}
					else{
						if(!m_bDrainAttack){
							m_bNormalAttack = true;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Types 0-4 are elements and 5 is a heal; the float constructor rounds.
	/// </summary>
	public class DamageRecord
	{
		public int m_iNum,m_iType;
		public DamageRecord (int iNum, int iType){
			m_iNum = iNum;
			m_iType = iType;
		}
		public DamageRecord (float fNum, int iType){
			m_iNum = Mathf.RoundToInt(fNum);
			m_iType = iType;
		}
	}
	public class ReceiveActor
	{
		public BattleActor m_actor, m_cover;
		public bool m_bDefenser;
		public bool m_bBreakHeal;
		public List<DamageRecord> m_damageRecords = new List<DamageRecord>();
		public ReceiveActor (BattleActor actor){
			m_actor = actor;
			m_damageRecords = new List<DamageRecord>();
		}
		/// <summary>
		/// The original receiver moves to m_cover and the covering actor takes its place.
		/// </summary>
		public void SetCover(BattleActor actor){
			m_cover = m_actor;
			m_actor = actor;
		}

		public void AddDamageRecord(float fNum, int iType){
			m_damageRecords.Add(new DamageRecord(fNum,iType));
		}
	}
	public class SendActor
	{
		public BattleActor m_actor;
		
		public SendActor (){
		}
	}

	public class HPs
	{
		public int[] iHPs = new int[6];
		
		public HPs (){
		}
	}

}
