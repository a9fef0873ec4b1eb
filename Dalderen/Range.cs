using System;
using System.Data;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

namespace Dalderen
{
    /// <summary>
    /// Represents a group of dies and their properties such as die coordinates, bin codes, and range boundaries.
    /// </summary>
    public class Range : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private short X_StartPri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private short X_EndPri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private short Y_StartPri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private short Y_EndPri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Die> DieListPri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<String> DieCoordListPri;

        /// <summary>
        /// Initializes a new instance of the Range class.
        /// </summary>
        public Range()
        {
            // Both lists must exist before AddDie, because AddDie reads and appends to them.
            DieList     = new List<Die>();
            DieCoordList= new List<String>();
        }

        /// <summary>
        /// Gets or sets the X coordinate of the first die.
        /// </summary>
        public Int16 X_Start
        {
            get { return X_StartPri; }
            set { X_StartPri = value; }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the last die.
        /// </summary>
        public Int16 X_End
        {
            get { return X_EndPri; }
            set { X_EndPri = value; }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the first die.
        /// </summary>
        public Int16 Y_Start
        {
            get { return Y_StartPri; }
            set { Y_StartPri = value; }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the last die.
        /// </summary>
        public Int16 Y_End
        {
            get { return Y_EndPri; }
            set { Y_EndPri = value; }
        }

        /// <summary>
        /// Gets or sets the list of dies included in this range.
        /// </summary>
        public List<Die> DieList
        {
            get { return DieListPri; }
            set { DieListPri = value; }
        }

        /// <summary>
        /// Gets or sets the list of die coordinates included in DieList.
        /// </summary>
        public List<String> DieCoordList
        {
            get { return DieCoordListPri; }
            set { DieCoordListPri = value; }
        }

        /// <summary>
        /// Returns the number of dies included in this range.
        /// </summary>
        public int Count
        {
            get { return DieList.Count; }
        }

        //-----------------------------------------------------------------------
        private bool GetConnectionStatus(int RowIndex, int ColumnIndex, AdjacentDirections Direction, WaferMapData CurrMap)
        {
            // The cell at [RowIndex][ColumnIndex] holds no die. The area is open to the outside of
            // the wafer when no die follows it in the same direction up to the edge of the array.
            int RowStep = Direction == AdjacentDirections.Top ? -1 : (Direction == AdjacentDirections.Bottom ? 1 : 0);
            int ColumnStep = Direction == AdjacentDirections.Left ? -1 : (Direction == AdjacentDirections.Right ? 1 : 0);
            for (; RowIndex >= 0 && RowIndex < CurrMap.MapTable.Rows.Count && ColumnIndex >= 0 && ColumnIndex < CurrMap.MapTable.Columns.Count; RowIndex += RowStep, ColumnIndex += ColumnStep)
            {
                if (CurrMap.MapTable.Rows[RowIndex][ColumnIndex] != DBNull.Value)
                    return false;
            }
            return true;
        }

        //-----------------------------------------------------------------------
        private Range SearchFailAreaStep1(short X, short Y, AdjacentTypes AdjacentType, short MinXCoord, short MaxXCoord, short MinYCoord, short MaxYCoord, List<String> BlockCoordList, List<String> BlockAreaList, WaferMapData CurrMap, ref bool IsInclusion)
        {
            Range ret = new Range();

            //search the die be connected with the die by direction of AdjacentType
            #region =====Search for die Connect by Line=====
            if (AdjacentType == AdjacentTypes.Border)
            {
                bool bConditionMeet = false;

                #region =====Check die Be Connected on Left=====
                //Check die Be Connect on Left Border
                if (X > MinXCoord)
                {
                    // Table cells are indexed as [Y - MinYCoord][X - MinXCoord]. DBNull means
                    // there is no die at that position. The same mapping is used for every
                    // neighbour below.
                    if (CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = (X - 1) + "__" + Y;

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            // Neighbours are added only when their bin is in PassBinList and their
                            // coordinate is not blocked. They are created with 'P'.
                            Die TempDie = new Die((Int16)(X - 1), Y, TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);                                       //Append the Die to DieList
                        }
                    }
                    else
                    {
                        //Check Connection Status if the die is on array range or not
                        bConditionMeet = GetConnectionStatus(Y - CurrMap.MinYCoord, X - 1 - CurrMap.MinXCoord, AdjacentDirections.Left, CurrMap);
                    }
                }
                #endregion
                #region =====Check die Be Connected on Top=====
                //Check die be Connect on Top Border
                if (Y > MinYCoord)
                {
                    if (CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = X + "__" + (Y - 1);

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die(X, (Int16)(Y - 1), TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }
                    else
                    {
                        //Check Connection Status if the die is on array range or not
                        bConditionMeet = GetConnectionStatus(Y - 1 - CurrMap.MinYCoord, X - CurrMap.MinXCoord, AdjacentDirections.Top, CurrMap);
                    }
                }
                #endregion
                #region =====Check die Be Connected on Right=====
                //Check Die Be Connect on Right Border
                if (X < MaxXCoord)
                {
                    if (CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = (X + 1) + "__" + Y;

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die((Int16)(X + 1), Y, TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }
                    else
                    {
                        //Check Connection Status if the die is on array range or not
                        bConditionMeet = GetConnectionStatus(Y - CurrMap.MinYCoord, X + 1 - CurrMap.MinXCoord, AdjacentDirections.Right, CurrMap);
                    }
                }
                #endregion
                #region =====Check die Be Connected on Bottom=====
                //Check Die Be Connect on Bottom Border
                if (Y < MaxYCoord)
                {
                    if (CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = X + "__" + (Y + 1);

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die(X, (Int16)(Y + 1), TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }
                    else
                    {
                        //Check Connection Status if the die is on array range or not
                        bConditionMeet = GetConnectionStatus(Y + 1 - CurrMap.MinYCoord, X - CurrMap.MinXCoord, AdjacentDirections.Bottom, CurrMap);
                    }
                }
                #endregion

                // When the flag is set, every neighbour found in this call is discarded and an
                // empty range is returned.
                if (bConditionMeet == true)
                    ret = new Range();

                // Reports the flag to the caller, which uses it to reject the whole region.
                IsInclusion = bConditionMeet;
            }
            else if (AdjacentType == AdjacentTypes.Both)
            {
                #region =====Check die Be Connected on Left=====
                //Check die Be Connect on Left Border
                if (X > MinXCoord)
                {
                    //Get Bin Value of Adjacent Direction Die
                    if (CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = (X - 1) + "__" + Y;

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die((Int16)(X - 1), Y, TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }

                    //Check Die Be Connect on Top-Left
                    if (Y < MinYCoord)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        if (CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                        {
                            UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord];

                            //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                            //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                            String CoordStr = (X - 1) + "__" + (Y - 1);

                            //Check Die if in Pass Bin List or not
							if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                            {
                                Die TempDie = new Die((Int16)(X - 1), (Int16)(Y - 1), TempBin, 'P');    //Create a New Die
                                ret.AddDie(TempDie);       //Append the Die to DieList
                            }
                        }
                    }
                }
                #endregion

                #region =====Check die Be Connected on Top=====
                //Check die be Connect on Top Border
                if (Y > MinYCoord)
                {
                    //Get Bin Value of Adjacent Direction Die
                    if (CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = X + "__" + (Y - 1);

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die(X, (Int16)(Y - 1), TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }

                    //Check Die Be Connect on Top-Right
                    if (X < MaxXCoord)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        if (CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                        {
                            UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - 1 - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord];

                            //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                            //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                            String CoordStr = (X + 1) + "__" + (Y - 1);

                            //Check Die if in Pass Bin List or not
							if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                            {
                                Die TempDie = new Die((Int16)(X + 1), (Int16)(Y - 1), TempBin, 'P');    //Create a New Die
                                ret.AddDie(TempDie);       //Append the Die to DieList
                            }
                        }
                    }
                }
                #endregion

                #region =====Check die Be Connected on Right=====
                //Check Die Be Connect on Right Border
                if (X < MaxXCoord)
                {

                    //Get Bin Value of Adjacent Direction Die
                    if (CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = (X + 1) + "__" + Y;

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die((Int16)(X + 1), Y, TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }

                    //Check Die Be Connect on Bottom-Right
                    if (Y < MaxYCoord)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        if (CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                        {
                            UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X + 1 - CurrMap.MinXCoord];

                            //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                            //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                            String CoordStr = (X + 1) + "__" + (Y + 1);

                            //Check Die if in Pass Bin List or not
							if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                            {
                                Die TempDie = new Die((Int16)(X + 1), (Int16)(Y + 1), TempBin, 'P');    //Create a New Die
                                ret.AddDie(TempDie);       //Append the Die to DieList
                            }
                        }
                    }
                }
                #endregion

                #region =====Check die Be Connected on Bottom=====
                //Check Die Be Connect on Bottom Border
                if (Y < MaxYCoord)
                {
                    //Get Bin Value of Adjacent Direction Die
                    if (CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord] != DBNull.Value)
                    {
                        UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X - CurrMap.MinXCoord];

                        //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                        //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                        String CoordStr = X + "__" + (Y + 1);

                        //Check Die if in Pass Bin List or not
						if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                        {
                            Die TempDie = new Die(X, (Int16)(Y + 1), TempBin, 'P');    //Create a New Die
                            ret.AddDie(TempDie);       //Append the Die to DieList
                        }
                    }

                    //Check Die Be Connect on Bottom-Left
                    if (X > MinXCoord)
                    {
                        //Get Bin Value of Adjacent Direction Die
                        if (CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                        {
                            UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[Y + 1 - CurrMap.MinYCoord][X - 1 - CurrMap.MinXCoord];

                            //If this die is already in BlockCoordList, it would be treated as an invalid one and would not be appended to DieList.
                            //This could avoid the problem that the method would enter into recursion forever because of detecting same die.
                            String CoordStr = (X - 1) + "__" + (Y + 1);

                            //Check Die if in Pass Bin List or not
							if(CurrMap.PassBinList.Contains(TempBin) && (BlockCoordList.Count == 0 || !BlockCoordList.Contains(CoordStr)))
                            {
                                Die TempDie = new Die((Int16)(X - 1), (Int16)(Y + 1), TempBin, 'P');    //Create a New Die
                                ret.AddDie(TempDie);       //Append the Die to DieList
                            }
                        }
                    }
                }
                #endregion

                // The Both case never raises the inclusion flag.
                IsInclusion = false;
            }
            #endregion
            
            return ret;
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Appends a die to this range. If UpdateBoundry is set to false, you must call UpdateCoordinateMargin() after appending all the intended dies.
        /// </summary>
        /// <param name="die">The die to append. A die whose coordinates are already in the range is ignored.</param>
        /// <param name="UpdateBoundry">Indicates whether the boundry (minimum and maximum coordinates of dies) should be updated after appending the specified die or not. Default is true.</param>
        public void AddDie(Die die, Boolean UpdateBoundry = true)
        {
            //Step1 => Combine Die info as a string to check if own the same info
            //Step2 => Check the Die include in the DieList or not by Step 1
            //Step3 => Update the X_Start, X_End, Y_Start, Y_End and add die to DieList

            //Step1 - Combine Die info as a string to check if own the same info
            String DieStr = die.X + "__" + die.Y;

            //Step2 - Check the Die include in the DieList or not by Step 1
            if (!DieCoordList.Contains(DieStr))
            {
                //Step3 - Update the X_Start, X_End, Y_Start, Y_End and add die to DieList
                if (UpdateBoundry)
                {
                    // The first die sets both bounds, so stale start and end values from an
                    // earlier state are not kept.
                    if (DieList.Count == 0)
                    {
                        //update if success
                        X_Start = X_End = die.X;
                        Y_Start = Y_End = die.Y;
                    }
                    else
                    {
                        //Update X Boundary
                        if (die.X < X_Start)
                            X_Start = die.X;
                        if (die.X > X_End)
                            X_End = die.X;

                        //Update Y Boundary
                        if (die.Y < Y_Start)
                            Y_Start = die.Y;
                        if (die.Y > Y_End)
                            Y_End = die.Y;
                    }
                }

                //Add Die to DieList
                DieList.Add(die);
                // DieCoordList is kept parallel to DieList, with keys of the form "X__Y". For
                // example, die (3, -2) gives "3__-2". Duplicate checks and HasDie rely on this
                // list.
                DieCoordList.Add(DieStr);
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Appends dies in the specified range into this range. If UpdateBoundry is set to false, you must call UpdateCoordinateMargin() after appending all the intended dies.
        /// </summary>
        /// <param name="rng">The range containing dies to append. Dies whose coordinates are already in the range are ignored.</param>
        /// <param name="UpdateBoundry">Indicates whether the boundry (minimum and maximum coordinates of dies) should be updated after appending the specified range or not. Default is true.</param>
        public void AddRange(Range rng, Boolean UpdateBoundry = true)
        {
            //Step1 - add all BinRange Die to current object DieList
            if (rng.Count > 0)
            {
                foreach (Die TempDie in rng.DieList)
                {
                    // Bounds are skipped per die and recomputed once after the loop.
                    AddDie(TempDie, false);
                }

                //Step2 - Update the Boundary
                if (UpdateBoundry)
                {
                    //if UpdateBoundry == true, update boundary
                    UpdateCoordinateMargin();
                }
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Updates coordinate boundaries for all dies in this range.
        /// </summary>
        public void UpdateCoordinateMargin()
        {
            // An empty range leaves the bounds as they were.
            if (DieList.Count > 0)
            {
                //loop to find boundary by all DieList items
                X_Start = X_End = DieList[0].X;
                Y_Start = Y_End = DieList[0].Y;

                foreach (Die TempDie in DieList)
                {
                    //Update X Boundary
                    if (TempDie.X < X_Start)
                        X_Start = TempDie.X;
                    if (TempDie.X > X_End)
                        X_End = TempDie.X;

                    //Update Y Boundary
                    if (TempDie.Y < Y_Start)
                        Y_Start = TempDie.Y;
                    if (TempDie.Y > Y_End)
                        Y_End = TempDie.Y;
                }
            }
        }

        //==============================================================================
        // Library Method - Search for Pass Die Area Around Current Object Range Area
        //==============================================================================
		/// <summary>Attempts to create a new range of dies for pass dies surrounding current object range.</summary>
		/// <param name="CurrMap">Specifies the wafer data file which contains current object bin ranges.</param>
		/// <param name="SurroundingType">Specifies the region condition should be filled when creating new bin range.</param>
		/// <returns>A new range containing only pass dies.</returns>
		public Range GetSurroundingPassArea(WaferMapData CurrMap, AdjacentTypes SurroundingType = AdjacentTypes.Border)
        {
            //Declare a new Class for return
            Range ret = new Range();

			//Step1 - Check the range contains dies or not
            if (DieList.Count > 0)
            {
			    //List of die info of current range
				List<String> CoordList = DieCoordList;

				// Table dimensions. MaxXIndex - 1 and MaxYIndex - 1 are the last valid column and
				// row indexes, which guard the right and lower neighbours.
				int MaxYIndex = CurrMap.MapTable.Rows.Count;
				int MaxXIndex = CurrMap.MapTable.Columns.Count;

				foreach (Die BinRangeDie in DieList)
                {
                    // An offset greater than 0 means a column exists to the left of this die in
                    // the table.
                    if (BinRangeDie.X - CurrMap.MinXCoord > 0)
                    {
                        //Check Connection Status before obtain Map Bintable Value
						if (CurrMap.MapTable.Rows[BinRangeDie.Y - CurrMap.MinYCoord][BinRangeDie.X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                        {
							UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y - CurrMap.MinYCoord][BinRangeDie.X - 1 - CurrMap.MinXCoord];

							string CoordStr = (BinRangeDie.X - 1) + "__" + BinRangeDie.Y;

							//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList.
							if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
							{
								Die TempDie = new Die((Int16)(BinRangeDie.X - 1), BinRangeDie.Y, TempBin, 'P');    //Create a New Die
								ret.AddDie(TempDie);
							}
                        }
                    }

                    if (BinRangeDie.Y - CurrMap.MinYCoord > 0)
                    {
                        //Check Connection Status before obtain Map Bintable Value
						if (CurrMap.MapTable.Rows[BinRangeDie.Y - 1 - CurrMap.MinYCoord][BinRangeDie.X - CurrMap.MinXCoord] != DBNull.Value)
                        {
							UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y - 1 - CurrMap.MinYCoord][BinRangeDie.X - CurrMap.MinXCoord];

							string CoordStr = BinRangeDie.X + "__" + (BinRangeDie.Y - 1);

							//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList.
							if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
							{
								Die TempDie = new Die(BinRangeDie.X, (Int16)(BinRangeDie.Y - 1), TempBin, 'P');    //Create a New Die
								ret.AddDie(TempDie);
							}
                        }
                    }

                    //Maximul Right Side Check
                    if (BinRangeDie.X - CurrMap.MinXCoord < MaxXIndex - 1)
                    {
                        //Check Connection Status before obtain Map Bintable Value
						if (CurrMap.MapTable.Rows[BinRangeDie.Y - CurrMap.MinYCoord][BinRangeDie.X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                        {
							UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y - CurrMap.MinYCoord][BinRangeDie.X + 1 - CurrMap.MinXCoord];

							string CoordStr = (BinRangeDie.X + 1) + "__" + BinRangeDie.Y;

							//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList.
							if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
							{
								Die TempDie = new Die((Int16)(BinRangeDie.X + 1), BinRangeDie.Y, TempBin, 'P');    //Create a New Die
								ret.AddDie(TempDie);
							}
                        }
                    }

                    //Maximul Top Side Check
                    if (BinRangeDie.Y - CurrMap.MinYCoord < MaxYIndex - 1)
                    {
                        //Check Connection Status before obtain Map Bintable Value
						if (CurrMap.MapTable.Rows[BinRangeDie.Y + 1 - CurrMap.MinYCoord][BinRangeDie.X - CurrMap.MinXCoord] != DBNull.Value)
                        {
							UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y + 1 - CurrMap.MinYCoord][BinRangeDie.X - CurrMap.MinXCoord];

							string CoordStr = BinRangeDie.X + "__" + (BinRangeDie.Y + 1);

							//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList.
							if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
							{
								Die TempDie = new Die(BinRangeDie.X, (Int16)(BinRangeDie.Y + 1), TempBin, 'P');    //Create a New Die
								ret.AddDie(TempDie);
							}
                        }
					}
                }

                // Diagonal neighbours are added only for Both. Border gives the four straight
                // neighbours only.
                if (SurroundingType == AdjacentTypes.Both)
                {
                    //Check Lost Area on Left-Top, Left-Bottom, Right-Top and Right-Bottom

                    //Step2. Check Die Be Connected or not Check Process
                    List<String> NewCoordList = ret.GetDieInfoList(0, 0);
                    foreach (Die BinRangeDie in DieList)
                    {
                        if (BinRangeDie.X - CurrMap.MinXCoord > 0 && BinRangeDie.Y - CurrMap.MinYCoord > 0)
                        {
                            //Check Connection Status before obtain Map Bintable Value
							if (CurrMap.MapTable.Rows[BinRangeDie.Y - 1 - CurrMap.MinYCoord][BinRangeDie.X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                            {
								UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y - 1 - CurrMap.MinYCoord][BinRangeDie.X - 1 - CurrMap.MinXCoord];

								string CoordStr = (BinRangeDie.X - 1) + "__" + (BinRangeDie.Y - 1);

								//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList.
								if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr) && !NewCoordList.Contains(CoordStr))
								{
									Die TempDie = new Die((Int16)(BinRangeDie.X - 1), (Int16)(BinRangeDie.Y - 1), TempBin, 'P');    //Create a New Die
									ret.AddDie(TempDie);
								}
                            }
                        }

                        //Maximul Bottom-Right Side Check
						if (BinRangeDie.Y - CurrMap.MinYCoord > 0 && BinRangeDie.X - CurrMap.MinXCoord < MaxXIndex - 1)
                        {
                            //Check Connection Status before obtain Map Bintable Value
							if (CurrMap.MapTable.Rows[BinRangeDie.Y - 1 - CurrMap.MinYCoord][BinRangeDie.X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                            {
								UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y - 1 - CurrMap.MinYCoord][BinRangeDie.X + 1 - CurrMap.MinXCoord];

								string CoordStr = (BinRangeDie.X + 1) + "__" + (BinRangeDie.Y - 1);

								//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList.
								if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
								{
									Die TempDie = new Die((Int16)(BinRangeDie.X + 1), (Int16)(BinRangeDie.Y - 1), TempBin, 'P');    //Create a New Die
									ret.AddDie(TempDie);
								}
                            }
                        }

                        //Maximul Top-Right Side Check
						if (BinRangeDie.X - CurrMap.MinXCoord < MaxXIndex - 1 && BinRangeDie.Y - CurrMap.MinYCoord < MaxYIndex - 1)
                        {
                            //Check Connection Status before obtain Map Bintable Value
							if (CurrMap.MapTable.Rows[BinRangeDie.Y + 1 - CurrMap.MinYCoord][BinRangeDie.X + 1 - CurrMap.MinXCoord] != DBNull.Value)
                            {
								UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y + 1 - CurrMap.MinYCoord][BinRangeDie.X + 1 - CurrMap.MinXCoord];

								string CoordStr = (BinRangeDie.X + 1) + "__" + (BinRangeDie.Y + 1);

								//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList
								if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
								{
									Die TempDie = new Die((Int16)(BinRangeDie.X + 1), (Int16)(BinRangeDie.Y + 1), TempBin, 'P');    //Create a New Die
									ret.AddDie(TempDie);
								}
                            }
                        }

                        //Maximul Top-Left Side Check
						if (BinRangeDie.Y - CurrMap.MinYCoord < MaxYIndex - 1 && BinRangeDie.X - CurrMap.MinXCoord > 0)
                        {
                            //Check Connection Status before obtain Map Bintable Value
							if (CurrMap.MapTable.Rows[BinRangeDie.Y + 1 - CurrMap.MinYCoord][BinRangeDie.X - 1 - CurrMap.MinXCoord] != DBNull.Value)
                            {
								UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[BinRangeDie.Y + 1 - CurrMap.MinYCoord][BinRangeDie.X - 1 - CurrMap.MinXCoord];

								string CoordStr = (BinRangeDie.X - 1) + "__" + (BinRangeDie.Y + 1);

								//If this die is already in DieList, it would be treated as an invalid one and would not be appended to DieList
								if (CurrMap.PassBinList.Contains(TempBin) && !CoordList.Contains(CoordStr))
								{
									Die TempDie = new Die((Int16)(BinRangeDie.X - 1), (Int16)(BinRangeDie.Y + 1), TempBin, 'P');    //Create a New Die
									ret.AddDie(TempDie);
								}
                            }
                        }
                    }
                }
            }

            //Return the Surrounding Bin Range
            return ret;
        }

//-----------------------------------------------------------------------
		/// <summary>Attempts to create a new range of pass dies enclosed by current object range.</summary>
		/// <param name="CurrMap">Specifies the wafer data file which contains current object bin ranges.</param>
		/// <param name="MaxCount">Specifies the optional maximum die count the new range.</param>
		/// <returns>A new range containing only pass dies enclosed by current object range.</returns>
		public Range GetInsidePassHole(WaferMapData CurrMap, int MaxCount = 0)
        {
            //Declare a new Class for return
            Range ret = new Range();
			//Call Method UpdateCoordinateMargin to Update the min and Max X,Y Coord
			if (DieList.Count == 0)
			{
				// UpdateCoordinateMargin leaves the bounds untouched when the range is empty, so
				// the start coordinates are set to the map minimum here.
				X_Start = CurrMap.MinXCoord;
				Y_Start = CurrMap.MinYCoord;
			}
			// Bounds are recomputed first because dies may have been added with UpdateBoundry set
			// to false.
			UpdateCoordinateMargin();

			//1. Create the Section Coord To Be Search Step By Step
			short x1 = X_Start;
            // The search window is widened by one die on each side, but never past the map limits.
            // For example, X_Start 5 with MinXCoord 0 gives x1 = 4, while X_Start 0 leaves x1 at
            // 0.
            if (x1 > CurrMap.MinXCoord)
                x1 = (Int16)(x1 - 1);
            short x2 = X_End;
            if (x2 < CurrMap.MaxXCoord)
                x2 = (Int16)(x2 + 1);
            short y1 = Y_Start;
            if (y1 > CurrMap.MinYCoord)
                y1 = (Int16)(y1 - 1);
            short y2 = Y_End;
            if (y2 < CurrMap.MaxYCoord)
                y2 = (Int16)(y2 + 1);

			//2. Search Unchecked Die for Fail Die
			List<String> UnCheckedCoordList = new List<string>();
			// Collects the non-pass dies in the window that are not part of this range. The list
			// is passed to every neighbour search.
			for (short y = y1; y <= y2; y = (Int16)(y + 1))
            {
                for (short x = x1; x < x2; x = (Int16)(x + 1))
                {
					if (CurrMap.MapTable.Rows[y - CurrMap.MinYCoord][x - CurrMap.MinXCoord] != DBNull.Value)
                    {
						string CoordStr = x + "__" + y;
						UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[y - CurrMap.MinYCoord][x - CurrMap.MinXCoord];

						if (!CurrMap.PassBinList.Contains(TempBin) && !DieCoordList.Contains(CoordStr))
						{
							UnCheckedCoordList.Add(CoordStr);
						}
                    }
                }
            }

			//3. Search Connected Pass Die Area
			List<String> CheckedCoordList = new List<string>();
			// Each pass die not yet claimed by a region becomes the seed of a new region.
			for (short y = y1; y <= y2; y = (Int16)(y + 1))
            {
                for (short x = x1; x <= x2; x = (Int16)(x + 1))
                {
                    //-------------------------------
                    //Loop 1: Search every die in Bin Range
                    //-------------------------------
					if (CurrMap.MapTable.Rows[y - CurrMap.MinYCoord][x - CurrMap.MinXCoord] != DBNull.Value)
                    {
						string CoordStr = x + "__" + y;
						UInt16 TempBin = (UInt16)CurrMap.MapTable.Rows[y - CurrMap.MinYCoord][x - CurrMap.MinXCoord];

						if (CurrMap.PassBinList.Contains(TempBin) && !CheckedCoordList.Contains(CoordStr))
						{
							//------------------------------
							//Search Border by Array
							Range TmpRange = new Range();
							// The seed is marked before its neighbours are searched, so those
							// neighbours cannot add it back.
							CheckedCoordList.Add(CoordStr);

							// Starts at 1 because the seed at index 0 is searched before the loop.
							int CurrRangeIndex = 1;
                            TmpRange.AddDie(new Die(x, y, TempBin, 'P'));

							bool bIsInclusion = false;
							bool ret4 = false;
							// CheckedCoordList is passed as the block list, so dies already
							// claimed by this or an earlier region are never returned again.
							// Without it the region would keep re-adding the same dies and the
							// loop below would never reach the end of TmpRange.
							Range TempRange = SearchFailAreaStep1(x, y, AdjacentTypes.Border, x1, x2, y1, y2, CheckedCoordList, UnCheckedCoordList, CurrMap, ref ret4);
							if(ret4)
								bIsInclusion = true;

							if (TempRange.Count > 0)
                            {
                                // These coordinates are recorded before the next search so that
                                // later calls skip them. Each pass die then belongs to at most one
                                // region.
                                foreach (String TempCoord in TempRange.DieCoordList)
                                {
                                    if (!CheckedCoordList.Contains(TempCoord))
                                        CheckedCoordList.Add(TempCoord);
                                }

                                TmpRange.AddRange(TempRange);
							}

							// Breadth-first flood fill. TmpRange grows while this loop walks it,
							// and index 0 is the seed that was already searched above. The loop
							// ends once every die added to the region has had its own neighbours
							// searched.
							while (CurrRangeIndex < TmpRange.Count)
							{
                                Die BinDie = TmpRange.DieList[CurrRangeIndex];

								// Reset before each call, because the flag is only an output of
								// the search. Any true result has already been folded into
								// bIsInclusion.
								ret4 = false;
								TempRange = SearchFailAreaStep1(BinDie.X, BinDie.Y, AdjacentTypes.Border, x1, x2, y1, y2, CheckedCoordList, UnCheckedCoordList, CurrMap, ref ret4);
								if(ret4)
									bIsInclusion = true;

                                if (TempRange.Count > 0)
                                {
                                    foreach (String TempCoord in TempRange.DieCoordList)
                                    {
                                        if (!CheckedCoordList.Contains(TempCoord))
                                            CheckedCoordList.Add(TempCoord);
                                    }

                                    TmpRange.AddRange(TempRange);
								}

								CurrRangeIndex++;
							}

							//----Keep Current Range only if it lies inside the boundary-----
							if (TmpRange.Count > 0 && !bIsInclusion)
							{
								// A region is kept only if its bounding box lies within this
								// range's own bounding box. For example, with X_Start 3 and X_End
								// 7 the search window is 2..8, so a pass region that reaches x = 2
								// is dropped as open to the outside.
								if (TmpRange.X_Start >= X_Start && TmpRange.X_End <= X_End && 
									TmpRange.Y_Start >= Y_Start && TmpRange.Y_End <= Y_End)
									ret.AddRange(TmpRange);
							}
						}
                    }
                }
            }

			//--------Limit By Max Count
			if (MaxCount > 0 && ret.Count > MaxCount)
			{
				// When the limit is exceeded, an empty range is returned rather than a partial
				// one.
				return new Range();
			}
			//------------------

			//Step6. Return Pass Hole Range
			return ret;
        }

//-----------------------------------------------------------------------
		/// <summary>Returns a list of dies in current object range.</summary>
		/// <param name="MinXCoord">Specifies the minimum X coordinate to calculate the die coordinates by substracting the coordinate by array index.</param>
		/// <param name="MinYCoord">Specifies the minimum Y coordinate to calculate the die coordinates by substracting the coordinate by array index.</param>
		public List<String> GetDieInfoList(short MinXCoord, short MinYCoord)
        {
            List<String> ret = new List<String>();

            foreach (Die Die in DieList)
            {
                // Produces entries such as "X:3,Y:4,Bin:1". The two parameters are not used in
                // this text.
                ret.Add("X:" + Die.X.ToString() + ",Y:" + Die.Y.ToString() + ",Bin:" + Die.Bin.ToString());
            }

            return ret;
        }

		/// <summary>Checks if the specified die is in current object range.</summary>
		/// <param name="die">Specifies the die to check.</param>
		public bool HasDie(Die die)
        {
            String TempStr = die.X + "__" + die.Y;
            // Only coordinates are compared. A die with the same X and Y but a different bin
            // counts as present.
            return DieCoordList.Contains(TempStr);
        }

        /// <summary>
        /// Gets inline direction of dies.
        /// </summary>
        /// <param name="ConnectionType">Condition to check if dies are in line.</param>
        /// <returns>InlineDirection enumeration value indicates the direction the dies are placed inline.</returns>
		public InlineDirections GetInlineDirection(AdjacentTypes ConnectionType)
        {
			InlineDirections ret = InlineDirections.None;

            if (DieList.Count > 0)
            {
                if (ConnectionType == AdjacentTypes.Border)
                {
                    // One column gives Top_Down and one row gives Left_Right. A single die has
                    // both, and Top_Down wins.
                    if (X_Start == X_End)
					    ret = InlineDirections.Top_Down;
                    else if (Y_Start == Y_End)
						ret = InlineDirections.Left_Right;
                }
                else if (ConnectionType == AdjacentTypes.Corner)
                {
                    // The dies are sorted by X, then the Y values at the two ends decide the
                    // diagonal direction.
                    List<Die> TempList = DieList.OrderBy(d => d.X).ToList();
                    //check the direction is LeftTop_RightBottom or RightTop_LeftBottom
                    //acc to information list by sort the order of X __ increse
                    //if last Y is bigger than the first one, so the direction will be RightTop_LeftBottom
                    //if last Y is smaller than first one, the direction will be LeftTop_RightBottom
                    if (TempList[0].Y > TempList[TempList.Count - 1].Y)
						ret = InlineDirections.LeftTop_RightBottom;
                    else
						ret = InlineDirections.RightTop_LeftBottom;
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets indicate if die all placed inline or not.
        /// </summary>
        /// <param name="ConnectionType">Condition to check if dies are in line.</param>
        /// <returns>true if dies are placed inline based on specified connection condition; false otherwise.</returns>
        public bool IsInline(AdjacentTypes ConnectionType)
        {
            Boolean ret = false;

            if (ConnectionType == AdjacentTypes.Border)
            {
                //check by Direction in X or Y only
                if ((X_Start == X_End) || (Y_Start == Y_End))
                    ret = true;
            }
            else if (ConnectionType == AdjacentTypes.Corner)
            {
                //Check Inline
                //Step1 -> first check all x in DieList follow +1 condition can be found to next one
                //Step2 -> second check all y in DieList follow +1 condition can be found to next one
                //if both correctness, means all die be connect by corner connection, so return true
                List<int> NList = DieList.Select(o => (int)o.X).ToList();
                NList.Sort();
                bool Correctness_1 = true;
                for (int i = 0; i < NList.Count - 1; i++)
                {
                    if (NList[i] + 1 != NList[i + 1])
                        Correctness_1 = false;
                }

                List<int> MList = DieList.Select(o => (int)o.Y).ToList();
                MList.Sort();
                bool Correctness_2 = true;
                for (int i = 0; i < MList.Count - 1; i++)
                {
                    if (MList[i] + 1 != MList[i + 1])
                        Correctness_2 = false;
                }

                if (Correctness_1 && Correctness_2)
                    ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Gets indicate if die all placed in rectangle area.
        /// </summary>
        /// <returns>true if dies are placed in rectangle area; false otherwise.</returns>
        public bool IsRectangle()
        {
            Boolean ret = false;

            //Assume IsRectangle is true
            int DieMatrixWidth = X_End - X_Start + 1,
                DieMatrixHeight = Y_End - Y_Start + 1;
            // A null cell means no die sits at that position in the bounding box.
            Boolean?[,] RangeFillStatus = new Boolean?[DieMatrixHeight, DieMatrixWidth];
            foreach (Die CurrDie in DieList)
            {
                int YIndex = CurrDie.Y - Y_Start,
                    XIndex = CurrDie.X - X_Start;
                RangeFillStatus[YIndex, XIndex] = true;
            }
			bool bResult = true;
			for (int y = 0; y < DieMatrixHeight; y++)
            {
                for (int x = 0; x < DieMatrixWidth; x++)
                {
                    if (RangeFillStatus[y,x] == null)
                    {
						// Only gaps on the outer edge make the result false. A 3x3 range missing
						// only its centre still counts as a rectangle.
						if ((y == 0 || x == 0 || y == (DieMatrixHeight - 1)) ||
							x == (DieMatrixWidth - 1))
                        {
							bResult = false;
                        }
                    }
                }
            }

            ret = bResult;

            return ret;
        }

		/// <summary>
		/// Gets indicate if die all placed in square area.
		/// </summary>
		/// <returns>true if dies are placed in square area; false otherwise.</returns>
		public bool IsSquare()
        {
            Boolean ret = false;

			//Assume IsSquare is true
			if (X_End - X_Start == Y_End - Y_Start)
			{
				int DieMatrixWidth = X_End - X_Start + 1,
					DieMatrixHeight = Y_End - Y_Start + 1;
				Boolean?[,] RangeFillStatus = new Boolean?[DieMatrixHeight, DieMatrixWidth];
				foreach (Die CurrDie in DieList)
				{
					int YIndex = CurrDie.Y - Y_Start,
						XIndex = CurrDie.X - X_Start;
					RangeFillStatus[YIndex, XIndex] = true;
				}
				bool bResult = true;
				for (int y = 0; y < DieMatrixHeight; y++)
				{
					for (int x = 0; x < DieMatrixWidth; x++)
					{
						if (RangeFillStatus[y,x] == null)
						{
							if ((y == 0 || x == 0 || y == (DieMatrixHeight - 1)) ||
								x == (DieMatrixWidth - 1))
							{
								bResult = false;
							}
						}
					}
				}

				ret = bResult;
			}

			return ret;
		}

        //===============================================================================================
        //Release Resource
        public void Dispose()
        {
            // Only the two lists are cleared. The bounds keep their last values, and the object
            // stays usable as an empty range.
            DieList.Clear();
            DieCoordList.Clear();
        }
    }
}
