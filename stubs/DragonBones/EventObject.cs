// Stand-in for DragonBones' EventObject: the event an armature sends its listeners (only COMPLETE is sent here).
namespace DragonBones
{
    public class EventObject
    {
        public const string COMPLETE = "complete";

        public string type { get; }
        public AnimationState animationState { get; }

        internal EventObject(string type, AnimationState animationState)
        {
            this.type = type;
            this.animationState = animationState;
        }
    }
}
