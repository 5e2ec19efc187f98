/*
 * Business-layer reads and writes for attendance logs, employee absences, outsourced product-tree
 * operations, sales document prices, items and recipes. Most public methods open their own
 * transaction, do the work, commit, and on any exception roll back and rethrow. Queries use a
 * read-only ADO.NET transaction, recipe writes use a read/write one, and price updates use an SBO
 * DI API transaction. The "_InTX" variants take a transaction that is already open and never
 * commit or roll back, so callers can chain several of them inside one unit of work. Recipe reads
 * also copy item name and inventory unit of measure from item master rows into transient fields,
 * and can attach the recipe's lines.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxDALforSBODIAPI;
using BxDALforADONET;
using BxLib;
using SAPbobsCOM;
using BxPPSDALModules;
using BxPPS_DAL;
using System.Data.SqlClient;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex {
   public partial class BxPPSBLLModule : BxBLLModule {
      #region AttendanceLog
      /// <summary>
      /// Returns the first non-canceled attendance log row for the employee whose time stamp equals
      /// the converted dateTime, or null. The match is exact equality, so dateTime is first turned
      /// into the stored time-stamp form by AttendanceLogDateTimeToTimeStamp.
      /// </summary>
      public BxPPSDataSet.AttendanceLogRow AttendanceLogGetByEmployeeAndDateTime(BxDBConnectionParams session, int employeeID, DateTime dateTime) {
         using (var dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
            using (var tx = this.StartADONETReadOnlyTransaction(dalModule, session)) {
               try {
                  var date = AttendanceLogDateTimeToTimeStamp(dateTime);
                  var filter = string.Format("{0} AND {1} AND {2}"
                     , BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.CanceledColumn, "N")
                     , BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.TimeStampColumn, date)
                     , BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.AttendanceLog.EmployeeIDColumn, employeeID));
                  // No ordering is passed, so if several rows match, which one ends up at index 0
                  // is left to the database.
                  var logRows = tx.QueryDataTable<BxPPSDataSet.AttendanceLogDataTable>(filter, null);
                  // Committing before the count check is fine because the rows are already loaded
                  // into the data table.
                  tx.Commit();
                  if (logRows.Count == 0)
                     return null;
                  return logRows[0];
               } catch (Exception ex) {
                  tx.Rollback();
                  // The new exception keeps the same message and carries the original as
                  // InnerException, so callers still see the root cause.
                  throw new Exception(ex.Message, ex);
               }
            }
         }
      }
      #endregion // AttendanceLog
      #region EmployeeAbsenceInformation
      /// <summary>
      /// Finds an absence record for the employee whose interval contains the given moment. Dates
      /// and times are stored in separate columns, and only the hour and minute of dateTime are
      /// used, so seconds are ignored.
      /// </summary>
      public virtual BxPPSDataSet.EmployeeAbsenceInformationRow EmployeeAbsenceInformationGetByEmployeeDateAndTime(BxDBConnectionParams session, int employeeID, DateTime dateTime) {
         using (var dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
            using (var tx = this.StartADONETReadOnlyTransaction(dalModule, session)) {
               try {
                  var time = new BxTime(dateTime.Hour, dateTime.Minute);
                  var filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.EmployeeAbsenceInformation.EmpIDColumn, employeeID);
                  // Start bound: FromDate before dateTime, or FromDate equal to dateTime with
                  // FromTime at or before the time. For a 10:30 query, a row whose FromDate equals
                  // dateTime qualifies with FromTime 09:00 or 10:30 but not 10:31.
                  filter += string.Format(" AND ({0} OR ({1} AND {2}))"
                     , BxCoreUtility.ClauseLT(BxPPSDataSet.Me.EmployeeAbsenceInformation.FromDateColumn, dateTime)
                     , BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.EmployeeAbsenceInformation.FromDateColumn, dateTime)
                     , BxCoreUtility.ClauseLE(BxPPSDataSet.Me.EmployeeAbsenceInformation.FromTimeColumn, time)
                     );
                  // End bound, mirroring the start bound and inclusive at ToTime, so an absence
                  // ending exactly at 10:30 still matches a 10:30 query.
                  filter += string.Format(" AND ({0} OR ({1} AND {2}))"
                     , BxCoreUtility.ClauseGT(BxPPSDataSet.Me.EmployeeAbsenceInformation.ToDateColumn, dateTime)
                     , BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.EmployeeAbsenceInformation.ToDateColumn, dateTime)
                     , BxCoreUtility.ClauseGE(BxPPSDataSet.Me.EmployeeAbsenceInformation.ToTimeColumn, time)
                     );
                  var orderBy = BxPPSDataSet.Me.EmployeeAbsenceInformation.FromDateColumn.ColumnName + ", " + BxPPSDataSet.Me.EmployeeAbsenceInformation.FromTimeColumn;
                  // Rows are sorted by start date and then start time, so when absences overlap,
                  // the one returned at index 0 is the earliest-starting one.
                  var resultDataTable = tx.QueryDataTable<BxPPSDataSet.EmployeeAbsenceInformationDataTable>(filter, orderBy, 1);
                  tx.Commit();
                  if (resultDataTable.Count == 0)
                     return null;
                  return resultDataTable[0];
               } catch (Exception ex) {
                  tx.Rollback();
                  throw new Exception(ex.Message, ex);
               }
            }
         }
      }
      #endregion // EmployeeAbsenceInformation
      #region OutsourcedProductionTreeOperations
      /// <summary>
      /// Returns the distinct item codes of component lines that feed each outsourced operation in
      /// its product tree. It takes outsourced operations, finds the tree lines that use them,
      /// loads every line of those parent items, and then scans each parent's lines in order.
      /// </summary>
      public virtual List<string> ItemsForOutsourcedProductionTreeOperations(BxDBConnectionParams session) {
         using (var dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
            using (var tx = this.StartADONETReadOnlyTransaction(dalModule, session)) {
               try {
                  var result = new List<string>();
                  var filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperation.IsOutsourcedColumn, true);//PRENDIAMO TUTTE LE PRODUCT TREE OPERATION CON "IsOutsourced = true"
                  // This first step only finds the operation definitions; their Code values are
                  // what product tree lines refer to.
                  var productTreeOperations = ProductTreeOperationsQueryInner(filter, null, tx);

                  var operationCodes = new List<string> { };//CREAZIONE LISTA DI STRINGHE "operationCodes"
                  foreach (var productTreeOperation in productTreeOperations) //PER TUTTI LE PRODUCTTREEOPERATION NEL DATASET
                     operationCodes.Add(productTreeOperation.Code); //AGGIUNGI IL CODICE N alla LISTA operationCodes
                  // Each returned line is a product tree row that uses one of the outsourced
                  // operations, and its ParentItemSBO identifies the tree it belongs to.
                  var operationLines = ProductTreesLineGetByObjEntriesInner(operationCodes, dalModule, tx);//TROVO TUTTE LE PRODUCTTREE_LINES CONNESSE DALL'OPERATIONLINE COI CODICI NELL'ARRAY CON LE PRODUCTTREEOPERATIONS

                  var parents = new List<string>();
                  foreach (var operationLine in operationLines)
                     parents.Add(operationLine.ParentItemSBO);

                  // Parent codes can repeat when a tree has several outsourced operations, so the
                  // same parent may appear more than once in this list.
                  var productTreeLines = ProductTreesLineQueryByProductCodesInTransaction(dalModule, tx, parents);//TROVO LE PRODUCTTREE_LINES CHE HANNO COME PARENTITEMSBO QUALCOSA CHE C'ERA NELL'ARRAY PARENTS

                  // For each outsourced operation line, the lines of the same parent are scanned
                  // in the order returned. Item, Production and FromRouting rows are collected. An
                  // OperationComplete row with another BxID clears the list, and the row matching
                  // this operation's BxID stops the scan. Example: A, OC(x), B, C, OC(y) with
                  // operLine y collects B and C.
                  foreach (ProductTrees_LinesObjectRow operLine in operationLines) {
                     var linesToAdd = new List<string>();
                     // Parent codes are compared case-insensitively with the invariant culture.
                     // The segmenting below depends on the order in which productTreeLines holds
                     // the rows.
                     foreach (ProductTrees_LinesObjectRow line in productTreeLines.FindAll(delegate(BxDataObjectRow<ProductTrees_LinesRow> row) {
                        ProductTrees_LinesObjectRow oLine = (ProductTrees_LinesObjectRow)row;
                        return String.Compare(oLine.ParentItemSBO, operLine.ParentItemSBO, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                        //qui, controllo che le righe line abbiano il ParentItemSBO uguale al parentitemsbo della riga operLine
                     })) {
                        
                        if (line.RowType == VVBOMRowTypeEnum.Item || line.RowType == VVBOMRowTypeEnum.Production || line.RowType == VVBOMRowTypeEnum.FromRouting) {
                           linesToAdd.Add(line.ItemCodeSBO);//Se ho trovato il ParentItemSBO corrispondente nelle righe line, controllo che abbiano codice uguale ad uno degli oggetti
                        } else if (line.RowType == VVBOMRowTypeEnum.OperationComplete) {
                           //l'esternal item inizia dopo aver trovato la riga con il tipo OperationComplete e il l'ID corrispondente.
                           //solitamente la riga con l'esterna è successiva a quella di tipo OperationComplete, ma se ce ne fossero di precedenti, verrebbero eliminate con l'where successivo 9rimuovendo eventuali items)
                           if (String.Compare(line.BxID, operLine.BxID, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                              break;
                           } else {
                              // Starting a new list, instead of removing items, drops everything
                              // gathered before this other operation, so only items since the
                              // previous OperationComplete count.
                              linesToAdd = new List<string>();
                           }
                        }
                     }
                     // If the matching row is never reached, the items gathered since the last
                     // reset are still added. Contains keeps result free of duplicates and in
                     // first-seen order.
                     foreach (var lineToAdd in linesToAdd)
                        if (!result.Contains(lineToAdd)) result.Add(lineToAdd);
                  }               
                  tx.Commit();
                  return result;
               } catch (Exception ex) {
                  tx.Rollback();
                  throw ex;
               }
            }
         }
      }
      /// <summary>
      /// Returns the parent item codes of product trees where itemCode is a component feeding an
      /// outsourced operation. It uses the same query chain and segment scan as
      /// ItemsForOutsourcedProductionTreeOperations, but tracks a flag instead of collecting codes.
      /// </summary>
      public virtual List<string> ProductTreeCodesForOutsourcedProductionTreeOperationsByMaterialCode(BxDBConnectionParams session, string itemCode) {
         using (var dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
            using (var tx = this.StartADONETReadOnlyTransaction(dalModule, session)) {
               try {
                  var result = new List<string>();
                  var filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperation.IsOutsourcedColumn, true);//PRENDIAMO TUTTE LE PRODUCT TREE OPERATION CON "IsOutsourced = true"
                  var productTreeOperations = ProductTreeOperationsQueryInner(filter, null, tx);

                  var operationCodes = new List<string> { };//CREAZIONE LISTA DI STRINGHE "operationCodes"
                  foreach (var productTreeOperation in productTreeOperations) //PER TUTTI LE PRODUCTTREEOPERATION NEL DATASET
                     operationCodes.Add(productTreeOperation.Code); //AGGIUNGI IL CODICE N alla LISTA operationCodes
                  var operationLines = ProductTreesLineGetByObjEntriesInner(operationCodes, dalModule, tx);//TROVO TUTTE LE PRODUCTTREE_LINES CONNESSE DALL'OPERATIONLINE COI CODICI NELL'ARRAY CON LE PRODUCTTREEOPERATIONS

                  var parents = new List<string>();
                  foreach (var operationLine in operationLines)
                     parents.Add(operationLine.ParentItemSBO);

                  var productTreeLines = ProductTreesLineQueryByProductCodesInTransaction(dalModule, tx, parents);//TROVO LE PRODUCTTREE_LINES CHE HANNO COME PARENTITEMSBO QUALCOSA CHE C'ERA NELL'ARRAY PARENTS


                  foreach (ProductTrees_LinesObjectRow operLine in operationLines) {
                     // addLine becomes true when itemCode appears among the component rows of the
                     // current segment, and it is cleared at each OperationComplete row that
                     // belongs to another operation.
                     var addLine = false;
                     foreach (ProductTrees_LinesObjectRow line in productTreeLines.FindAll(delegate(BxDataObjectRow<ProductTrees_LinesRow> row) {
                        ProductTrees_LinesObjectRow oLine = (ProductTrees_LinesObjectRow)row;
                        return String.Compare(oLine.ParentItemSBO, operLine.ParentItemSBO, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                        //qui, controllo che le righe line abbiano il ParentItemSBO uguale al parentitemsbo della riga operLine
                     })) {                        
                        if (line.RowType == VVBOMRowTypeEnum.Item || line.RowType == VVBOMRowTypeEnum.Production || line.RowType == VVBOMRowTypeEnum.FromRouting) {
                           // Example: lines A, OC(x), M, OC(y) with operLine y and itemCode "m"
                           // set addLine at M, because the comparison ignores case, and the parent
                           // is added at OC(y).
                           if (String.Compare(line.ItemCodeSBO, itemCode, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                              addLine = true;//Se ho trovato il ParentItemSBO corrispondente nelle righe line, controllo che abbiano codice uguale ad uno degli oggetti
                        } else if (line.RowType == VVBOMRowTypeEnum.OperationComplete) {
                           //l'esternal item inizia dopo aver trovato la riga con il tipo OperationComplete e il l'ID corrispondente.
                           //solitamente la riga con l'esterna è successiva a quella di tipo OperationComplete, ma se ce ne fossero di precedenti, verrebbero eliminate con l'where successivo 9rimuovendo eventuali items)
                           if (String.Compare(line.BxID, operLine.BxID, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                              // Unlike the item-list variant, a parent is added only when the row
                              // matching the operation's BxID is actually reached. A segment that
                              // never reaches it contributes nothing.
                              if (addLine && !result.Contains(operLine.ParentItemSBO)) result.Add(operLine.ParentItemSBO);
                              break;
                           } else {
                              addLine = false;
                           }
                        }
                     }
                  }
                  tx.Commit();
                  return result;
               } catch (Exception ex) {
                  tx.Rollback();
                  throw ex;
               }
            }
         }
      }
      #endregion // OutsourcedProductionTreeOperations
      #region Sales Prices
      /// <summary>
      /// Sets unit prices on an existing SBO marketing document through the DI API. The document is
      /// loaded by the DocEntry of the first sales line row, so salesLinesDataTable must contain at
      /// least one row, and all its lines are taken to belong to that document.
      /// </summary>
      public virtual void UpdateSalesPrices(BxDBConnectionParams session, BoObjectTypes boType, ISales_LinesDataTable salesLinesDataTable, BxDictionary<int, decimal> pricesByLineNum) {
         using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
            using (BxISBODITransaction tx = this.StartSBODITransaction(dalModule, session, false)) {
               try {
                  // COMObjRef wraps the DI Documents object for the chosen object type; the using
                  // block disposes it before the transaction commits.
                  using (COMObjRef<Documents> document = new COMObjRef<Documents>(((BxSBODITransaction)tx).Company, boType)) {
                     document.Obj.GetByKey(((ISales_LinesRow)salesLinesDataTable.Rows[0]).DocEntrySBO);
                     var linesCount = document.Obj.Lines.Count;
                     for (int i = 0; i < linesCount; i++) {
                        document.Obj.Lines.SetCurrentLine(i);
                        decimal unitPrice;
                        // Prices are keyed by each line's LineNum, not by the loop index i. Lines
                        // with no entry in pricesByLineNum keep their current price.
                        if (pricesByLineNum.TryGetValue(document.Obj.Lines.LineNum, out unitPrice))
                           document.Obj.Lines.UnitPrice = BxCoreUtility.DecimalToDouble(unitPrice);
                     }
                     // Update returns 0 on success. Any other code is put, together with the
                     // company's last error description, into the exception message, and the catch
                     // block then rolls back.
                     int retVal = document.Obj.Update();
                     if (retVal != 0) {
                        throw new Exception(retVal.ToString() + " " + ((BxSBODITransaction)tx).Company.GetLastErrorDescription());
                     }
                  }
                  tx.Commit();
               } catch (Exception ex) {
                  tx.Rollback();
                  throw ex;
               }
            }
         }
      }
      #endregion // Sales Prices
      #region ITEMS
      /// <summary>
      /// Loads the item rows for the given codes, sorted by item code. A null or empty list returns
      /// an empty table without a query, so no empty IN clause is ever built.
      /// </summary>
      public ItemsDataTable ItemsQueryByItemCodes_InTX(BxIDALTransaction tx, List<string> itemCodes) {
         if (itemCodes == null || itemCodes.Count == 0)
            return BxPPSDataSet.Me.NewItemsDataTable();
         string filter = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCodes);
         string orderBy = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.Items.ItemCodeSBOColumn);
         return tx.QueryDataTable<BxPPSDataSet.ItemsDataTable>(filter, orderBy);
      }

      /// <summary>
      /// Same pattern as ItemsQueryByItemCodes_InTX, but for per-warehouse item information; an
      /// item can yield several rows here.
      /// </summary>
      public ItemWarehouseInfoDataTable ItemsWarehouseInfoQueryByItemCodesInTX(BxIDALTransaction tx, List<string> itemCodes) {
         if (itemCodes == null || itemCodes.Count == 0)
            return BxPPSDataSet.Me.NewItemWarehouseInfoDataTable();
         string filter = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, itemCodes);
         string orderBy = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn);
         return tx.QueryDataTable<BxPPSDataSet.ItemWarehouseInfoDataTable>(filter, orderBy);
      }
      /// <summary>
      /// Loads every item sub-group with no filter or ordering, in its own read-only transaction.
      /// </summary>
      public ItemSubGroupsDataTable ItemSubGroupsQueryAll() {
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               var dataTable = tx.QueryDataTable<ItemSubGroupsDataTable>();
               tx.Commit();
               return dataTable;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      #endregion // ITEMS
      #region Recipe
      /// <summary>
      /// Looks up a recipe by its Code. No ordering is given, so if codes repeat, the first row
      /// returned by the database wins. Returns null when nothing matches.
      /// </summary>
      public RecipeRow Recipe_QueryByRecipeCode(string recipeCode, bool withLines) {
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Recipe.CodeColumn, recipeCode);
               var result = Recipe_QueryFirst_InTX(filter, null, withLines, tx);
               tx.Commit();
               return result;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      public RecipeDataTable Recipe_Query(string filter, string orderBy, bool withLines) {
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               var result = Recipe_Query_InTX(filter, orderBy, withLines, tx);
               tx.Commit();
               return result;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      /// <summary>
      /// Fills the transient item fields of each recipe. When withLines is set, it also loads that
      /// recipe's lines, which costs one item query and one line query per recipe.
      /// </summary>
      public RecipeDataTable Recipe_Query_InTX(string filter, string orderBy, bool withLines, BxIADONETTransaction tx) {
         var result = tx.QueryDataTable<RecipeDataTable>(filter, orderBy);
         if (result.Count > 0) {
            foreach (var recipe in result) {
               Recipe_FillTransientFields_InTX(tx, recipe);
               if (withLines)
                  recipe.RecipeLines = RecipeLines_GetByRecipeCode_InTX(recipe.Code, tx);
            }
         }
         return result;
      }
      public RecipeRow Recipe_QueryFirst(string filter, string orderBy, bool withLines) {
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               var res = Recipe_QueryFirst_InTX(filter, orderBy, withLines, tx);
               tx.Commit();
               return res;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      /// <summary>
      /// Reads at most the first matching recipe (the trailing 1). It fills the transient fields
      /// and optionally the lines, and returns null when nothing matches.
      /// </summary>
      public RecipeRow Recipe_QueryFirst_InTX(string filter, string orderBy, bool withLines, BxIADONETTransaction tx) {
         RecipeRow res = null;
         var dataTable = tx.QueryDataTable<RecipeDataTable>(filter, orderBy, 1);
         if (dataTable.Count > 0) {
            res = dataTable[0];
            Recipe_FillTransientFields_InTX(tx, res);
            if (withLines)
               res.RecipeLines = RecipeLines_GetByRecipeCode_InTX(res.Code, tx);
         }
         return res;
      }
      /// <summary>
      /// Version equal 0 means last version
      /// </summary>
      public RecipeRow Recipe_QueryByItemCodeAndVersion(string itemCode, int version, bool withLines) {
         // Runs Recipe_QueryByItemCodeAndVersion_InTX in its own read-only transaction; version 0
         // returns the latest version.
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               var result = Recipe_QueryByItemCodeAndVersion_InTX(itemCode, version, tx, withLines);
               tx.Commit();
               return result;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      /// <summary>
      /// Orders by Version descending so the first row is the highest version. A version filter is
      /// added only when version is greater than 0, so 0 and negative values both return the
      /// latest. Example: with versions 1, 2 and 3, version 0 gives 3, version 2 gives 2, and
      /// version 5 gives null.
      /// </summary>
      public RecipeRow Recipe_QueryByItemCodeAndVersion_InTX(string itemCode, int version, BxIADONETTransaction tx, bool withLines) {
         var filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Recipe.ItemCodeColumn, itemCode);
         var orderBy = BxPPSDataSet.Me.Recipe.VersionColumn + " DESC ";
         if (version > 0) {
            filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Recipe.VersionColumn, version);
         }
         var result = Recipe_QueryFirst_InTX(filter, orderBy, withLines, tx);
         return result;
      }
      /// <summary>
      /// Copies item name and inventory unit of measure from the recipe's item. If no item row is
      /// found, the transient fields keep their previous values.
      /// </summary>
      public void Recipe_FillTransientFields_InTX(BxIADONETTransaction tx, RecipeRow recipe) {
         ItemsRow itemRow = ItemsGetByItemCode_InTX(tx, recipe.ItemCode, false);
         if (itemRow != null) {
            recipe.ItemNameTrans = itemRow.ItemNameSBO;
            recipe.InventoryUoMTrans = itemRow.InventoryUOMSBO;
         }
      }
      /// <summary>
      /// Latest version of the item's recipe, without lines.
      /// </summary>
      public RecipeRow Recipe_QueryByItemCode(string itemCode) {
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               var result = Recipe_QueryByItemCodeAndVersion_InTX(itemCode, 0, tx, false);
               tx.Commit();
               return result;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      /// <summary>
      /// Saves recipe headers, then each recipe's lines, then deletes linesToDelete, all in one
      /// transaction, so a failure at any step undoes the whole batch. A null or empty
      /// linesToDelete skips the delete step.
      /// </summary>
      public void Recipes_Update(RecipeDataTable recipes, RecipeLinesDataTable linesToDelete) {
         using (var tx = StartADONETTransaction()) {
            try {
               tx.UpdateUserTable(recipes);
               foreach (var r in recipes) {
                  RecipeLines_Update_InTX(r.RecipeLines, tx);
               }
               if (linesToDelete != null && linesToDelete.Count > 0)
                  RecipeLines_Delete_InTX(linesToDelete, tx);
               tx.Commit();
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      /// <summary>
      /// Deletes the recipe header rows and then passes each recipe's lines through
      /// RecipeLines_Update_InTX within the same transaction, so the row states the lines carry are
      /// applied before the commit.
      /// </summary>
      public void Recipes_Delete(RecipeDataTable recipes) {
         using (var tx = StartADONETTransaction()) {
            try {
               tx.DeleteUserTable(recipes);
               foreach (var r in recipes) {
                  RecipeLines_Update_InTX(r.RecipeLines, tx);
               }
               tx.Commit();
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      #endregion // Recipe
      #region RecipeLines
      public RecipeLinesDataTable RecipeLines_GetByRecipeCode(string recipeCode) {
         using (var tx = this.StartADONETReadOnlyTransaction()) {
            try {
               RecipeLinesDataTable res = RecipeLines_GetByRecipeCode_InTX(recipeCode, tx);
               tx.Commit();
               return res;
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      public RecipeLinesDataTable RecipeLines_GetByRecipeCode_InTX(string recipeCode, BxIDALTransaction tx) {
         // Lines are selected by FatherCode equal to the recipe code and sorted by VisualOrder,
         // which keeps them in display order.
         var result = tx.QueryDataTable<BxPPSDataSet.RecipeLinesDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.RecipeLines.FatherCodeColumn, recipeCode), BxCoreUtility.DBColumnName(BxPPSDataSet.Me.RecipeLines.VisualOrderColumn));
         var itemCodes = new List<string>();
         foreach (var line in result) {
            itemCodes.Add(line.ItemCode);
         }
         // All line items are fetched in one IN query instead of one query per line; repeated item
         // codes just appear more than once in the list.
         var itemsDataTable = this.ItemsQueryByItemCodes_InTX(tx, itemCodes);
         foreach (var line in result) {
            // If an item code has no matching item, the transient name and UoM fields are left as
            // they were.
            var item = itemsDataTable.FindByItemCode(line.ItemCode);
            if (item != null) {
               line.ItemNameTrans = item.ItemNameSBO;
               line.InventoryUoMTrans = item.InventoryUOMSBO;
            }
         }
         return result;
      }
      /// <summary>
      /// Saves recipe lines in its own read/write transaction and rolls back on failure.
      /// </summary>
      public void RecipeLines_Update(RecipeLinesDataTable recipeLines) {
         using (var tx = this.StartADONETTransaction()) {
            try {
               RecipeLines_Update_InTX(recipeLines, tx);
               tx.Commit();
            } catch (Exception ex) {
               tx.Rollback();
               throw new Exception(ex.Message, ex);
            }
         }
      }
      /// <summary>
      /// Writes each line according to its row state within the caller's transaction; committing is
      /// left to the caller.
      /// </summary>
      public void RecipeLines_Update_InTX(RecipeLinesDataTable recipeLines, BxIADONETTransaction tx) {
         tx.UpdateUserTable<RecipeLinesDataTable>(recipeLines);
      }
      #endregion // RecipeLines
   }
}
