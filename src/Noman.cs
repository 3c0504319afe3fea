/*
 * Sets Noman's fixed id, name and caption from Const, then reads hp, atk and def from Const tables
 * indexed by level, which must lie within the tables' bounds.
 */
using UnityEngine;

[System.Serializable]
public class Noman : Character {

    //-----------------
    //コンストラクタ
    public Noman(int level = 0, int exp = 0) : base (level, exp) {

        _id = Const.CHARA_NOMAN_ID;
        _name = Const.CHARA_NOMAN_NAME;
        _caption = Const.CHARA_NOMAN_CAPTION;

        updateStatus();

    }

    public override void updateStatus () {
        hp	= Const.CHARA_NOMAN_HP_TABLE[level];
        atk	= Const.CHARA_NOMAN_ATK_TABLE[level];
        def	= Const.CHARA_NOMAN_DEF_TABLE[level];
    }


}
