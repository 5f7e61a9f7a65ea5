// Stand-in for the Spine runtime (spine-unity 2.x): plain state, nothing is animated or drawn.
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public CompleteDelegate Complete;

        internal string animationName;

        /// <summary>
        /// The current animation's name, as spine-unity 2.x gives it.
        /// </summary>
        public override string ToString()
        {
            return this.animationName ?? "<none>";
        }
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public bool loop;

    public Spine.AnimationState state = new Spine.AnimationState();

    public string AnimationName
    {
        get { return this.state.animationName; }
        set { this.state.animationName = value; }
    }
}
