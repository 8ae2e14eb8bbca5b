/*
 * Tuning contract: set fine and coarse steps and a target, signal finish, read scale.
 */
using System.Drawing;

internal interface ITuner
{
    void SetFineStep(int         value);
    void SetCoarseStep(int         value);

    void SetTuneObject(TuneObject  value);
    void TuneFinished();

    SizeF GetScaleFactor();
}
