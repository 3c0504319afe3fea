/*
 * Sets Lily's fixed id, name and caption from Const, then reads hp, atk and def from Const tables
 * indexed by level, which must lie within the tables' bounds.
 */
using UnityEngine;

[System.Serializable]
public class Lily : Character {

    //-----------------
    //コンストラクタ
    public Lily(int level = 0, int exp = 0) : base (level, exp) {

        _id = Const.CHARA_LILY_ID;
        _name = Const.CHARA_LILY_NAME;
        _caption = Const.CHARA_LILY_CAPTION;

        updateStatus();

    }

    public override void updateStatus () {
        hp	= Const.CHARA_LILY_HP_TABLE[level];
        atk	= Const.CHARA_LILY_ATK_TABLE[level];
        def	= Const.CHARA_LILY_DEF_TABLE[level];
    }

}
