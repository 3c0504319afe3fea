/*
 * Popup that shows a gained crystal count: SetCount writes the "+ N" label, fades the label,
 * crystal and frame out over one second and moves the popup up 100 units, and the end of the move
 * destroys it.
 */
using UnityEngine;

public class GetCrystal : MonoBehaviour {

    public UILabel m_labelCrystalCount;
    public UISprite m_spriteCrystal;
    public UISprite m_spriteFrame;


    void Start()
    {
        Util.PlaySEofGetItem();
    }

    /// <summary>
    /// クリスタル数表示
    /// </summary>
    /// <param name="iCount"></param>
    public void SetCount(int iCount)
    {
        //消えるまでの時間を定数化
        float fShowTime = 1.0f;
        //移動する時間（秒）
        float fMoveTime = fShowTime * 4.0f / 5.0f;

        m_labelCrystalCount.text = "+ " + iCount;

        Util.UITweenerPreBegin(TweenAlpha.Begin(m_labelCrystalCount.gameObject, fShowTime, 0.0f), UITweener.Method.BounceOut);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteCrystal.gameObject, fShowTime, 0.0f), UITweener.Method.BounceOut);
        Util.UITweenerPreBegin(TweenAlpha.Begin(m_spriteFrame.gameObject, fShowTime, 0.0f), UITweener.Method.BounceOut);

        // The move takes 4/5 of the show time, so 0.8 s of the 1 s fade, and when it finishes it
        // calls EndObject on this object by name.
        TweenPosition tweenPosition = Util.UITweenerPreBegin(TweenPosition.Begin(gameObject, fMoveTime, transform.localPosition + Vector3.up * 100.0f));
        tweenPosition.eventReceiver = gameObject;
        tweenPosition.callWhenFinished = "EndObject";
        tweenPosition.method = UITweener.Method.BounceOut;
    }
    
    void Update()
    {

    }

    void EndObject()
    {
        Destroy(gameObject);
    }
}
