/*
 * Plays background music, sound effects and voice clips through one object that stays alive across
 * scene loads and is reached through Instance. Awake builds one looping music AudioSource on a
 * child object, plus pools of 16 sources each for effects and voice. Every frame, Update copies
 * mute flags and volumes from volume onto the sources, and it wraps music playback between the
 * current track's loop start and end times. PlayBGM stops the old track, switches the clip and
 * starts a volume tween, while PlaySE and PlayVoice each take the first idle pooled source.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public SoundVolume volume = new SoundVolume();
	public string text;
	public float fTime;
	public bool bChange;

    protected static SoundManager instance = null;
    public static SoundManager Instance
    {
        get
        {
            // Searches the loaded scenes only while no reference is cached; if none is found, it
            // logs a warning and returns null.
            if (instance == null)
            {
                instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
               
                if (instance == null)
                {
                    Debug.LogWarning("SoundManager Instance Error");
                }
            }

            return instance;
        }
    }

    AudioSource BGMsource;

    private int _iBGMIndex;
	public BGMData[] _BGM;
    public AudioClip[] SE;
    public AudioClip[] Voice;

    AudioSource[] SEsources = new AudioSource[16];
    AudioSource[] VoiceSources = new AudioSource[16];

    private const float DEFAULT_FADE_IN_TIME = 1.5f;
    private const float DEFAULT_FADE_OUT_TIME = 0.0f;

    /// <summary>
    /// フェードアウト時間
    /// </summary>
    private float m_fFadeoutTime = 0.0f;

    private TweenVolume m_tweenBGMFadein;

    private void Awake()
    {
        // VolumeをPlayerPrefsから取る
        volume.Init();

        //タグでSoundManagerを探す
        GameObject[] objs = GameObject.FindGameObjectsWithTag("SoundManager");

        //もう一つ見つけたら破棄
        if (objs.Length > 1)
        {
            // Destroy is deferred until later in the frame, so the rest of Awake still runs on the
            // object being discarded.
            Destroy(this.gameObject);  
        }
        else
        {
            //消えさせない
            DontDestroyOnLoad(this.gameObject);
        }

        BGMsource = new AudioSource();
        var child = new GameObject();
        child.transform.parent = transform;
        //BGM用
        BGMsource = child.AddComponent<AudioSource>();
        BGMsource.loop = true;
       
        //SE用
        for (int i = 0; i < SEsources.Length; i++)
        {
            SEsources[i] = this.gameObject.AddComponent<AudioSource>();
        }
        //Voice用
        for (int i = 0; i < VoiceSources.Length; i++)
        {
            VoiceSources[i] = this.gameObject.AddComponent<AudioSource>();
        }
    }

    void Update()
    {
        BGMsource.mute = volume.BGMMute;
        foreach (var source in SEsources) source.mute = volume.SEMute;
        foreach (var source in VoiceSources) source.mute = volume.VoiceMute;
        // The BGM volume is left to the fade-in while it runs.
        if (m_tweenBGMFadein == null || !m_tweenBGMFadein.enabled) BGMsource.volume = volume.BGM;
        // Effect sources get no per-frame volume here, because PlaySE sets each one's volume when
        // it starts playing.
        foreach (var source in VoiceSources) source.volume = volume.Voice;
		// Setting bChange and fTime from outside makes the music jump to fTime once, on the next
		// frame.
		if(bChange)
		{
			bChange = false;
			BGMsource.time = fTime;
		}
		
		// text is rebuilt every frame, holding "time / length" while music plays and staying empty
		// otherwise.
		text = "";
		if(BGMsource.isPlaying)
		{
			text += BGMsource.time + " / " + BGMsource.clip.length;
			
			if( _BGM[_iBGMIndex]._bLoop )
			{
				// A loop end of 0 means the end of the clip, and the clip length is written back
				// on the first playing frame. For example, a 90 s clip with a loop start of 12
				// then jumps from 90 back to 12.
				if( _BGM[_iBGMIndex]._fLoopEndTime == 0 )
				{
					_BGM[_iBGMIndex]._fLoopEndTime = BGMsource.clip.length;
				}
				
				// The check runs once per frame, so the jump happens on the first frame at or past
				// the end time rather than exactly at it.
				if( BGMsource.time >= _BGM[_iBGMIndex]._fLoopEndTime )
				{
					BGMsource.time = _BGM[_iBGMIndex]._fLoopStartTime;
				}
			}
		}
    }


    /// <summary>
    /// ゲームメニューBGMを再生する。
    /// </summary>
    /// インデックス
    /// フェードイン時間
    public void PlayBGM( int index, float fFadeTime = DEFAULT_FADE_IN_TIME )
    {
		// Out-of-range indexes are ignored. Asking for the clip that is already assigned does not
		// restart it, so repeated calls for the current track leave it playing.
		if (0 > index || _BGM.Length <= index) return;
		
		if( BGMsource.clip == _BGM[index]._BGM )
		{
			return;
		}
		
		// This stops the current track at once and clears its clip before the switch.
		FadeoutBGM(0);
		
		_iBGMIndex = index;
		ChangePitchBGM();
		BGMsource.clip = _BGM[index]._BGM;
		BGMsource.loop = _BGM[index]._bLoop;
		BGMsource.time = 0;
		// The volume starts at 0 and the tween raises it to volume.BGM over fFadeTime, 1.5 s by
		// default. While that tween is enabled, Update leaves the volume alone.
		BGMsource.volume = 0;
		
		m_tweenBGMFadein = Util.UITweenerPreBegin<TweenVolume>( TweenVolume.Begin( BGMsource.gameObject, fFadeTime, volume.BGM ) );
		BGMsource.Play();
    }

    /// <summary>
    /// BGMを停止する。
    /// </summary>
    void StopBGM()
    {
        BGMsource.Stop();
        BGMsource.clip = null;
		Debug.Log("BGMStop");
    }


    /// <summary>
    /// BGMをフェードアウトさせます
    /// </summary>
    /// フェードアウト時間
    public void FadeoutBGM(float fFadeTime = DEFAULT_FADE_OUT_TIME)
    {
		StopBGM();
    }
	
	/// <summary>
	/// BGMのピッチをドップラー効果させます
	/// </summary>
	/// ピッチ用変数
	public void ChangePitchBGM( float fPitch = 1f )
	{
	}




    /// <summary>
    /// SEを再生する。
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="fRate">Rate.</param>
    public void PlaySE(int index, float fRate)
    {
		if (0 > index || SE.Length <= index) return;
        // This takes the first source that is not playing. If all 16 are busy, the effect is
        // dropped. The volume is fRate times volume.SE, so 0.5 with 1.0 gives 0.5.
        int num = 0;
        while (true)
        {
            if (!SEsources[num].isPlaying)
            {
                SEsources[num].clip = SE[index];
                SEsources[num].volume = fRate * volume.SE;
                SEsources[num].Play();
                break;
            }
            num++;
            if (SEsources.Length <= num)
            {
                break;
            }
        }
    }
    /// <summary>
    /// SEを停止する。
    /// </summary>
    public void StopSE()
    {
        foreach (var source in SEsources)
        {
            source.Stop();
            source.clip = null;
        }
    }

    /// <summary>
    /// Voiceを再生する。
    /// </summary>
    /// <param name="index">Index.</param>
    public void PlayVoice(int index)
    {
		if (0 > index || Voice.Length <= index) return;
        // Uses the same first-idle search as PlaySE, and drops the clip when all 16 voice sources
        // are busy; the volume comes from Update.
        int num = 0;
        while (true)
        {
            if (VoiceSources[num].isPlaying == false)
            {
                VoiceSources[num].clip = Voice[index];
                VoiceSources[num].Play();
                break;
            }
            num++;
            if (VoiceSources.Length <= num)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Voiceを停止する。
    /// </summary>
    public void StopVoice()
    {
        foreach (var source in VoiceSources)
        {
            source.Stop();
            source.clip = null;
        }
    }
	
	
	[System.Serializable]
	public class BGMData
	{
		/// <summary>
		/// _fLoopStartTime and _fLoopEndTime are positions in seconds within _BGM, used only when
		/// _bLoop is set.
		/// </summary>
		public AudioClip	_BGM;
		public bool			_bLoop;
		public float		_fLoopStartTime;
		public float		_fLoopEndTime;
	}

    [System.Serializable]
    public class SoundVolume
    {
        public float		BGM		= 1.0f;
        public float		Voice	= 1.0f;
        public float		SE		= 1.0f;

        public bool		BGMMute;
        public bool		VoiceMute;
        public bool		SEMute;

        public SoundVolume()
        {
            Init();
        }
        /// <summary>
        /// Init sets music to 0.8, voice and effects to 1.0, and clears all mutes. Awake calls Init
        /// again, so values set on the component before play are replaced when it starts.
        /// </summary>
        public void Init()
        {
            BGM		= 0.8f;
            Voice	= 1.0f;
            SE		= 1.0f;

            BGMMute		= false;
            VoiceMute	= false;
            SEMute		= false;
        }
    }
}
