/*
 * Holds a spin's symbol grid in two forms: the actual grid used for payouts and the visual grid,
 * each as a SymbolsArray that keeps identifier strings and their integer symbol types side by
 * side. Grids are indexed [column][row]. Every setter builds a new SymbolsArray through the
 * HeightConfiguration given to the constructor, which resolves each identifier to a symbol type,
 * so that configuration must know every identifier passed in. The type and identifier getters read
 * from those arrays and throw if the matching setter has not run yet.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia {
    /// <summary>
    /// Result set.
    /// </summary>
    public class ResultSet {

        /// <summary>
        /// Resolves identifiers to symbol types and types to default identifiers; the same instance
        /// is shared with every SymbolsArray built here and with every clone.
        /// </summary>
        HeightConfiguration symbolsConfiguration;

        /// <summary>
        /// Grid used for win evaluation; null until setActualSymbols or one of the combined setters
        /// runs.
        /// </summary>
        SymbolsArray _actual;
        /// <summary>
        /// Display grid; it matches the actual grid only when set through a combined setter or with
        /// the same input.
        /// </summary>
        SymbolsArray _visual;
        
        string[][] _symbolStrip;
        public string[][] symbolStrip {
            get { return _symbolStrip; }
            private set { _symbolStrip = value; }
        }
        
        int _sackWinAmountBeforeMult;
        public int flyingSackWinAmountBeforeMult {
            get { return _sackWinAmountBeforeMult; }
            set { _sackWinAmountBeforeMult = value; }
        }

        /// <summary>
        /// The symbol strip used in the spin.
        /// </summary>
        /// <param name="symbolStrip">Symbol strip.</param>
        public void setSymbolStrip (string[][] symbolStrip)
        {
            // Stores the reference as given, so later changes to the caller's arrays show up here.
            this.symbolStrip = symbolStrip;
        }

        public SymbolsArray actualSymbolsArray
        {
            get { return _actual; }
            private set { _actual = value; }
        }
        
        public SymbolsArray visualSymbolsArray
        {
            get { return _visual; }
            private set { _visual = value; }
        }


        public int[][] actualSymbols
        {
            // Throws NullReferenceException when no actual grid has been set yet; the same holds
            // for the other three grid getters.
            get { return actualSymbolsArray.symbolTypes; }
        }
        
        public string[][] actualSymbolsItemIds
        {
            get { return actualSymbolsArray.identifiers; }
        }
        
        public int[][] visualSymbols
        {
            get { return visualSymbolsArray.symbolTypes; }
        }
        
        public string[][] visualSymbolsItemIds
        {
            get { return visualSymbolsArray.identifiers; }
        }

        /// <summary>
        /// Sets the actual symbols.
        /// </summary>
        /// <param name="symbols">Symbols.</param>
        public void setActualSymbols(string[][] symbols)
        {
            // Each call replaces the whole array; the identifiers are kept by reference and their
            // types are resolved once, here.
            this.actualSymbolsArray = new SymbolsArray(symbols, this.symbolsConfiguration);
        }
        
        /// <summary>
        /// Sets the visual symbols.
        /// </summary>
        /// <param name="symbols">Symbols.</param>
        public void setVisualSymbols(string[][] symbols)
        {
            this.visualSymbolsArray = new SymbolsArray(symbols, this.symbolsConfiguration);
        }
        
        
        /// <summary>
        /// Sets the actual and visible symbols.
        /// </summary>
        /// <param name="symbols">Symbols.</param>
        public void setActualAndVisibleSymbols(string[][] symbols)
        {
            // Both arrays keep the same identifier arrays, but each resolves its own symbol type
            // arrays.
            setActualSymbols(symbols);
            setVisualSymbols(symbols);
        }
        
        /// <summary>
        /// Sets the actual and visual symbols from a matrix of symbols dimensions.
        /// </summary>
        /// <param name="symbols">Symbols to be seeded as actual and visual.</param>
        public void setActualAndVisualBySymbolTypes(int[][] symbols)
        {
            // Types are converted to identifiers first because SymbolsArray only accepts
            // identifiers; the stored types then come from resolving those identifiers again, not
            // from the input. Each column keeps its input length, so reels of different heights
            // keep their shape.
            string[][] symbolIds = new string[symbols.Length][];
            for(int col = 0; col < symbols.Length; col++)
            {
                symbolIds[col] = new string[symbols[col].Length];
                for(int row = 0; row < symbols[col].Length; row++)
                {
                    symbolIds[col][row] = this.symbolsConfiguration.getDefaultIdentifierForType((OddsData.SYMBOLS)(symbols[col][row]));
                }
            }
            // The same identifier array goes to both setters, so actual and visual share
            // identifiers.
            this.setActualSymbols(symbolIds);
            this.setVisualSymbols(symbolIds);
        }

        /// <summary>
        /// Copies a jagged int array column by column by boxing values into ArrayLists; the result
        /// has the same shape and values as the input.
        /// </summary>
        int[][] getConvertedSymbols(int[][] symbols){
            ArrayList convertedColumns = new ArrayList();
            for(int i = 0; i < symbols.Length; i++){
                ArrayList convertedColumn = new ArrayList();
                for(int j = 0; j < symbols[i].Length; j++){
                    convertedColumn.Add(symbols[i][j]);
                }
                convertedColumns.Add(convertedColumn.ToArray(typeof(int)));
            }
            return (int[][])convertedColumns.ToArray(typeof(int[]));
        }
        
        /// <summary>
        /// Clone this result set.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public ResultSet Clone()
        {
            // The clone shares the configuration, the symbol strip and the identifier arrays by
            // reference; only the symbol type arrays are rebuilt, so changing an identifier
            // element changes both instances.
            ResultSet resultSet = new ResultSet(symbolsConfiguration);
            resultSet.flyingSackWinAmountBeforeMult = flyingSackWinAmountBeforeMult;
            resultSet.setSymbolStrip(symbolStrip);
            resultSet.setActualSymbols(actualSymbolsItemIds);
            resultSet.setVisualSymbols(visualSymbolsItemIds);
            
            return resultSet;
        }

        /// <summary>
        /// Overriden ToString.
        /// </summary>
        /// <returns> returns a formatted string.</returns>
        public override string ToString ()
        {
            string toReturnString = string.Empty;
            // Columns are walked in the outer loop, so each output line is one column, and every
            // identifier is preceded by a comma: a column of A and B gives ",A,B" followed by a
            // newline.
            for (int i = 0; i <  actualSymbolsItemIds.Length; i++) {
                for (int j = 0; j < actualSymbolsItemIds[i].Length; j++) {
                    toReturnString = toReturnString+ "," + actualSymbolsItemIds[i][j] ;
                }
                toReturnString += "\n";
            }
            return toReturnString;
        }

        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MelriRia.ResultSet"/> class.
        /// </summary>
        public ResultSet(HeightConfiguration symbolsConfiguration)
        {
            this.symbolsConfiguration = symbolsConfiguration;
            this.flyingSackWinAmountBeforeMult = 0;
        }

        #endregion
    }

    /// <summary>
    /// Pairs a grid of identifier strings with the integer symbol types the configuration assigns
    /// to them; both grids are indexed [column][row] and have the same shape.
    /// </summary>
    public class SymbolsArray
    {
        string[][] _identifiers;
        public string[][] identifiers
        {
            get { return _identifiers; }
            private set { _identifiers = value; }
        }
        
        int[][] _symbolTypes;
        public int[][] symbolTypes
        {
            get { return _symbolTypes; }
            private set { _symbolTypes = value; }
        }
        
        public SymbolsArray(string[][] identifiers, HeightConfiguration symbolConfiguration) 
        {
            // Kept by reference, not copied.
            this.identifiers = identifiers;
            
            this.symbolTypes = new int[identifiers.Length][];
            
            for (int column = 0; column < identifiers.Length; column++) 
            {
                this.symbolTypes[column] = new int[identifiers[column].Length];
                for (int row = 0; row < identifiers[column].Length; row++) 
                {
                    // Each cell is looked up separately; an identifier the configuration does not
                    // know logs an error naming it before the type is read.
                    SymbolDimensions  symbolDimensions = symbolConfiguration.getSymbolDimensionByItemId(identifiers[column][row]);
                    if(symbolDimensions == null)
                    {
                        Debug.LogError("could not find dimension for:"+identifiers[column][row]);
                    }
                    // The stored type is the dimension's symbolIdentifier cast to int, which is
                    // what ResultSet's type getters return.
                    symbolTypes[column][row] = (int)symbolDimensions.symbolIdentifier;
                }
            }
            
        }
    }
}
