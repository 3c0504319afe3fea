// Stand-in for NGUI's UISpriteAnimation. Written from this game's calls: the game sets namePrefix,
// framesPerSecond and loop, calls Reset to restart and polls isPlaying. With no atlas here every
// animation has an invented 8 frames, shown at framesPerSecond on the frames' time; a looping one
// plays on, a one-shot one stops after its last frame and isPlaying turns false.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	const int FRAME_COUNT = 8;

	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	bool mActive = true;
	int mIndex = 0;
	float mDelta = 0f;

	public bool isPlaying { get { return mActive; } }

	void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;

		float rate = 1f / framesPerSecond;
		mDelta += Time.deltaTime;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= FRAME_COUNT)
			{
				mIndex = 0;
				mActive = loop;
			}
		}
	}

	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
	}
}
