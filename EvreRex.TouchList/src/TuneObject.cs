/// <summary>
/// The object an ITuner tunes in fine and coarse steps.
/// </summary>
internal class TuneObject
{
}
