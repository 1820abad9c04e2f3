/// <summary>
/// The game's looping sounds, by id.
/// </summary>
public enum LoopAudio
{
    FAIRY_LOOP
}
