/*
 * Creates one AudioSource per clip on this object, with music tracks looping at volume 0.7.
 * Effects are picked by fixed index. The music-off flag is loaded from the options, and OffBGM
 * saves it and stops or starts the music.
 */
using UnityEngine;

public class MxSoundMgr : MonoBehaviour
{
	static MxSoundMgr s_instance = null;

	public AudioClip[] arrAudioClip;
	public AudioClip[] arrBGMClip;

	AudioSource[] m_sounds;
	AudioSource[] m_bgms;

	/// <summary>
	/// The saved music-off option: true while BGM is stopped.
	/// </summary>
	bool m_offBGM = false;

	public static MxSoundMgr GetInstance()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
		m_sounds = new AudioSource[arrAudioClip.Length];
		m_bgms = new AudioSource[arrBGMClip.Length];

		for (int i = 0; i < arrBGMClip.Length; i++) {
			m_bgms[i] = gameObject.AddComponent<AudioSource>();
			LoadClip(m_bgms[i], arrBGMClip[i]);
			m_bgms[i].loop = true;
			m_bgms[i].volume = 0.7f;
		}

		for (int i = 0; i < arrAudioClip.Length; i++) {
			m_sounds[i] = gameObject.AddComponent<AudioSource>();
			LoadClip(m_sounds[i], arrAudioClip[i]);
		}

		m_offBGM = MxOptionMgr.GetInstance().GetOffBGM();
	}

	void LoadClip(AudioSource p_source, AudioClip p_clip)
	{
		p_source.clip = p_clip;
		p_source.playOnAwake = false;
	}

	void LoadClip(AudioSource p_source, string p_path)
	{
		p_source.clip = Resources.Load(p_path, typeof(AudioClip)) as AudioClip;
		p_source.playOnAwake = false;
	}

	public void OffBGM(bool p_off)
	{
		MxOptionMgr.GetInstance().OffBGM(p_off);
		m_offBGM = p_off;

		if (m_offBGM) {
			StopBGM();
		} else {
			PlayBGM();
		}
	}

	void Play(int p_index)
	{
		// An index past the end of the clip list is ignored.
		if (p_index >= m_sounds.Length) {
			return;
		}
		if (m_sounds[p_index] == null) {
			return;
		}
		m_sounds[p_index].Play();
	}

	void PlayBGM(int p_index)
	{
		if (p_index >= m_bgms.Length) {
			return;
		}
		if (m_bgms[p_index] == null) {
			return;
		}
		// Does nothing while music is off or this track is already playing; otherwise it stops
		// every track so only one plays.
		if (m_offBGM) {
			return;
		}
		if (m_bgms[p_index].isPlaying) {
			return;
		}
		StopBGM();
		m_bgms[p_index].Play();
	}

	public void StopBGM()
	{
		for (int i = 0; i < m_bgms.Length; i++) {
			m_bgms[i].Stop();
		}
	}

	public void PlayCoin()
	{
		Play(0);
	}

	public void PlayDrop()
	{
		Play(1);
	}

	public void PlayWater()
	{
		// The integer range gives 0 or 1, so each water clip plays about half the time.
		if (Random.Range(0, 2) == 0) {
			Play(2);
		} else {
			Play(3);
		}
	}

	public void PlayBGM()
	{
		PlayBGM(0);
	}
}
