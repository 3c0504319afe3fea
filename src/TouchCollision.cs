/*
 * Relays hits on this trigger to the laboratory. While stars are gettable, an entering StarMove is
 * touched. While elements are selectable, entering or staying on a LaboData selects its material,
 * and leaving clears the selection to -1.
 */
using UnityEngine;

public class TouchCollision : MonoBehaviour {

	public LaboratoryMain m_mainLabo;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		if( m_mainLabo.IsGettableStar() )
		{
			StarMove star = other.GetComponent<StarMove> ();
			if (star != null) {
				star.OnTouch_ ();
			}
		}
		if( m_mainLabo.IsSelectableElement() )
		{
			LaboData laboData = other.GetComponent<LaboData>();
			if( laboData != null )
			{
				m_mainLabo.m_iSelectElement = laboData.m_iMaterialType;
				
				// Entering starts its MaterialIconCover pulsing between its current alpha and 0.5
				// every 0.5 s; OnTriggerExit restores it to 1 over 0.1 s.
				TweenAlpha tween = Util.UITweenerPreBegin<TweenAlpha> (
					TweenAlpha.Begin (laboData.gameObject.transform.FindChild("MaterialIconCover").gameObject, 0.5f, 0.5f)
				);
				tween.style = UITweener.Style.PingPong;
			}
		}
	}
	void OnTriggerStay(Collider other){
		if( m_mainLabo.IsSelectableElement() )
		{
			LaboData laboData = other.GetComponent<LaboData>();
			if( laboData != null )
			{
				m_mainLabo.m_iSelectElement = laboData.m_iMaterialType;
			}
		}
	}
	
	void OnTriggerExit(Collider other){
		if( m_mainLabo.IsSelectableElement() )
		{
			LaboData laboData = other.GetComponent<LaboData>();
			if( laboData != null )
			{
				m_mainLabo.m_iSelectElement = -1;
				
				Util.UITweenerPreBegin<TweenAlpha> (
					TweenAlpha.Begin (laboData.gameObject.transform.FindChild("MaterialIconCover").gameObject, 0.1f, 1f)
				);
			}
		}
	}

}
