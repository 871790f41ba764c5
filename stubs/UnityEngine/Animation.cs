// Stands in for Unity's Animation: named states that can be played; with no art, a state exists only once added.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        public List<AnimationState> states = new List<AnimationState>();
        AnimationState m_playing;

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public bool Play(string animation)
        {
            m_playing = this[animation];
            return m_playing != null;
        }

        /// <summary>
        /// In this stub a played state never ends until another plays, whereas Unity stops one
        /// whose clip does not loop.
        /// </summary>
        public bool IsPlaying(string name)
        {
            return m_playing != null && m_playing.name == name;
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }
    }

    public class AnimationState : Object
    {
        public float speed = 1f;
        public AnimationClip clip;
    }

    public class AnimationClip : Object
    {
    }
}
