using System;
using System.Collections.Generic;

/// <summary>
/// A square bingo card of size x size items, numbered row by row from the top-left corner (index = row * size +
/// column). An item counts as marked when the card's rule says so; a line is complete when every item on it is marked.
/// </summary>
public class BingoCard<T> : BingoCard where T : class
{
    /// <summary>One row, column or diagonal of the card: its axis and the indices of its items, in order.</summary>
    public class BingoLine
    {
        public BingoLine(LineAxis axis, int[] indices)
        {
            Axis = axis;
            Indices = indices;
        }

        public LineAxis Axis { get; private set; }

        public int[] Indices { get; private set; }
    }

    private readonly int size;
    private readonly T[] items;
    private readonly Func<T, bool> isMarked;

    public BingoCard(int size, IList<T> items, Func<T, bool> isMarked)
    {
        this.size = size;
        this.items = new T[size * size];
        for (int i = 0; i < this.items.Length; i++)
        {
            this.items[i] = items[i];
        }
        this.isMarked = isMarked;
    }

    public int Count
    {
        get { return items.Length; }
    }

    /// <summary>The item at that index; null for an index off the card.</summary>
    public T GetItem(int index)
    {
        return index >= 0 && index < items.Length ? items[index] : null;
    }

    /// <summary>The line of that axis through the item; null for a diagonal the item is not on, or an item not on
    /// the card.</summary>
    public BingoLine GetBingoLine(LineAxis axis, T item)
    {
        return GetLine(axis, Array.IndexOf(items, item));
    }

    /// <summary>The complete lines that pass through the item at that index: none for an index off the card.</summary>
    public BingoLine[] GetCompletedLines(int index)
    {
        List<BingoLine> completed = new List<BingoLine>();
        foreach (LineAxis axis in Enum.GetValues(typeof(LineAxis)))
        {
            BingoLine line = GetLine(axis, index);
            if (line != null && Array.TrueForAll(line.Indices, i => isMarked(items[i])))
            {
                completed.Add(line);
            }
        }
        return completed.ToArray();
    }

    private BingoLine GetLine(LineAxis axis, int index)
    {
        if (index < 0 || index >= items.Length)
        {
            return null;
        }
        int row = index / size;
        int column = index % size;
        int[] indices = new int[size];
        for (int i = 0; i < size; i++)
        {
            switch (axis)
            {
                case LineAxis.Horizontal:
                    indices[i] = row * size + i;
                    break;
                case LineAxis.Vertical:
                    indices[i] = i * size + column;
                    break;
                case LineAxis.DiagonalTopLeft:
                    if (row != column)
                    {
                        return null;
                    }
                    indices[i] = i * size + i;
                    break;
                case LineAxis.DiagonalTopRight:
                    if (row + column != size - 1)
                    {
                        return null;
                    }
                    indices[i] = i * size + (size - 1 - i);
                    break;
            }
        }
        return new BingoLine(axis, indices);
    }
}
