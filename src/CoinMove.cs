/*
 * Coin pickup effect: on spawn it refreshes the info bar and plays the pickup sound, then rises
 * and spins while fading and growing, and destroys itself after half a second.
 */
using UnityEngine;

//
// 動いているコインが何もしなくても消えるように
//

public class CoinMove : MonoBehaviour
{
    private float fTime = 0.0f;
	private float	fSpeed	= 160;
    
 	void	Start()
	{
        Util.UITweenerPreBegin(TweenAlpha.Begin( gameObject, 0.5f, 0 ));
        Util.UITweenerPreBegin(TweenScale.Begin( gameObject, 1.0f, Vector3.one * 2 ));

        SceneManager.messageSystem.commonInfoBar.UpdateInfoBar();//ここでコインの合計を裏で変える

		// Jitter gives each coin a rise speed between 150 and 170 units per second.
		fSpeed	+=	Random.Range(-10f,10f);
		transform.Rotate( Vector3.up, Random.Range(0f,360f));

		Util.PlaySEofGetItem();
	}
			
	void	Update()
	{
        //0.5秒で消す
        fTime += Time.deltaTime;

        Util.SetPosY( transform, transform.localPosition.y  + fSpeed * Time.deltaTime );
		transform.Rotate( Vector3.up, 360.0f * Time.deltaTime * 2);

        if (0.5 < fTime)
        {
            Destroy(gameObject);
        }
	}

}
