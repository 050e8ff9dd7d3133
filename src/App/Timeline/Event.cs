/*
 * Timeline clip that fires a scene object's event once. EventSendAsset resolves its exposed
 * GameObject against the graph's resolver and hands it to an EventSend behaviour. That behaviour
 * calls SendEvent the first time the clip plays.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityGame.App.Action;
using UnityGame.App.Manager;

namespace UnityGame.App.Timeline
{
    [System.Serializable]
    public class EventSendAsset : PlayableAsset
    {
        [SerializeField] private ExposedReference<GameObject> _Event;
        
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            var playable = ScriptPlayable<EventSend>.Create(graph);

            var eventSend = playable.GetBehaviour();
            eventSend.Event = _Event.Resolve(graph.GetResolver());
            return playable;
        }
    }

    public class EventSend : PlayableBehaviour
    {
        public GameObject Event;
        private bool _IsRun = false;
        public override void OnGraphStart(Playable playable)
        {
        }

        public override void OnGraphStop(Playable playable)
        {
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // _IsRun stops a later play of this clip within the same built graph from sending the
            // event again.
            if (!_IsRun)
            {
                _IsRun = true;
                Event.SendEvent();
            }
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
        }
    }
}
