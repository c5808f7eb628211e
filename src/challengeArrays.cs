/*
 * Holds plain static data with no logic: two jagged Vector2 arrays of 30 rows each. Each row is
 * one challenge level, both arrays use the same level order, and each entry is one coin. Row
 * lengths set how many coins a level has, and every coordinate is a multiple of 0.5 between -8 and
 * 8.
 */
using UnityEngine;

// Coin layouts of the 30 challenge levels, as (x, z) on the board. normalPos holds the black coins
// to pocket, enemyPos the white coins in the way; enemyPos[0] is never read.
public static class challengeArrays
{
    /// <summary>
    /// Row i holds i/3 + 1 coins, with integer division. Rows 0 to 2 have one coin, rows 3 to 5
    /// two, and so on up to ten in rows 27 to 29; row 3, for example, places two coins at (-0.5,
    /// -2) and (0.5, -3). Every coordinate here lies between -7.5 and 7.5. Adding or removing an
    /// entry changes that level's coin count.
    /// </summary>
    public static Vector2[][] normalPos = new Vector2[][]
    {
        new Vector2[] { new Vector2(-1f, -2f) },
        new Vector2[] { new Vector2(1f, -2.5f) },
        new Vector2[] { new Vector2(-3f, 0f) },
        new Vector2[] { new Vector2(-0.5f, -2f), new Vector2(0.5f, -3f) },
        new Vector2[] { new Vector2(1f, 0.5f), new Vector2(-3f, 0.5f) },
        new Vector2[] { new Vector2(-3f, -0.5f), new Vector2(0.5f, 0.5f) },
        new Vector2[] { new Vector2(1f, 0f), new Vector2(0.5f, 2f), new Vector2(-0.5f, 3.5f) },
        new Vector2[] { new Vector2(-2f, 0.5f), new Vector2(0f, 3f), new Vector2(2f, -2f) },
        new Vector2[] { new Vector2(0.5f, 2.5f), new Vector2(3f, -1.5f), new Vector2(-1.5f, 0f) },
        new Vector2[] { new Vector2(-4f, 2f), new Vector2(-1.5f, 0.5f), new Vector2(1.5f, -0.5f), new Vector2(2f, 3.5f) },
        new Vector2[] { new Vector2(-2.5f, -2f), new Vector2(2.5f, -1f), new Vector2(4f, 0f), new Vector2(-2f, -3.5f) },
        new Vector2[] { new Vector2(0.5f, 1f), new Vector2(-2f, -3.5f), new Vector2(3.5f, 4.5f), new Vector2(1.5f, 2.5f) },
        new Vector2[] { new Vector2(1f, -0.5f), new Vector2(-4f, 0f), new Vector2(5f, 0f), new Vector2(-2f, -3.5f), new Vector2(2.5f, 2.5f) },
        new Vector2[] { new Vector2(2f, 4.5f), new Vector2(2.5f, -2f), new Vector2(1.5f, -4.5f), new Vector2(3.5f, 0f), new Vector2(4.5f, -1.5f) },
        new Vector2[] { new Vector2(-4.5f, -0.5f), new Vector2(-2f, 0f), new Vector2(5.5f, 1f), new Vector2(-5.5f, 4.5f), new Vector2(-1.5f, 1.5f) },
        new Vector2[] { new Vector2(5f, -0.5f), new Vector2(4f, 3.5f), new Vector2(-3f, -3f), new Vector2(1f, -2.5f), new Vector2(-1f, -4f), new Vector2(-0.5f, 1f) },
        new Vector2[] { new Vector2(0.5f, 0f), new Vector2(3f, 4.5f), new Vector2(-5f, -3.5f), new Vector2(-0.5f, -5.5f), new Vector2(4.5f, -5f), new Vector2(-2f, 5.5f) },
        new Vector2[] { new Vector2(2f, 3.5f), new Vector2(4.5f, -4f), new Vector2(2.5f, 2f), new Vector2(-4f, 4.5f), new Vector2(5.5f, -1f), new Vector2(0f, 6f) },
        new Vector2[] { new Vector2(-5f, -3f), new Vector2(-5.5f, 3.5f), new Vector2(-3f, -4.5f), new Vector2(-1f, 5f), new Vector2(4f, -3f), new Vector2(-4.5f, 5f), new Vector2(1f, 2.5f) },
        new Vector2[] { new Vector2(-3f, -4.5f), new Vector2(-6f, 6f), new Vector2(-1f, 5f), new Vector2(1.5f, -5.5f), new Vector2(2.5f, 5.5f), new Vector2(6f, -3f), new Vector2(-4f, 5.5f) },
        new Vector2[] { new Vector2(4f, -1f), new Vector2(0f, 4.5f), new Vector2(-1.5f, 0f), new Vector2(2.5f, 6f), new Vector2(-2f, 4.5f), new Vector2(2.5f, 2f), new Vector2(-1f, -2f) },
        new Vector2[] { new Vector2(-0.5f, -3f), new Vector2(6f, 6.5f), new Vector2(6f, -2.5f), new Vector2(-2f, -6.5f), new Vector2(-1.5f, -0.5f), new Vector2(0f, -6.5f), new Vector2(-3f, -5.5f), new Vector2(-6.5f, -2.5f) },
        new Vector2[] { new Vector2(-6f, 0f), new Vector2(6.5f, 6.5f), new Vector2(-1.5f, 5.5f), new Vector2(6f, -6f), new Vector2(-5.5f, 3.5f), new Vector2(-3f, -2f), new Vector2(1.5f, 2f), new Vector2(-3f, -5.5f) },
        new Vector2[] { new Vector2(7f, 1f), new Vector2(-2f, -1f), new Vector2(-3f, -6.5f), new Vector2(-5.5f, 4.5f), new Vector2(-3f, 6f), new Vector2(-3.5f, -3.5f), new Vector2(0f, -4.5f), new Vector2(5.5f, 4.5f) },
        new Vector2[] { new Vector2(5.5f, -1.5f), new Vector2(2f, -1f), new Vector2(-2.5f, 4.5f), new Vector2(6.5f, -5.5f), new Vector2(-1f, 4f), new Vector2(4.5f, 6.5f), new Vector2(0f, -6f), new Vector2(6f, 6f), new Vector2(0.5f, -0.5f) },
        new Vector2[] { new Vector2(-4f, -1f), new Vector2(-2f, 0f), new Vector2(3f, 3f), new Vector2(-2f, -1.5f), new Vector2(-7f, -3f), new Vector2(5f, -6.5f), new Vector2(0f, -4.5f), new Vector2(4f, -4.5f), new Vector2(2f, 1.5f) },
        new Vector2[] { new Vector2(0.5f, -1f), new Vector2(-2.5f, 3.5f), new Vector2(-0.5f, 2f), new Vector2(-4f, 2f), new Vector2(-1.5f, -2f), new Vector2(-0.5f, 4.5f), new Vector2(-6.5f, -4.5f), new Vector2(-6.5f, 1.5f), new Vector2(7f, -7f) },
        new Vector2[] { new Vector2(5.5f, 2.5f), new Vector2(-6f, 5f), new Vector2(-3f, 1f), new Vector2(-2f, 3.5f), new Vector2(-4.5f, -4f), new Vector2(-4f, -5.5f), new Vector2(6f, 1f), new Vector2(-2.5f, -1.5f), new Vector2(7.5f, 0f), new Vector2(-4f, 4.5f) },
        new Vector2[] { new Vector2(5.5f, -7f), new Vector2(6.5f, -3f), new Vector2(1.5f, 2f), new Vector2(-6.5f, 3.5f), new Vector2(3f, 6f), new Vector2(-5f, -0.5f), new Vector2(1f, -7f), new Vector2(7f, -5.5f), new Vector2(-2f, -5.5f), new Vector2(7.5f, 5f) },
        new Vector2[] { new Vector2(0f, 6.5f), new Vector2(-4.5f, -4f), new Vector2(0f, -3f), new Vector2(-7.5f, -5f), new Vector2(-5.5f, 7f), new Vector2(3f, 6.5f), new Vector2(-5.5f, 4.5f), new Vector2(-6f, 0.5f), new Vector2(2f, -2f), new Vector2(6f, 1f) }
    };

