/*
 * Lists six named input modes backed by int values, with All as the zero default.
 */
namespace EvreRex.RoundTextBox {
    public enum InputType : int {
        All = 0,
        NegativeWholeNumbers = 1,
        PositiveWholeNumbers = 2,
        WholeNumbers = 3,
        DecimalOnly = 4,
        Custom = 5,
    }
}
