// Stand-in for the Spine runtime (renderer): records the animations and attachments it is given.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public Dictionary<int, string> tracks = new Dictionary<int, string>();
        /// <summary>
        /// Any name is recorded, whereas Spine throws for an animation the skeleton lacks and
        /// returns a TrackEntry.
        /// </summary>
        public void SetAnimation(int trackIndex, string animationName, bool loop) => tracks[trackIndex] = animationName;
        public void ClearTracks() => tracks.Clear();
    }

    public class Skeleton
    {
        public Dictionary<string, string> attachments = new Dictionary<string, string>();
        public string skin;
        public void SetAttachment(string slotName, string attachmentName) => attachments[slotName] = attachmentName;
        public void SetSkin(string skinName) => skin = skinName;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public AnimationState state = new AnimationState();
        public Skeleton skeleton = new Skeleton();
    }
}
