/*
 * Shows and runs one enemy in battle: its sprite and shadow animations, its HP gauge, fading in
 * and out, and its turn. SetEnemyID must run before any stat property is read, because each one
 * looks up Enemy.ID(m_iID). A turn starts with a SetAttackFunc overload. It picks this turn's
 * EnemyAction and adds a per-frame function to the conductor's m_funcBattleList. AttackBattleFunc
 * works out targets and damage here, while SendActorFunc replays results stored in an
 * ActorRecorder. Both step through PHASE using the base class's m_iPhase and m_fPhaseTimer, then
 * remove index 0 of that list and go back to IdleAction.
 */
using System.Collections.Generic;
using UnityEngine;

// エネミーアクター
public class EnemyActor : BattleActor
{
	/// <summary>
	/// Default fade length, used by Hide and Show and by the fade-out when HP reaches zero.
	/// </summary>
	const float FADE_TIME			= 0.3f;
	/// <summary>
	/// Show adds a random x offset in the range -25 to 25 to the base position.
	/// </summary>
	const float RANDOM_MARGIN_MAX	= 25.0f;
	/// <summary>
	/// SetAnimation gives this frame rate to both the sprite and the shadow animation.
	/// </summary>
	const int ANIM_FPS				= 6;
	/// <summary>
	/// Copied from enemy._earthHeight in SetEnemyID. A positive value sets the sprite's y and
	/// starts a bob, a negative value lifts the shadow's grandparent, and zero leaves both alone.
	/// </summary>
	public float	m_fEarthHeight;
	/// <summary>
	/// Found in Awake. Show and Hide switch it on and off, and its child sprite m_spriteGauge shows
	/// the HP fill through gaugeRate.
	/// </summary>
	GameObject		m_goHPGauge;
	UISprite		m_spriteGauge;


	/// <summary>
	/// Set by SetAttackFunc for the current turn and cleared to null in Start and at END_ACTION, so
	/// the phase functions may only run between those points.
	/// </summary>
	EnemyAction		m_enemyActionType;

	// フェーズ
	enum PHASE
	{
		/// <summary>
		/// IGNORE is 0. BeginAttack goes through ChangeAction, which resets the phase to 0, so
		/// every battle function starts here.
		/// </summary>
		IGNORE,
		DRAW_SKILL_NAME,
		CHECK_TARGET,
		DRAW_DAMAGE_NUM,
		DAMAGE_WAIT,
		DRAW_TOTAL_NUM,
		TOTAL_DAMAGE_WAIT,
		END_ACTION,
		DRAW_HEAL_NUM,
	}

	// EnemyAction.target / EnemyAction.element (Const.ENEMY_ACTION_ELEMENT_*)
	enum TARGET { SINGLE, ALL, SELF }
	/// <summary>
	/// The element number is compared with these values to pick the stat pair for damage, and the
	/// same integer is cast to AttackEffect.ELEMENT for the hit effect.
	/// </summary>
	enum ELEMENT { NO_ATTRIBUTE, FIRE, ICE, LIGHT, DARK }

	// エネミー情報
	Enemy		enemy		{ get { return Enemy.ID(m_iID); } }

	// 攻撃力
	override public int atk		{ get { return enemy.atk; } }

	// 防御力
	override public int def		{ get { return enemy.def; } }

	// 炎攻撃力
	override public int fire	{ get { return enemy.fire; } }

	// 氷攻撃力
	override public int ice		{ get { return enemy.ice; } }

	// 光攻撃力
	override public int light	{ get { return enemy.light; } }

	// 闇攻撃力
	override public int dark	{ get { return enemy.dark; } }

	// 毒
	override public int infect	{ get { return enemy.infect; } }

	// 種族
	override public string actorName		{ get { return enemy.name; } }

	// ゲージ率
	public float gaugeRate
	{
		// Writes the fill amount directly. ChangeHP is what keeps it within 0 to 1.
		get { return m_spriteGauge.fillAmount; }
		set { m_spriteGauge.fillAmount = value; }
	}



	// 最大HP
	override public int		maxHP		{ get { return enemy.hp; } }


	/*
	 * 初期化
	 */
	void Awake()
	{
		// 一度に設定
		UISprite[] sprites = GetComponentsInChildren<UISprite>();
		// Only children with a UISpriteAnimation and the exact object names Enemy0_Sprite or
		// Enemy0_Shadow are used; every other sprite is skipped.
		for ( int i = 0; i!=sprites.Length; ++i )
		{
			UISpriteAnimation anim = sprites[i].gameObject.GetComponent<UISpriteAnimation>();
			if ( anim != null )
			{
				if ( anim.name == "Enemy0_Sprite" )
					m_spriteAnim = anim;
				else if ( anim.name == "Enemy0_Shadow" )
					m_spriteAnimShadow = anim;
			}
		}

		// Needs a child named HPGauge, which in turn has a child HPGauge2 with a UISprite.
		m_goHPGauge = transform.FindChild("HPGauge").gameObject;
		m_spriteGauge = m_goHPGauge.transform.FindChild("HPGauge2").GetComponent<UISprite>();
	}





	/*
	 *	初期化
	 */
	new void Start ()
	{
		base.Start();

		m_enemyActionType = null;
	}


