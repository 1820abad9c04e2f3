/// <summary>
/// What every bingo card shares, whatever it holds: the kinds of line a square card has. A row runs along
/// Horizontal, a column along Vertical; DiagonalTopLeft runs from the top-left corner to the bottom-right one and
/// DiagonalTopRight from the top-right corner to the bottom-left one.
/// </summary>
public class BingoCard
{
    public enum LineAxis
    {
        Horizontal,
        Vertical,
        DiagonalTopLeft,
        DiagonalTopRight
    }
}
