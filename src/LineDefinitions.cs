/*
 * Builds the paylines for one reel grid and a shared palette of line colors. The constructor picks
 * one of five init methods by table type. Each of them allocates lines at its own line count and
 * fills it through addLineInArray, which turns a list of row indices into points whose x is the
 * column and y the row. Thirty colors are then built from 0–255 channel values through
 * generateColor, and the line count is checked against the palette size. Both arrays are public
 * fields and are complete once the constructor returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineDefinitions
{
    /// <summary>
    /// Sets the palette size. The constructor writes slots 0 to 29 by hand, so a smaller value
    /// would make those writes run past the array, and a larger one would leave the extra slots at
    /// the default Color, with every channel, alpha included, at zero.
    /// </summary>
    public static readonly int MAX_NUMBER_OF_COLORS = 30;

    /// <summary>
    /// Jagged array: lines[n] is the path of line n, one Vector2 per reel column, with x the column
    /// index and y the row within that column. Its length comes from whichever init method ran: 1
    /// for the one-by-three grid, 27 for three by three, and 25 for the other three layouts.
    /// </summary>
    public Vector2[][] lines;

    /// <summary>
    /// Slot n pairs with line n. The per-line comments in the constructor and the length check at
    /// its end both assume this pairing. The palette is allocated at MAX_NUMBER_OF_COLORS and
    /// filled with the same values for every table type.
    /// </summary>
    public Color[] m_LineColors;

    /// <summary>
    /// Order matters here: the layout is built first, then the colors, then the check. The check
    /// reads lines.Length, so it can only run after the switch has allocated lines. The colors do
    /// not depend on the layout, so only the switch differs between table types.
    /// </summary>
    public LineDefinitions(MelriRia.MachineTableType tableType)
    {

        m_LineColors = new Color[MAX_NUMBER_OF_COLORS];

        // Each listed table type maps to exactly one init method, and each of those replaces lines
        // with a freshly sized array. The chosen case therefore decides the whole layout, while
        // the palette below is shared by all of them.
        switch (tableType)
        {
            // Three rows by five columns, giving 25 lines with row indices 0 to 2.
            case MelriRia.MachineTableType.TABLE_3X5:
                init3x5();
                break;
            // Four rows by five columns, giving 25 lines with row indices 0 to 3.
            case MelriRia.MachineTableType.TABLE_4X5:
                init4x5();
                break;
            // Three rows by three columns, giving 27 lines that together cover every possible
            // path.
            case MelriRia.MachineTableType.TABLE_3X3:
                init3x3();
                break;
            // One row of three columns, giving a single line.
            case MelriRia.MachineTableType.TABLE_1X3:
                init1x3();
                break;
            // Five reels of unequal height. Each line's row index has to stay within the height of
            // the reel it lands on.
            case MelriRia.MachineTableType.TABLE_4X4X4X3X2:
                init4x4x4x3x2();
                break;
        }

        // Line 0

        m_LineColors[0] = generateColor(255, 255, 0);

        // Line 1
        m_LineColors[1] = generateColor(50, 50, 255);

        // Line 2
        m_LineColors[2] = generateColor(255, 29, 11);

        // Line 3
        m_LineColors[3] = generateColor(200, 0, 255);

        // Line 4
        m_LineColors[4] = generateColor(255, 33, 255);

        // Line 5
        m_LineColors[5] = generateColor(100, 255, 0);

        // Line 6
        m_LineColors[6] = generateColor(200, 255, 0);

        // Line 7
        m_LineColors[7] = generateColor(255, 255, 61);

        // Line 8
        m_LineColors[8] = generateColor(255, 255, 200);

        // Line 9
        m_LineColors[9] = generateColor(255, 150, 0);

        // Line 10
        m_LineColors[10] = generateColor(200, 255, 50);

        // Line 11
        m_LineColors[11] = generateColor(255, 100, 255);

        // Line 12
        m_LineColors[12] = generateColor(255, 200, 255);

        // Line 13
        m_LineColors[13] = generateColor(255, 0, 50);

        // Line 14
        m_LineColors[14] = generateColor(255, 100, 0);

        // Line 15
        m_LineColors[15] = generateColor(0, 255, 100);

        // Line 16
        m_LineColors[16] = generateColor(255, 0, 0);

        // Line 17
        m_LineColors[17] = generateColor(255, 0, 255);

        // Line 18
        m_LineColors[18] = generateColor(255, 150, 100);

        // Line 19
        m_LineColors[19] = generateColor(100, 100, 255);

        // Line 20
        m_LineColors[20] = generateColor(255, 115, 148);

        // Line 21
        m_LineColors[21] = generateColor(57, 83, 255);

        // Line 22
        m_LineColors[22] = generateColor(103, 255, 48);

        // Line 23
        m_LineColors[23] = generateColor(150, 255, 150);

        // Line 24
        m_LineColors[24] = generateColor(50, 50, 250);

        // Line 25
        m_LineColors[25] = generateColor(50, 250, 50);

        // Line 26
        m_LineColors[26] = generateColor(250, 50, 50);

        // Line 27
        m_LineColors[27] = generateColor(33, 255, 255);

        // Line 28
        m_LineColors[28] = generateColor(255, 255, 33);

        // Line 29
        m_LineColors[29] = generateColor(11, 29, 255);

        // With the five layouts the line counts are 1, 25, 25, 27 and 25, all within the 30
        // colors, so this branch fires only if a layout grows past 30 lines. It only writes to
        // Unity's error log and construction still completes; neither array is resized.
        if (lines.Length > m_LineColors.Length)
        {
            Debug.LogError("ERROR!! The line colors array doesn't contain the color definitions for all lines!");
        }
    }

    /// <summary>
    /// Builds the only line of the one-row grid. It has three points at row 0, one per column:
    /// (0,0), (1,0), (2,0).
    /// </summary>
    private void init1x3()
    {
        // 1 line

//          line1 * * * 
//
//        LINE 0 ----->        line1= | 0,0 | 1,0 | 2,0 |
//
//        (0) line0  0,0
//        (1) line0  1,0  
//        (2) line0  2,0

        lines = new Vector2[1][];

        // Line 0
        int lineNo = 0;
        // Each entry's position in the list is its column, and its value is the row, so the order
        // of the Add calls is the order of the columns.
        List<int> arr0 = new List<int>();
        // 0,0 ; 1,0 ; 2,0
        arr0.Add(0);
        arr0.Add(0);
        arr0.Add(0);

        // addLineInArray writes into lines[lineNo], so lines must already be allocated with a slot
        // at that index, as the array of length 1 above provides.
        addLineInArray(lineNo, arr0);

        // Passing the jagged array as {0} formats it through its ToString, which gives the array's
        // type name rather than its points.
        Debug.Log(string.Format("Line definitions : {0}", lines));
    }

    /// <summary>
    /// Every list has five entries, one per column, and every value is 0, 1 or 2, matching the
    /// three rows. The 25 lists are pairwise different, so no line repeats another. Each block
    /// follows the same steps: build a list, add five row indices, then call addLineInArray with
    /// the line number.
    /// </summary>
    private void init3x5()
    {
        // 25 lines

        /*
        - 3 straight lines / horizontal
        - 22 V and zigzag lines

              line1 * * * * *
              line2 * * * * *
              line3 * * * * *
        */

        lines = new Vector2[25][];

        // 3 straight lines / horizontal

        // Line 0
        int lineNo = 0;
        List<int> arr0 = new List<int>();
        // 0,1 ; 1,1 ; 2,1; 3,1 ; 4,1
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);

        addLineInArray(lineNo, arr0);

        // Line 1
        int lineNo1 = 1;
        List<int> arr1 = new List<int>();
        // 0,0 ; 1,0 ; 2,0; 3,0; 4,0
        arr1.Add(0);
        arr1.Add(0);
        arr1.Add(0);
        arr1.Add(0);
        arr1.Add(0);

        addLineInArray(lineNo1, arr1);

        // Line 2
        int lineNo2 = 2;
        List<int> arr2 = new List<int>();
        // 0,2 ; 1,2 ; 2,2; 3,2; 4,2
        arr2.Add(2);
        arr2.Add(2);
        arr2.Add(2);
        arr2.Add(2);
        arr2.Add(2);

        addLineInArray(lineNo2, arr2);

        // V and zigzag lines

        // Line 3
        int lineNo3 = 3;
        List<int> arr3 = new List<int>();
        // 0,0 ; 1,1 ; 2,2; 3,1; 4,0
        arr3.Add(0);
        arr3.Add(1);
        arr3.Add(2);
        arr3.Add(1);
        arr3.Add(0);

        addLineInArray(lineNo3, arr3);

        // Line 4
        int lineNo4 = 4;
        List<int> arr4 = new List<int>();
        // 0,2 ; 1,1 ; 2,0; 3,1; 4,2
        arr4.Add(2);
        arr4.Add(1);
        arr4.Add(0);
        arr4.Add(1);
        arr4.Add(2);

        addLineInArray(lineNo4, arr4);

        // Line 5
        int lineNo5 = 5;
        List<int> arr5 = new List<int>();
        // 0,1 ; 1,0 ; 2,0; 3,0; 4,1
        arr5.Add(1);
        arr5.Add(0);
        arr5.Add(0);
        arr5.Add(0);
        arr5.Add(1);

        addLineInArray(lineNo5, arr5);

        // Line 6
        int lineNo6 = 6;
        List<int> arr6 = new List<int>();
        // 0,1 ; 1,2 ; 2,2; 3,2; 4,1
        arr6.Add(1);
        arr6.Add(2);
        arr6.Add(2);
        arr6.Add(2);
        arr6.Add(1);

        addLineInArray(lineNo6, arr6);

        // Line 7
        int lineNo7 = 7;
        List<int> arr7 = new List<int>();
        // 0,0 ; 1,0 ; 2,1; 3,2; 4,2
        arr7.Add(0);
        arr7.Add(0);
        arr7.Add(1);
        arr7.Add(2);
        arr7.Add(2);

        addLineInArray(lineNo7, arr7);

        // Line 8
        int lineNo8 = 8;
        List<int> arr8 = new List<int>();
        // 0,2 ; 1,2 ; 2,1; 3,0; 4,0
        arr8.Add(2);
        arr8.Add(2);
        arr8.Add(1);
        arr8.Add(0);
        arr8.Add(0);

        addLineInArray(lineNo8, arr8);

        // Line 9
        int lineNo9 = 9;
        // A path may jump over a row between neighbouring columns. Here column 2 is on row 2 and
        // column 3 on row 0, so row 1 is skipped.
        List<int> arr9 = new List<int>();
        // 0,1 ; 1,2 ; 2,2; 3,0; 4,1
        arr9.Add(1);
        arr9.Add(2);
        arr9.Add(2);
        arr9.Add(0);
        arr9.Add(1);

        addLineInArray(lineNo9, arr9);

        // Line 10
        int lineNo10 = 10;
        List<int> arr10 = new List<int>();
        // 0,1 ; 1,0 ; 2,1; 3,2; 4,1
        arr10.Add(1);
        arr10.Add(0);
        arr10.Add(1);
        arr10.Add(2);
        arr10.Add(1);

        addLineInArray(lineNo10, arr10);

        // Line 11
        int lineNo11 = 11;
        List<int> arr11 = new List<int>();
        // 0,0 ; 1,1 ; 2,1; 3,1; 4,0
        arr11.Add(0);
        arr11.Add(1);
        arr11.Add(1);
        arr11.Add(1);
        arr11.Add(0);

        addLineInArray(lineNo11, arr11);

        // Line 12
        int lineNo12 = 12;
        List<int> arr12 = new List<int>();
        // 0,2 ; 1,1 ; 2,1; 3,1; 4,2
        arr12.Add(2);
        arr12.Add(1);
        arr12.Add(1);
        arr12.Add(1);
        arr12.Add(2);

        addLineInArray(lineNo12, arr12);

        // Line 13
        int lineNo13 = 13;
        List<int> arr13 = new List<int>();
        // 0,0 ; 1,1 ; 2,0; 3,1; 4,0
        arr13.Add(0);
        arr13.Add(1);
        arr13.Add(0);
        arr13.Add(1);
        arr13.Add(0);

        addLineInArray(lineNo13, arr13);

        // Line 14
        int lineNo14 = 14;
        List<int> arr14 = new List<int>();
        // 0,2 ; 1,1 ; 2,2; 3,1; 4,2
        arr14.Add(2);
        arr14.Add(1);
        arr14.Add(2);
        arr14.Add(1);
        arr14.Add(2);

        addLineInArray(lineNo14, arr14);

        // Line 15
        int lineNo15 = 15;
        List<int> arr15 = new List<int>();
        // 0,1 ; 1,1 ; 2,0; 3,1; 4,1
        arr15.Add(1);
        arr15.Add(1);
        arr15.Add(0);
        arr15.Add(1);
        arr15.Add(1);

        addLineInArray(lineNo15, arr15);

        // Line 16
        int lineNo16 = 16;
        List<int> arr16 = new List<int>();
        // 0,1 ; 1,1 ; 2,2; 3,1; 4,2
        arr16.Add(1);
        arr16.Add(1);
        arr16.Add(2);
        arr16.Add(1);
        arr16.Add(2);

        addLineInArray(lineNo16, arr16);

        // Line 17
        int lineNo17 = 17;
        List<int> arr17 = new List<int>();
        // 0,0 ; 1,0 ; 2,2; 3,0; 4,0
        arr17.Add(0);
        arr17.Add(0);
        arr17.Add(2);
        arr17.Add(0);
        arr17.Add(0);

        addLineInArray(lineNo17, arr17);

        // Line 18
        int lineNo18 = 18;
        List<int> arr18 = new List<int>();
        // 0,2 ; 1,2 ; 2,0; 3,2; 4,2
        arr18.Add(2);
        arr18.Add(2);
        arr18.Add(0);
        arr18.Add(2);
        arr18.Add(2);

        addLineInArray(lineNo18, arr18);

        // Line 19
        int lineNo19 = 19;
        List<int> arr19 = new List<int>();
        // 0,0 ; 1,2 ; 2,2; 3,2; 4,0
        arr19.Add(0);
        arr19.Add(2);
        arr19.Add(2);
        arr19.Add(2);
        arr19.Add(0);

        addLineInArray(lineNo19, arr19);

        // Line 20
        int lineNo20 = 20;
        List<int> arr20 = new List<int>();
        // 0,2 ; 1,0 ; 2,0; 3,0; 4,2
        arr20.Add(2);
        arr20.Add(0);
        arr20.Add(0);
        arr20.Add(0);
        arr20.Add(2);

        addLineInArray(lineNo20, arr20);

        // Line 21
        int lineNo21 = 21;
        List<int> arr21 = new List<int>();
        // 0,1 ; 1,2 ; 2,0; 3,2; 4,1
        arr21.Add(1);
        arr21.Add(2);
        arr21.Add(0);
        arr21.Add(2);
        arr21.Add(1);

        addLineInArray(lineNo21, arr21);

        // Line 22
        int lineNo22 = 22;
        List<int> arr22 = new List<int>();
        // 0,1 ; 1,0 ; 2,2; 3,0; 4,1
        arr22.Add(1);
        arr22.Add(0);
        arr22.Add(2);
        arr22.Add(0);
        arr22.Add(1);

        addLineInArray(lineNo22, arr22);

        // Line 23
        int lineNo23 = 23;
        List<int> arr23 = new List<int>();
        // 0,0 ; 1,2 ; 2,0; 3,2; 4,0
        arr23.Add(0);
        arr23.Add(2);
        arr23.Add(0);
        arr23.Add(2);
        arr23.Add(0);

        addLineInArray(lineNo23, arr23);

        // Line 24
        int lineNo24 = 24;
        // Last line of this layout. Index 24 fills the final slot of the 25-element array, so a
        // further line would need a larger array above.
        List<int> arr24 = new List<int>();
        // 0,2 ; 1,0 ; 2,2; 3,0; 4,2
        arr24.Add(2);
        arr24.Add(0);
        arr24.Add(2);
        arr24.Add(0);
        arr24.Add(2);

        addLineInArray(lineNo24, arr24);
    }

    private void init4x5()
    {
        // 25 lines

        /*
        - 4 straight lines / horizontal
        - 21 V and zigzag lines

              line1 * * * * *
              line2 * * * * *
              line3 * * * * *
              line4 * * * * *
        */

        lines = new Vector2[25][];

        // 4 straight lines / horizontal

        // Line 0
        int lineNo = 0;
        List<int> arr0 = new List<int>();
        // 0,1 ; 1,1 ; 2,1; 3,1 ; 4,1
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);

        addLineInArray(lineNo, arr0);

        // Line 1
        int lineNo1 = 1;
        List<int> arr1 = new List<int>();
        // 0,2 ; 1,2 ; 2,2; 3,2; 4,2
        arr1.Add(2);
        arr1.Add(2);
        arr1.Add(2);
        arr1.Add(2);
        arr1.Add(2);

        addLineInArray(lineNo1, arr1);

        // Line 2
        int lineNo2 = 2;
        List<int> arr2 = new List<int>();
        // 0,0 ; 1,0 ; 2,0; 3,0; 4,0
        arr2.Add(0);
        arr2.Add(0);
        arr2.Add(0);
        arr2.Add(0);
        arr2.Add(0);

        addLineInArray(lineNo2, arr2);

        // Line 3
        int lineNo3 = 3;
        List<int> arr3 = new List<int>();
        // 0,3 ; 1,3 ; 2,3; 3,3; 4,3
        arr3.Add(3);
        arr3.Add(3);
        arr3.Add(3);
        arr3.Add(3);
        arr3.Add(3);

        addLineInArray(lineNo3, arr3);

        // V and zigzag lines

        // Line 4
        int lineNo4 = 4;
        List<int> arr4 = new List<int>();
        // 0,1 ; 1,2 ; 2,3; 3,2; 4,1
        arr4.Add(1);
        arr4.Add(2);
        arr4.Add(3);
        arr4.Add(2);
        arr4.Add(1);

        addLineInArray(lineNo4, arr4);

        // Line 5
        int lineNo5 = 5;
        List<int> arr5 = new List<int>();
        // 0,2 ; 1,1 ; 2,0; 3,1; 4,2
        arr5.Add(2);
        arr5.Add(1);
        arr5.Add(0);
        arr5.Add(1);
        arr5.Add(2);

        addLineInArray(lineNo5, arr5);

        // Line 6
        int lineNo6 = 6;
        List<int> arr6 = new List<int>();
        // 0,0 ; 1,0 ; 2,1; 3,2; 4,3
        arr6.Add(0);
        arr6.Add(0);
        arr6.Add(1);
        arr6.Add(2);
        arr6.Add(3);

        addLineInArray(lineNo6, arr6);

        // Line 7
        int lineNo7 = 7;
        List<int> arr7 = new List<int>();
        // 0,3 ; 1,3 ; 2,2; 3,1; 4,0
        arr7.Add(3);
        arr7.Add(3);
        arr7.Add(2);
        arr7.Add(1);
        arr7.Add(0);

        addLineInArray(lineNo7, arr7);

        // Line 8
        int lineNo8 = 8;
        List<int> arr8 = new List<int>();
        // 0,1 ; 1,0 ; 2,0; 3,0; 4,1
        arr8.Add(1);
        arr8.Add(0);
        arr8.Add(0);
        arr8.Add(0);
        arr8.Add(1);

        addLineInArray(lineNo8, arr8);

        // Line 9
        int lineNo9 = 9;
        List<int> arr9 = new List<int>();
        // 0,2 ; 1,3 ; 2,3; 3,3; 4,2
        arr9.Add(2);
        arr9.Add(3);
        arr9.Add(3);
        arr9.Add(3);
        arr9.Add(2);

        addLineInArray(lineNo9, arr9);

        // Line 10
        int lineNo10 = 10;
        List<int> arr10 = new List<int>();
        // 0,0 ; 1,1 ; 2,2; 3,3; 4,3
        arr10.Add(0);
        arr10.Add(1);
        arr10.Add(2);
        arr10.Add(3);
        arr10.Add(3);

        addLineInArray(lineNo10, arr10);

        // Line 11
        int lineNo11 = 11;
        List<int> arr11 = new List<int>();
        // 0,3 ; 1,2 ; 2,1; 3,0; 4,0
        arr11.Add(3);
        arr11.Add(2);
        arr11.Add(1);
        arr11.Add(0);
        arr11.Add(0);

        addLineInArray(lineNo11, arr11);

        // Line 12
        int lineNo12 = 12;
        List<int> arr12 = new List<int>();
        // 0,1 ; 1,0 ; 2,1; 3,2; 4,1
        arr12.Add(1);
        arr12.Add(0);
        arr12.Add(1);
        arr12.Add(2);
        arr12.Add(1);

        addLineInArray(lineNo12, arr12);

        // Line 13
        int lineNo13 = 13;
        List<int> arr13 = new List<int>();
        // 0,2 ; 1,3 ; 2,2; 3,1; 4,3
        arr13.Add(2);
        arr13.Add(3);
        arr13.Add(2);
        arr13.Add(1);
        arr13.Add(3);

        addLineInArray(lineNo13, arr13);

        // Line 14
        int lineNo14 = 14;
        List<int> arr14 = new List<int>();
        // 0,0 ; 1,1 ; 2,0; 3,1; 4,0
        arr14.Add(0);
        arr14.Add(1);
        arr14.Add(0);
        arr14.Add(1);
        arr14.Add(0);

        addLineInArray(lineNo14, arr14);

        // Line 15
        int lineNo15 = 15;
        List<int> arr15 = new List<int>();
        // 0,3 ; 1,2 ; 2,3; 3,2; 4,3
        arr15.Add(3);
        arr15.Add(2);
        arr15.Add(3);
        arr15.Add(2);
        arr15.Add(3);

        addLineInArray(lineNo15, arr15);

        // Line 16
        int lineNo16 = 16;
        List<int> arr16 = new List<int>();
        // 0,1 ; 1,2 ; 2,1; 3,0; 4,1
        arr16.Add(1);
        arr16.Add(2);
        arr16.Add(1);
        arr16.Add(0);
        arr16.Add(1);

        addLineInArray(lineNo16, arr16);

        // Line 17
        int lineNo17 = 17;
        List<int> arr17 = new List<int>();
        // 0,2 ; 1,1 ; 2,2; 3,3; 4,2
        arr17.Add(2);
        arr17.Add(1);
        arr17.Add(2);
        arr17.Add(3);
        arr17.Add(2);

        addLineInArray(lineNo17, arr17);

        // Line 18
        int lineNo18 = 18;
        List<int> arr18 = new List<int>();
        // 0,0 ; 1,1 ; 2,1; 3,1; 4,0
        arr18.Add(0);
        arr18.Add(1);
        arr18.Add(1);
        arr18.Add(1);
        arr18.Add(0);

        addLineInArray(lineNo18, arr18);

        // Line 19
        int lineNo19 = 19;
        List<int> arr19 = new List<int>();
        // 0,3 ; 1,2 ; 2,2; 3,2; 4,3
        arr19.Add(3);
        arr19.Add(2);
        arr19.Add(2);
        arr19.Add(2);
        arr19.Add(3);

        addLineInArray(lineNo19, arr19);

        // Line 20
        int lineNo20 = 20;
        List<int> arr20 = new List<int>();
        // 0,1 ; 1,1 ; 2,2; 3,3; 4,3
        arr20.Add(1);
        arr20.Add(1);
        arr20.Add(2);
        arr20.Add(3);
        arr20.Add(3);

        addLineInArray(lineNo20, arr20);

        // Line 21
        int lineNo21 = 21;
        List<int> arr21 = new List<int>();
        // 0,2 ; 1,2 ; 2,1; 3,0; 4,0
        arr21.Add(2);
        arr21.Add(2);
        arr21.Add(1);
        arr21.Add(0);
        arr21.Add(0);

        addLineInArray(lineNo21, arr21);

        // Line 22
        int lineNo22 = 22;
        List<int> arr22 = new List<int>();
        // 0,1 ; 1,1 ; 2,0; 3,1; 4,1
        arr22.Add(1);
        arr22.Add(1);
        arr22.Add(0);
        arr22.Add(1);
        arr22.Add(1);

        addLineInArray(lineNo22, arr22);

        // Line 23
        int lineNo23 = 23;
        List<int> arr23 = new List<int>();
        // 0,2 ; 1,2 ; 2,3; 3,2; 4,2
        arr23.Add(2);
        arr23.Add(2);
        arr23.Add(3);
        arr23.Add(2);
        arr23.Add(2);

        addLineInArray(lineNo23, arr23);

        // Line 24
        int lineNo24 = 24;
        List<int> arr24 = new List<int>();
        // 0,1 ; 1,2 ; 2,2; 3,2; 4,3
        arr24.Add(1);
        arr24.Add(2);
        arr24.Add(2);
        arr24.Add(2);
        arr24.Add(3);

        addLineInArray(lineNo24, arr24);
    }

    /// <summary>
    /// All 27 lists are different and each uses only rows 0 to 2 over three columns. Since 3 × 3 ×
    /// 3 = 27, every possible path across this grid appears exactly once, and no further line could
    /// be added without repeating one.
    /// </summary>
    private void init3x3()
    {
        // 27 lines

        /*
        - 3 straight lines / horizontal
        - 24 V, diagonal and zigzag lines

              line1 * * * 
              line2 * * * 
              line3 * * * 
        */

        lines = new Vector2[27][];

        // 3 straight lines / horizontal

        // Line 0
        int lineNo = 0;
        List<int> arr0 = new List<int>();
        // 0,1 ; 1,1 ; 2,1
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);

        addLineInArray(lineNo, arr0);

        // Line 1
        int lineNo1 = 1;
        List<int> arr1 = new List<int>();
        // 0,0 ; 1,0 ; 2,0
        arr1.Add(0);
        arr1.Add(0);
        arr1.Add(0);

        addLineInArray(lineNo1, arr1);

        // Line 2
        int lineNo2 = 2;
        List<int> arr2 = new List<int>();
        // 0,2 ; 1,2 ; 2,2
        arr2.Add(2);
        arr2.Add(2);
        arr2.Add(2);

        addLineInArray(lineNo2, arr2);

        // V lines

        // Line 3
        int lineNo3 = 3;
        List<int> arr3 = new List<int>();
        // 0,0 ; 1,2 ; 2,0
        arr3.Add(0);
        arr3.Add(2);
        arr3.Add(0);

        addLineInArray(lineNo3, arr3);

        // Line 4
        int lineNo4 = 4;
        List<int> arr4 = new List<int>();
        // 0,2 ; 1,0 ; 2,2
        arr4.Add(2);
        arr4.Add(0);
        arr4.Add(2);

        addLineInArray(lineNo4, arr4);

        // Line 5
        int lineNo5 = 5;
        List<int> arr5 = new List<int>();
        // 0,0 ; 1,1 ; 2,0
        arr5.Add(0);
        arr5.Add(1);
        arr5.Add(0);

        addLineInArray(lineNo5, arr5);

        // Line 6
        int lineNo6 = 6;
        List<int> arr6 = new List<int>();
        // 0,2 ; 1,1 ; 2,2
        arr6.Add(2);
        arr6.Add(1);
        arr6.Add(2);

        addLineInArray(lineNo6, arr6);

        // Diagonal and zigzag lines

        // Line 7
        int lineNo7 = 7;
        List<int> arr7 = new List<int>();
        // 0,0 ; 1,1 ; 2,2
        arr7.Add(0);
        arr7.Add(1);
        arr7.Add(2);

        addLineInArray(lineNo7, arr7);

        // Line 8
        int lineNo8 = 8;
        List<int> arr8 = new List<int>();
        // 0,2 ; 1,1 ; 2,0
        arr8.Add(2);
        arr8.Add(1);
        arr8.Add(0);

        addLineInArray(lineNo8, arr8);

        // Line 9
        int lineNo9 = 9;
        List<int> arr9 = new List<int>();
        // 0,0 ; 1,1 ; 2,1
        arr9.Add(0);
        arr9.Add(1);
        arr9.Add(1);

        addLineInArray(lineNo9, arr9);

        //  10
        int lineNo10 = 10;
        List<int> arr10 = new List<int>();
        // 0,2 ; 1,1 ; 2,1
        arr10.Add(2);
        arr10.Add(1);
        arr10.Add(1);

        addLineInArray(lineNo10, arr10);

        //  11
        int lineNo11 = 11;
        List<int> arr11 = new List<int>();
        // 0,1 ; 1,1 ; 2,0
        arr11.Add(1);
        arr11.Add(1);
        arr11.Add(0);

        addLineInArray(lineNo11, arr11);

        //  12
        int lineNo12 = 12;
        List<int> arr12 = new List<int>();
        // 0,1 ; 1,1 ; 2,2
        arr12.Add(1);
        arr12.Add(1);
        arr12.Add(2);

        addLineInArray(lineNo12, arr12);

        //  13
        int lineNo13 = 13;
        List<int> arr13 = new List<int>();
        // 0,0 ; 1,0 ; 2,1
        arr13.Add(0);
        arr13.Add(0);
        arr13.Add(1);

        addLineInArray(lineNo13, arr13);

        //  14
        int lineNo14 = 14;
        List<int> arr14 = new List<int>();
        // 0,0 ; 1,0 ; 2,2
        arr14.Add(0);
        arr14.Add(0);
        arr14.Add(2);

        addLineInArray(lineNo14, arr14);

        //  15
        int lineNo15 = 15;
        List<int> arr15 = new List<int>();
        // 0,2 ; 1,2 ; 2,1
        arr15.Add(2);
        arr15.Add(2);
        arr15.Add(1);

        addLineInArray(lineNo15, arr15);

        //  16
        int lineNo16 = 16;
        List<int> arr16 = new List<int>();
        // 0,2 ; 1,2 ; 2,0
        arr16.Add(2);
        arr16.Add(2);
        arr16.Add(0);

        addLineInArray(lineNo16, arr16);

        //  17
        int lineNo17 = 17;
        List<int> arr17 = new List<int>();
        // 0,0 ; 1,2 ; 2,2
        arr17.Add(0);
        arr17.Add(2);
        arr17.Add(2);

        addLineInArray(lineNo17, arr17);

        //  18
        int lineNo18 = 18;
        List<int> arr18 = new List<int>();
        // 0,2 ; 1,0 ; 2,0
        arr18.Add(2);
        arr18.Add(0);
        arr18.Add(0);

        addLineInArray(lineNo18, arr18);

        //  19
        int lineNo19 = 19;
        List<int> arr19 = new List<int>();
        // 0,0 ; 1,2 ; 2,1
        arr19.Add(0);
        arr19.Add(2);
        arr19.Add(1);

        addLineInArray(lineNo19, arr19);

        //  20
        int lineNo20 = 20;
        List<int> arr20 = new List<int>();
        // 0,2 ; 1,0 ; 2,1
        arr20.Add(2);
        arr20.Add(0);
        arr20.Add(1);

        addLineInArray(lineNo20, arr20);

        //  21
        int lineNo21 = 21;
        List<int> arr21 = new List<int>();
        // 0,1 ; 1,0 ; 2,0
        arr21.Add(1);
        arr21.Add(0);
        arr21.Add(0);

        addLineInArray(lineNo21, arr21);

        //  22
        int lineNo22 = 22;
        List<int> arr22 = new List<int>();
        // 0,1 ; 1,2 ; 2,2
        arr22.Add(1);
        arr22.Add(2);
        arr22.Add(2);

        addLineInArray(lineNo22, arr22);

        //  23
        int lineNo23 = 23;
        List<int> arr23 = new List<int>();
        // 0,1 ; 1,0 ; 2,1
        arr23.Add(1);
        arr23.Add(0);
        arr23.Add(1);

        addLineInArray(lineNo23, arr23);

        //  24
        int lineNo24 = 24;
        List<int> arr24 = new List<int>();
        // 0,1 ; 1,2 ; 2,1
        arr24.Add(1);
        arr24.Add(2);
        arr24.Add(1);

        addLineInArray(lineNo24, arr24);

        //  25
        int lineNo25 = 25;
        List<int> arr25 = new List<int>();
        // 0,1 ; 1,0 ; 2,2
        arr25.Add(1);
        arr25.Add(0);
        arr25.Add(2);

        addLineInArray(lineNo25, arr25);

        //  26
        int lineNo26 = 26;
        List<int> arr26 = new List<int>();
        // 0,1 ; 1,2 ; 2,0
        arr26.Add(1);
        arr26.Add(2);
        arr26.Add(0);

        addLineInArray(lineNo26, arr26);
    }

    /// <summary>
    /// Reels hold 4, 4, 4, 3 and 2 rows, so column 3 allows rows 0 to 2 and column 4 allows rows 0
    /// and 1. All 25 lists below stay inside these limits. Nothing checks them at runtime; they
    /// hold only because of the values written here.
    /// </summary>
    private void init4x4x4x3x2()
    {
        // 25 lines

        /*
        - reels of 4, 4, 4, 3 and 2 rows

              line1 * * * * *
              line2 * * * * *
              line3 * * * *
              line4 * * *
        */

        lines = new Vector2[25][];

        // Line 0
        int lineNo = 0;
        List<int> arr0 = new List<int>();
        // 0,1 ; 1,1 ; 2,1; 3,1 ; 4,0
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(1);
        arr0.Add(0);

        addLineInArray(lineNo, arr0);

        // Line 1
        int lineNo1 = 1;
        List<int> arr1 = new List<int>();
        // 0,2 ; 1,2 ; 2,2; 3,1; 4,1
        arr1.Add(2);
        arr1.Add(2);
        arr1.Add(2);
        arr1.Add(1);
        arr1.Add(1);

        addLineInArray(lineNo1, arr1);

        // Line 2
        int lineNo2 = 2;
        List<int> arr2 = new List<int>();
        // 0,0 ; 1,0 ; 2,0; 3,0; 4,0
        arr2.Add(0);
        arr2.Add(0);
        arr2.Add(0);
        arr2.Add(0);
        arr2.Add(0);

        addLineInArray(lineNo2, arr2);

        // Line 3
        int lineNo3 = 3;
        List<int> arr3 = new List<int>();
        // 0,3 ; 1,3 ; 2,3; 3,2; 4,1
        arr3.Add(3);
        arr3.Add(3);
        arr3.Add(3);
        arr3.Add(2);
        arr3.Add(1);

        addLineInArray(lineNo3, arr3);

        // Line 4
        int lineNo4 = 4;
        List<int> arr4 = new List<int>();
        // 0,1 ; 1,2 ; 2,3; 3,2; 4,1
        arr4.Add(1);
        arr4.Add(2);
        arr4.Add(3);
        arr4.Add(2);
        arr4.Add(1);

        addLineInArray(lineNo4, arr4);

        // Line 5
        int lineNo5 = 5;
        List<int> arr5 = new List<int>();
        // 0,2 ; 1,1 ; 2,0; 3,0; 4,0
        arr5.Add(2);
        arr5.Add(1);
        arr5.Add(0);
        arr5.Add(0);
        arr5.Add(0);

        addLineInArray(lineNo5, arr5);

        // Line 6
        int lineNo6 = 6;
        List<int> arr6 = new List<int>();
        // 0,0 ; 1,0 ; 2,1; 3,1; 4,1
        arr6.Add(0);
        arr6.Add(0);
        arr6.Add(1);
        arr6.Add(1);
        arr6.Add(1);

        addLineInArray(lineNo6, arr6);

        // Line 7
        int lineNo7 = 7;
        List<int> arr7 = new List<int>();
        // 0,3 ; 1,3 ; 2,2; 3,1; 4,0
        arr7.Add(3);
        arr7.Add(3);
        arr7.Add(2);
        arr7.Add(1);
        arr7.Add(0);

        addLineInArray(lineNo7, arr7);

        // Line 8
        int lineNo8 = 8;
        List<int> arr8 = new List<int>();
        // 0,1 ; 1,0 ; 2,0; 3,0; 4,0
        arr8.Add(1);
        arr8.Add(0);
        arr8.Add(0);
        arr8.Add(0);
        arr8.Add(0);

        addLineInArray(lineNo8, arr8);

        // Line 9
        int lineNo9 = 9;
        List<int> arr9 = new List<int>();
        // 0,2 ; 1,3 ; 2,3; 3,2; 4,1
        arr9.Add(2);
        arr9.Add(3);
        arr9.Add(3);
        arr9.Add(2);
        arr9.Add(1);

        addLineInArray(lineNo9, arr9);

        // Line 10
        int lineNo10 = 10;
        List<int> arr10 = new List<int>();
        // 0,0 ; 1,1 ; 2,2; 3,2; 4,1
        arr10.Add(0);
        arr10.Add(1);
        arr10.Add(2);
        arr10.Add(2);
        arr10.Add(1);

        addLineInArray(lineNo10, arr10);

        // Line 11
        int lineNo11 = 11;
        List<int> arr11 = new List<int>();
        // 0,3 ; 1,2 ; 2,1; 3,0; 4,0
        arr11.Add(3);
        arr11.Add(2);
        arr11.Add(1);
        arr11.Add(0);
        arr11.Add(0);

        addLineInArray(lineNo11, arr11);

        // Line 12
        int lineNo12 = 12;
        List<int> arr12 = new List<int>();
        // 0,1 ; 1,0 ; 2,1; 3,2; 4,1
        arr12.Add(1);
        arr12.Add(0);
        arr12.Add(1);
        arr12.Add(2);
        arr12.Add(1);

        addLineInArray(lineNo12, arr12);

        // Line 13
        int lineNo13 = 13;
        List<int> arr13 = new List<int>();
        // 0,2 ; 1,3 ; 2,2; 3,0; 4,0
        arr13.Add(2);
        arr13.Add(3);
        arr13.Add(2);
        arr13.Add(0);
        arr13.Add(0);

        addLineInArray(lineNo13, arr13);

        // Line 14
        int lineNo14 = 14;
        List<int> arr14 = new List<int>();
        // 0,0 ; 1,1 ; 2,0; 3,0; 4,0
        arr14.Add(0);
        arr14.Add(1);
        arr14.Add(0);
        arr14.Add(0);
        arr14.Add(0);

        addLineInArray(lineNo14, arr14);

        // Line 15
        int lineNo15 = 15;
        List<int> arr15 = new List<int>();
        // 0,3 ; 1,2 ; 2,3; 3,2; 4,1
        arr15.Add(3);
        arr15.Add(2);
        arr15.Add(3);
        arr15.Add(2);
        arr15.Add(1);

        addLineInArray(lineNo15, arr15);

        // Line 16
        int lineNo16 = 16;
        List<int> arr16 = new List<int>();
        // 0,1 ; 1,2 ; 2,1; 3,0; 4,0
        arr16.Add(1);
        arr16.Add(2);
        arr16.Add(1);
        arr16.Add(0);
        arr16.Add(0);

        addLineInArray(lineNo16, arr16);

        // Line 17
        int lineNo17 = 17;
        List<int> arr17 = new List<int>();
        // 0,2 ; 1,1 ; 2,2; 3,2; 4,1
        arr17.Add(2);
        arr17.Add(1);
        arr17.Add(2);
        arr17.Add(2);
        arr17.Add(1);

        addLineInArray(lineNo17, arr17);

        // Line 18
        int lineNo18 = 18;
        List<int> arr18 = new List<int>();
        // 0,0 ; 1,1 ; 2,1; 3,1; 4,0
        arr18.Add(0);
        arr18.Add(1);
        arr18.Add(1);
        arr18.Add(1);
        arr18.Add(0);

        addLineInArray(lineNo18, arr18);

        // Line 19
        int lineNo19 = 19;
        List<int> arr19 = new List<int>();
        // 0,3 ; 1,2 ; 2,2; 3,1; 4,1
        arr19.Add(3);
        arr19.Add(2);
        arr19.Add(2);
        arr19.Add(1);
        arr19.Add(1);

        addLineInArray(lineNo19, arr19);

        // Line 20
        int lineNo20 = 20;
        List<int> arr20 = new List<int>();
        // 0,1 ; 1,1 ; 2,2; 3,2; 4,1
        arr20.Add(1);
        arr20.Add(1);
        arr20.Add(2);
        arr20.Add(2);
        arr20.Add(1);

        addLineInArray(lineNo20, arr20);

        // Line 21
        int lineNo21 = 21;
        List<int> arr21 = new List<int>();
        // 0,2 ; 1,2 ; 2,1; 3,0; 4,0
        arr21.Add(2);
        arr21.Add(2);
        arr21.Add(1);
        arr21.Add(0);
        arr21.Add(0);

        addLineInArray(lineNo21, arr21);

        // Line 22
        int lineNo22 = 22;
        List<int> arr22 = new List<int>();
        // 0,1 ; 1,1 ; 2,0; 3,0; 4,0
        arr22.Add(1);
        arr22.Add(1);
        arr22.Add(0);
        arr22.Add(0);
        arr22.Add(0);

        addLineInArray(lineNo22, arr22);

        // Line 23
        int lineNo23 = 23;
        List<int> arr23 = new List<int>();
        // 0,2 ; 1,2 ; 2,3; 3,2; 4,1
        arr23.Add(2);
        arr23.Add(2);
        arr23.Add(3);
        arr23.Add(2);
        arr23.Add(1);

        addLineInArray(lineNo23, arr23);

        // Line 24
        int lineNo24 = 24;
        List<int> arr24 = new List<int>();
        // 0,1 ; 1,2 ; 2,1; 3,1; 4,0
        arr24.Add(1);
        arr24.Add(2);
        arr24.Add(1);
        arr24.Add(1);
        arr24.Add(0);

        addLineInArray(lineNo24, arr24);
    }

    /// <summary>
    /// Turns a list of rows into points, where entry i becomes (i, points[i]). The x values are
    /// always 0, 1, 2 and so on, in list order. For example, the list 0,1,2,1,0 gives (0,0), (1,1),
    /// (2,2), (3,1), (4,0). The array is as long as the list, so an empty list gives an empty line.
    /// Calling again with the same lineNo replaces the earlier path. lineNo must be below
    /// lines.Length, or the assignment throws. Row values are not checked against the grid.
    /// </summary>
    private void addLineInArray(int lineNo, List<int> points)
    {
        lines[lineNo] = new Vector2[points.Count];
        // Create vectors
        for (int i = 0; i < points.Count; i++)
        {
            // Both ints become float fields of the Vector2, but they stay whole numbers because
            // they are a column index and a row index.
            lines[lineNo][i] = new Vector2(i, points[i]);
        }
    }

    /// <summary>
    /// Maps 0–255 channel values onto Unity's 0–1 float range. For example, (255, 150, 0) becomes
    /// (1, about 0.588, 0). Dividing by the float 255f keeps the fractions; integer division by 255
    /// would turn every value below 255 into 0. Alpha is always 1, so every line color is opaque.
    /// Inputs outside 0–255 are not clamped here.
    /// </summary>
    private Color generateColor(int r, int g, int b)
    {
        return new Color{ r = r / 255f, g = g / 255f, b = b / 255f, a = 1 };
    }
}
