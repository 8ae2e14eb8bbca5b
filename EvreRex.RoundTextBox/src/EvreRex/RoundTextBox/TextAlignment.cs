/*
 * Names three alignment choices as int values, with Left as the zero default.
 */
namespace EvreRex.RoundTextBox {
    public enum TextAlignment : int {
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
