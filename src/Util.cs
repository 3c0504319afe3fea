/*
 * Static helpers shared by the game's scenes: NGUI transform, tween, sprite-animation and
 * label-width helpers; equipment and item naming and sorting; skill lookups that combine a
 * character's weapon and accessory; progress checks against Player.instance.step; input gating,
 * screen-to-UI coordinate mapping; and sound calls through SoundManager. Many methods read shared
 * state from Player.instance, SceneManager.messageSystem or Const tables and dereference them
 * without checks, so those must exist before the calls. Skill helpers build on each other: level
 * lookups feed the name lookups, power lookups feed the battle checks, and those rolls all go
 * through GetRandHundred.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// All members shown are static, so callers use them through the type name and no instance state is
/// involved.
/// </summary>
public class Util
{
   /// <summary>
   /// Sentinel the level lookups return when neither the weapon nor the accessory carries the asked
   /// skill. Name and info helpers test for it before indexing Const tables, where -1 would be out
   /// of range.
   /// </summary>
   public const int SKILL_NON_LEVEL = -1;
   /// <summary>
   /// Starting sum for the power lookups. A result equal to it means no matching skill added power,
   /// and the battle checks then skip their roll; a matching skill whose table power is zero gives
   /// the same result.
   /// </summary>
   public const int SKILL_NON_POW = 0;

   static Dictionary<string,int> dicTest;


   static Dictionary<string, int> dicTest2;




   /// <summary>
   /// Writes straight to the label's text; label must not be null.
   /// </summary>
   public static void SetTxt4UILabel(UILabel label, string str)
   {
      label.text = str;
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {float} x 位置
   * @description : ローカルポジションXを変更
   */
   public static void SetPosX(Transform trans, float x)
   {
      // localPosition returns a Vector3 struct, so the copy is edited and written back whole;
      // assigning trans.localPosition.x directly does not compile in C#.
      var pos = trans.localPosition;
      pos.x = x;
      SetPos(trans, pos);
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {float} y 位置
   * @description : ローカルポジションYを変更
   */
   public static void SetPosY(Transform trans, float y)
   {
      var pos = trans.localPosition;
      pos.y = y;
      SetPos(trans, pos);
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {float} z 位置
   * @description : ローカルポジションZを変更
   */
   public static void SetPosZ(Transform trans, float z)
   {
      var pos = trans.localPosition;
      pos.z = z;
      SetPos(trans, pos);
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {Vector3} v 位置
   * @description : ローカルポジションを変更
   */
   public static void SetPos(Transform trans, Vector3 v)
   {
      // Every Set and Add position helper funnels through here, so any extra handling of local
      // position writes belongs in this one place.
      trans.localPosition = v;
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {float} x 位置
   * @description : ローカルポジションＸを移動
   */
   public static void AddPosX(Transform trans, float x)
   {
      // Adds an offset to the current local X instead of replacing it, using the same read, edit,
      // write-back pattern as SetPosX.
      var pos = trans.localPosition;
      pos.x += x;
      SetPos(trans, pos);
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {float} y 位置
   * @description : ローカルポジションＹを移動
   */
   public static void AddPosY(Transform trans, float y)
   {
      var pos = trans.localPosition;
      pos.y += y;
      SetPos(trans, pos);
   }

   /** 
   * @function 
   * @param {Transform} trans トランスフォーム
   * @param {float} z 位置
   * @description : ローカルポジションＺを移動
   */
   public static void AddPosZ(Transform trans, float z)
   {
      var pos = trans.localPosition;
      pos.z += z;
      SetPos(trans, pos);
   }




   /** 
   * @function 
   * @param {UITweener} tween トゥイーン
    * @param {Boolean} bRestart リスタート
    * @param {float} duration 時間
   * @description : 正再生
   */
   public static void PlayUITweenForward(UITweener tween, bool bRestart = false, float duration = -1.0f, float delay = -1.0f)
   {
      // The object is activated first so the tween component can run. A negative duration or
      // delay, the default, keeps the values already set on the tween.
      tween.gameObject.SetActive(true);
      if (duration >= 0)
      {
         tween.duration = duration;
      }
      if (delay >= 0)
      {
         tween.delay = delay;
      }
      // Play(true) runs toward the tween's end state. With bRestart, Reset is called after Play
      // has started it.
      tween.Play(true);

      if (bRestart)
      {
         tween.Reset();
      }
   }


   /** 
   * @function 
   * @param {UITweener} tween トゥイーン
   * @param {Boolean} bRestart リスタート
   * @param {float} duration 時間
   * @description : 逆再生
   */
   public static void PlayUITweenReverse(UITweener tween, bool bRestart = false, float duration = -1.0f, float delay = -1)
   {
      // Mirror of PlayUITweenForward; the same duration and delay rules apply, but Play(false)
      // runs the tween back toward its start state.
      tween.gameObject.SetActive(true);
      if (duration >= 0)
      {
         tween.duration = duration;
      }
      if (delay >= 0)
      {
         tween.delay = delay;
      }
      tween.Play(false);

      if (bRestart)
      {
         tween.Reset();
      }
   }

   /** 
   * @function 
   * @param {UITweener} tween トゥイーン
   * @description : 再生中チェック
   */
   public static bool IsPlayingUITween(UITweener tween)
   {
      // Judges play by position, not by whether the component is enabled: any factor strictly
      // between 0 and 1 counts as playing. A tween paused midway still reads as playing, and one
      // resting at either end reads as stopped.
      return (tween.tweenFactor != 0.0f && tween.tweenFactor != 1.0f);
   }

   /** 
   * @function 
   * @param {UITweener} tween トゥイーン
   * @description : 正再生終了チェック
   */
   public static bool IsEndUITweenForward(UITweener tween)
   {
      // Exact float comparison, so this is true only once tweenFactor is exactly 1.0.
      return (tween.tweenFactor == 1.0f);
   }

   /** 
   * @function 
   * @param {UITweener} tween トゥイーン
   * @description : 逆再生終了チェック
   */
   public static bool IsEndUITweenReverse(UITweener tween)
   {
      // Exact float comparison, so this is true only once tweenFactor is exactly 0.0, which is
      // also the state of a tween that has not yet started.
      return (tween.tweenFactor == 0.0f);
   }

   /** 
   * @function 
   * @param {UISprite} sprite スプライト
   * @param {string} strName アニメスプライト名
   * @param {int} iStepRate フレーム数
   * @description : アニメーション再生
   */
   public static void PlaySpriteAnim(UISprite sprite, string strName, int iStepRate = 6)
   {
      // Reuses an existing UISpriteAnimation on the sprite or adds one; the second check returns
      // if the component is still missing after AddComponent.
      UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
      if (!anim)
      {
         anim = sprite.gameObject.AddComponent<UISpriteAnimation>();
      }
      if (!anim)
      {
         return;
      }

      // With the same prefix already set the call returns early, so calling this every frame keeps
      // one looping animation running instead of restarting it each time.
      if (anim.namePrefix.Equals(strName))
      {
         return;
      }

      anim.namePrefix = strName;
      anim.framesPerSecond = iStepRate;
      anim.enabled = true;

      anim.loop = true;

      // Reset comes after prefix, rate, enabled and loop are all set, so the animation starts over
      // under the new settings.
      anim.Reset();
   }

   /** 
   * @function 
   * @param {UISprite} sprite スプライト
   * @param {string} strName アニメスプライト名
   * @param {int} iStepRate フレーム数
   * @description : アニメーション再生(１回）
   */
   public static void PlaySpriteAnim1Shot(UISprite sprite, string strName, int iStepRate = 6)
   {
      UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
      if (!anim)
      {
         anim = sprite.gameObject.AddComponent<UISpriteAnimation>();
      }
      if (!anim)
      {
         return;
      }
      // Unlike PlaySpriteAnim there is no same-prefix check, so every call restarts the animation,
      // and loop is turned off so it runs through once.
      anim.enabled = true;
      anim.loop = false;
      anim.framesPerSecond = iStepRate;
      anim.namePrefix = strName;
      anim.Reset();
   }

   /** 
   * @function 
   * @param {UISprite} sprite スプライト
   * @description : アニメーション再生中
   */
   public static bool IsPlayingSpriteAnim(UISprite sprite)
   {
      // A sprite with no UISpriteAnimation component counts as not playing.
      UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
      if (!anim)
      {
         return false;
      }

      return anim.isPlaying;
   }

   /** 
   * @function 
   * @param {UISprite} sprite スプライト
   * @description : アニメーション停止
   */
   public static void StopSpriteAnim(UISprite sprite)
   {
      // Acts only while the animation is playing; when it is not, nothing is changed, including
      // namePrefix and enabled.
      if (Util.IsPlayingSpriteAnim(sprite))
      {
         UISpriteAnimation anim = sprite.GetComponent<UISpriteAnimation>();
         if (anim)
         {
            // Clearing the prefix makes the next PlaySpriteAnim call restart with any name instead
            // of returning early; that call enables the animation again.
            anim.namePrefix = string.Empty;
            anim.enabled = false;
         }
      }
   }

   /** 
   * @function 
   * @param {int} iType エレメント属性
   * @param {int} iPow エレメント威力
   * @param {bool} bColor カラー文字
   * @description : エレメント威力による装備名称
   *                 スペース付与はなしに注意
   */
   public static string GetExElementPrefixName(int iType, int iPow, bool bColor = false)
   {
      // The name table is indexed by element type and power level; indexes outside its bounds
      // throw. When bColor is set and a name exists, it is wrapped in the type's color prefix and
      // NGUI's closing [-] tag, which ends that color span.
      string str = Const.EQUIP_EX_ELEMENT_NAME[iType, iPow];
      if (str != string.Empty)
      {
         if (bColor)
         {
            str = Const.EQUIP_EX_ELEMENT_COLOR[iType] + str + "[-]";
         }
      }
      return str;
   }


   /** 
 * @function 
 * @param {int} iType ステート属性
 * @param {int} iPow ステート威力
 * @param {bool} bColor カラー文字
 * @description : ステート威力による装備名称
 *                スペース付与はなしに注意
 */
   public static string GetExStatePrefixName(int iType, int iPow, bool bColor = false)
   {
      // Same pattern as GetExElementPrefixName, using the state name and color tables indexed by
      // state type and power level.
      string str = Const.EQUIP_EX_STATE_NAME[iType, iPow];
      if (str != string.Empty)
      {
         if (bColor)
         {
            str = Const.EQUIP_EX_STATE_COLOR[iType] + str + "[-]";
         }
      }
      return str;
   }


   /** 
   * @function 
   * @param {EquipInv} eInv エレメント属性
   * @param {bool} bColor カラー文字  
   * @description : エレメント＋ステート威力による装備名称
   */
   public static string GetExPrefixName(EquipInv eInv, bool bColor = false)
   {
      // The separating space is added only when the element part is non-empty, so an item with
      // only a state prefix has no leading space, while an item with only an element prefix ends
      // with a trailing space.
      string str = GetExElementPrefixName(eInv.exElement, eInv.exElementPow, bColor);
      if (str.Length > 0)
      {
         str += " ";
      }
      str += GetExStatePrefixName(eInv.exState, eInv.exStatePow, bColor);
      return str;
   }


   /** 
 * @function 
 * @param {ItemInv} a 比較データ
 * @param {ItemInv} b 比較データ
 * @description : アイテムソートＩＤ比較
 */
   public static int CompareItemID(ItemInv a, ItemInv b)
   {
      // Ids are negated so that an ascending comparison puts higher ids first. Order is type
      // ascending, then id descending within a type; equal type and id give 0. Example: (type 1,
      // id 5) against (type 1, id 9) gives -5 > -9, so 1 is returned and id 9 sorts first.
      int _aid = -a.id;
      int _bid = -b.id;
      if (a.type == b.type)
      {
         if (_aid < _bid)
         {
            return -1;
         }
         else if (_aid > _bid)
         {
            return 1;
         }
      }
      else
      {
         if (a.type > b.type)
         {
            return 1;
         }
         else if (a.type < b.type)
         {
            return -1;
         }
      }
      return 0;
   }

   /** 
   * @function 
   * @param {ItemInv} a 比較データ
   * @param {ItemInv} b 比較データ
    * @param {int} iCompareType 比較属性
   * @description : アイテムソートＩＤ比較
   */
   public static int CompareItemIDandType(ItemInv a, ItemInv b,int iCompareType)
   {
      // Items whose type equals iCompareType move ahead of all others; two items on the same side
      // of that test fall back to CompareItemID. Example with iCompareType 3: a of type 3 against
      // b of type 1 returns -1, so a comes first even though plain type order would put b first.
      int _atype = a.type;
      int _btype = b.type;
      if (_atype == iCompareType && _btype != iCompareType)
      {
         return -1;
      }
      else if (_atype != iCompareType && _btype == iCompareType)
      {
         return 1;
      }
      return Util.CompareItemID(a,b);
   }

   /** 
 * @function 
 * @param {ItemInv} a 比較データ
 * @param {ItemInv} b 比較データ
 * @description : アイテムソートＩＤ比較
 */
   public static int CompareItemIDandM(ItemInv a, ItemInv b)
   {
      // These fixed-type wrappers exist because List.Sort takes a two-argument Comparison, which
      // cannot carry iCompareType.
      return Util.CompareItemIDandType(a,b, Const.ITEM_TYPE_METAL);
   }

   /** 
 * @function 
 * @param {ItemInv} a 比較データ
 * @param {ItemInv} b 比較データ
 * @description : アイテムソートＩＤ比較
 */
   public static int CompareItemIDandP(ItemInv a, ItemInv b)
   {
      return Util.CompareItemIDandType(a, b, Const.ITEM_TYPE_PLANT);
   }
   /** 
 * @function 
 * @param {ItemInv} a 比較データ
 * @param {ItemInv} b 比較データ
 * @description : アイテムソートＩＤ比較
 */
   public static int CompareItemIDandW(ItemInv a, ItemInv b)
   {
      return Util.CompareItemIDandType(a, b, Const.ITEM_TYPE_WATER);
   }
   /** 
 * @function 
 * @param {ItemInv} a 比較データ
 * @param {ItemInv} b 比較データ
 * @description : アイテムソートＩＤ比較
 */
   public static int CompareItemIDandJ(ItemInv a, ItemInv b)
   {
      return Util.CompareItemIDandType(a, b, Const.ITEM_TYPE_JEWEL);
   }
   /** 
 * @function 
 * @param {ItemInv} a 比較データ
 * @param {ItemInv} b 比較データ
 * @description : アイテムソートＩＤ比較
 */
   public static int CompareItemIDandV(ItemInv a, ItemInv b)
   {
      return Util.CompareItemIDandType(a, b, Const.ITEM_TYPE_VIRUS);
   }

   /** 
   * @function 
   * @param {EquipInv} a 比較データ
   * @param {EquipInv} b 比較データ
   * @description : 装備ソートＩＤ比較
   */
   public static int CompareEquipID(EquipInv a, EquipInv b)
   {
      // Same type, then id-descending order as CompareItemID, using the id of the linked equip
      // record. Only when type and id both tie does created matter: the entry whose created equals
      // Const.EQUIP_CREATED sorts after the other.
      int _aid = -a.equip.id;
      int _bid = -b.equip.id;
      if (a.type == b.type)
      {
         if (_aid < _bid)
         {
            return -1;
         }
         else if (_aid > _bid)
         {
            return 1;
         }
      }
      else
      {
         if (a.type > b.type)
         {
            return 1;
         }
         else if (a.type < b.type)
         {
            return -1;
         }
      }
      if (a.created != b.created)
      {
         if (a.created == Const.EQUIP_CREATED)
         {
            return 1;
         }
         else if (b.created == Const.EQUIP_CREATED)
         {
            return -1;
         }
      }
      return 0;
   }

   /** 
   * @function 
   * @param {List<ItemInv>} ソートデータ
   * @description : アイテムのＩＤソートを行う
   */
   public static void SortItemID(List<ItemInv> invList)
   {
      // List.Sort is not stable, so items that compare as equal may change their relative order.
      invList.Sort(Util.CompareItemID);
   }



   /** 
   * @function 
   * @param {List<EquipInv>} ソートデータ
   * @description : 装備のＩＤソートを行う
   */
   public static void SortEquipID(List<EquipInv> invList)
   {
      invList.Sort(Util.CompareEquipID);
   }



   /** 
   * @function 
   * @param {List<ItemInv>} ソートデータ
   * @param {int} ソートタイプ
   * @description : アイテムのＩＤソートを行う
   */
   public static void SortItemID(List<ItemInv> invList, int iType)
   {
      // Picks the wrapper that puts iType first; any other value falls back to plain type, then id
      // order.
      if (iType == Const.ITEM_TYPE_METAL)
      {
         invList.Sort(Util.CompareItemIDandM);
      }
      else if (iType == Const.ITEM_TYPE_PLANT)
      {
         invList.Sort(Util.CompareItemIDandP);
      }
      else if (iType == Const.ITEM_TYPE_WATER)
      {
         invList.Sort(Util.CompareItemIDandW);
      }
      else if (iType == Const.ITEM_TYPE_JEWEL)
      {
         invList.Sort(Util.CompareItemIDandJ);
      }
      else if (iType == Const.ITEM_TYPE_VIRUS)
      {
         invList.Sort(Util.CompareItemIDandV);
      }
      else
      {
         invList.Sort(Util.CompareItemID);
      }

   }

   /// <summary>
   /// Builds a frame sprite name from a fixed base plus a rarity suffix; an unknown rarity returns
   /// the base name alone.
   /// </summary>
   public static string GetRealityFrameName(int iReality)
   {
      string strName = "IconFrame";
      switch (iReality)
      {
         case Const.ITEM_REALITY_C:
            strName += "C";
            break;
         case Const.ITEM_REALITY_UC:
            strName += "UC";
            break;
         case Const.ITEM_REALITY_R:
            strName += "R";
            break;
         case Const.ITEM_REALITY_SR:
            strName += "SR";
            break;
         case Const.ITEM_REALITY_UR:
            strName += "UR";
            break;

         default:
            break;
      }
      return strName;
   }



   /** 
   * @function 
   * @param {int} tween トゥイーン
   * @description : 前処理
   */
   public static T UITweenerPreBegin<T>(T tween) where T : UITweener
   {
      // Defaults to Once style and EaseInOut method; the two single-argument overloads let callers
      // override just one of them.
      return Util.UITweenerPreBegin<T>(tween, UITweener.Style.Once, UITweener.Method.EaseInOut);
   }
   public static T UITweenerPreBegin<T>(T tween, UITweener.Method method) where T : UITweener
   {
      return Util.UITweenerPreBegin<T>(tween, UITweener.Style.Once, method);
   }
   public static T UITweenerPreBegin<T>(T tween, UITweener.Style style) where T : UITweener
   {
      return Util.UITweenerPreBegin<T>(tween, style, UITweener.Method.EaseInOut);

   }
   public static T UITweenerPreBegin<T>(T tween, UITweener.Style style, UITweener.Method method) where T : UITweener
   {
      // Play(true) starts the tween before its fields are set, but the settings below are in place
      // before its next update. ignoreTimeScale false makes it follow Time.timeScale. The same
      // tween is returned so it can wrap a Begin call, as SetEnableButton does.
      tween.Play(true);
      tween.ignoreTimeScale = false;
      tween.method = method;
      tween.style = style;
      return tween;
   }

   /// <summary>
   /// ローカルのスケールと位置を保ったまま親を設定
   /// </summary>
   public static GameObject SetParent(GameObject addChild, Transform parent)
   {
      // スケールと位置を保存
      var localScale = addChild.transform.localScale;
      var localPosition = addChild.transform.localPosition;
      // 親子関係を作る
      addChild.transform.parent = parent;
      // スケールと位置を再設定
      addChild.transform.localScale = localScale;
      // Assigning Transform.parent keeps world position and scale, which changes the local values
      // under a parent with a different transform; writing the saved locals back undoes that.
      // Rotation is not saved, so it keeps the value Unity computed while reparenting.
      addChild.transform.localPosition = localPosition;

      return addChild;
   }
   public static GameObject SetParent(GameObject addChild, GameObject parent)
   {
      return SetParent(addChild, parent.transform);
   }
   /// <summary>
   /// The MonoBehaviour overloads reparent the component's GameObject and return the component
   /// itself, so typed calls can be chained.
   /// </summary>
   public static T SetParent<T>(T addChild, Transform parent) where T : MonoBehaviour
   {
      Util.SetParent(addChild.gameObject, parent);
      return addChild;
   }
   public static T SetParent<T>(T addChild, GameObject parent) where T : MonoBehaviour
   {
      Util.SetParent(addChild.gameObject, parent.transform);
      return addChild;
   }

   public static bool HaveStateSkill(Character character, int iSkillType)
   {
      // True when the level lookup finds a matching slot whose level is not SKILL_NON_LEVEL.
      return (Util.GetStateSkillLv(character, iSkillType) != Util.SKILL_NON_LEVEL);
   }

   public static bool HaveElementSkill(Character character, int iSkillType)
   {
      return (Util.GetElementSkillLv(character, iSkillType) != Util.SKILL_NON_LEVEL);
   }


   public static int GetStateSkillLv(Character character, int iSkillType)
   {
      // Takes the higher level of the two slots that carry the asked state type, not their sum.
      // Example: weapon state 2 at level 1 and accessory state 2 at level 3 give 3; only the
      // weapon matching gives 1; neither gives SKILL_NON_LEVEL. Both weapon and acce must be
      // non-null.
      int iLv = Util.SKILL_NON_LEVEL;

      if (character.weapon.exState == iSkillType)
      {
         iLv = character.weapon.exStatePow;
      }
      if (character.acce.exState == iSkillType)
      {
         if (iLv < character.acce.exStatePow)
         {
            iLv = character.acce.exStatePow;
         }
      }
      return iLv;
   }

   public static int GetElementSkillLv(Character character, int iSkillType)
   {
      // Same higher-of-two-slots rule as GetStateSkillLv, applied to the element type and element
      // level fields.
      int iLv = Util.SKILL_NON_LEVEL;

      if (character.weapon.exElement == iSkillType)
      {
         iLv = character.weapon.exElementPow;
      }
      if (character.acce.exElement == iSkillType)
      {
         if (iLv < character.acce.exElementPow)
         {
            iLv = character.acce.exElementPow;
         }
      }
      return iLv;
   }


   public static int GetStateSkillPow(Character character, int iSkillType)
   {
      // Unlike the level lookup, the powers of both matching slots are added. Each slot's level
      // indexes Const.EQUIP_EX_STATE_POW under the skill type. Example: if that table gives 10 at
      // the weapon's level and 15 at the accessory's, the result is 25.
      int iPow = Util.SKILL_NON_POW;

      if (character.weapon.exState == iSkillType)
      {
         iPow += Const.EQUIP_EX_STATE_POW[iSkillType, character.weapon.exStatePow];
      }
      if (character.acce.exState == iSkillType)
      {
         iPow += Const.EQUIP_EX_STATE_POW[iSkillType, character.acce.exStatePow];
      }

      return iPow;
   }

   public static int GetElementSkillPow(Character character, int iSkillType)
   {
      // Same summing rule as GetStateSkillPow, reading Const.EQUIP_EX_ELEMENT_POW with the element
      // fields of each slot.
      int iPow = Util.SKILL_NON_POW;

      if (character.weapon.exElement == iSkillType)
      {
         iPow += Const.EQUIP_EX_ELEMENT_POW[iSkillType, character.weapon.exElementPow];
      }
      if (character.acce.exElement == iSkillType)
      {
         iPow += Const.EQUIP_EX_ELEMENT_POW[iSkillType, character.acce.exElementPow];
      }

      return iPow;
   }

   public static string GetElementSkillName(Character character, int iSkillType)
   {
      // The name is picked by the higher of the two slot levels; the result is empty when no slot
      // carries the skill.
      string strName = string.Empty;
      int lv = GetElementSkillLv(character, iSkillType);
      if (lv != Util.SKILL_NON_LEVEL)
      {
         strName = Const.EQUIP_EX_ELEMENT_SKILL_NAME[iSkillType, lv];
      }
      return strName;
   }
   public static string GetStateSkillName(Character character, int iSkillType)
   {
      string strName = string.Empty;
      // Same as GetElementSkillName, using the state level lookup and the state skill name table.
      int lv = Util.GetStateSkillLv(character, iSkillType);
      if (lv != Util.SKILL_NON_LEVEL)
      {
         strName = Const.EQUIP_EX_STATE_SKILL_NAME[iSkillType, lv];
      }
      return strName;
   }





   public static int GetRandHundred()
   {
      // With int bounds Random.Range excludes the upper bound, so results run from 0 to 99.
      return UnityEngine.Random.Range(0, 100);
   }


   public static bool CheckProbabilityHit(int iRate)
   {
      // Hits with an iRate percent chance: 0 or less never hits and 100 or more always hits.
      // Example: iRate 30 hits on rolls 0 to 29, which are 30 of the 100 possible values.
      return (GetRandHundred() < iRate) ? true : false;
   }

   /** 
   * @function
   * @description : マウスクリックＯＫ？
   */
   public static bool IsClick()
   {
      // Clicks are ignored until the message system exists and IsEndBlackin reports true, so input
      // during that phase does not reach the screen.
      if (SceneManager.messageSystem == null)
      {
         return false;
      }

      if (!SceneManager.messageSystem.IsEndBlackin())
      {
         return false;
      }

      // GetMouseButtonDown is true only in the frame the left button goes down, while IsPressed
      // uses GetMouseButton, true every frame it is held. Unity also reports the first touch as
      // mouse button 0 on touch devices by default.
      return Input.GetMouseButtonDown(0);
   }

   /** 
   * @function
   * @description : マウスプレスＯＫ？
   */
   public static bool IsPressed()
   {
      // Same gating as IsClick; only the final button test differs.
      if (SceneManager.messageSystem == null)
      {
         return false;
      }

      if (!SceneManager.messageSystem.IsEndBlackin())
      {
         return false;
      }

      return Input.GetMouseButton(0);
   }

   /** 
   * @function
   * @description : Androidの【戻る】
   */
   public static bool IsAndroidBackDebug(bool bPressed = false)
   {
      return false;
   }
   /** 
   * @function
   * @description : Androidの【メニュー】
   */
   public static bool IsAndroidMenuDebug(bool bPressed = false)
   {
      return false;
   }
   /** 
   * @function
   * @description : Androidの【戻る】
   */
   public static bool IsAndroidBack(bool bPressed = false)
   {
      // Same gating as IsClick. bPressed picks the held state (GetKey) over the single press frame
      // (GetKeyDown); Unity maps the Android back button to KeyCode.Escape.
      if (SceneManager.messageSystem == null)
      {
         return false;
      }

      if (!SceneManager.messageSystem.IsEndBlackin())
      {
         return false;
      }

      if (bPressed)
      {
         return Input.GetKey(KeyCode.Escape);
      }
      else
      {
         return Input.GetKeyDown(KeyCode.Escape);
      }
   }
   /** 
   * @function
   * @description : Androidの【メニュー】
   */
   public static bool IsAndroidMenu_(bool bPressed = false)
   {
      // KeyCode.Menu counterpart of IsAndroidBack, with the same gating and the same bPressed
      // choice.
      if (SceneManager.messageSystem == null)
      {
         return false;
      }

      if (!SceneManager.messageSystem.IsEndBlackin())
      {
         return false;
      }

      if (bPressed)
      {
         return Input.GetKey(KeyCode.Menu);
      }
      else
      {
         return Input.GetKeyDown(KeyCode.Menu);
      }
   }


   public static int GetCompoAddParam()
   {
      // Both bonus lookups index a per-level table by the player's current compoLevel; a level
      // outside the table throws.
      return Const.COMPO_EXBONUS_PARAM[Player.instance.compoLevel];
   }
   public static int GetCompoAddCount()
   {
      return Const.COMPO_EXBONUS_COUNT[Player.instance.compoLevel];
   }

   /** 
   * @function 
   * @param {string} strSceneName シーン名
   * @description : シーン名でヘッダ用テキスト名を返す
   */
   public static string GetSceneTitle(string strSceneName)
   {
      // Maps a scene name to header text. Dungeon and unknown names give an empty title, and
      // Report has a title here but no case in GetSceneTitleSprite.
      string strRet = string.Empty;
      switch (strSceneName)
      {
         case "Dungeon":
            strRet = string.Empty;
            break;
         case "Result":
            strRet = "探索結果";
            break;
         case "Menu":
            strRet = "メニュー";
            break;
         case "Compo":
            strRet = "合成";
            break;
         case "Quest":
            strRet = "探索";
            break;
         case "Report":
            strRet = "レポート";
            break;
         case "Status":
            strRet = "ステータス";
            break;
         case "Shop":
            strRet = "ショップ";
            break;
         case "Laboratory":
            strRet = "研究";
            break;
         default:
            break;
      }
      return strRet;
   }

   /** 
   * @function 
   * @param {string} strSceneName シーン名
   * @description : シーン名でヘッダ用sprite名を返す
   */
   public static string GetSceneTitleSprite(string strSceneName)
   {
      string strRet = string.Empty;
      switch (strSceneName)
      {
         case "Dungeon":
            // The dungeon header sprite follows the current quest: quest id 7 gives Stage7. With
            // no current quest, or quest id 0, the result stays empty.
            if (Player.instance.getCurrentQuestInv() != null)
            {
               int iID = Player.instance.getCurrentQuestInv().quest.id;
               strRet = string.Empty;
               if (iID != 0)
               {
                  strRet = "Stage" + (iID);
               }
            }
            break;
         case "Result":
            strRet = "tansaku";
            break;
         case "Menu":
            strRet = "menu";
            break;
         case "Compo":
            strRet = "gosei";
            break;
         case "Quest":
            strRet = "tansaku";
            break;
         case "Status":
            strRet = "status";
            break;
         case "Shop":
            strRet = "shop";
            break;
         case "Laboratory":
            strRet = "kenkyuu";
            break;
         default:
            break;
      }
      return strRet;
   }

   /** 
   * @function 
   * @description : クリック地点の取得
   *                （960×640基準）
   */
   public static Vector3 GetUIMousePoint()
   {
      // Converts pixels to a centered UI space: first to 0..1 fractions of the screen, then
      // shifted so the center is 0 and the edges are ±0.5, before the aspect scaling below.
      Vector3 pos = Input.mousePosition;
      pos.z = 0;
      float x = (float)Screen.width;
      float y = (float)Screen.height;
      pos.x /= x;
      pos.y /= y;
      pos.x -= 0.5f;
      pos.y -= 0.5f;

      // fAspect is height over width. At 2:3 or taller (fAspect >= 1.5) the width is fixed at 640
      // units and the height grows. Otherwise the height is fixed at 960 units and the width grows.
      // Example: a 640x1136 screen gives fAspect 1.775, so its top-right corner maps to (320, 568).
      // A 768x1024 screen gives fAspect 1.333, so its top-right corner maps to (360, 480).
      float fAspect = (y / x);
      if (fAspect >= 960.0f / 640.0f)
      {
         pos.x *= 640.0f;
         pos.y *= 640.0f * fAspect;
      }
      else
      {
         pos.x *= 960.0f / fAspect;
         pos.y *= 960.0f;
      }
      return pos;
   }

   /** 
   * @function 
   * @param {int} iNum 指の番号
   * @description : 触った地点の取得
   *                （960×640基準）
   */
   public static Vector3 GetUITouchPoint(int iNum)
   {
      // A finger index at or beyond touchCount returns Vector3.zero, the same value as a touch at
      // the exact screen center, so callers cannot tell the two apart by the result alone.
      if (Input.touchCount <= iNum)
      {
         return Vector3.zero;
      }
      Vector3 pos = Input.touches[iNum].position;
      pos.z = 0;
      float x = (float)Screen.width;
      float y = (float)Screen.height;
      pos.x /= x;
      pos.y /= y;
      pos.x -= 0.5f;
      pos.y -= 0.5f;

      // Same aspect scaling as GetUIMousePoint; both must change together to keep mouse and touch
      // coordinates in the same space.
      float fAspect = (y / x);
      if (fAspect >= 960.0f / 640.0f)
      {
         pos.x *= 640.0f;
         pos.y *= 640.0f * fAspect;
      }
      else
      {
         pos.x *= 960.0f / fAspect;
         pos.y *= 960.0f;
      }

      return pos;
   }

   /** 
   * @function 
   * @description : チュートリアルやイベントを次へ進める
   */
   public static void ChangeNextStep()
   {
      // Advances the shared step counter that every IsGameStep check compares against, then logs
      // the new value as a GAME_STEP name.
      Player.instance.addStep();
      Debug.Log("ChangeNextStep:" + (Const.GAME_STEP)Player.instance.step);
   }

   /** 
   * @function 
   * @description : チュートリアル
   */
   public static bool IsGameStepDungeonTutorial(bool bOver = false)
   {
      // bOver switches from an exact match to step reached or passed, comparing the numeric enum
      // values; every tutorial check below uses this same pattern with its own step.
      if (bOver)
      {
         return (Player.instance.step >= (int)Const.GAME_STEP.DUNGEON_TUTORIAL);
      }
      return (Player.instance.step == (int)Const.GAME_STEP.DUNGEON_TUTORIAL);
   }
   /** 
   * @function 
   * @description : チュートリアル
   */
   public static bool IsGameStepCompositionTutorial(bool bOver = false)
   {
      if (bOver)
      {
         return (Player.instance.step >= (int)Const.GAME_STEP.COMPOSITION_TUTORIAL);
      }
      return (Player.instance.step == (int)Const.GAME_STEP.COMPOSITION_TUTORIAL);
   }
   /** 
   * @function 
   * @description : チュートリアル
   */
   public static bool IsGameStepStatusTutorial(bool bOver = false)
   {
      if (bOver)
      {
         return (Player.instance.step >= (int)Const.GAME_STEP.STATUS_TUTORIAL);
      }
      return (Player.instance.step == (int)Const.GAME_STEP.STATUS_TUTORIAL);
   }
   /** 
   * @function 
   * @description : チュートリアル
   */
   public static bool IsGameStepQuestTutorial(bool bOver = false)
   {
      if (bOver)
      {
         return (Player.instance.step >= (int)Const.GAME_STEP.QUEST_TUTORIAL);
      }
      return (Player.instance.step == (int)Const.GAME_STEP.QUEST_TUTORIAL);
   }

   /** 
   * @function 
   * @description : チュートリアル
   */
   public static bool IsGameStepLaboratoryTutorial(bool bOver = false)
   {
      if (bOver)
      {
         return (Player.instance.step >= (int)Const.GAME_STEP.LABO_TUTORIAL);
      }
      return (Player.instance.step == (int)Const.GAME_STEP.LABO_TUTORIAL);
   }
   /** 
   * @function 
   * @description : チュートリアル
   */
   public static bool IsGameStepTutorialEnd(bool bOver = false)
   {
      if (bOver)
      {
         // With bOver this is true for any step at or past the end of the tutorials.
         return (Player.instance.step >= (int)Const.GAME_STEP.TUTORIAL_END);
      }
      return (Player.instance.step == (int)Const.GAME_STEP.TUTORIAL_END);
   }


   /** 
   * @function 
   * @description : ダンジョンの物語
   */
   public static bool IsGameStepDungeonAdvent(int iNum, bool bOver = false)
   {
      // iNum 1 to 7 picks that dungeon's advent step; any other value leaves step at 0, so the
      // check then compares against 0.
      int step = 0;
      switch (iNum)
      {
         case 1:
            step = (int)Const.GAME_STEP.DUNGEON_1ST_ADVENT;
            break;
         case 2:
            step = (int)Const.GAME_STEP.DUNGEON_2ND_ADVENT;
            break;
         case 3:
            step = (int)Const.GAME_STEP.DUNGEON_3RD_ADVENT;
            break;
         case 4:
            step = (int)Const.GAME_STEP.DUNGEON_4TH_ADVENT;
            break;
         case 5:
            step = (int)Const.GAME_STEP.DUNGEON_5TH_ADVENT;
            break;
         case 6:
            step = (int)Const.GAME_STEP.DUNGEON_6TH_ADVENT;
            break;
         case 7:
            step = (int)Const.GAME_STEP.DUNGEON_7TH_ADVENT;
            break;
         default:
            break;
      }
      if (bOver)
      {
         return (Player.instance.step >= step);
      }
      return (Player.instance.step == step);
   }
   /** 
   * @function 
   * @description : ダンジョン解放
   */
   public static bool IsGameStepDungeonOpened(int iNum, bool bOver = false)
   {
      // Same 1 to 7 mapping as IsGameStepDungeonAdvent, using each dungeon's opened step; other
      // values compare against 0.
      int step = 0;
      switch (iNum)
      {
         case 1:
            step = (int)Const.GAME_STEP.DUNGEON_1ST_OPENED;
            break;
         case 2:
            step = (int)Const.GAME_STEP.DUNGEON_2ND_OPENED;
            break;
         case 3:
            step = (int)Const.GAME_STEP.DUNGEON_3RD_OPENED;
            break;
         case 4:
            step = (int)Const.GAME_STEP.DUNGEON_4TH_OPENED;
            break;
         case 5:
            step = (int)Const.GAME_STEP.DUNGEON_5TH_OPENED;
            break;
         case 6:
            step = (int)Const.GAME_STEP.DUNGEON_6TH_OPENED;
            break;
         case 7:
            step = (int)Const.GAME_STEP.DUNGEON_7TH_OPENED;
            break;
         default:
            break;
      }
      if (bOver)
      {
         return (Player.instance.step >= step);
      }
      return (Player.instance.step == step);
   }

   /** 
   * @function 
   * @description : ダンジョンエピローグ
   */
   public static bool IsGameStepDungeonEpilogue(int iNum, bool bOver = false)
   {
      // Dungeon 1 uses its opened step, while dungeons 2 to 7 each use a floor-end step of that
      // dungeon; other values compare against 0.
      int step = 0;
      switch (iNum)
      {
         case 1:
            step = (int)Const.GAME_STEP.DUNGEON_1ST_OPENED;
            break;
         case 2:
            step = (int)Const.GAME_STEP.DUNGEON_2ND_1F_END;
            break;
         case 3:
            step = (int)Const.GAME_STEP.DUNGEON_3RD_2F_END;
            break;
         case 4:
            step = (int)Const.GAME_STEP.DUNGEON_4TH_4F_END;
            break;
         case 5:
            step = (int)Const.GAME_STEP.DUNGEON_5TH_5F_END;
            break;
         case 6:
            step = (int)Const.GAME_STEP.DUNGEON_6TH_6F_END;
            break;
         case 7:
            step = (int)Const.GAME_STEP.DUNGEON_7TH_7F_END;
            break;
         default:
            break;
      }
      if (bOver)
      {
         return (Player.instance.step >= step);
      }
      return (Player.instance.step == step);
   }

   /** 
   * @function 
   * @description : ダンジョン終了
   */
   public static bool IsGameStepDungeonEnd(int iNum, bool bOver = false)
   {
      // Same 1 to 7 mapping, using each dungeon's end step; other values compare against 0.
      int step = 0;
      switch (iNum)
      {
         case 1:
            step = (int)Const.GAME_STEP.DUNGEON_1ST_END;
            break;
         case 2:
            step = (int)Const.GAME_STEP.DUNGEON_2ND_END;
            break;
         case 3:
            step = (int)Const.GAME_STEP.DUNGEON_3RD_END;
            break;
         case 4:
            step = (int)Const.GAME_STEP.DUNGEON_4TH_END;
            break;
         case 5:
            step = (int)Const.GAME_STEP.DUNGEON_5TH_END;
            break;
         case 6:
            step = (int)Const.GAME_STEP.DUNGEON_6TH_END;
            break;
         case 7:
            step = (int)Const.GAME_STEP.DUNGEON_7TH_END;
            break;
         default:
            break;
      }
      if (bOver)
      {
         return (Player.instance.step >= step);
      }
      return (Player.instance.step == step);
   }





   /** 
      * @function 
      * @description : 行ける階層限界
      */
   public static int GetGoFloor(int iNum)
   {

      int iFloorMax = Const.DUNGEON_FLOOR_MAX[iNum];

      // Stays -1 while the dungeon is not reachable: before its advent step, except dungeon 1
      // during the quest tutorial. Once the dungeon's end step is reached, every floor up to the
      // table maximum is open.
      int iFloor = -1;

      if (IsGameStepDungeonAdvent(iNum, true) || (iNum == 1 && IsGameStepQuestTutorial()))
      {
         if (IsGameStepDungeonEnd(iNum, true))
         {
            iFloor = iFloorMax;
         }
         else
         {
            // Between advent and end, each step past the per-dungeon base opens one more floor,
            // clamped to 1..max. Example: base 20, step 23, max 5 gives 3; step 20 gives 0,
            // clamped up to 1.
            int iDiff = Const.DUNGEON_ADVENT_STEP[iNum];
            iFloor = Mathf.Clamp(Player.instance.step - iDiff, 1, iFloorMax);
         }
      }
      return iFloor;
   }


   /** 
   * @function 
   * @description : ゲームクリア
   */
   public static bool IsGameStepAllEnd()
   {
      // Exact match only; there is no bOver form for the final step.
      return (Player.instance.step == (int)Const.GAME_STEP.DUNGEON_ALL_END);
   }

   /** 
   * @function 
   * @description : 開放条件チェック
   * @param {int} iMatSkillID スキル１を開放できるかチェック
   */
   public static bool IsGotMaterialSkill(int iMatSkillID)
   {
      // Each of the five research levels must meet the skill's requirement. A single shortfall
      // makes the result false, and every check still runs.
      MaterialSkill mats = MaterialSkill.ID(iMatSkillID);
      bool bRet = true;

      if (mats.metal > Player.instance.getResearchLevel(Const.ITEM_TYPE_METAL))
      {
         bRet = false;
      }
      if (mats.jewel > Player.instance.getResearchLevel(Const.ITEM_TYPE_JEWEL))
      {
         bRet = false;
      }
      if (mats.plant > Player.instance.getResearchLevel(Const.ITEM_TYPE_PLANT))
      {
         bRet = false;
      }
      if (mats.virus > Player.instance.getResearchLevel(Const.ITEM_TYPE_VIRUS))
      {
         bRet = false;
      }
      if (mats.water > Player.instance.getResearchLevel(Const.ITEM_TYPE_WATER))
      {
         bRet = false;
      }

      return bRet;
   }

   public static void BeginTutorialText(Const.TUTORIAL_TEXT_ID textID)
   {
      // A non-negative iCharID shows that character's portrait on the side given by bTalkRight and
      // starts the talk text under the character's name; a negative iCharID uses the common OK
      // message window instead. EndTutorialText must then be polled with the same id, since it
      // chooses its close path by the same test.
      Const.TUTORIAL_TEXT text = Const.TUTORIAL_TEXT_SET[(int)textID];
      if (text.iCharID >= 0)
      {
         if (text.bTalkRight)
         {
            SceneManager.messageSystem.imageTalk.ScreenInImageR(text.iCharID, text.iFaceID);
         }
         else
         {
            SceneManager.messageSystem.imageTalk.ScreenInImageL(text.iCharID, text.iFaceID);
         }
         SceneManager.messageSystem.imageTalk.StartText(text.strText, Player.instance.characters[text.iCharID].name);
      }
      else
      {
         SceneManager.messageSystem.commonMessageWindow.SetMessage(text.strText, 520, 520);
         SceneManager.messageSystem.commonMessageWindow.SetSelectTypeOK("OK");
         SceneManager.messageSystem.commonMessageWindow.BeginMessageWindow();
      }
   }

   public static bool EndTutorialText(Const.TUTORIAL_TEXT_ID textID, bool bForce = false)
   {
      Const.TUTORIAL_TEXT text = Const.TUTORIAL_TEXT_SET[(int)textID];
      ImageTalk talkInst = SceneManager.messageSystem.imageTalk;
      bool bRet = false;
      // Polled each frame. For talk text, a click or bForce first completes a sentence still being
      // shown; a later trigger, once the sentence has ended, closes the text, hides both
      // portraits, plays the decision sound and returns true. For the message window it returns
      // true once the window stops running.
      if (text.iCharID >= 0)
      {
         if (Util.IsClick() || bForce)
         {
            if (talkInst.IsTalkTextOpend())
            {
               if (talkInst.IsSentenceEnd())
               {
                  talkInst.EndText();
                  talkInst.ScreenOutImageL();
                  talkInst.ScreenOutImageR();
                  bRet = true;
                  Util.PlaySEofDecision();
               }
               else
               {
                  talkInst.EndSentence(false);
               }
            }
         }
      }
      else if (!SceneManager.messageSystem.commonMessageWindow.isRunning || bForce)
      {
         bRet = true;
      }
      return bRet;
   }


   public static string GetEquipCounterText()
   {
      Player player = Player.instance;
      // With no Player instance both counts stay 0, so the text shows 0 over 0 with no highlight.
      string str = "Equip ";

      int equipInvNum = 0;
      int equipMax = 0;
      if (player != null)
      {
         equipInvNum = player.equipInvs.Count;
         equipMax = player.equipMax;
      }

      // Over the limit, the count alternates each half second between a color tag and [-]:
      // truncating Time.time * 2 flips parity every 0.5 seconds. Example: at 1.3 s, 2.6 truncates
      // to 2, even, so the color tag is used; at 1.6 s, 3.2 gives 3, odd, so it is not.
      str += ((equipInvNum > equipMax) && (((int)(Time.time * 2) % 2) == 0)) ? "[FF0000]" : "[-]";
      str += equipInvNum;
      str += "[-]/";
      str += equipMax;
      return str;
   }

   public static string GetItemCounterText()
   {
      Player player = Player.instance;
      string str = "Material ";

      int itemInvNum = 0;
      int itemMax = 0;
      if (player != null)
      {
         itemInvNum = player.itemInvs.Count;
         itemMax = player.itemMax;
      }

      // Same blinking over-limit format as GetEquipCounterText, using the material inventory count
      // and limit.
      str += ((itemInvNum > itemMax) && (((int)(Time.time * 2) % 2) == 0)) ? "[FF0000]" : "[-]";
      str += itemInvNum;
      str += "[-]/";
      str += itemMax;
      return str;
   }

   /// <summary>
   /// Reads one piece of equipment's own level instead of the higher of two slots; exElementPow
   /// equal to SKILL_NON_LEVEL means the piece has no element skill.
   /// </summary>
   public static string GetElementSkillName(EquipInv eInv)
   {
      string strName = string.Empty;
      int lv = eInv.exElementPow;
      if (lv != Util.SKILL_NON_LEVEL)
      {
         strName = Const.EQUIP_EX_ELEMENT_SKILL_NAME[eInv.exElement, lv];
      }
      return strName;
   }
   /// <summary>
   /// State counterpart of the single-equipment name lookup, guarded by exStatePow in the same way.
   /// </summary>
   public static string GetStateSkillName(EquipInv eInv)
   {
      string strName = string.Empty;
      int lv = eInv.exStatePow;
      if (lv != Util.SKILL_NON_LEVEL)
      {
         strName = Const.EQUIP_EX_STATE_SKILL_NAME[eInv.exState, lv];
      }
      return strName;
   }


   public static string GetElementSkillInfo(EquipInv eInv)
   {
      string strInfo = string.Empty;

      if (eInv.exElementPow != Util.SKILL_NON_LEVEL)
      {
         // The element type's caption is a format string whose {0} receives the power from the
         // table at this level, so the text shows the real number rather than the level.
         int ePow = Const.EQUIP_EX_ELEMENT_POW[eInv.exElement, eInv.exElementPow];

         strInfo = string.Format(Const.EQUIP_EX_ELEMENT_CAPTION[eInv.exElement], ePow);
      }
      return strInfo;
   }

   public static string GetStateSkillInfo(EquipInv eInv)
   {
      string strInfo = string.Empty;
      if (eInv.exStatePow != Util.SKILL_NON_LEVEL)
      {
         // Same caption building as GetElementSkillInfo, with the state power and state caption
         // tables.
         int ePow = Const.EQUIP_EX_STATE_POW[eInv.exState, eInv.exStatePow];
         strInfo = string.Format(Const.EQUIP_EX_STATE_CAPTION[eInv.exState], ePow);
      }
      return strInfo;
   }



   public static int GetSellPrice(int iPrice)
   {
      // Sells for a tenth of the price, rounded to the nearest integer. Example: 123 gives 12.3,
      // which rounds to 12; 127 gives 12.7, which rounds to 13.
      return Mathf.RoundToInt(iPrice * 0.1f);
   }


   public static void SetDisableButton(GameObject go)
   {
      Util.SetEnableButton(go, false);
   }

   public static void SetEnableButton(GameObject go, bool bFlag = true)
   {
      // A color tween with near-zero duration tints the object white when enabled and gray when
      // disabled. The Collider, if present, is switched too, so a disabled button stops receiving
      // NGUI clicks.
      Util.UITweenerPreBegin<TweenColor>(TweenColor.Begin(go, Const.NEAR_ZERO, bFlag ? Color.white : Color.gray));

      if (go.GetComponent<Collider>() != null)
      {
         go.GetComponent<Collider>().enabled = bFlag;
      }
   }

   public static int GetClassRank(int iCharNum)
   {
      // Rank is the digit count of classType minus one, and each class change adds a digit: 0
      // gives 0, 10 or 20 gives 1, and 110 to 220 gives 2.
      return (Player.instance.characters[iCharNum].classType.ToString().Length - 1);
   }

   public static string GetClassName(int iCharNum)
   {
      // In classType the tens digit holds the intermediate choice and the hundreds digit the high
      // choice. The high choice takes priority and uses rows 3 and 4 of CLASS_SKILL_INFO, the
      // intermediate choice rows 1 and 2, and row 0 is the base class. Example: 210 has hundreds
      // digit 2, so row 4 is used.
      int cType = Player.instance.characters[iCharNum].classType;
      string strName = Const.CLASS_SKILL_INFO[iCharNum, 0, 0];

      int iWorldClassType = (cType / 100) % 10;
      int iERAClassType = (cType / 10) % 10;

      if (iWorldClassType != 0)
      {
         strName = Const.CLASS_SKILL_INFO[iCharNum, 2 + iWorldClassType, 0];
      }
      else if (iERAClassType != 0)
      {
         strName = Const.CLASS_SKILL_INFO[iCharNum, iERAClassType, 0];
      }

      return strName;
   }

   /** 
   * @function 
   * @description : クラススキルの説明を作って返す
   */
   public static string GetClassSkillInfo(int iCharNum, string strCap = "")
   {
      int cType = Player.instance.characters[iCharNum].classType;

      // Unlike GetClassName, every stage reached is listed: row 0 first, then the intermediate
      // row, then the high row, each on its own line with strCap in front. Example: 120 gives rows
      // 0, 2 and 3.
      string strInfo = strCap + Const.CLASS_SKILL_INFO[iCharNum, 0, 1];
      int iERAClassType = (cType / 10) % 10;
      if (iERAClassType == 1)
      {
         strInfo += "\n" + strCap + Const.CLASS_SKILL_INFO[iCharNum, 1, 1];
      }
      else if (iERAClassType == 2)
      {
         strInfo += "\n" + strCap + Const.CLASS_SKILL_INFO[iCharNum, 2, 1];
      }

      int iWorldClassType = (cType / 100) % 10;
      if (iWorldClassType == 1)
      {
         strInfo += "\n" + strCap + Const.CLASS_SKILL_INFO[iCharNum, 3, 1];
      }
      else if (iWorldClassType == 2)
      {
         strInfo += "\n" + strCap + Const.CLASS_SKILL_INFO[iCharNum, 4, 1];
      }

      return strInfo;
   }

   /** 
   * @function 
   * @description : クラスチェンジが出来るレベルを返す
   *                クラスの階級のステージがレベルチェックとして使われる
   */
   public static int GetClassChangeLevel(int iCharNum)
   {
      // Indexes Const.CLASS_CHANGE_LEVEL by the digit count of classType: 1 for the base class, 2
      // after one change, 3 after two. When the count reaches the table length, the initial value
      // is returned instead.
      int iChangeLv = 999;
      int cType = Player.instance.characters[iCharNum].classType;
      int cLength = cType.ToString().Length;
      if (cLength < Const.CLASS_CHANGE_LEVEL.Length)
      {
         iChangeLv = Const.CLASS_CHANGE_LEVEL[cLength];
      }
      return iChangeLv;
   }

   /** 
   * @function 
   * @param {int} iCharNum キャラクター番号
   * @param {bool} bType クラスタイプ（False:A/True:B）
   * @description : クラスタイプを変更
   */
   public static void SetClassChange(int iCharNum, bool bType)
   {
      // Only a classType below 100 can change, so this method changes a character at most twice: 0
      // gains a tens digit (10 for A, 20 for B) and a two-digit value gains a hundreds digit (+100
      // or +200). Each accepted change saves at once. Example: 0, then B, then A gives 20, then
      // 120.
      int cType = Player.instance.characters[iCharNum].classType;
      if (cType < 100)
      {
         if (cType == 0)
         {
            cType += (bType ? 20 : 10);
         }
         else
         {
            cType += (bType ? 200 : 100);
         }
         Player.instance.characters[iCharNum].classType = cType;
         Player.instance.saving(false);
      }
   }

   /** 
   * @function 
   * @param {int} iCharNum キャラクター番号
   * @description : クラスタイプ変更を初期に戻す
   */
   public static void ResetClassChange(int iCharNum)
   {
      // Returns the character to base class 0 and saves, dropping both chosen digits.
      Player.instance.characters[iCharNum].classType = 0;
      Player.instance.saving(false);
   }

   /** 
   * @function 
   * @param {int} iCharNum キャラクター番号
   * @param {Const.CLASS_TYPE} checkClassType チェックするクラスタイプ
   * @description : 指定クラスタイプスキルを持っているか
   */
   public static bool HaveClassSkill(int iCharNum, Const.CLASS_TYPE checkClassType)
   {
      // ELEMENTARY is always true. For the intermediate cases the enum value's tens digit must
      // equal classType's tens digit, and for the high cases the hundreds digits must match. The
      // cType >= check first rules out any classType below the enum value.
      bool bRet = false;
      int cType = Player.instance.characters[iCharNum].classType;
      int cCheckType = 0;
      switch (checkClassType)
      {
         case Const.CLASS_TYPE.ELEMENTARY_CLASS:
            bRet = true;
            break;
         case Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEA:
            cCheckType = (int)checkClassType;
            if (cType >= cCheckType)
            {
               cCheckType /= 10;
               if (((cType / 10) % 10) == cCheckType)
               {
                  bRet = true;
               }
            }
            break;
         case Const.CLASS_TYPE.INTERMEDIATE_CLASS_TYPEB:
            cCheckType = (int)checkClassType;
            if (cType >= cCheckType)
            {
               cCheckType /= 10;
               if (((cType / 10) % 10) == cCheckType)
               {
                  bRet = true;
               }
            }
            break;
         case Const.CLASS_TYPE.HIGH_CLASS_TYPEX:
            cCheckType = (int)checkClassType;
            if (cType >= cCheckType)
            {
               cCheckType /= 100;
               if (((cType / 100) % 10) == cCheckType)
               {
                  bRet = true;
               }
            }
            break;
         case Const.CLASS_TYPE.HIGH_CLASS_TYPEY:
            cCheckType = (int)checkClassType;
            if (cType >= cCheckType)
            {
               cCheckType /= 100;
               if (((cType / 100) % 10) == cCheckType)
               {
                  bRet = true;
               }
            }
            break;
      }
      return bRet;
   }

   private static void PlayBGM(Const.BGM_ID id)
   {
      SoundManager inst = SoundManager.Instance;
      if (inst != null)
      {
         // Calls SoundManager.Instance only when it exists; every public PlayBGMof wrapper goes
         // through here with its own BGM_ID and passes 1.5f as the second argument.
         inst.PlayBGM((int)id, 1.5f);
      }
   }

   public static void PlayBGMofTitle()
   {
      PlayBGM(Const.BGM_ID.TITLE);
   }

   public static void PlayBGMofMenu()
   {
      PlayBGM(Const.BGM_ID.MENU);
   }

   public static void PlayBGMofDungeonAPart()
   {
      PlayBGM(Const.BGM_ID.DUNGEON1);

   }

   public static void PlayBGMofDungeonPrologue()
   {
      PlayBGM(Const.BGM_ID.DUNGEON2);
   }

   public static void PlayBGMofDungeonBPart()
   {
      PlayBGM(Const.BGM_ID.DUNGEON3);
   }

   public static void PlayBGMofBossBattle()
   {
      PlayBGM(Const.BGM_ID.BOSSBATTLE);
   }

   public static void PlayBGMofEnding()
   {
      PlayBGM(Const.BGM_ID.ENDING);
   }



   private static void PlaySE(Const.SE_ID id, float fRate = 1.0f)
   {
      SoundManager inst = SoundManager.Instance;
      if (inst != null)
      {
         // Skipped when no SoundManager exists. fRate defaults to 1; among the wrappers below,
         // only the message sound passes a lower value.
         inst.PlaySE((int)id, fRate);
      }
   }

   public static void PlaySEofDecision()
   {
      PlaySE(Const.SE_ID.DECISION);

   }
   public static void PlaySEofCancel()
   {
      PlaySE(Const.SE_ID.CANCEL);
   }
   public static void PlaySEofGetItem()
   {
      PlaySE(Const.SE_ID.GETITEM);
   }
   public static void PlaySEofEquiped()
   {
      PlaySE(Const.SE_ID.EQUIPED);
   }
   public static void PlaySEofMessage()
   {
      PlaySE(Const.SE_ID.MESSAGE, 0.4f);
   }
   public static void PlaySEofHitDamage()
   {
      PlaySE(Const.SE_ID.HIT_DAMAGE);
   }
   public static void PlaySEofCriticalDamage()
   {
      PlaySE(Const.SE_ID.CRITICAL_DAMAGE);
   }
   public static void PlaySEofFireDamage()
   {
      PlaySE(Const.SE_ID.FIRE_DAMAGE);
   }
   public static void PlaySEofIceDamage()
   {
      PlaySE(Const.SE_ID.ICE_DAMAGE);
   }
   public static void PlaySEofLightDamage()
   {
      PlaySE(Const.SE_ID.LIGHT_DAMAGE);
   }
   public static void PlaySEofDarkDamage()
   {
      PlaySE(Const.SE_ID.DARK_DAMAGE);
   }
   public static void PlaySEofHealing()
   {
      PlaySE(Const.SE_ID.HEALING);
   }
   public static void PlaySEofMove()
   {
      PlaySE(Const.SE_ID.DUNGEON_MOVE);
   }
   public static void PlaySEofSkill()
   {
      PlaySE(Const.SE_ID.SKILL);
   }
   public static void PlaySEofStageClear()
   {
      PlaySE(Const.SE_ID.STAGE_CLEAR);
   }
   public static void PlaySEofGameOver()
   {
      PlaySE(Const.SE_ID.GAME_OVER);
   }
   public static void PlaySEofLvUp()
   {
      PlaySE(Const.SE_ID.LEVELUP);
   }






   public static void StopBGM()
   {
      SoundManager inst = SoundManager.Instance;
      if (inst != null)
      {
         // Passes 0 to FadeoutBGM; nothing happens when no SoundManager exists.
         inst.FadeoutBGM(0f);
      }
   }

   /** 
   * @function 
   * @param {bool} bMute 音消す？
   * @description : BGMのミューテートをセットする
   */
   public static bool SetBGMMute(bool bMute)
   {
      SoundManager soundManager = SoundManager.Instance;
      if (soundManager != null)
      {
         // The requested flag is returned even when no SoundManager exists, so the return value
         // does not confirm that the mute was applied.
         soundManager.volume.BGMMute = bMute;
      }
      return bMute;
   }


   /** 
   * @function 
   * @param {bool} bMute 音消す？
   * @description : SEのミューテートをセットする
   */
   public static bool SetSEMute(bool bMute)
   {
      SoundManager soundManager = SoundManager.Instance;
      if (soundManager != null)
      {
         // Same as SetBGMMute but for sound effects; the return value again echoes the argument.
         soundManager.volume.SEMute = bMute;
      }
      return bMute;
   }

   /** 
   * @function 
   * @param {List<int>} list 対象リスト
   * @description : リスト順シャッフル
   */
   public static List<int> ShuffleListInt(List<int> list)
   {
      // Shuffles the caller's list in place and returns that same list.
      return ShuffleList(list);
   }

   // Shuffles the given list in place, each order equally likely, and returns the same list
   // instance.
   public static List<T> ShuffleList<T>(List<T> list)
   {
      for (int i = list.Count - 1; i > 0; --i)
      {
         // Each step swaps position i with a random j from 0..i. The int Range upper bound is
         // exclusive, hence i + 1. Example for 3 items: i = 2 picks j in 0..2, then i = 1 picks j
         // in 0..1.
         int j = UnityEngine.Random.Range(0, i + 1);
         T tmp = list[i];
         list[i] = list[j];
         list[j] = tmp;
      }
      return list;
   }

   public static int CompareShuffleInt(int a, int b)
   {
      return CheckProbabilityHit(50) ? 1 : -1;
   }

   /** 
   * @function
   * @param {Character} character キャラクター
   * @description : セリスのスキル確率ＵＰを持っているか確認
   */
   public static int GetCelisSkillUpPoint(Character character)
   {
      int iRate = 0;
      // The bonus goes only to the object held in Player.instance.celis, compared by reference,
      // and only when that character has the high class Y skill; every other character gets 0.
      if ((character == Player.instance.celis) && HaveClassSkill(Const.CHARA_CELIS_ID, Const.CLASS_TYPE.HIGH_CLASS_TYPEY))
      {
         iRate = Const.RATE_CELIS_SKILLEMIT_UP;
      }
      return iRate;
   }

   /** 
   * @function 
   * @description : 攻撃****回の判定
   */
   public static bool IsDoubleAttack(Character character)
   {
      bool bRet = false;
      // The roll happens only when the base state skill adds power. The generic skill-rate element
      // and the Celis bonus are then added to the percent. Example: base 20, rate element 5 and no
      // Celis bonus give a 25 in 100 chance.
      int iDoubleAttack = GetStateSkillPow(character, DungeonConst.SKILL_DOUBLE_ATTACK_STATE);
      if (iDoubleAttack != Util.SKILL_NON_POW)
      {
         iDoubleAttack += GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
         iDoubleAttack += GetCelisSkillUpPoint(character);
         bRet = CheckProbabilityHit(iDoubleAttack);
      }
      return bRet;
   }

   /** 
   * @function 
   * @description : かばう判定
   */
   public static bool IsDefenser(Character character)
   {
      bool bRet = false;
      // Same sum-then-roll as IsDoubleAttack, with the defender state skill as the base.
      int iDefenser = GetStateSkillPow(character, DungeonConst.SKILL_DEFENSER_STATE);
      if (iDefenser != Util.SKILL_NON_POW)
      {
         iDefenser += GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
         iDefenser += GetCelisSkillUpPoint(character);
         bRet = CheckProbabilityHit(iDefenser);
      }

      return bRet;
   }

   /** 
   * @function 
   * @description : 天使の耳打ちダメージＵＰ判定
   */
   public static bool IsPlusDamage(Character character)
   {
      bool bRet = false;
      // The base here comes from an element skill rather than a state skill; the bonus sum and
      // roll are as in IsDoubleAttack.
      int iPlusDamage = GetElementSkillPow(character, DungeonConst.SKILL_PLUS_DAMAGE_ELEMENT);
      if (iPlusDamage != Util.SKILL_NON_POW)
      {
         iPlusDamage += GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
         iPlusDamage += GetCelisSkillUpPoint(character);
         bRet = CheckProbabilityHit(iPlusDamage);
      }
      return bRet;
   }

   /** 
   * @function 
   * @description : 反撃ダメージ判定
   */
   public static bool IsCounterAttack(Character character)
   {
      bool bRet = false;
      // Same sum-then-roll, with the counter-attack element skill as the base.
      int iCounterAttack = GetElementSkillPow(character, DungeonConst.SKILL_COUNTER_ATTACK_ELEMENT);
      if (iCounterAttack != Util.SKILL_NON_POW)
      {
         iCounterAttack += GetElementSkillPow(character, DungeonConst.SKILL_PLUS_SKILL_RATE_ELEMENT);
         iCounterAttack += GetCelisSkillUpPoint(character);
         bRet = CheckProbabilityHit(iCounterAttack);
      }
      return bRet;
   }

   /** 
   * @function 
   * @description : ドレインスキル判定
   */
   public static bool IsDrainAttack(Character character)
   {
      bool bRet = false;
      // No roll: any non-zero power from the drain element counts as a hit every time.
      int iDrainAttack = GetElementSkillPow(character, DungeonConst.SKILL_DRAIN_ATTACK_ELEMENT);
      if (iDrainAttack != Util.SKILL_NON_POW)
      {
         bRet = true;
      }

      return bRet;
   }

   public static void DebugLogMethodName(string str = "")
   {
      var stackTrace = new System.Diagnostics.StackFrame(1);
      string strName = stackTrace.GetMethod().Name;
      string strType = stackTrace.GetMethod().ReflectedType.FullName;
      if (str != string.Empty)
      {
         str = "( " + str + " )";
      }
   }

   public delegate void ActionFunc();
   public delegate void ActionFunc<T>(T t);


   public static string InsertNewLine(string inString, UILabel label, float fWidth)
   {
      return inString;
   }

   public static float CalcCharLength(char c, UILabel label)
   {
      float fRet = 0.0f;

      // Width is zero when the label's X scale is zero; otherwise it is the font's printed width
      // of the single character multiplied by the label's local X scale. The absolute value is
      // used only for the test, so a negative scale gives a negative width.
      float fScale = Mathf.Abs(label.cachedTransform.localScale.x);
      if (fScale > 0.0f)
      {
         fRet = label.font.CalculatePrintedSize(c + string.Empty, label.enabled, label.symbolStyle).x;
         fRet *= label.transform.localScale.x;
      }
      return fRet;
   }

   public static float CalcStringLength(string s, UILabel label)
   {
      float fRet = 0.0f;
      bool bSymbol = false;
      char[] cs = s.ToCharArray();
      // Skips everything from a '[' through the next ']' so NGUI color and symbol tags add no
      // width. Example: "[c]AB[-]" measures only A and B. An unclosed '[' skips the rest of the
      // string.
      foreach (char c in cs)
      {
         if (!bSymbol && c == '[')
         {
            bSymbol = true;
         }
         if (!bSymbol)
         {
            fRet += CalcCharLength(c, label);
         }
         if (bSymbol && c == ']')
         {
            bSymbol = false;
         }
      }
      return fRet;
   }

   public static bool AdjustXUILabelScale(string text, UILabel label, float width)
    {
       bool bRet = false;
       string[] lines = text.Split('\n');
       float maxLen = 0.0f;
       // X scale is first set equal to Y so repeated calls start from an unsquashed label, and
       // widths are measured at that scale because CalcCharLength multiplies by it.
       Vector3 vScale = label.transform.localScale;
       vScale.x = vScale.y;
       label.transform.localScale = vScale;

       for (int i = 0; i < lines.Length; i++)
       {
          float len = CalcStringLength(lines[i], label);
          if (len > maxLen)
          {
             maxLen = len;
          }
       }

       if (maxLen > width && maxLen > 0 && width > 0)
       {
          vScale.x *= width / maxLen;
          label.transform.localScale = vScale;
          bRet = true;
       }
       return bRet;
    }

   public static bool AdjustXUILabelScale(UILabel label, float width)
   {
      // Measures the label's current text.
      return AdjustXUILabelScale(label.text, label, width);
   }


   public static string LocalizeSCVTag(string tag){
      // Appends the _en suffix to every tag: "title" becomes "title_en".
      tag += "_en";
      return tag;

   }

   public static bool IsSerialEnable()
   {
      bool bRet = false;
      // Requires Player.instance.noman.level to be 10 or more.
      bRet = (Player.instance.noman.level >= 10);
      return bRet;
   }

   public static string GetSerialCode()
   {
      string strRet = string.Empty;
      if (IsSerialEnable())
      {
         // Builds a code from the device's unique identifier and checks it with the same
         // InfectionSerial class; a code that fails the check gives an empty string, and a passing
         // one gets a label prefix.
         strRet = InfectionSerial.create_infection_serial(SystemInfo.deviceUniqueIdentifier);
         if (!InfectionSerial.check_infection_serial(strRet))
         {
            strRet = string.Empty;
         }
         else
         {
            strRet = "Unlight Code : " + strRet;

         }
      }
      return strRet;
   }

}
