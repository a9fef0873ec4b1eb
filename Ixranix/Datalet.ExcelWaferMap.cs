/*
 * Turns each lot's die results into grids of bin colours and passes them, along with bin totals
 * and header fields, to SpreadsheetExporter.ExportWorkbook under a path ending in ".xlsx".
 * CreateExcelWaferMap walks LotInfoTable and selects the lot's dies from the ResultDataTables
 * table found through tableIndexByLot. It builds one DataTable per wafer listed in WaferInfoTable,
 * or a single table for the whole lot when none are listed. In each table a row is a Y index, a
 * column is an X index, and 65535 marks a cell with no die. BuildWaferRecords reads BinInfoTable
 * to fill the caller's bin-count dictionary and pass-bin list and returns per-wafer header
 * dictionaries. LoadBinCounts builds the same bin data with a single lot-level header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Spreadsheet.Export;

namespace Ixranix
{
	public partial class Datalet : System.Windows.Forms.Control
	{
		/// <summary>
		/// Create product maps by LotID and output to excel files.
		/// </summary>
		public System.Data.DataSet CreateExcelWaferMap(string ExportPath)
		{
			hasError = false;
			errorMessage = "";

			DataSet EmapSet = new DataSet();
			bool EachWafer = true;
			// The array length is taken from WaferInfoTable when it is loaded.
			string[] Values = new string[WaferInfoTable?.Rows.Count ?? 0];

			if (WaferInfoTable == null || WaferInfoTable.Rows.Count <= 0)
			{
				Values = new string[LotInfoTable.Rows.Count];
				EachWafer = false;
			}


			int Index = 0;
			hasError = false;
			// errorMessage keeps this text after the loop, because the loop resets only ErrorMsg
			// and hasError, so after return those two describe just the last lot.
			errorMessage = "No Wafer Yield Infomation";
			foreach (DataRow row in LotInfoTable.Rows)
			{
				ErrorMsg = "";
				hasError = false;
				string TmpPath = ExportPath;

				// The file name is appended straight after the folder, so a trailing backslash is
				// ensured first; for example "C:\out" and lot "L1" with Number 3 give
				// "C:\out\L1[3].xlsx".
				if (!TmpPath.EndsWith("\\")) { TmpPath = TmpPath + "\\"; }

				string LotID = GetLotID((int)row["Number"]);
				TmpPath = TmpPath + LotID + "[" + row["Number"].ToString() + "].xlsx";
				string Filter = "MergeLotNumber= " + row["Number"].ToString() + "";
				// Number is used both as the MergeLotNumber key and as a row position in
				// LotInfoTable, whose SetupsNumber then picks the result table; this relies on a
				// lot's Number matching its row index.
				int TableIndex = (int)this.tableIndexByLot[
				this.LotInfoTable.Rows[
					int.Parse(row["Number"].ToString())
					]["SetupsNumber"]];
				DataRow[] Rows = ResultDataTables.Tables[TableIndex].Select(Filter, "OriginalXIndex ASC");
				// A lot with no matching dies is skipped silently, with no file and no error flag.
				if (Rows.Length > 0)
				{
					DataSet OneRecord = new DataSet();
					DataTable DataList = Rows.CopyToDataTable<DataRow>();
					// Compute returns a boxed value of the column's type, so these unboxing casts
					// need XIndex and YIndex to be Int16 columns; MinMax is handed to the exporter
					// unchanged.
					short MinX = (short)DataList.Compute("Min(XIndex)", "");
					short MaxX = (short)DataList.Compute("Max(XIndex)", "");
					short MinY = (short)DataList.Compute("Min(YIndex)", "");
					short MaxY = (short)DataList.Compute("Max(YIndex)", "");
					short[] MinMax = new short[4] { MinX, MaxX, MinY, MaxY };

					// A map needs at least two distinct X and two distinct Y values; a single-row
					// or single-column lot falls to the error branch below.
					if (MaxX != MinX && MaxY != MinY)
					{

						string WaferFilter = "[LotNumber]= " + row["Number"].ToString();
						DataRow[] WaferRows = WaferInfoTable == null ? new DataRow[0] : WaferInfoTable.Select(WaferFilter, "WaferNumber");
						//If it has 1 wafer
						if (WaferRows.Length > 0)
						{
							foreach (DataRow WaferRow in WaferRows)
							{
								// Each wafer of the lot gets its own grid table in OneRecord,
								// built from only that wafer's dies; a wafer with no dies adds no
								// table.
								Filter = "WaferNumber= " + WaferRow["WaferNumber"]?.ToString() + "";
								DataRow[] Row1 = DataList.Select(Filter, "OriginalXIndex ASC");
								if (Row1.Length > 0)
								{
									DataTable Result = Row1.CopyToDataTable<DataRow>();
									//Take (0,0) as the zero point,init a new table

									DataTable EMTable = CreateAndInitailaizeTable(
										WaferRow["DeviceName"].ToString(),
										MinX, MaxX, MinY, MaxY);


									// Coordinates are 1-based, so Y values 1..MinY-1 become
									// all-empty leading rows and table row r holds Y = r+1; for
									// example, MinY = 3 adds two padding rows.
									for (int i = 1; i < MinY; i++)
									{
										DataRow NewRow = EMTable.NewRow();
										for (int j = 0; j < MaxX; j++)
										{
											NewRow[j] = 65535;
										}
										EMTable.Rows.Add(NewRow);
									}
									for (int i = MinY; i <= MaxY; i++)
									{
										// One grid row is produced for each Y from MinY to MaxY,
										// with the dies of that Y ordered by X so that pointer k
										// can walk them in step with column j.
										DataRow[] rows = Result.Select("YIndex=" + i.ToString(), "XIndex");
										if (rows.Length > 0)
										{
											DataRow EachRow = EMTable.NewRow();
											int k = 0;
											int XValue = MaxX + 1;

											if (rows.Length > 0)
											{
												XValue = (short)rows[k]["XIndex"];
											}

											// X value j lands in column j-1; with MinX = 3,
											// columns 0 and 1 are padding and X = 3 fills column
											// 2.
											for (int j = 1; j < MinX; j++)
											{
												EachRow[j - 1] = 65535;
											}

											for (int j = MinX; j <= MaxX; j++)
											{
												if (j == XValue)
												{
													ushort BinID = (ushort)rows[k]["BinNumber"];
													object BinColor = rows[k]["BinColor"];
													ushort Color = 65535;
													// A null or DBNull BinColor leaves the die painted
													// 65535, the same value as an empty cell.
													if (BinColor != null && BinColor != DBNull.Value) Color = (ushort)rows[k]["BinColor"];

													char SiteStatus = (char)rows[k]["SiteStatus"];
													// When the first die at this X has a nonzero
													// SiteStatus, the scan moves k to the last row
													// sharing this X and takes that row's colour, so the
													// last duplicate wins. With SiteStatus 0 the first
													// row's colour stays and the advance loop below
													// skips the duplicates.
													if (SiteStatus != 0)
													{
														int firstK = k;
														int firstXValue = XValue;
														int lastvalue = XValue;
														int kk = k;
														while (lastvalue == XValue && kk < rows.Length - 1)
														{
															kk++;
															lastvalue = (short)rows[kk]["XIndex"];
															if (lastvalue == XValue)
															{
																SiteStatus = (char)rows[kk]["SiteStatus"];
																BinID = (ushort)rows[kk]["BinNumber"];
																Color = 65535;
																if (rows[kk]["BinColor"] != DBNull.Value) Color = (ushort)rows[kk]["BinColor"];
																k = kk;
															}
														}
													}
													EachRow[j - 1] = Color;
													// Pointer k advances past every row whose X is at or
													// below the current column, so XValue becomes the
													// next larger X. At the last row k stops and XValue
													// keeps its old value, so no later column matches.
													while (k < rows.Length - 1 && XValue <= j)
													{
														k = k + 1;
														XValue = (short)rows[k]["XIndex"];
													}
												}
												else
												{
													// Columns whose X has no die in this row are filled
													// with 65535.
													EachRow[j - 1] = 65535;
												}
											}
											EMTable.Rows.Add(EachRow);
										}
										else
										{
											DataRow EachRow = EMTable.NewRow();
											// A Y with no dies still gets a row, so the table's
											// row count always equals MaxY with no gaps.
											for (int j = 0; j < MaxX; j++)
											{
												EachRow[j] = 65535;
											}
											EMTable.Rows.Add(EachRow);
										}


									}
									OneRecord.Tables.Add(EMTable);
								}
							}


							//Output to Excel
							Dictionary<ushort, int> dicWaferInfo = new Dictionary<ushort, int>();
							List<ushort> PassBins = new List<ushort>();
							// The bin dictionary and pass-bin list start empty and are filled by
							// BuildWaferRecords, which also returns one header dictionary per
							// wafer row.
							var headers = BuildWaferRecords(row, WaferRows, dicWaferInfo, PassBins);

							SpreadsheetExporter Excel = new SpreadsheetExporter();


							// A new exporter is created and disposed per lot, each writing to its
							// own TmpPath.
							Excel.ExportWorkbook(TmpPath, headers, OneRecord, dicWaferInfo, PassBins, MinMax, !Form1.SplitExcelMap);
							Excel.Dispose();

							// EmapSet is overwritten for every lot that produces a map, so the
							// method returns the last such lot's tables, or an empty DataSet if
							// none does.
							EmapSet = OneRecord;
						}
						else
						{
							// With no wafer rows for the lot, every die of the lot goes into one
							// grid, filled by the same row and column rules as the per-wafer
							// branch.
							DataTable Result = DataList;
							//Take (0,0) as the zero point,init a new table

							DataTable EMTable = CreateAndInitailaizeTable(
								row["DeviceName"].ToString(),
								MinX, MaxX, MinY, MaxY);


							for (int i = 1; i < MinY; i++)
							{
								DataRow NewRow = EMTable.NewRow();
								for (int j = 0; j < MaxX; j++)
								{
									NewRow[j] = 65535;
								}
								EMTable.Rows.Add(NewRow);
							}



							for (int i = MinY; i <= MaxY; i++)
							{
								DataRow[] rows = Result.Select("YIndex=" + i.ToString(), "XIndex");
								if (rows.Length > 0)
								{
									DataRow EachRow = EMTable.NewRow();
									int k = 0;
									int XValue = MaxX + 1;

									if (rows.Length > 0)
									{
										XValue = (short)rows[k]["XIndex"];
									}

									for (int j = 1; j < MinX; j++)
									{
										EachRow[j - 1] = 65535;
									}

									for (int j = MinX; j <= MaxX; j++)
									{
										if (j == XValue)
										{
											ushort BinID = (ushort)rows[k]["BinNumber"];
											object BinColor = rows[k]["BinColor"];
											ushort Color = 65535;
											if (BinColor != null && BinColor != DBNull.Value) Color = (ushort)rows[k]["BinColor"];

											char SiteStatus = (char)rows[k]["SiteStatus"];
											if (SiteStatus != 0)
											{
												int firstK = k;
												int firstXValue = XValue;
												int lastvalue = XValue;
												int kk = k;
												while (lastvalue == XValue && kk < rows.Length - 1)
												{
													kk++;
													lastvalue = (short)rows[kk]["XIndex"];
													if (lastvalue == XValue)
													{
														SiteStatus = (char)rows[kk]["SiteStatus"];
														BinID = (ushort)rows[kk]["BinNumber"];
														Color = 65535;
														if (rows[kk]["BinColor"] != DBNull.Value) Color = (ushort)rows[kk]["BinColor"];
														k = kk;
													}
												}
											}
											EachRow[j - 1] = Color;
											while (k < rows.Length - 1 && XValue <= j)
											{
												k = k + 1;
												XValue = (short)rows[k]["XIndex"];
											}
										}
										else
										{
											EachRow[j - 1] = 65535;
										}
									}
									EMTable.Rows.Add(EachRow);
								}
								else
								{
									DataRow EachRow = EMTable.NewRow();
									for (int j = 0; j < MaxX; j++)
									{
										EachRow[j] = 65535;
									}
									EMTable.Rows.Add(EachRow);
								}


							}
							OneRecord.Tables.Add(EMTable);

							//Output to Excel
							Dictionary<ushort, int> dicWaferInfo = new Dictionary<ushort, int>();
							List<ushort> PassBins = new List<ushort>();

							// WaferRows is empty here, so BuildWaferRecords returns an empty
							// header list but still fills the bin totals and pass bins.
							var headers = BuildWaferRecords(row, WaferRows, dicWaferInfo, PassBins);
							SpreadsheetExporter Excel = new SpreadsheetExporter();

							Excel.ExportWorkbook(TmpPath, headers, OneRecord, dicWaferInfo, PassBins, MinMax, !Form1.SplitExcelMap);
							Excel.Dispose();
							EmapSet = OneRecord;
						}
					}
					else
					{
						hasError = true;
						// The flag and message are overwritten at the start of the next lot, so
						// they survive only if this is the last lot.
						ErrorMsg = "The MinX = MaxX, can not create Emap";
					}
				}
			}
			return EmapSet;
		}

		/// <summary>
		/// Fills dicWaferInfo and PassBins in place for the lot given by lotrow["Number"] and
		/// returns one header dictionary per wafer row, combining lot-level columns with that
		/// wafer's columns.
		/// </summary>
		private List<System.Collections.Generic.Dictionary<string, string>> BuildWaferRecords(DataRow lotrow, DataRow[] WaferRows, Dictionary<ushort, int> dicWaferInfo, List<ushort> PassBins)
		{
			string BinFilter = "[LotNumber]= " + lotrow["Number"].ToString() + "";
			DataRow[] BinRows = BinInfoTable.Select(BinFilter, "Index");

			foreach (var item in BinRows)
			{
				var BinNumber = (ushort)item["Index"];
				var BinCount = (byte)item["PartiallyGoodDie"];
				var FullGoodDie = (byte)item["FullyGoodDie"];
				var flatBinCount = (uint)item["TheoreticalDieCount"];
				// Bins are keyed by Index, so a lot with two BinInfoTable rows of the same Index
				// makes Add throw.
				dicWaferInfo.Add((ushort)item["Index"], (int)flatBinCount);

				//Color should field to maching with excel map color
				string strColor = item["Color"].ToString().Trim();

				// A bin counts as passing only when its trimmed Color string equals "#00FF00"
				// exactly, so a lowercase "#00ff00" does not match.
				if (strColor == "#00FF00")
				{
					PassBins.Add((ushort)item["Index"]);
				}
			}

			// When no bin carries that colour, bin 1 is taken as the only pass bin, so the list is
			// never empty.
			if (PassBins.Count == 0) PassBins.Add(1);

			var tempObject = new List<Dictionary<string, string>>();
			if (WaferRows.Length > 0)
			{
				foreach (var WaferRow in WaferRows)
				{
					Dictionary<string, string> temp = new Dictionary<string, string>();
					temp.Add(@"lotId", lotrow["DeviceName"].ToString());
					temp.Add(@"productID", lotrow["PartType"].ToString());
					temp.Add(@"family_device", lotrow["Commt"].ToString());
					temp.Add(@"operatorId", lotrow["OperatorId"].ToString());
					temp.Add(@"mappingtype", lotrow["JobName"].ToString());
					temp.Add(@"testMode", lotrow["SetupsNumber"].ToString());
					temp.Add(@"testFamily", lotrow["UserText"].ToString());
					temp.Add(@"topLotId", lotrow["proberName"].ToString());
					temp.Add(@"startTime", lotrow["SetupT"].ToString());
					temp.Add(@"end_time", lotrow["FinishT"].ToString());
					// The keys and column names on these lines come from StringTable lookups, so a
					// lookup that returns a key already in the dictionary makes Add throw.
					temp.Add(StringTable.StringTable.Lookup(34560), lotrow[StringTable.StringTable.Lookup(1606)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34586), lotrow[StringTable.StringTable.Lookup(1684)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34608), lotrow[StringTable.StringTable.Lookup(1704)].ToString());
					temp.Add(@"waferid", lotrow["DeviceName"].ToString());
					temp.Add(@"maskset", lotrow[StringTable.StringTable.Lookup(1974)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34678), WaferRow["WaferNumber"].ToString());
					temp.Add(StringTable.StringTable.Lookup(34698), WaferRow[StringTable.StringTable.Lookup(2388)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34716), WaferRow[StringTable.StringTable.Lookup(1068)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34738), WaferRow[StringTable.StringTable.Lookup(2288)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34762), WaferRow[StringTable.StringTable.Lookup(1088)].ToString());
					temp.Add(StringTable.StringTable.Lookup(34782), WaferRow[StringTable.StringTable.Lookup(2348)].ToString());

					tempObject.Add(temp);
				}

			}

			return tempObject;
		}

		/// <summary>
		/// Builds the same bin totals as BuildWaferRecords, but as uint values inside a single
		/// dictionary wrapped in a list, and returns exactly one header built from lot columns
		/// only.
		/// </summary>
		private List<System.Collections.Generic.Dictionary<string, string>> LoadBinCounts(DataRow LotRow, List<Dictionary<ushort, uint>> waferInfo, List<ushort> passBins)
		{
			// The two list parameters are cleared and filled in place; when null is passed, a
			// local list is created and the caller never sees its contents.
			waferInfo = waferInfo ?? new List<Dictionary<ushort, uint>>();
			waferInfo.Clear();
			Dictionary<ushort, uint> dicWaferInfo = new Dictionary<ushort, uint>();
			waferInfo.Add(dicWaferInfo);
			passBins = passBins ?? new List<ushort>();
			passBins.Clear();
			string BinFilter = "[LotNumber]= " + LotRow["Number"].ToString();
			DataRow[] BinRows = BinInfoTable.Select(BinFilter, "Index");
			foreach (var item in BinRows)
			{
				dicWaferInfo.Add((ushort)item["Index"], (uint)item["TheoreticalDieCount"]);

				// Unlike BuildWaferRecords, no default pass bin is added here, so passBins stays
				// empty when no bin has the pass colour.
				if (item["Color"].ToString().Trim() == "#00FF00")
				{
					passBins.Add((ushort)item["Index"]);
				}
			}

			var tempObject = new List<Dictionary<string, string>>();

			Dictionary<string, string> temp = new Dictionary<string, string>();
			temp.Add(@"lotId", LotRow["DeviceName"].ToString());
			temp.Add(@"productID", LotRow["PartType"].ToString());
			temp.Add(@"family_device", LotRow["Commt"].ToString());
			temp.Add(@"operatorId", LotRow["OperatorId"].ToString());
			temp.Add(@"mappingtype", LotRow["JobName"].ToString());
			temp.Add(@"testMode", LotRow["SetupsNumber"].ToString());
			temp.Add(@"testFamily", LotRow["UserText"].ToString());
			temp.Add(@"topLotId", LotRow["proberName"].ToString());
			temp.Add(@"startTime", LotRow["SetupT"].ToString());
			temp.Add(@"end_time", LotRow["FinishT"].ToString());
			temp.Add(StringTable.StringTable.Lookup(34560), LotRow[StringTable.StringTable.Lookup(1606)].ToString());
			temp.Add(StringTable.StringTable.Lookup(34586), LotRow[StringTable.StringTable.Lookup(1684)].ToString());
			temp.Add(StringTable.StringTable.Lookup(34608), LotRow[StringTable.StringTable.Lookup(1704)].ToString());
			temp.Add(@"waferid", LotRow["DeviceName"].ToString());
			temp.Add(@"maskset", LotRow[StringTable.StringTable.Lookup(1974)].ToString());

			tempObject.Add(temp);

			return tempObject;
		}
	}
}