	/*
	 * エネミーID設定
	 */
	public void SetEnemyID( int id, int num )
	{
		// m_iID is set first because the enemy property, and so the image prefix, depends on it.
		// For example, _imageID 7 gives the prefix Enemy_07_.
		m_iID = id;
		SetAnimation( string.Format("Enemy_{0:D2}_",enemy._imageID) );

		// 大地の高さ補正
		m_fEarthHeight = enemy._earthHeight;
		if ( m_fEarthHeight > 0.0f )
		{
			// One random period of 0.9 to 1.1 seconds is shared by the sprite and the shadow, so
			// both bob in step while different enemies drift apart.
			float fTime = UnityEngine.Random.RandomRange(0.9f, 1.1f);
			Vector3 v3Move = m_spriteAnim.transform.localPosition;

			// 地面に降ろす
			v3Move.y = m_fEarthHeight;
			m_spriteAnim.transform.localPosition = v3Move;

			// 振動初期化
			v3Move.y += 10.0f;

			// Ping-pong tween between the grounded y and 10 units higher, run on unscaled time so
			// it keeps moving when time is scaled or paused.
			Util.UITweenerPreBegin<TweenPosition>(
				TweenPosition.Begin(
					m_spriteAnim.gameObject, fTime, v3Move),	UITweener.Style.PingPong ,UITweener.Method.EaseInOut).ignoreTimeScale = true;

			// The shadow bobs from its own current position plus 10, so it keeps its offset from
			// the sprite.
			v3Move = m_spriteAnimShadow.transform.localPosition;
			v3Move.y += 10.0f;
			Util.UITweenerPreBegin<TweenPosition>(
				TweenPosition.Begin(m_spriteAnimShadow.gameObject, fTime, v3Move), UITweener.Style.PingPong, UITweener.Method.EaseInOut).ignoreTimeScale = true;
		}
		// 空中エネミー
		else if ( m_fEarthHeight < 0.0f )
		{
			Vector3 v3Move = m_spriteAnimShadow.transform.parent.parent.localPosition;

			// スプライトを初期化
			TweenPosition scPos; 
			// Turns off any bob tween already on the sprite and sets its y back to 0, so it stays
			// still while floating.
			scPos = m_spriteAnim.GetComponent<TweenPosition>();
			if ( scPos != null )
			{
				scPos.enabled = false;
				v3Move = m_spriteAnim.transform.localPosition;
				v3Move.y = 0;
				m_spriteAnim.transform.localPosition = v3Move;
			}

			// 影初期化
			scPos = m_spriteAnimShadow.GetComponent<TweenPosition>();
			if ( scPos != null )
			{
				scPos.enabled = false;
				v3Move = m_spriteAnimShadow.transform.localPosition;
				v3Move.y = 0;
				m_spriteAnimShadow.transform.localPosition = v3Move;
			}

			// 浮かぶエネミー
			v3Move = m_spriteAnimShadow.transform.parent.parent.localPosition;
			// Height is negative here, so this lifts the group. For example, -15 moves the
			// grandparent's y to 30.
			v3Move.y = (m_fEarthHeight * -2.0f);
			m_spriteAnimShadow.transform.parent.parent.localPosition = v3Move;
		}

		// Fills HP to maximum, which also sets the gauge to 1.
		ChangeHP(maxHP);
		ChangeAction(IdleAction);
		// With num 2, the sprite depth is 15 and the shadow depth is 15 - 13 = 2, so the shadow's
		// depth is num itself.
		m_spriteAnim.GetComponent<UISprite>().depth = num + 3 + 10;
		m_spriteAnimShadow.GetComponent<UISprite>().depth = m_spriteAnim.GetComponent<UISprite>().depth - 3 - 10;

		// The quest id is turned into an index from 0 to 6: quest 1 gives 0, and quest 9 is
		// clamped to 6.
		int iQuestID = Player.instance.getCurrentQuestInv().quest.id;
		iQuestID = Mathf.Clamp( iQuestID-1, 0, 6 );
		float fAngle = DungeonConst.STAGE_SHADOW_ANGLE[iQuestID];
		SetShadowAngle(fAngle);
	}

	/// <summary>
	/// The sprite and shadow get the same prefix, frame rate and loop flag, and Reset restarts
	/// both, so the shadow shows the same frames in step.
	/// </summary>
	void SetAnimation( string strName, bool bLoop = true )
	{
		m_spriteAnim.framesPerSecond	= ANIM_FPS;
		m_spriteAnim.namePrefix			= strName;
		m_spriteAnim.loop				= bLoop;
		m_spriteAnim.Reset();

		m_spriteAnimShadow.framesPerSecond	= ANIM_FPS;
		m_spriteAnimShadow.namePrefix		= strName;
		m_spriteAnimShadow.loop				= bLoop;
		m_spriteAnimShadow.Reset();
	}



	// 今アイドル状態？ //
	public bool IsIdle()
	{
		// True only while the installed per-frame delegate is IdleAction.
		return ( m_funcAction == IdleAction );
	}




	/// アクション ///

