/*
 * Party member Celis: the constructor sets her id, name and caption, then her stats for the
 * starting level.
 */
using UnityEngine;

[System.Serializable]
public class Celis : Character {

    //-----------------
    //コンストラクタ
    public Celis(int level = 0, int exp = 0) : base (level, exp) {

        // Id 1 matches Celis' slot in Player's character list.
        _id = Const.CHARA_CELIS_ID;
        _name = Const.CHARA_CELIS_NAME;
        _caption = Const.CHARA_CELIS_CAPTION;

        updateStatus();

    }

    /// <summary>
    /// Each table is indexed by level, so it needs an entry for every level Celis can hold, up to
    /// CHARA_LEVEL_MAX through addExp.
    /// </summary>
    public override void updateStatus () {
        hp	= Const.CHARA_CELIS_HP_TABLE[level];
        atk	= Const.CHARA_CELIS_ATK_TABLE[level];
        def	= Const.CHARA_CELIS_DEF_TABLE[level];
    }

}
