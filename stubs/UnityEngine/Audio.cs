// Stands in for Unity's audio: sources hold their clip, volume and play state; no sound is made. A clip is a blank
// placeholder a second long: a source that does not loop it stops playing after that.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        const float ClipLength = 1f; // a blank placeholder's
        bool m_playing;
        float m_started;

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time < m_started + ClipLength); }
        }

        public void Play()
        {
            m_playing = clip != null;
            m_started = Time.time;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}
