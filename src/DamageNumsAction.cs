/*
 * Queues damage entries and, in Begin, spawns one DamageNumAction per entry at the same spot with
 * staggered delays, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class DamageNumsAction : MonoBehaviour {

	private const float DIR_LENGTH = 60f;

	public DamageNumAction.BOUND_DUR boundDir { get; set; }

	private const float MAX_ANGLE = 360f;
	private float m_fDirAngle;

	public GameObject m_prefDamageNum;

	private ArrayList m_listDrawDamage = new ArrayList();

	public void AddDamage(int iNum, int iElements)
	{
		if(m_listDrawDamage == null) m_listDrawDamage = new ArrayList();
		// Each entry is the element's DAMAGE_ELEMENT_COLOR string followed by the number, later
		// used as label text.
		m_listDrawDamage.Add(DungeonConst.DAMAGE_ELEMENT_COLOR[iElements] + iNum);
	}

	public void Begin(float x, float y, float fDelayTime = 0) {
		
		m_fDirAngle = 0.0f;
		
		for (int i = 0; i < m_listDrawDamage.Count; i++) {
			
			Vector3 v3 = Vector3.zero;
			v3.x = x;
			v3.y = y - 35.0f;
			
			GameObject go = (GameObject)Instantiate(m_prefDamageNum);
			go.transform.parent = transform.parent;
			go.transform.localScale = Vector3.one;
			
			DamageNumAction dna = go.GetComponent<DamageNumAction>();
			if(i == 0) {
				dna.Begin(m_listDrawDamage[i].ToString(), v3.x, v3.y, fDelayTime);
			}else {
				// Staggers by 0.26 seconds per entry; for example the third (i = 2) with
				// fDelayTime 0.1 starts after 0.62 seconds.
				dna.Begin(m_listDrawDamage[i].ToString(), v3.x, v3.y, i * 0.26f + fDelayTime);
			}
			dna.boundDir = boundDir;
		}
		
		Destroy(gameObject);
	}
}
