/*
 * Declares the root audio service, exposing the music and sound-effect managers, a master mixer
 * and a separate mixer for each audio category.
 */
namespace Scaffold.Audio {
    public interface IAudioManager {
        IMusicManager Music { get; }
        ISfxManager Sfx { get; }

        IMixer MasterMixer { get; }

        IMixer MusicMixer { get; }
        IMixer SfxMixer { get; }
        IMixer UIMixer { get; }
        IMixer AmbientMixer { get; }
        IMixer DialogueMixer { get; }
    }
}
