// Stand-in for DragonBones' Armature and Slot: only flipX and a slot's displayIndex, kept as set (nothing is drawn).
using System.Collections.Generic;

namespace DragonBones
{
    public class Armature
    {
        private readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();

        public bool flipX;

        // One slot per name, created on first use and kept.
        public Slot GetSlot(string name)
        {
            Slot slot;
            if (!_slots.TryGetValue(name ?? "", out slot)) _slots[name ?? ""] = slot = new Slot(name);
            return slot;
        }
    }

    public class Slot
    {
        public string name { get; }
        public int displayIndex;

        internal Slot(string name)
        {
            this.name = name;
        }
    }
}
