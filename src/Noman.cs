using UnityEngine;

[System.Serializable]
public class Noman : Character {

    //-----------------
    //コンストラクタ
    public Noman(int level = 0, int exp = 0) : base (level, exp) {

        // Id 0 matches Noman's slot in Player's character list.
        _id = 0;
        _name = "Norman";
        _caption = "He is one of the few researchers specialized in demonizing. As Lily and Celis' father, he has been traveled around the world for a way to cure Lily's disease.";

        updateStatus();

    }

    /// <summary>
    /// level indexes the tables directly and must be within their bounds.
    /// </summary>
    public override void updateStatus () {
        hp	= Const.CHARA_NOMAN_HP_TABLE[level];
        atk	= Const.CHARA_NOMAN_ATK_TABLE[level];
        def	= Const.CHARA_NOMAN_DEF_TABLE[level];
    }


}
