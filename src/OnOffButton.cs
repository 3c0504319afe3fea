/*
 * Links an on button and an off button into one toggle. Awake routes their clicks to private
 * handlers that change the state only when it really changes. Every state change sets a flag that
 * the isChanged getter returns once and then clears. CheckButton colours the active button white
 * and the other gray.
 */
using UnityEngine;

public class OnOffButton : MonoBehaviour {
    // 変更があったかどうかを取るフラグ
    public bool isButtonOn {
        get{return m_bOnOff;}
        private set{
            m_bOnOff = value;
            m_bChanged = true;
        }
    }
    /// <summary>
    /// Reading isChanged consumes the flag, so a second read returns false until the state is set
    /// again.
    /// </summary>
    public bool isChanged{
        get{
            bool bChanged = m_bChanged;
            m_bChanged = false;
            return bChanged;
        }
    }

    public UIButtonMessage m_uiOnButton;
    public UIButtonMessage m_uiOffButton;
    public bool m_bChanged = false;
    public bool m_bOnOff = true;     // trueがオン、falseがオフ

    // Use this for initialization
    void Awake () {
        // If either button is unassigned, no clicks are routed and no colours are set.
        if ( m_uiOnButton != null && m_uiOffButton != null )
        {
            m_uiOnButton.target = this.gameObject;
            m_uiOnButton.functionName = "OnButtonClick";
            m_uiOffButton.target = this.gameObject;
            m_uiOffButton.functionName = "OffButtonClick";

            CheckButton();
        }
    }

    // Update is called once per frame
    void Update () {
    }

    private void OnButtonClick(){
        Debug.Log("!OnButtonClick");
        // A click on the button that is already active is ignored, so isChanged stays false.
        if ( isButtonOn == false ){
            isButtonOn = true;
            CheckButton();
        }
    }

    private void OffButtonClick(){
        Debug.Log("!OffButtonClick");
        if ( isButtonOn == true ){
            isButtonOn = false;
            CheckButton();
        }
    }

    private void CheckButton(){
        // The 0.01 s tween sets the colour almost at once.
        TweenColor.Begin ( m_uiOnButton.gameObject, 0.01f, (isButtonOn == true) ? Color.white : Color.gray );
        TweenColor.Begin ( m_uiOffButton.gameObject, 0.01f, (isButtonOn == false) ? Color.white : Color.gray );
    }

    public void InitButton ( bool bOn ) {
        Debug.Log ( this.gameObject.name + "InitButton:" + bOn);
        // Unlike the click handlers, this always marks the state as changed, even when bOn equals
        // the current state.
        isButtonOn = bOn;
        CheckButton ();
    }

}