	// 待機処理
	void IdleAction()
	{
		// ちかちかしてなかったら
		if ( BlinkAction() == false )
		{
			// もしHP0なら
			if ( m_iNowHP == 0 )
			{
				// フェード消え
				Util.UITweenerPreBegin<TweenAlpha>(
					TweenAlpha.Begin(m_spriteAnim.gameObject, 0.0f, 1.0f));
				// The zero-length tween first sets alpha to 1, then Hide fades it out.
				// ChangeAction(null) then stops this action so the fade starts only once.
				Hide( FADE_TIME );

				// アクション無し
				ChangeAction( null );
			}
		}
	}

	// なんか攻撃処理
	void AttackAction()
	{
		// ちかちか処理
		BlinkAction();
	}



	/// 表示 ///

	//表示隠し
	public void Hide( float fFadeTime = FADE_TIME )
	{
		// The gauge hides at once, while the sprite and shadow fade to alpha 0 over fFadeTime.
		m_goHPGauge.SetActive( false );
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_spriteAnim.gameObject, fFadeTime, 0.0f));
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_spriteAnimShadow.gameObject, fFadeTime, 0.0f));
	}


	// 表示処理
	public void Show( float fFadeTime = FADE_TIME )
	{
		// The zero-length tweens set alpha to 0 first, so the fade always starts from invisible.
		// The sprite ends at 1 and the shadow at 0.5.
		m_goHPGauge.SetActive( true );
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_spriteAnim.gameObject, 0.0f, 0.0f));
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_spriteAnim.gameObject, fFadeTime, 1.0f));

		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_spriteAnimShadow.gameObject, 0.0f, 0.0f));
		Util.UITweenerPreBegin<TweenAlpha>(
			TweenAlpha.Begin(m_spriteAnimShadow.gameObject, fFadeTime, 0.5f));

		// Rebuilt from the base position every time. For example, base x 100 gives x between 75
		// and 125. Attack moves and ResetPos come back to this stored value.
		m_v3NowPosition = m_v3BasePosition;
		m_v3NowPosition.x += Random.Range(-RANDOM_MARGIN_MAX, RANDOM_MARGIN_MAX);
		transform.localPosition = m_v3NowPosition;
	}



	// HP変更
	override protected void ChangeHP( int iNum )
	{
		// HP is clamped to the range 0 to maxHP. For example, with maxHP 200, a value of -10 gives
		// 0 and a value of 50 gives a gauge of 0.25.
		m_iNowHP = iNum;
		if ( m_iNowHP <= 0 )
		{
			m_iNowHP = 0;
		}

		if ( m_iNowHP >= maxHP )
		{
			m_iNowHP = maxHP;
		}

		gaugeRate = (float)m_iNowHP / maxHP;
	}




	/// 攻撃 ///
	public void BeginAttack()
	{
		BeginAttack( m_v3NowPosition + defaultAttackMove);
	}

	// 攻撃
	override public void BeginAttack( Vector3 v3MovePoint )
	{
		// Only installs AttackAction. ChangeAction also resets the phase to IGNORE, ready for the
		// battle function.
		ChangeAction( AttackAction);
	}



	// 待機
	public void BeginIdle()
	{
		ChangeAction( IdleAction );
	}




	// アタック設定
	override public void SetAttackFunc( BattleConductor conductor, DungeonBattleManager.ActorRecorder actorRecorder )
	{
		// Replays recorded results: SendActorFunc reads the hits from actorRecorder instead of
		// working them out.
		m_actorRecorder = actorRecorder;
		conductor.m_funcBattleList.Add(SendActorFunc);

		// The action depends on the turn number. Its speed is how many hit rounds happen, type 1
		// marks a heal and type 2 a drain.
		m_enemyActionType = enemy.getAction(conductor.battleTurn);
		m_iAttackCountMax = m_enemyActionType.speed;
		m_bDrainAttack = m_enemyActionType.type == 2;
		m_bHealAction = m_enemyActionType.type == 1;
		BeginAttack();
	}

	/// <summary>
	/// Works out targets and damage locally through AttackBattleFunc.
	/// </summary>
	override public void SetAttackFunc( BattleConductor conductor )
	{
		conductor.m_funcBattleList.Add(AttackBattleFunc);

		m_enemyActionType = enemy.getAction(conductor.battleTurn);
		m_iAttackCountMax = m_enemyActionType.speed;
		m_bDrainAttack = m_enemyActionType.type == 2;
		m_bHealAction = m_enemyActionType.type == 1;
		BeginAttack();
	}


	void ChangePhase( PHASE phase )
	{
		base.ChangePhase((int)phase);
	}


	// ちゃんと戦う関数
	void AttackBattleFunc( BattleConductor conductor )
	{
		// A dead enemy takes itself off the front of the battle list without acting.
		if ( IsAlive() == false )
		{
			conductor.m_funcBattleList.RemoveAt(0);
			return ;
		}

		// The timer grows every call, and ChangePhase sets it back to 0.
		m_fPhaseTimer += Time.deltaTime;

		switch( (PHASE)m_iPhase )
		{
		// 誰も行動してない
		case PHASE.IGNORE:
			// スキル名表示
			SetSkillNameDraw( conductor, m_enemyActionType.name, isCharacterActor,  false );

			ChangePhase( PHASE.DRAW_SKILL_NAME );
			break;

		// スキル名表示
		case PHASE.DRAW_SKILL_NAME:
			if ( m_fPhaseTimer > DRAW_SKILL_NAME_TIME )
			{
				ChangePhase( PHASE.CHECK_TARGET );
			}
			break;


		// ターゲットを選ぶ
		case PHASE.CHECK_TARGET:
			// ターゲットをクリア
			m_targetActor.Clear();


			switch( m_enemyActionType.target )
			{

			// 味方単体(ランダム)
			case (int)TARGET.SINGLE:	//Single
				// Collects the indices of living characters, which the random single-target pick
				// chooses from.
				List<int>	defPosList = new List<int>();
				for ( int i=0; i!=conductor.GetCharCount(); ++i )
				{
					if ( conductor.GetChar(i).IsAlive() == true )
					{
						defPosList.Add(i);
					}
				}

				// 該当ありなら
				if (defPosList.Count != 0)
				{
					// かばう
					if ( Util.HaveClassSkill(
						(int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY,
						Const.CLASS_TYPE.ELEMENTARY_CLASS) && conductor.GetChar(
							(int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY).IsAlive())
					{
						// Runs when the archer slot has the elementary class skill and is alive.
						// The roll picks the warrior below 30, the mage below 60 and otherwise the
						// archer, and rolls again while the picked slot is dead. The loop can end
						// because the archer is alive.
						int iTarget = -1;
						while( iTarget < 0 )
						{
							int iDice = Util.GetRandHundred();
							// 30%で戦士
							if ( iDice < 30 )
							{
								if ( conductor.GetChar((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY).IsAlive() )
								{
									iTarget = (int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY;
								}
							}
							// 30%で魔法使い
							else if ( iDice < 60 )
							{
								if ( conductor.GetChar((int)CharacterManager.SLOT_POS.MAGE_ELEMENTARY).IsAlive() )
								{
									iTarget = (int)CharacterManager.SLOT_POS.MAGE_ELEMENTARY;
								}
							}
							// 残り40%、アーチャー
							else
							{
								if ( conductor.GetChar((int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY).IsAlive() )
								{
									iTarget = (int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY;
								}
							}
						}

						AddTarget(conductor.GetChar(iTarget));
					}
					else
					{
						// Random.Range with int arguments leaves out the maximum, so every living
						// index is equally likely.
						AddTarget(conductor.GetChar(defPosList[UnityEngine.Random.Range(0,defPosList.Count)]));
					}
				}
				// If no one is alive, no target is added, and the code below goes to
				// DRAW_TOTAL_NUM or END_ACTION.
				break;

			// 味方全体
			case (int)TARGET.ALL:	//All
				// Targets every living character in index order.
				for ( int i=0; i!=conductor.GetCharCount(); ++i )
				{
					if ( conductor.GetChar(i).IsAlive() == true )
					{
						AddTarget(conductor.GetChar(i));
					}
				}
				break;

			// 敵単体(自分)
			case (int)TARGET.SELF:	//Self
				AddTarget( this );
				break;

			}


			// ターゲットが見つかった。
			if ( m_targetActor.Count != 0 )
			{
				Transform uiRoot =  GameObject.Find("UI Root (2D)").transform;

				// Shows a target marker on each chosen target before any damage.
				for ( int i=0; i!=m_targetActor.Count; ++i )
				{
					// ターゲットエフェクト表示
					Vector3 posTarget =  m_targetActor[i].GetEffectPos();
					conductor.BeginTargetEffect( posTarget.x, posTarget.y );
				}


				// 回復
				if ( m_bHealAction == true )
				{
					// A heal skips the damage phases and goes straight to the heal number.
					ChangePhase( PHASE.DRAW_HEAL_NUM );
				}
				else
				{
					// かばえる
					if ( Util.HaveClassSkill((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY, Const.CLASS_TYPE.ELEMENTARY_CLASS) )
					{
						// 戦士が生きている
						if ( conductor.GetChar((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY).IsAlive() )
						{
							// 残り1人でHP25%以下で50%発動
							if ( m_targetActor.Count == 1 && m_targetActor[0].id != (int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY && m_targetActor[0].hpRate <= 0.25f &&
								Util.CheckProbabilityHit( 50 ) == true )
							{
								// Runs for one non-warrior target at 25% HP or less, on a 50%
								// roll. The warrior starts a cover animation and replaces the
								// target, so the damage below lands on the warrior.
								conductor.GetChar((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY).BeginCover( m_targetActor[0] );
								m_targetActor[0] = conductor.GetChar((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY);
							}
						}
					}

					
					ChangePhase( PHASE.DRAW_DAMAGE_NUM );
				}

			}
			else if ( m_iAttackCount != 0 )
			{
				// Nothing to hit this round, but earlier rounds hit, so the total is shown. With
				// no hits at all, the action just ends.
				ChangePhase( PHASE.DRAW_TOTAL_NUM );
			}
			else
			{
				ChangePhase( PHASE.END_ACTION );
			}

			break;


		// 数字表示
		case PHASE.DRAW_DAMAGE_NUM:
			// Waits half a second after the target markers before any hit.
			if ( m_fPhaseTimer < 0.5f )
			{
				break;
			}

			// The attacker steps forward by defaultAttackMove, and DAMAGE_WAIT moves it back.
			transform.localPosition = m_v3NowPosition + defaultAttackMove;

			// ダメージ量計算
			int iDamageNum = 0;
			// Damage per target starts from the element's base damage, then is scaled by pow
			// percent and rounded. For example, 80 with pow 150 gives 120.
			int iElement = m_enemyActionType.element;

			for ( int i=0; i!=m_targetActor.Count; ++i )
			{
				switch (iElement)
				{
				case (int)ELEMENT.NO_ATTRIBUTE:
					iDamageNum = BattleManager.instance.normalDamage(
						atk, m_targetActor[i].def, infect);
					break;
				case (int)ELEMENT.FIRE:
					iDamageNum = BattleManager.instance.elementDamage(
						atk, fire, m_targetActor[i].fire);
					break;
				case (int)ELEMENT.ICE:
					iDamageNum = BattleManager.instance.elementDamage(
						atk, ice, m_targetActor[i].ice);
					break;
				case (int)ELEMENT.LIGHT:
					iDamageNum = BattleManager.instance.elementDamage(
						atk, light, m_targetActor[i].light);
					break;
				case (int)ELEMENT.DARK:
					iDamageNum = BattleManager.instance.elementDamage(
						atk, dark, m_targetActor[i].dark);
					break;
				}

				//倍率計算
				iDamageNum = Mathf.RoundToInt(iDamageNum * m_enemyActionType.pow * 0.01f);


				// キャラアクター
				CharacterActor chaActor = m_targetActor[i].characterActor;

				string skillName = string.Empty;
				// A defending target shows its skill name and halves the damage, for example 120
				// to 60.
				if ( chaActor.IsDefenser() )
				{
					skillName = Util.GetStateSkillName( chaActor.character, Const.EQUIP_EX_STATE_DEF );
					SetSkillNameDraw(conductor, skillName, chaActor, true);

					//ダメージ1/2
					iDamageNum = Mathf.RoundToInt(iDamageNum *
						0.5f);
				}

				// 反撃キャラなら
				if ( chaActor.IsCounterAttack() )
				{
					// キャラ反撃処理
					chaActor.SetCounterAttackFunc( conductor,  this );
				}

				// 戦士中級特性処理(魔法軽減)
				if (chaActor.id == (int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY &&
					Util.HaveClassSkill((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB) == true &&
					iElement != 0)
				{
					// The warrior's intermediate skill cuts non-zero-element damage by 20% and
					// truncates, for example 60 to 48.
					iDamageNum = (int)(iDamageNum * 0.8f);
				}

				// アーチャー中級特性処理(ガード壊し)
				if (chaActor.id == (int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY &&
					Util.HaveClassSkill((int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY, Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB) == true)
				{
					// Cut factors by the archer's HP: 1% or less gives 0.7, 50% or less gives
					// 0.85, and otherwise 1.0. For example, an HP rate of 0.4 gives 0.85.
					float[] fCut = new float[] { 1.0f,
						0.85f,
						0.7f};
					int iClass = 0;
					float fHPRate = chaActor.hpRate;
					if (fHPRate * 100.0f <= 1.0f)
					{
						iClass = 2;
					}
					else if ( fHPRate * 100.0f <= 50.0f )
					{
						iClass = 1;
					}

					iDamageNum = (int)(iDamageNum * fCut[iClass]);
				}

				// アーチャー高等特性処理(回避)
				if (chaActor.id == (int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY && Util.HaveClassSkill((int)CharacterManager.SLOT_POS.ARCHER_ELEMENTARY, Const.CLASS_TYPE.HIGH_CLASS_TYPEY) == true)
				{
					// 20% chance to take no damage at all.
					if (Util.CheckProbabilityHit(20) == true)
					{
						iDamageNum = 0;
					}
				}


				// ドレイン系属性計算
				if ( m_enemyActionType.type == 3 )
				{
					// Type 3 replaces every result above, including a dodge, with a pow percent
					// share of the target's current HP. For example, HP 300 with pow 20 gives 60.
					iDamageNum = Mathf.RoundToInt(m_targetActor[i].hp * m_enemyActionType.pow * 0.01f );
				}
				// 毒牙
				else if ( m_enemyActionType.type == 4 )
				{
					// Type 4 uses pow as a percent chance to deal the target's whole current HP,
					// and otherwise deals 0.
					iDamageNum = 0;
					if ( Util.CheckProbabilityHit( m_enemyActionType.pow ) )
					{
						iDamageNum = m_targetActor[i].hp;
					}
				}

				// トータルダメージ加算
				m_iTotalNum += iDamageNum;

				// ダメージ数字の位置を計算
				Transform uiRoot =  GameObject.Find("UI Root (2D)").transform;
				// World position divided by the UI root scale gives UI coordinates. The number
				// sits 30 units higher, plus 20 for each earlier round, so numbers from repeated
				// rounds stack upward.
				float fTranNumX =  m_targetActor[i].transform.position.x / uiRoot.localScale.x;
				float fTranNumY =  m_targetActor[i].transform.position.y / uiRoot.localScale.y + 30.0f + m_iAttackCount*20;

				// ダメージ処理
				conductor.textMan.DrawOneElementDamage( iDamageNum, iElement, fTranNumX, fTranNumY, DamageNumAction.BOUND_DUR.LEFT );
				Vector3 effectPos = m_targetActor[i].GetEffectPos();
				// Only the first target's effect gets the last flag set to true.
				conductor.BeginAttackEffect( effectPos.x, effectPos.y,
						(AttackEffect.ELEMENT)iElement, 0, i==0 );

				m_targetActor[i].Blink( BLINK_TIME );
				// Only at this point is HP actually lowered.
				m_targetActor[i].DamageHP( iDamageNum );
			}

			// Counts one round for all targets together; DAMAGE_WAIT compares this count with the
			// speed.
			m_iAttackCount++;
			ChangePhase( PHASE.DAMAGE_WAIT );

			break;


		// 回復数字表示
		case PHASE.DRAW_HEAL_NUM:

			int iHealNum = 0;
			if ( m_bHealAction == true )
			{
				// Heal amount is maxHP times pow percent. For example, 500 with pow 30 gives 150.
				iHealNum = Mathf.RoundToInt( maxHP * m_enemyActionType.pow * 0.01f );
			}
			else if ( m_bDrainAttack == true )
			{
				// A drain heals by the total damage dealt this turn.
				iHealNum = m_iTotalNum;
			}

			// 回復数字の位置を計算
			Transform uiRootHeal =  GameObject.Find("UI Root (2D)").transform;
			float fHealNumX =  transform.position.x / uiRootHeal.localScale.x;
			float fHealNumY =  transform.position.y / uiRootHeal.localScale.y + 30.0f + m_iAttackCount*20;

			// 回復処理
			conductor.BeginHealEffect( GetActorSprite(), fHealNumX, fHealNumY, true );
			conductor.textMan.DrawHealing( iHealNum, fHealNumX, fHealNumY, DamageNumAction.BOUND_DUR.RIGHT );
			HealHP( iHealNum );

			// After a heal, the total damage number is skipped and only the total wait is used.
			ChangePhase( PHASE.TOTAL_DAMAGE_WAIT );
			break;



		// ダメージウェイトタイム
		case PHASE.DAMAGE_WAIT:
			if ( m_fPhaseTimer > DRAW_NUM_TIME )
			{
				transform.localPosition = m_v3NowPosition;

				// For example, with speed 3, target choice and damage run three times before the
				// total is shown.
				if ( m_iAttackCount >= m_iAttackCountMax )
				{
					ChangePhase(PHASE.DRAW_TOTAL_NUM);
				}
				// 次選択
				else
				{
					ChangePhase( PHASE.CHECK_TARGET );
				}
			}
			break;


		// 全体ダメージ量表示
		case PHASE.DRAW_TOTAL_NUM:
			// ターゲット全員にリセット命令を出す
			for ( int i=0; i!=m_targetActor.Count; ++i )
			{
				// Only the targets of the last round are still in the list to be reset.
				m_targetActor[i].ResetPos();
			}

			conductor.textMan.DrawTotalDamage( m_iTotalNum, isCharacterActor );

			// ドレイン攻撃追加処理
			if ( m_bDrainAttack == true )
			{
				// A drain shows its total, then heals this enemy by that total.
				ChangePhase( PHASE.DRAW_HEAL_NUM );
			}
			// そのほかのやつ
			else
			{
				ChangePhase( PHASE.TOTAL_DAMAGE_WAIT );
			}


			break;


		// トータルウェイト
		case PHASE.TOTAL_DAMAGE_WAIT:
			if ( m_fPhaseTimer > DRAW_TOTAL_NUM_TIME )
			{
				ChangePhase( PHASE.END_ACTION );
			}
			break;


		// アクション終了
		case PHASE.END_ACTION:
			// Clears all per-turn state, then removes index 0 of the battle list. Until that
			// removal, this function keeps being called every frame.
			if ( m_fPhaseTimer > ACTION_END_WAIT_TIME )
			{
				// ターゲットをクリア
				m_targetActor.Clear();

				BeginIdle();

				m_iTotalNum = 0;
				m_iAttackCount = 0;
				m_enemyActionType = null;

				transform.localPosition	= m_v3NowPosition;
				conductor.m_funcBattleList.RemoveAt(0);
			}
			break;
		}
	}

	// 送信用の関数
	// こっちは戦闘でなくて、ダメージが計算済みの送られてきたデータを処理するだけの関数
	void SendActorFunc( BattleConductor conductor )
	{
		m_fPhaseTimer += Time.deltaTime;

		switch( (PHASE)m_iPhase )
		{
		// 誰も行動してない
		case PHASE.IGNORE:
			// スキル名表示
			SetSkillNameDraw( conductor, m_enemyActionType.name, isCharacterActor, false );

			ChangePhase( PHASE.DRAW_SKILL_NAME );
			// Index into the recorded hit groups, each of which is handled like one round.
			m_iAttackNum = 0;
			ChangePhase( PHASE.DRAW_SKILL_NAME );
			break;

		// スキル名表示
		case PHASE.DRAW_SKILL_NAME:
			// Each group's targets are added in record order, so m_targetActor[i] matches entry i
			// of the same group in the damage phase.
			if ( m_fPhaseTimer > DRAW_SKILL_NAME_TIME )
			{
				// ターゲットを選ぶ
				m_targetActor.Clear();

				// 攻撃できるかチェック
				if ( m_actorRecorder.GetReceiveActorCount() > m_iAttackNum )
				{
					// ターゲット登録
					foreach( DungeonBattleManager.ReceiveActor actor in m_actorRecorder.GetReceiveActorList( m_iAttackNum ) )
					{
						// Enemy receivers get a marker only in the first group.
						if ( actor.m_actor.IsEnemyActor() == true )
						{
							if ( m_iAttackNum == 0 )
							{
								conductor.GetEnemy(actor.m_actor.num).DrawTargetEffect( conductor );
							}
							m_targetActor.Add( conductor.GetEnemy(actor.m_actor.num) );
						}
						else
						{
							// かばってくれた
							if ( actor.m_cover != null )
							{
								// A covered receiver shows the warrior's cover animation and a
								// marker on the covered slot. The actor added is still the
								// recorded receiver.
								conductor.GetChar((int)CharacterManager.SLOT_POS.WARRIOR_ELEMENTARY).BeginCover( conductor.GetChar(actor.m_cover.num) );
								conductor.GetChar(actor.m_cover.num).DrawTargetEffect( conductor );
							}
							// 吸収でないとき
							else if( actor.m_damageRecords[ 0 ].m_iType != (int)BattleManager.ResultType.ABSORB )
							{
								// No marker is shown when the first record is an absorb.
								conductor.GetChar(actor.m_actor.num).DrawTargetEffect( conductor );
							}
							m_targetActor.Add( conductor.GetChar(actor.m_actor.num) );
						}
					}

					ChangePhase( PHASE.CHECK_TARGET );
				}
				// 攻撃なかったら
				else
				{
					// No group left. DRAW_TOTAL_NUM checks the count again and shows the total.
					ChangePhase( PHASE.DRAW_TOTAL_NUM );
				}
			}
			break;


		// ターゲットに応じて処理変更
		case PHASE.CHECK_TARGET:
			Debug.Log( m_actorRecorder.GetReceiveActorList(m_iAttackNum).Count );
			// プレイヤーへのダメージなら
			if ( m_actorRecorder.GetReceiveActorList(m_iAttackNum)[ 0 ].m_actor.IsPlayerActor() )
			{
				// The first receiver of the group decides: an absorb on a player or any enemy
				// receiver means a heal, and other player hits mean damage.
				if ( m_actorRecorder.GetReceiveActorList(m_iAttackNum)[ 0 ].m_damageRecords[ 0 ].m_iType == (int)BattleManager.ResultType.ABSORB )
				{
					ChangePhase( PHASE.DRAW_HEAL_NUM );
				}
				else
				{
					ChangePhase( PHASE.DRAW_DAMAGE_NUM );
				}
			}
			// 敵への回復ならば
			else
			{
				ChangePhase( PHASE.DRAW_HEAL_NUM );
			}
			break;

		// ダメージを数字で表示
		case PHASE.DRAW_DAMAGE_NUM:
			if ( m_fPhaseTimer < 0.5f )
			{
				break;
			}

			transform.localPosition = m_v3NowPosition + defaultAttackMove;

			// ダメージ量計算
			for ( int i=0; i!=m_actorRecorder.GetReceiveActorList( m_iAttackNum ).Count; ++i )
			{
				DungeonBattleManager.ReceiveActor actor = m_actorRecorder.GetReceiveActorList( m_iAttackNum )[i];
				// Takes the number from the first damage record of each receiver instead of
				// working it out. A defender only shows its skill name here.
				int iDamageNum = actor.m_damageRecords[0].m_iNum;
				int iElement = m_enemyActionType.element;


				// キャラアクターなら
				if ( m_targetActor[i].characterActor != null )
				{
					CharacterActor chaActor =m_targetActor[ i ].characterActor;

					string skillName = string.Empty;
					if ( actor.m_bDefenser )
					{
						skillName = Util.GetStateSkillName( chaActor.character, Const.EQUIP_EX_STATE_DEF );
						SetSkillNameDraw(conductor, skillName, chaActor, true);
					}
				}


				// トータルダメージ加算
				m_iTotalNum += iDamageNum;

				// ダメージ数字の位置を計算
				Transform uiRoot =  GameObject.Find("UI Root (2D)").transform;
				float fTranNumX =  m_targetActor[i].transform.position.x / uiRoot.localScale.x;
				float fTranNumY =  m_targetActor[i].transform.position.y / uiRoot.localScale.y + 30.0f + m_iAttackCount*20;

				// ダメージ処理
				conductor.textMan.DrawOneElementDamage( iDamageNum, iElement, fTranNumX, fTranNumY, DamageNumAction.BOUND_DUR.LEFT );
				Vector3 effectPos = m_targetActor[i].GetEffectPos();
				conductor.BeginAttackEffect( effectPos.x, effectPos.y,
						(AttackEffect.ELEMENT)iElement, 0, i==0 );

				m_targetActor[i].Blink( BLINK_TIME );
				m_targetActor[i].DamageHP( iDamageNum );
			}

			m_iAttackCount++;
			ChangePhase( PHASE.DAMAGE_WAIT );
			break;


		// 回復数字
		case PHASE.DRAW_HEAL_NUM:
			// A heal uses only the first receiver and its first record.
			DungeonBattleManager.ReceiveActor receiveActor = m_actorRecorder.GetReceiveActorList( m_iAttackNum )[ 0 ];
			int iTotalHeal = receiveActor.m_damageRecords[ 0 ].m_iNum;

			// 回復数字の位置を計算
			Transform uiRootHeal =  GameObject.Find("UI Root (2D)").transform;
			float fHealNumX =  m_targetActor[0].transform.position.x / uiRootHeal.localScale.x;
			float fHealNumY =  m_targetActor[0].transform.position.y / uiRootHeal.localScale.y + 30.0f + m_iAttackCount*20;
			// HP goes up before the effect plays. A player target is also put back to idle, and
			// its number bounces left; an enemy's bounces right.
			m_targetActor[0].HealHP( iTotalHeal );

			// 回復処理
			if ( receiveActor.m_actor.IsPlayerActor() )
			{
				// プレイヤーならアイドルに
				(m_targetActor[0] as CharacterActor).BeginIdle();
				conductor.BeginHealEffect( m_targetActor[0].GetActorSprite(), fHealNumX, fHealNumY, true );
				conductor.textMan.DrawHealing( iTotalHeal, fHealNumX, fHealNumY, DamageNumAction.BOUND_DUR.LEFT );
			}
			else
			{
				conductor.BeginHealEffect( m_targetActor[0].GetActorSprite(), fHealNumX, fHealNumY, true );
				conductor.textMan.DrawHealing( iTotalHeal, fHealNumX, fHealNumY, DamageNumAction.BOUND_DUR.RIGHT );
			}

			ChangePhase( PHASE.DAMAGE_WAIT );
			break;


		// ダメージウェイトタイム
		case PHASE.DAMAGE_WAIT:
			if ( m_fPhaseTimer > DRAW_NUM_TIME )
			{
				// Moves only this attacker back; the targets are not reset here.
				ResetPos();

				ChangePhase( PHASE.DRAW_TOTAL_NUM );
			}
			break;


		// 全体ダメージ量表示
		case PHASE.DRAW_TOTAL_NUM:
			// For example, with two groups: after group 0 the index goes to 1 and group 1 plays.
			// Then the index goes to 2, DRAW_SKILL_NAME finds nothing and comes back here, and 2 >
			// 2 fails, so the total is shown.
			if ( m_actorRecorder.GetReceiveActorCount() > m_iAttackNum )
			{
				m_iAttackNum++;
				ChangePhase( PHASE.DRAW_SKILL_NAME );
				// The timer is set to the limit right after the reset, so the next frame passes
				// the skill-name wait at once instead of waiting again.
				m_fPhaseTimer = DRAW_SKILL_NAME_TIME;
			}
			else
			{
				conductor.textMan.DrawTotalDamage( m_iTotalNum, isCharacterActor );

				ChangePhase( PHASE.TOTAL_DAMAGE_WAIT );
				break;
			}
			break;


		// トータルウェイト
		case PHASE.TOTAL_DAMAGE_WAIT:
			if ( m_fPhaseTimer > DRAW_TOTAL_NUM_TIME )
			{
				ChangePhase( PHASE.END_ACTION );
			}
			break;


		// アクション終了
		case PHASE.END_ACTION:
			if ( m_fPhaseTimer > ACTION_END_WAIT_TIME )
			{
				// ターゲットをクリア
				m_targetActor.Clear();

				BeginIdle();
				m_iTotalNum = 0;
				m_iAttackCount = 0;
				// The HP sync below still runs in this same call after the entry is removed.
				conductor.m_funcBattleList.RemoveAt(0);

				// HP同期
				for ( int i=0; i!=m_actorRecorder.m_iRestHPs.Length; ++i )
				{
					// キャラ
					if ( i < 3 )
					{
						// Recorded HP entries 0 to 2 are characters. Any that differ from the
						// shown HP are forced to the recorded value.
						if ( conductor.GetCharCount() > i )
						{
							if ( m_actorRecorder.m_iRestHPs[i] != conductor.GetChar(i).hp )
							{
								Debug.Log( m_actorRecorder.m_iRestHPs[i]+ ":" + conductor.GetChar(i).hp );
								conductor.GetChar(i).ForceChangeHP( m_actorRecorder.m_iRestHPs[i] );
							}
						}
					}
					// エネミー
					else
					{
						// Entries from 3 onward are enemies at index i - 3, so entry 4 is enemy 1.
						if ( conductor.GetEnemyCount() > i-3 )
						{
							if ( m_actorRecorder.m_iRestHPs[i] != conductor.GetEnemy(i-3).hp )
							{
								Debug.Log( m_actorRecorder.m_iRestHPs[i] + ":" + conductor.GetEnemy(i-3).hp );
								conductor.GetEnemy(i-3).ForceChangeHP( m_actorRecorder.m_iRestHPs[i] );
							}
						}
					}
				}
			}
			break;
		}
	}
}
