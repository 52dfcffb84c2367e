// Stand-in for DragonBones' armature animation player (UnityArmatureComponent.animation) and its animation
// state. Named ArmatureAnimation so it never clashes with UnityEngine.Animation in files using both namespaces.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class AnimationState
    {
        public string name { get; }
        public float totalTime { get; }   // seconds of one play
        internal readonly int playTimes;  // 0 for ever
        internal double elapsed;
        internal bool completed;

        internal AnimationState(string name, float totalTime, int playTimes)
        {
            this.name = name;
            this.totalTime = totalTime;
            this.playTimes = playTimes;
        }
    }

    public class ArmatureAnimation
    {
        private readonly UnityArmatureComponent _owner;
        private AnimationState _current;

        public float timeScale = 1f;

        internal ArmatureAnimation(UnityArmatureComponent owner)
        {
            _owner = owner;
        }

        public List<string> animationNames
        {
            get
            {
                List<string> names = new List<string>();
                if (_owner.animationTable != null)
                {
                    foreach (AnimationEntry e in _owner.animationTable)
                    {
                        if (e != null && !names.Contains(e.name)) names.Add(e.name);
                    }
                }
                return names;
            }
        }

        public string lastAnimationName { get; private set; }
        public AnimationState lastAnimationState { get; private set; }

        // Plays the named animation playTimes times (0 for ever, -1 the table's default), replacing the current
        // one without COMPLETE. A name not in the table logs a warning and returns null.
        public AnimationState Play(string animationName, int playTimes = -1)
        {
            AnimationEntry entry = _owner.FindEntry(animationName);
            if (entry == null)
            {
                Debug.LogWarning("DragonBones: no animation \"" + animationName + "\" in armature " + _owner.name);
                return null;
            }
            int times = playTimes < 0 ? entry.playTimes : playTimes;
            if (times < 0) times = 0;
            _current = new AnimationState(entry.name, entry.seconds, times);
            lastAnimationName = entry.name;
            lastAnimationState = _current;
            return _current;
        }

        // Moves the current animation on by deltaTime * timeScale; returns its state the moment it completes.
        internal AnimationState Advance(float deltaTime)
        {
            AnimationState s = _current;
            if (s == null || s.completed || s.playTimes <= 0) return null;
            s.elapsed += (double)deltaTime * timeScale;
            if (s.elapsed + 1e-6 < (double)s.totalTime * s.playTimes) return null;
            s.completed = true;
            return s;
        }
    }
}
