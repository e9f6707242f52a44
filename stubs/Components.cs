// Stand-in for Unity's built-in components that only hold state here (cameras, audio, animator,
// particles, renderers) and the assets they refer to (Material, Sprite, AnimationClip).
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool playOnAwake;
        public float spatialBlend = 1;

        public bool isPlaying { get; private set; }

        void Awake()
        {
            isPlaying = playOnAwake;
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    // Play switches to a state at once; the state's clip is named as the state. Triggers lead
    // nowhere: there is no state machine.
    public class Animator : Behaviour
    {
        public string state = "";

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void SetTrigger(string name)
        {
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state.Substring(state.LastIndexOf('.') + 1) } } };
        }
    }

    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }

        public void Emit(int count)
        {
            particleCount += count;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPositions(Vector3[] newPositions)
        {
            positions = (Vector3[])newPositions.Clone();
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
        }
    }
}
