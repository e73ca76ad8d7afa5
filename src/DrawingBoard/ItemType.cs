/*
 * Item kinds with explicit values from None (0) to Stamp (6).
 */
using System;

namespace DrawingBoard
{
    public enum ItemType
    {
        None = 0,
        Drawing = 1,
        Linear = 2,
        Area = 3,
        Symbol = 4,
        Object = 5,
        Stamp = 6,
    }
}