    /// <summary>
    /// Row 0 is empty. From row 1 on, the white coins grow by one every three rows, one row behind
    /// normalPos, and stop at nine: rows 1 to 3 hold one, rows 4 to 6 two, and rows 25 to 29 nine.
    /// So row 3 pairs two black coins with one white at (-6.5, -7), and row 4 has two of each.
    /// Coordinates here reach ±8.
    /// </summary>
    public static Vector2[][] enemyPos = new Vector2[][]
    {
        new Vector2[] { },
        new Vector2[] { new Vector2(5f, -6f) },
        new Vector2[] { new Vector2(-5.5f, -3.5f) },
        new Vector2[] { new Vector2(-6.5f, -7f) },
        new Vector2[] { new Vector2(6.5f, 6.5f), new Vector2(5.5f, 5f) },
        new Vector2[] { new Vector2(-5.5f, -4f), new Vector2(-6.5f, -5f) },
        new Vector2[] { new Vector2(4.5f, 5.5f), new Vector2(6f, -5.5f) },
        new Vector2[] { new Vector2(-5f, 4f), new Vector2(-3.5f, 5.5f), new Vector2(5f, -5f) },
        new Vector2[] { new Vector2(5.5f, -4.5f), new Vector2(6.5f, 7f), new Vector2(7f, -6f) },
        new Vector2[] { new Vector2(4.5f, -3.5f), new Vector2(5.5f, 6.5f), new Vector2(-7f, 6f) },
        new Vector2[] { new Vector2(-7f, -7.5f), new Vector2(7.5f, -5.5f), new Vector2(5f, -4f), new Vector2(-5.5f, -5f) },
        new Vector2[] { new Vector2(6.5f, 7f), new Vector2(5.5f, 6f), new Vector2(-6f, -7f), new Vector2(7.5f, 8f) },
        new Vector2[] { new Vector2(-6.5f, -7.5f), new Vector2(-7f, -5f), new Vector2(-8f, -6f), new Vector2(6f, 6f) },
        new Vector2[] { new Vector2(6f, -6f), new Vector2(7f, -5f), new Vector2(7f, 8f), new Vector2(7f, -8f), new Vector2(4.5f, -6.5f) },
        new Vector2[] { new Vector2(-8f, -6.5f), new Vector2(-6f, -4.5f), new Vector2(7f, 4f), new Vector2(-7.5f, 7f), new Vector2(-7.5f, -5f) },
        new Vector2[] { new Vector2(-5f, -7f), new Vector2(7f, 6.5f), new Vector2(8f, -6f), new Vector2(5.5f, -6.5f), new Vector2(-7f, -7f) },
        new Vector2[] { new Vector2(7.5f, -7.5f), new Vector2(-5.5f, 7.5f), new Vector2(-5f, -8f), new Vector2(7f, 7.5f), new Vector2(-8f, -7.5f), new Vector2(-4f, -7f) },
        new Vector2[] { new Vector2(6.5f, -6.5f), new Vector2(-8f, 8f), new Vector2(-6.5f, 7f), new Vector2(6.5f, 7f), new Vector2(8f, -5.5f), new Vector2(8f, -8f) },
        new Vector2[] { new Vector2(-7f, -6f), new Vector2(6f, 6.5f), new Vector2(-6.5f, 8f), new Vector2(-7.5f, -8f), new Vector2(-5.5f, -6.5f), new Vector2(4.5f, 5.5f) },
        new Vector2[] { new Vector2(8f, -6f), new Vector2(-6.5f, 7.5f), new Vector2(5.5f, -8f), new Vector2(-8f, 8f), new Vector2(-7f, -7.5f), new Vector2(6f, 8f), new Vector2(4.5f, -7f) },
        new Vector2[] { new Vector2(7.5f, -6.5f), new Vector2(6f, -4f), new Vector2(7f, 7f), new Vector2(5.5f, 7.5f), new Vector2(-5f, 7f), new Vector2(-4.5f, -3.5f), new Vector2(-3.5f, 6.5f) },
        new Vector2[] { new Vector2(-5f, -8f), new Vector2(-7f, -8f), new Vector2(-8f, -5.5f), new Vector2(7.5f, -5f), new Vector2(-6f, -7f), new Vector2(-6f, -5.5f), new Vector2(-4.5f, -6f) },
        new Vector2[] { new Vector2(-6f, -5f), new Vector2(-6f, -7.5f), new Vector2(-4f, 7f), new Vector2(5f, 5.5f), new Vector2(-5.5f, 7.5f), new Vector2(-7f, -6.5f), new Vector2(-7.5f, 6f), new Vector2(8f, 8f) },
        new Vector2[] { new Vector2(-6f, -8f), new Vector2(-8f, 7.5f), new Vector2(-4.5f, -7f), new Vector2(-6.5f, 8f), new Vector2(8f, 7.5f), new Vector2(-5.5f, -5f), new Vector2(-7f, -7f), new Vector2(-7f, 6.5f) },
        new Vector2[] { new Vector2(7.5f, 7.5f), new Vector2(5f, -4.5f), new Vector2(-6f, 7.5f), new Vector2(7f, -4f), new Vector2(8f, -6f), new Vector2(8f, -7.5f), new Vector2(-4f, 6f), new Vector2(-3.5f, -7.5f) },
        new Vector2[] { new Vector2(-6f, -5.5f), new Vector2(-8f, -6.5f), new Vector2(7.5f, 7.5f), new Vector2(6f, 6f), new Vector2(8f, -8f), new Vector2(-6f, -8f), new Vector2(-4.5f, -3f), new Vector2(-3.5f, -6.5f), new Vector2(6.5f, -6.5f) },
        new Vector2[] { new Vector2(-6.5f, 8f), new Vector2(-4f, -4.5f), new Vector2(-5f, 5.5f), new Vector2(-3.5f, 4.5f), new Vector2(-6.5f, -6.5f), new Vector2(-8f, 5f), new Vector2(-6f, 6.5f), new Vector2(5f, -5.5f), new Vector2(-7.5f, 6.5f) },
        new Vector2[] { new Vector2(-7.5f, -7f), new Vector2(-7.5f, 6.5f), new Vector2(-6.5f, 7.5f), new Vector2(-6f, -7f), new Vector2(7.5f, 5.5f), new Vector2(8f, 7f), new Vector2(7.5f, 4f), new Vector2(-8f, 8f), new Vector2(-5.5f, 6.5f) },
        new Vector2[] { new Vector2(-8f, 5.5f), new Vector2(-7f, -4f), new Vector2(6.5f, 8f), new Vector2(7f, -8f), new Vector2(4.5f, 5f), new Vector2(-8f, -6f), new Vector2(-5f, -7f), new Vector2(6f, 6.5f), new Vector2(8f, -7f) },
        new Vector2[] { new Vector2(-7f, -6.5f), new Vector2(6f, -6f), new Vector2(-8f, 7.5f), new Vector2(6f, 8f), new Vector2(-5f, -6.5f), new Vector2(-4f, 8f), new Vector2(5f, -5f), new Vector2(8f, 5f), new Vector2(-4f, -5.5f) }
    };
}
