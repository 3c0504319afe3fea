/*
 * Drives a TalkEvent from the inspector: setting 会話開始 starts the conversation for questNum and
 * floorNum, and _会話開始 keeps Update calling EventUpdate until TalkEvent.isEvent clears. With 連続再生,
 * pages advance automatically and the next quest/floor pair with data starts.
 */
using UnityEngine;

public class TalkEventTest : MonoBehaviour {
	private Player				_player;
	public int					questNum = 2;
	public int					floorNum = 1;
	public bool					会話開始;
	private bool				_会話開始;
	public bool					連続再生 = false;
	public bool					キャプチャー = false;
	private bool				bHideBar = false;
	public float				fGapTime = 0.5f;
	public float				fStartTime = -0.5f;
	public string				本文 = string.Empty;
	public string				名前 = string.Empty;
	private ImageTalk			_imageTalk = null;
	public float				_time;

	void Start () {
		_player = Player.instance;
		_time = 0;
	} // Start()

	void Update () {

		if ( !bHideBar && SceneManager.messageSystem != null && SceneManager.messageSystem.commonInfoBar != null ){
			SceneManager.messageSystem.commonInfoBar.Hide ();
		}


		if ( 会話開始 ){
			if( !TalkEvent.isEvent ){
				TalkEvent.quest			= questNum;
				TalkEvent.floor			= floorNum;
				TalkEvent.textPageNum	= 0;
				TalkEvent.isEvent		= true;
				_imageTalk				= SceneManager.messageSystem.imageTalk;
			}
			会話開始 = false;
			_会話開始 = true;
			// Starting at fStartTime lengthens the first wait: with the defaults, the first page
			// turns after 1.0 s of a finished sentence.
			_time = fStartTime;
		}


		if( _会話開始 ){
			if( TalkEvent.isEvent ){
				TalkEvent.EventUpdate();

				if( 連続再生 && _imageTalk ){
					if ( _imageTalk.IsSentenceEnd() ){
						_time += Time.deltaTime;
						if ( _time > fGapTime ){
							_time = 0;
							TalkEvent.NextPage();
						}
					}else{
						// Finishing the sentence at once lets the gap timer start on the next
						// frame.
						_imageTalk.EndSentence( true );
					}
				}
			}else{
				_会話開始 = false;
				if( 連続再生 ){

					do{
						// Quest and floor act as two digits: quest 2, floor 9 gives t = 30, so
						// quest 3, floor 0.
						int t = questNum * 10 + floorNum + 1;
						questNum = t/10;
						floorNum = t%10;

					}while( TalkEvent.GetData ( questNum, floorNum ) == null && questNum < 10 );

					if ( questNum < 10 ){
						会話開始 = true;
					}else{
						// Past quest 9 the counters reset without starting another conversation.
						questNum = 2;
						floorNum = 1;
					}
				}
			}
		}

	} // Update()

	void OnGUI () {
		GUILayout.Space(50);
		GUILayout.Label("questNum:"+questNum);
		GUILayout.Label("floorNum:"+floorNum);
		GUILayout.Label("-----・-----・-----・-----・-----");
		GUILayout.Label(名前);
		GUILayout.Label(本文);
		GUILayout.Label("-----・-----・-----・-----・-----");
	}

}
