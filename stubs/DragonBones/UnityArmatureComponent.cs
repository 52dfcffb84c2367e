// Stand-in for DragonBones' UnityArmatureComponent: the MonoBehaviour that shows an armature and plays its
// animations. The armature's data file is art and is not here, so the component holds a table of its animations
// (name, seconds, default play times) that whoever builds the scene fills with AddAnimation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void DBEventListener(string type, EventObject eventObject);

    // One row of the animation table: what the armature's data file would say about an animation.
    [Serializable]
    public class AnimationEntry
    {
        public string name;
        public float seconds;
        public int playTimes = 1;
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        // Serialized, so Instantiate gives each copy its own table.
        public List<AnimationEntry> animationTable = new List<AnimationEntry>();
        [SerializeField] private int _sortingOrder;

        // Runtime state: not serialized, so copies do not share it.
        private ArmatureAnimation _animation;
        private Armature _armature;
        private Dictionary<string, List<DBEventListener>> _listeners;

        public ArmatureAnimation animation
        {
            get { return _animation ?? (_animation = new ArmatureAnimation(this)); }
        }

        public Armature armature
        {
            get { return _armature ?? (_armature = new Armature()); }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        // Host call: adds (or replaces) an animation of the given length in seconds for one play, and the play
        // times that Play(name, -1) uses (0 for ever).
        public UnityArmatureComponent AddAnimation(string name, float seconds, int playTimes = 1)
        {
            AnimationEntry entry = FindEntry(name);
            if (entry == null)
            {
                entry = new AnimationEntry { name = name };
                animationTable.Add(entry);
            }
            entry.seconds = seconds;
            entry.playTimes = playTimes;
            return this;
        }

        internal AnimationEntry FindEntry(string name)
        {
            if (animationTable == null) return null;
            foreach (AnimationEntry e in animationTable)
            {
                if (e != null && e.name == name) return e;
            }
            return null;
        }

        public void AddDBEventListener(string type, DBEventListener listener)
        {
            if (listener == null) return;
            if (_listeners == null) _listeners = new Dictionary<string, List<DBEventListener>>();
            List<DBEventListener> list;
            if (!_listeners.TryGetValue(type, out list)) _listeners[type] = list = new List<DBEventListener>();
            list.Add(listener);
        }

        // Removes the last-added equal listener, as removing from a multicast delegate does.
        public void RemoveDBEventListener(string type, DBEventListener listener)
        {
            List<DBEventListener> list;
            if (listener == null || _listeners == null || !_listeners.TryGetValue(type, out list)) return;
            int i = list.LastIndexOf(listener);
            if (i >= 0) list.RemoveAt(i);
        }

        private void Dispatch(string type, AnimationState state)
        {
            List<DBEventListener> list;
            if (_listeners == null || !_listeners.TryGetValue(type, out list) || list.Count == 0) return;
            EventObject eventObject = new EventObject(type, state);
            foreach (DBEventListener listener in list.ToArray()) listener(type, eventObject);
        }

        // Called by the engine every frame while the object is active and the component enabled.
        private void Update()
        {
            if (_animation == null) return;
            AnimationState done = _animation.Advance(Time.deltaTime);
            if (done != null) Dispatch(EventObject.COMPLETE, done);
        }
    }
}
