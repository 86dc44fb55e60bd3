/*
 * Drives the game's audio through two Unity AudioSources: one for background music and one, called
 * the midi source, for one-shot sounds. Registering either source replaces it and drops every
 * pending repeat task. PlayAudioWithTime plays a clip at once and, when the clip is shorter than
 * the requested duration, stores a task. OnUpdate replays that task's clip once per cycle until
 * its end time, using the time value from Tell().
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;


namespace ZaldaDor
{
    public class ISoundManager : ILogicBase
    {
        /// <summary>
        /// Holds one timed repeat: the clip, the moment it last started, the cycle length (never
        /// shorter than the clip) and the end time.
        /// </summary>
        class AudioTask
        {
            public AudioClip _clip;
            public float _timeEnd;         //最迟结束时间
            public float _playedTime;      //音效播放时间
            public float _perCircle;       //循环的长度
        };

        public ISoundManager()
        {
            m_AudioSource = null;
            m_AudioSourceMidi = null;

            m_TaskIlleagal = new List<int>();
            m_AudioTask = new Dictionary<int, AudioTask>();
            m_TaskIndex = 0;

            m_bEnable = true;
            // The instance hands itself to CRoot's child list, which is presumably what calls
            // OnReset and OnUpdate.
            CRoot.GetInstance().AddChild(this);
        }

        public void Stop()
        {
            if (m_AudioSource != null)
            {
                m_AudioSource.Stop();
                m_AudioSource.clip = null;
            }
            if (m_AudioSourceMidi != null)
            {
                m_AudioSourceMidi.Stop();
                m_AudioSourceMidi.clip = null;
            }
        }

        /// <summary>
        /// Unlike Stop, this leaves the background source alone but also discards all repeat tasks.
        /// m_TaskIndex is not reset, so later task ids keep counting up.
        /// </summary>
        public void StopAllMidi()
        {
            if (m_AudioSourceMidi != null)
            {
                m_AudioSourceMidi.Stop();
                m_AudioSourceMidi.clip = null;
            }
            m_AudioTask.Clear();
            m_TaskIlleagal.Clear();
        }

        /// <summary>
        /// The flag is only stored and returned here; nothing in this class reads it to gate
        /// playback.
        /// </summary>
        public bool IsBeatKeyMidiEnable()
        {
            return m_bEnable;
        }

        public void SetBeatKeyMidiEnable(bool bEnable)
        {
            m_bEnable = bEnable;
        }

        public void SetButtonSound(bool isControlButtonSound)
        {
            // Turns NGUI's global interface sound volume fully on (1) or off (0).
            NGUITools.soundVolume = isControlButtonSound ? 1 : 0;
        }

        /// <summary>
        /// Clearing the tasks keeps them from replaying through a source other than the one they
        /// started on.
        /// </summary>
        public void RegisterInstanceMidi(AudioSource audioSrc)
        {
            m_AudioSourceMidi = audioSrc;
            m_AudioTask.Clear();
            m_TaskIlleagal.Clear();
        }

        public void RegisterInstance(AudioSource audioSrc)
        {
            m_AudioSource = audioSrc;
            m_AudioTask.Clear();
            m_TaskIlleagal.Clear();
        }

        public UnityEngine.Transform GetSoundPlayer()
        {
            if (null == m_AudioSource)
            {
                return null;
            }
            return m_AudioSource.transform;
        }

        public UnityEngine.Transform GetSoundPlayerMidi()
        {
            if (null == m_AudioSourceMidi)
            {
                return null;
            }
            return m_AudioSourceMidi.transform;
        }

        /// <summary>
        /// 自动播放或暂停背景音乐
        /// </summary>
        public void AutoPlayPause()
        {
            if (m_AudioSource != null && m_AudioSource.clip != null)
            {
                if (m_AudioSource.isPlaying)
                {
                    m_AudioSource.Pause();
                    return;
                }
                m_AudioSource.Play();
            }
        }

        /// <summary>
        /// True resumes play if not already playing. False stops rather than pauses, unlike the
        /// parameterless overload.
        /// </summary>
        public void AutoPlayPause(bool bol)
        {
            if (m_AudioSource != null && m_AudioSource.clip != null)
            {
                if (bol)
                {
                    if (m_AudioSource.isPlaying)
                        return;
                    m_AudioSource.Play();
                }
                else
                {
                    if (m_AudioSource.isPlaying)
                    {
                        m_AudioSource.Stop();
                    }
                }
            }
        }

        public bool SetVolume(float fVolume)
        {
            if (null == m_AudioSource)
            {
                return false;
            }
            m_AudioSource.volume = fVolume;
            return true;
        }

        public float GetVolume()
        {
            if (null == m_AudioSource)
            {
                // A result of -1 marks "no background source", since a real volume is never
                // negative.
                return -1.0f;
            }
            return m_AudioSource.volume;
        }

        /// <summary>
        /// 播放的音乐是否在播放
        /// </summary>
        /// <returns></returns>
        public bool IsRootPlaying()
        {
            if (null == m_AudioSource || null == m_AudioSource.clip)
            {
                return false;
            }
            return m_AudioSource.isPlaying;
        }
        /// <summary>
        /// 音乐剩余时间
        /// </summary>
        /// <returns></returns>
        public float RootAudioLeftTime()
        {
            if (null == m_AudioSource || null == m_AudioSource.clip)
            {
                return 0f;
            }
            // Remaining seconds are the clip length minus the playhead, e.g. a 120 s clip at 45 s
            // gives 75 s.
            return m_AudioSource.clip.length - m_AudioSource.time;
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="clip">音乐文件</param>
        public bool PlayAsRoot(AudioClip clip)
        {
            return PlayAsRoot(clip, false);
        }

        public bool PlayAsRoot(AudioClip clip, bool bLoop)
        {
            if (null == m_AudioSource)
            {
                return false;
            }

            if (null == clip)
            {
                m_AudioSource.Stop();
                return false;
            }

            // Passing false does not clear loop, so a loop set by an earlier call stays on.
            if (bLoop)
            {
                m_AudioSource.loop = true;
            }

            m_AudioSource.clip = clip;
            // Rewinding ensures the new clip starts at its beginning even if the source was
            // positioned elsewhere.
            m_AudioSource.time = 0.0f;
            m_AudioSource.Play();
            return true;
        }

        /// <summary>
        /// 播放一次
        /// </summary>
        /// <param name="clip">音文件</param>
        public bool PlayOnce(AudioClip clip)
        {
            if (null == clip)
                return false;

            // One-shots prefer the midi source and fall back to the background source only when no
            // midi source is registered.
            if (null != m_AudioSourceMidi)
            {
                m_AudioSourceMidi.PlayOneShot(clip);
                return true;
            }
            else if (null != m_AudioSource)
            {
                m_AudioSource.PlayOneShot(clip);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 on a null clip, a non-positive duration or a missing midi source. Otherwise
        /// it returns the id counter, which still holds the previous id (or 0) when no task was
        /// stored.
        /// </summary>
        public int PlayAudioWithTime(AudioClip clip, float fTime, float fPerCircle)
        {
            if (null == clip || 0.0f >= fTime || null == m_AudioSourceMidi)
            {
                return -1;
            }
            float curTime = Tell();
            AudioTask task = new AudioTask();
            task._clip = clip;
            task._playedTime = curTime;
            fTime = Mathf.Max(0.0f, fTime);
            task._timeEnd = curTime + fTime;
            // A cycle cannot be shorter than the clip, so a repeat never starts before the
            // previous play has finished.
            task._perCircle = Mathf.Max(fPerCircle, clip.length);
            PlayOnce(clip);
            // Only clips shorter than the duration need repeating. For example, a 1 s clip with
            // fTime 3.5 and fPerCircle 0.5 gets a 1 s cycle and is stored.
            if (clip.length < fTime)
            {
                m_TaskIndex++;
                m_AudioTask[m_TaskIndex] = task;
            }
            return m_TaskIndex;
        }

        /// <summary>
        /// Resets the id counter to 0 as well as dropping tasks.
        /// </summary>
        protected override void OnReset()
        {
            m_TaskIndex = 0;
            m_TaskIlleagal.Clear();
            m_AudioTask.Clear();
        }
        /// <summary>
        /// Tracing the 1 s / 3.5 s example: replays happen just after 1, 2 and 3 s. At the third
        /// replay, 1 + ~3 exceeds 3.5, so the task is dropped after four plays in all.
        /// </summary>
        protected override void OnUpdate()
        {
            if (m_AudioTask.Count == 0)
            {
                return;
            }

            m_TaskIlleagal.Clear();
            float curTime = Tell();
            var enumerator = m_AudioTask.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Tasks whose end time has passed are only marked here, because removing from a
                // Dictionary while enumerating it throws.
                if (enumerator.Current.Value._timeEnd <= curTime)
                {
                    m_TaskIlleagal.Add(enumerator.Current.Key);
                    continue;
                }
                // The strict comparison means a replay waits until the first update after a full
                // cycle, so replays drift slightly late.
                if (enumerator.Current.Value._perCircle + enumerator.Current.Value._playedTime < curTime)
                {
                    PlayOnce(enumerator.Current.Value._clip);
                    enumerator.Current.Value._playedTime = curTime;
                    // Drops the task early when another full cycle would run past the end time, so
                    // no replay is cut short.
                    if (enumerator.Current.Value._perCircle + enumerator.Current.Value._playedTime > enumerator.Current.Value._timeEnd)
                    {
                        m_TaskIlleagal.Add(enumerator.Current.Key);
                        continue;
                    }
                }
            }
            // Removal happens after the loop, once enumeration is finished.
            foreach (int index in m_TaskIlleagal)
            {
                m_AudioTask.Remove(index);
            }
            m_TaskIlleagal.Clear();
        }

        private AudioSource m_AudioSource;
        private AudioSource m_AudioSourceMidi;
        /// <summary>
        /// Repeat tasks keyed by the id returned from PlayAudioWithTime.
        /// </summary>
        private Dictionary<int, AudioTask> m_AudioTask;
        /// <summary>
        /// Scratch list of task ids to remove, filled and emptied within each OnUpdate.
        /// </summary>
        private List<int> m_TaskIlleagal;
        private int m_TaskIndex;
        private bool m_bEnable;
    }
}
