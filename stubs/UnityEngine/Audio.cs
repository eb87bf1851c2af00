// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
// Audio without sound: a clip is "ready" once its file was read, a source only keeps its settings
// and whether it is playing (it plays until stopped or paused, as no length is known; a clip of
// an empty file, such as the placeholder sounds, is over at once).

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly WWW source;

        internal AudioClip(WWW source)
        {
            this.source = source;
        }

        /// <summary>True once the file behind the clip has been read without error.</summary>
        public bool isReadyToPlay
        {
            get { return this.source != null && this.source.isDone && this.source.error == null; }
        }

        /// <summary>True when the file behind the clip holds any data to play.</summary>
        internal bool HasSound
        {
            get { return this.source != null && this.source.bytes != null && this.source.bytes.Length > 0; }
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float pan;
        public float panLevel;
        public int priority;
        public float volume = 1f;
        private bool playing;

        public bool isPlaying
        {
            get { return this.playing && this.clip != null && this.clip.HasSound; }
        }

        public void Play()
        {
            this.playing = true;
        }

        public void Pause()
        {
            this.playing = false;
        }

        public void Stop()
        {
            this.playing = false;
        }
    }
}
