/*
 * Plays a clip asset once through an AudioSource; Play skips a null event or a missing source, and
 * SafePlay also skips a null player.
 */
using UnityEngine;

namespace Rentetor.Tools.Audio
{
    public class AudioEvent : RentetorScriptableObject
    {
        [SerializeField] private AudioClip _clip;

        public AudioClip Clip => _clip;
    }

    public class AudioPlayer : MonoBehaviour
    {
        [SerializeField] private AudioSource _source;

        public void Play(AudioEvent audioEvent)
        {
            if (audioEvent.IsNull() || _source == null) return;
            // PlayOneShot lets clips overlap on the source instead of replacing its current clip.
            _source.PlayOneShot(audioEvent.Clip);
        }
    }

    public static class AudioExtensions
    {
        public static void SafePlay(this AudioPlayer player, AudioEvent audioEvent)
        {
            if (player != null) player.Play(audioEvent);
        }
    }
}
