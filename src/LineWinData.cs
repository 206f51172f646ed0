using UnityEngine;
using System.Collections.Generic;

public class LineWinData {
    //The total value of the line win
    int _winAmount;
    /// <summary>
    /// Setters are private, so these values stay as the constructor set them.
    /// </summary>
    public int winAmount {
        get { return _winAmount; }
        private set { _winAmount = value; }
    }

    //The winning line index from (0 - total paylines)
    int _winningLine;
    public int winningLine {
        get { return _winningLine; }
        private set { _winningLine = value; }
    }

    //The type of symbol that got the win
    OddsData.SYMBOLS _symbolType;
    public OddsData.SYMBOLS symbolType {
        get { return _symbolType; }
        private set { _symbolType = value; }
    }

    //The list of symbols from left to right that resulted in the winning line
    List<Vector2> _winningSymbols;
    public List<Vector2> winningSymbols {
        get { return _winningSymbols; }
        private set { _winningSymbols = value; }
    }

    /// <summary>
    /// Keeps the caller's list itself rather than a copy, so later edits to that list show up in
    /// winningSymbols.
    /// </summary>
    public LineWinData(int winningLine, List<Vector2> winningSymbols, int winAmount, OddsData.SYMBOLS symbolType) {
        this.symbolType = symbolType;
        this.winAmount = winAmount;
        this.winningLine = winningLine;
        this.winningSymbols = winningSymbols;
    }
}
