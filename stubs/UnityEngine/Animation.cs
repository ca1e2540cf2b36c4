// Stand-in for the Unity engine's animation components: Animator (with its parameters),
// Animation and ParticleSystem. No clip plays; each keeps what it was asked and records it.
//
// Animator events, for the host (example/ and tests; the game does not call these): the animation
// controllers and their clips are engine assets, so the host gives each animator the messages its
// clips would send to the animator's GameObject (SendMessage, so a missing receiver logs an error):
//   animator.OnActivation("PanelShowDone");        // each time the animator becomes active and enabled,
//                                                  // sent at its next Update (delayFrames later, default 0)
//   animator.OnTrigger("Hide", "PanelHideDone");   // SetTrigger("Hide") sends it 1 frame later (delayFrames)
//   animator.parameters = new[] { new AnimatorControllerParameter { name = "Show", type = AnimatorControllerParameterType.Trigger } };
//   animator.Triggers                              // every trigger set, in order
// Messages pending when the animator is disabled or deactivated are dropped. SetTrigger is recorded ("animator").
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class Animator : Behaviour
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];

        /// <summary>For the host: every trigger set on this animator, in order.</summary>
        public List<string> Triggers = new List<string>();

        List<AnimatorEvent> _events = new List<AnimatorEvent>();
        List<(string message, int frame)> _pending = new List<(string, int)>();

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            EngineHost.Record("animator", $"{this.name} trigger {name}");
            if (!isActiveAndEnabled) return;
            foreach (AnimatorEvent e in _events.Where(e => e.Trigger == name))
            {
                _pending.Add((e.Message, Time.frameCount + e.DelayFrames));
            }
        }

        /// <summary>Host: SetTrigger(trigger) sends message to this object delayFrames frames later.</summary>
        public void OnTrigger(string trigger, string message, int delayFrames = 1) =>
            _events.Add(new AnimatorEvent { Trigger = trigger, Message = message, DelayFrames = delayFrames });

        /// <summary>Host: each activation sends message to this object at the animator's Update delayFrames frames later.</summary>
        public void OnActivation(string message, int delayFrames = 0) =>
            _events.Add(new AnimatorEvent { Trigger = null, Message = message, DelayFrames = delayFrames });

        void OnEnable()
        {
            _pending.Clear();
            foreach (AnimatorEvent e in _events.Where(e => e.Trigger == null))
            {
                _pending.Add((e.Message, Time.frameCount + e.DelayFrames));
            }
        }

        void OnDisable() => _pending.Clear();

        void Update()
        {
            foreach ((string message, int frame) p in _pending.Where(p => p.frame <= Time.frameCount).ToList())
            {
                if (!isActiveAndEnabled) return;
                _pending.Remove(p);
                SendMessage(p.message);
            }
        }

        class AnimatorEvent
        {
            public string Trigger;
            public string Message;
            public int DelayFrames;
        }
    }

    /// <summary>The legacy animation component: Play plays its default clip.</summary>
    public class Animation : Behaviour
    {
        public bool Play()
        {
            EngineHost.Record("animation", name + " plays");
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public void Play() => EngineHost.Record("particles", name + " plays");
    }
}
