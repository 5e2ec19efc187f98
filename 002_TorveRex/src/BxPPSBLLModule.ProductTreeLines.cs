/*
 * Business-layer services for bill-of-materials lines (ProductTrees_Lines), user queries stored in
 * OUQR, formatted searches and default operation rows. Each session-based entry point follows the
 * same pattern: it gets a DAL module for the session and opens a read-only ADO.NET transaction. It
 * then builds a SQL filter from column names and quoted values, runs the query, commits, and on
 * any error rolls back and rethrows. The "Inner" and "InTransaction" variants take an existing DAL
 * module and transaction, so they can be chained inside one transaction. The recursive variants
 * either list whole subtrees depth-first or replace phantom items with their own lines, scaled by
 * quantity. Writes go through a separate SBODI transaction, while lookups stay on the ADO.NET
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BxDALInterfaces;
using BxDALforADONET;
using BxLibCore;
using BxPPSDataSets;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSLocalization;
using BxPPSDataSets.DataObjects;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region Services

		#region ProductTrees_Lines Data Access

        /// <summary>
        /// Returns the lines whose Code equals itemCode and whose Father equals product, so only
        /// that item's lines inside one BOM match. Each condition is built with ClauseEQ and the
        /// two are joined with AND.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLinesQueryByProductAndItemCode(BxDBConnectionParams session, string product, string itemCode)
        {
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
				using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
					try
					{
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.CodeColumn, itemCode) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn, product);

                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = dal.ProductTreesLinesQuery(adoTx, filter);
						// The read-only transaction is committed before it is returned so it ends
						// before the using blocks dispose it and the DAL module.
						adoTx.Commit();
						return ret;
					} 
					catch(Exception ex)
					{
						adoTx.Rollback();
						// The rethrown exception keeps the original as InnerException and copies
						// its message, but callers only see the base Exception type.
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

        /// <summary>
        /// Filters on the Code column only, so the result holds that item's lines across every BOM
        /// it belongs to. The clause is a raw "column = quoted value" string rather than ClauseEQ.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLinesQueryByItemCode(BxDBConnectionParams session, string itemCode)
        {
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
				using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
					try
					{
                        string filter = BxPPSDataSet.Me.ProductTrees_Lines.CodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(itemCode);
                        
                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = dal.ProductTreesLinesQuery(adoTx, filter);
						adoTx.Commit();
						return ret;
					} 
					catch(Exception ex)
					{
						adoTx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}


        /// <summary>
        /// Passes false for renumbering, so lines lifted out of phantoms keep the line numbers and
        /// parent codes stored in the phantom's own BOM.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantom(BxDBConnectionParams session, string productCode)
        {
            return this.ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantom(session, productCode, false);
        }

        /// <summary>
        /// Core of the phantom expansion; it runs inside the caller's transaction and recurses into
        /// itself. Direct lines are loaded with resources included. Lines that are phantom items
        /// are replaced by the phantom's expanded lines, and every other line is kept as it is. The
        /// recursive call always passes false, so only the outermost call renumbers lines and
        /// rewrites their parent.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantomInner(BxPPSDALModule dal, BxIDALTransaction tx, string productCode, bool overrideChildNumberAndFatherCode)
        {
            BxPPSDataObjectSet.ProductTrees_LinesObjectList ptlnsTemp = this.ProductTreesLineQueryByProductCodeInTransaction(dal, tx, productCode, true);
            BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = new BxPPSDataObjectSet.ProductTrees_LinesObjectList();
            int contChilds = 0;

            // Distinct item codes are collected so the item lookup below is a single query with no
            // repeated codes.
            List<string> lstValidItemCodes = new List<string>();
            foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in ptlnsTemp)
            {
                 if (!lstValidItemCodes.Contains(row.ItemCodeSBO))
                 {
                     lstValidItemCodes.Add(row.ItemCodeSBO);
                 }
            }

            // Loads all item rows in one query instead of one query per line.
            BxPPSDataSet.ItemsDataTable itms = this.ItemsQueryByItemCodes_InTX(tx, lstValidItemCodes);
            
            foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in ptlnsTemp)
            {
                // Any line type other than Item is treated as a resource and never looked up, so
                // resources pass through unchanged.
                bool isResource = row.TypeSBO != BxPPSDataSet.VVBOMItemTypeEnum.Item;
                string item = row.ItemCodeSBO;
                BxPPSDataSet.ItemsRow itmRow = null;
                if (!isResource)
                    itmRow = itms.FindByItemCode(BxCoreUtility.DBTYPE_HANA ? item : (item.ToUpper()));
                if (itmRow != null && itmRow.IsPhantomSBO)
                {
                    // A phantom item with no BOM header is not expanded and is not added to the
                    // result either.
                    BxPPSDataObjectSet.ProductTreesObjectRow header = this.ProductTreeGetByProductCodeInsideTransaction(dal, tx, item);
                    if (header != null)
                    {
                        // The header quantity is the batch size the phantom's BOM is defined for.
                        // A zero or negative value is replaced by 1 so the scaling below never
                        // divides by zero.
                        decimal originalQty = header.QuantitySBO;
                        if (originalQty <= 0)
                            originalQty = (decimal)1.0;

                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ptlns = ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantomInner(dal, tx, item, false);
                        foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow cRow in ptlns)
                        {
                            // Scales the child quantity to the parent line's need. Example: the
                            // phantom BOM makes 2 units and needs 4 of a child, and this line
                            // needs 3 phantoms, giving 4 * 3 / 2 = 6. With nested phantoms the
                            // recursive call has already scaled grandchildren, so the factors
                            // multiply.
                            cRow.QuantitySBO = (cRow.QuantitySBO * row.QuantitySBO / originalQty);
                            // contChilds is shared between phantom children and ordinary lines.
                            // Renumbered output therefore runs 0, 1, 2, … in result order, and
                            // every line gets the top product as its parent.
                            if (overrideChildNumberAndFatherCode)
                            {
                                cRow.LineNumberSBO = contChilds;
                                contChilds++;
                                cRow.ParentItemSBO = productCode;
                            }
                            ret.Add(cRow);
                        }
                    }
                }
                else
                {
                    if (overrideChildNumberAndFatherCode)
                    {
                        row.LineNumberSBO = contChilds;
                        contChilds++;
                        row.ParentItemSBO = productCode;
                    }
                    ret.Add(row);
                }
            }

            return ret;
        }

        /// <summary>
        /// Session wrapper that runs the phantom expansion inside one read-only transaction. The
        /// flag decides whether result lines are renumbered and reparented to productCode.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantom(BxDBConnectionParams session, string productCode, bool overrideChildNumberAndFatherCode)
        {
            //subtitui phantoms pelos seus filhos no bom
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
				using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
					try
					{
                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = this.ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantomInner(dal, adoTx, productCode, overrideChildNumberAndFatherCode);
                        
						adoTx.Commit();
						return ret;
					} 
					catch(Exception ex)
					{
						adoTx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

        /// <summary>
        /// Returns the full subtree under productCode, without phantom handling, in one read-only
        /// transaction.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeRecursive(BxDBConnectionParams session, string productCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = this.ProductTreesLineQueryByProductCodeRecursiveInner(dal, adoTx, productCode);

                        adoTx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        adoTx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a depth-first, pre-order list: each direct line, ordered by line number, is
        /// followed by all lines below it. Example: A has lines B and C, and B has D, which gives
        /// B, D, C. Recursion stops only where an item has no lines of its own.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeRecursiveInner(BxPPSDALModule dal, BxIDALTransaction tx, string productCode)
        {
            string filter = BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(productCode);
            string order = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn);
            BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = new BxPPSDataObjectSet.ProductTrees_LinesObjectList();

            BxPPSDataObjectSet.ProductTrees_LinesObjectList ptlns = dal.ProductTreesLinesQuery(tx, filter, order);

            foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in ptlns)
            {
                // Children are queried before the row is added, but the row still comes first in
                // the output because it is added before AddRange.
                BxPPSDataObjectSet.ProductTrees_LinesObjectList children = this.GetProductTreesLinesByProductCodeRecursiveInner(dal, tx, row.ItemCodeSBO);

                ret.Add(row);

                if (children.Count > 0)
                    ret.AddRange(children);
            }

            return ret;
        }

        /// <summary>
        /// Uses the same algorithm as the method above and recurses into itself. Every level
        /// queries the lines whose Father is the given code, ordered by line number.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList GetProductTreesLinesByProductCodeRecursiveInner(BxPPSDALModule dal, BxIDALTransaction tx, string productCode)
        {
            string filter = BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(productCode);
            string order = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn);
            BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = new BxPPSDataObjectSet.ProductTrees_LinesObjectList();

            BxPPSDataObjectSet.ProductTrees_LinesObjectList ptlns = dal.ProductTreesLinesQuery(tx, filter, order);

            foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in ptlns)
            {
                BxPPSDataObjectSet.ProductTrees_LinesObjectList children = this.GetProductTreesLinesByProductCodeRecursiveInner(dal, tx, row.ItemCodeSBO);

                ret.Add(row);

                if (children.Count > 0)
                    ret.AddRange(children);
            }

            return ret;
        }

        /// <summary>
        /// Returns only the direct lines of one BOM, ordered by line number and without resource
        /// lines, since the called overload passes false.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCode(BxDBConnectionParams session, string productCode)
        {
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
				using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
					try
					{
                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = this.ProductTreesLineQueryByProductCodeInTransaction(dal, adoTx, productCode);
                        
						adoTx.Commit();
						return ret;

					} 
					catch(Exception ex)
					{
						adoTx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

        /// <summary>
        /// Defaults withResources to false.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeInTransaction(BxPPSDALModule dal, BxIDALTransaction tx, string productCode)
        {
            return this.ProductTreesLineQueryByProductCodeInTransaction(dal, tx, productCode, false);
        }

        /// <summary>
        /// The withResources flag is passed straight to the DAL query. The order clause uses the
        /// database column name of LineNumberSBO.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodeInTransaction(BxPPSDALModule dal, BxIDALTransaction tx, string productCode, bool withResources)
        {
            string filter = BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(productCode);
            string order = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn);
            
            BxPPSDataObjectSet.ProductTrees_LinesObjectList tPtls = dal.ProductTreesLinesQuery(tx, filter, order, withResources);
            return tPtls;
        }

        /// <summary>
        /// Loads the direct lines of several BOMs in a single read-only transaction.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodes(BxDBConnectionParams session, List<string> productCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductTrees_LinesObjectList ret = this.ProductTreesLineQueryByProductCodesInTransaction(dal, adoTx, productCodes);

                        adoTx.Commit();
                        return ret;

                    }
                    catch (Exception ex)
                    {
                        adoTx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Uses one IN query over all product codes. Rows are ordered only by line number, so lines
        /// of different parents interleave, and callers must group them by parent themselves.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLineQueryByProductCodesInTransaction(BxPPSDALModule dal, BxIADONETTransaction tx, List<string> productCodes)
        {
            string filter = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn, productCodes);
            string order = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn);

            BxPPSDataObjectSet.ProductTrees_LinesObjectList tPtls = dal.ProductTreesLinesQuery(tx, filter, order);
            return tPtls;
        }

        /// <summary>
        /// Matches a line by father, item code and line number, which is the narrowest filter in
        /// this file.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectRow ProductTreesLineGetByProductCodeAndItemCodeAndLineNumber(BxDBConnectionParams session, string productCode, string itemCode, int lineNumber)
        {
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
				using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
					try
					{
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn, productCode) +
                      " AND " +
                      BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.CodeColumn, itemCode)+
                      " AND " + 
                      BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn, lineNumber);


                        BxPPSDataObjectSet.ProductTrees_LinesObjectRow ret = dal.ProductTreesLineGet(adoTx, filter);
						adoTx.Commit();
						return ret;
					}
					catch(Exception ex)
					{
						adoTx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
            }
        }

        /// <summary>
        /// Line number is not part of this filter, so an item that appears on several lines of one
        /// BOM matches more than one row. Which of those rows is returned is left to
        /// ProductTreesLineGet.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductTrees_LinesObjectRow ProductTreesLineGetByProductCodeAndItemCode(BxDBConnectionParams session, string productCode, string itemCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string filter = BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(productCode) +
                            " AND " + BxPPSDataSet.Me.ProductTrees_Lines.CodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(itemCode);

                        BxPPSDataObjectSet.ProductTrees_LinesObjectRow ret = dal.ProductTreesLineGet(adoTx, filter);
                        adoTx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        adoTx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
		#endregion

        #region UserQueries

        /**
        * Check exists UserQueries row
        */
        protected int UserQueriesExists(BxIADONETTransaction adoTx, string name, int queryCategory)
        {
            // Looks up the query's internal key by name and category together, so the same name in
            // another category is a different query.
            string sql = "select IntrnalKey from OUQR where QName = " + BxCoreUtility.ToSQLString(name) + " and QCategory = " + queryCategory.ToString();
            BxSqlCommand cmd = new BxSqlCommand(sql, adoTx);
            object retO = cmd.ExecuteScalar();
            cmd.Dispose();

            // Returns -1 for no row or DBNull, and also for any result that is not an int. Callers
            // treat -1 as "not found".
            if (retO != null && retO is int)
            {
                return (int)retO;
            }
            return -1;
        }

        /// <summary>
        /// Matches by name only, across all categories. When several rows share the name, the first
        /// row of the result decides the script.
        /// </summary>
        protected string GetUserQueryScript(BxIADONETTransaction adoTx, string name)
        {
            string sql = "select QString from OUQR where QName = " + BxCoreUtility.ToSQLString(name);
            BxSqlCommand cmd = new BxSqlCommand(sql, adoTx);
            object retO = cmd.ExecuteScalar();
            cmd.Dispose();

            if (retO != null && retO is string)
            {
                return (string)retO;
            }
            return null;
        }

        /// <summary>
        /// Any key that is not positive counts as missing, so a key of 0 reports false.
        /// </summary>
        public virtual bool UserQueriesExists(BxDBConnectionParams session, string name, int queryCategory)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        int ret = UserQueriesExists(adoTx, name, queryCategory);
                        adoTx.Commit();
                        return (ret > 0);
                    }
                    catch (Exception ex)
                    {
                        adoTx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the user query when name and category have no key, and otherwise updates it in
        /// place. Returns the query's key. The lookups use the ADO.NET transaction and the add or
        /// update uses the SBODI transaction.
        /// </summary>
        public virtual int UserQueriesCreateOrUpdate(BxDBConnectionParams session, string name, string sql, int queryCategory)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    using (BxISBODITransaction tx = StartSBODITransaction(dal, session, false))
                    {
                        try
                        {
                            int ret = UserQueriesExists(adoTx, name, queryCategory);
                            if (ret == -1)
                            {
                                dal.UserQueriesAdd(tx, name, sql, queryCategory);
                            }
                            else
                            {
                                dal.UserQueriesUpdate(tx, name, sql, ret, queryCategory);
                            }

                            // The add is committed before the key is looked up again. For a new
                            // query the key is only known after that second lookup; if it still
                            // finds nothing, -1 is returned.
                            tx.Commit();

                            if (ret == -1)
                            {
                                ret = UserQueriesExists(adoTx, name, queryCategory);
                            }

                            adoTx.Commit();

                            return ret;
                        }
                        catch (Exception ex)
                        {
                            // Both transactions are rolled back, the ADO.NET one first, before the
                            // exception is wrapped and rethrown.
                            adoTx.Rollback();
                            tx.Rollback();
                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }
        }


        #endregion


        /// <summary>
        /// Passes "-1" as columnID, which is what the other overload receives when no column is
        /// involved.
        /// </summary>
        public virtual void FormattedSearchesAdd(BxDBConnectionParams session, string formId, string itemId, int queryId, bool refresh, string fieldID, bool frceRfrsh, bool byField)
        {
            this.FormattedSearchesAdd(session, formId, itemId, queryId, refresh, fieldID, frceRfrsh, byField, "-1");
        }

        /// <summary>
        /// The DAL gets both transactions: the SBODI one for the write and the read-only ADO.NET
        /// one for its user-query reads.
        /// </summary>
        public virtual void FormattedSearchesAdd(BxDBConnectionParams session, string formId, string itemId, int queryId, bool refresh,
                                                string fieldID, bool frceRfrsh, bool byField, string columnID)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dal, session, false))
                {
                    using (BxIADONETTransaction txUserQueries = StartADONETReadOnlyTransaction(dal, session))
                    {
                        try
                        {
                            dal.FormattedSearchesAdd(tx, txUserQueries, formId, itemId, queryId, refresh, fieldID, frceRfrsh, byField, columnID);
                            tx.Commit();

                            // The ADO.NET transaction is committed only if it is still open after
                            // the DAL call. The rollback path checks the same condition.
                            if (txUserQueries.InTransaction)
                                txUserQueries.Commit();
                        }
                        catch (Exception ex)
                        {
                            tx.Rollback();

                            if (txUserQueries != null && txUserQueries.InTransaction)
                                txUserQueries.Rollback();

                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Copy user field values from table row to another table row
        /// </summary>
        /// <param name="to">row to assign</param>
        /// <param name="from">row to copy from</param>
        public static void CopyUserFieldValues(DataRow to, DataRow from)
        {
            // Copies every column of from whose name also exists in to, and not only user fields,
            // so key and name columns are copied too. A value whose type the target column cannot
            // take makes the assignment throw.
            if (from.Table == null)
                throw new Exception(L.NoTableDefinedForFromRow);
            foreach (DataColumn colE in from.Table.Columns)
            {
                if (to.Table.Columns.Contains(colE.ColumnName))
                {
                    DataColumn colN = to.Table.Columns[colE.ColumnName];
                    to[colN] = from[colE];
                }
            }
        }

        #endregion Services

        /// <summary>
        /// Runs for each Operation line in the table and skips every other row type. It creates a
        /// ProductTreeOperation row keyed by the line's BxID when none exists, filled from the
        /// ManufacturingOperation defaults for the operation item. It then creates one work-center
        /// resource requirement linked to that operation when none exists. Existing rows are left
        /// untouched, so isOutsourced and inHouseQuantity apply only to newly created operations.
        /// </summary>
        protected virtual void _CreateDefaultOpAndResReqForBomLines(BxPPSDALModule dal, BxISBODITransaction tx, BxPPSDataSet.ProductTrees_LinesDataTable bomOpLines, BxIADONETTransaction adoTx, bool isOutsourced, decimal inHouseQuantity)
        {
            foreach (BxPPSDataSet.ProductTrees_LinesRow boRow in bomOpLines)
            {
                if (boRow.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                {
                    // BxID is the key of the operation row, so a line without one cannot be linked
                    // and stops the whole run.
                    if (BxCoreUtility.IsEmpty(boRow.BxID))
                        throw new Exception(L.BxIDHasNoValueForOperationBoMLineOfBoMFormat(boRow.ItemCodeSBO, boRow.ParentItemSBO));

                    BxPPSDataSet.ProductTreeOperationRow ptoRow = dal.GetUserTableRow<BxPPSDataSet.ProductTreeOperationRow>(adoTx, boRow.BxID);

                    if (ptoRow == null)
                    {
                        BxPPSDataSet.ProductTreeOperationDataTable ptoDt = BxPPSDataSet.Me.NewProductTreeOperationDataTable();
                        BxPPSDataSet.ItemsRow rowItm = this.ItemsGetByItemCode_InTX(adoTx, boRow.ItemCodeSBO, true);
                        BxPPSDataSet.ManufacturingOperationRow moRow = dal.ManufacturingOperationGetByItemCode(adoTx, boRow.ItemCodeSBO, true);
                        ptoRow = ptoDt.NewProductTreeOperationRow();
                        // Copying same-named columns happens first; the explicit assignments that
                        // follow overwrite copied values such as Code and Name.
                        CopyUserFieldValues(ptoRow, moRow);
                        ptoRow.Code = boRow.BxID;
                        ptoRow.Name = ptoRow.Code;
                        ptoRow.SetupTimeInSeconds = moRow.SetupTimeInSeconds;

                        ptoRow.OperationCode = boRow.ItemCodeSBO;
                        ptoRow.OperationName = rowItm.ItemNameSBO;
                        ptoRow.MainProductCode = boRow.ParentItemSBO;
                        ptoRow.BeforeTimeInSeconds = moRow.BeforeTimeInSeconds;
                        ptoRow.TeardownTimeInSeconds = moRow.TeardownTimeInSeconds;
                        ptoRow.AfterTimeInSeconds = moRow.AfterTimeInSeconds;
                        ptoRow.TimeBase = moRow.TimeBase;
                        ptoRow.OperationBreak = moRow.OperationBreak;
                        ptoRow.IsParallelOperation = moRow.IsParallelOperation;
                        ptoRow.MaxParallelOperations = moRow.MaxParallelOperations;
                        ptoRow.AllocationWindow = moRow.AllocationWindow;
                        ptoRow.AllocationWindowUoM = moRow.AllocationWindowUoM;
                        ptoRow.MinJobQuantity = moRow.MinJobQuantity;
                        ptoRow.IsOutsourced = isOutsourced;
                        ptoRow.InHouseQuantity = inHouseQuantity;

                        ptoDt.AddProductTreeOperationRow(ptoRow);
                        // The new operation row is written through the SBODI transaction, while
                        // the requirement lookup below reads through the ADO.NET transaction.
                        tx.UpdateUserTable(ptoDt);
                    }

                    // The requirement is looked up by its link to the operation's BxID. When it is
                    // missing, a new one gets a fresh sequence code and links back through
                    // ProductTreeOperationID.
                    BxPPSDataSet.ProductTreeOperationResourceRequirementsRow rrRow = adoTx.QueryDataTable<BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn, boRow.BxID)).FirstOrDefault();

                    if (rrRow == null)
                    {
                        BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable rrDt = BxPPSDataSet.Me.NewProductTreeOperationResourceRequirementsDataTable();
                        rrRow = rrDt.NewProductTreeOperationResourceRequirementsRow();

                        // Finds the work-center requirement defined for the operation code, which
                        // supplies the defaults for the new requirement.
                        BxPPSDataSet.OperationResourceRequirementsRow operationResourceReq = this._OperationWorkCenterRequirementFindForOpCode(dal, adoTx, ptoRow.OperationCode, true);

                        CopyUserFieldValues(rrRow, operationResourceReq);
                        // The requirement gets its own sequence number as Code. The link back to
                        // the operation is held in ProductTreeOperationID, not in Code.
                        rrRow.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                        rrRow.Name = rrRow.Code;
                        rrRow.ProductTreeOperationID = ptoRow.Code;

                        // An operation row created in this call always has Code equal to BxID, so
                        // this check can only fail for a row that was loaded. It throws before
                        // anything is written for the requirement.
                        if (ptoRow.Code != boRow.BxID)
                            throw new Exception(L.BoMOperationCodeIsDifferentFromBoMLineObjEntry);

                        // The resource type is always set to WorkCenter, whatever the copied
                        // requirement held.
                        rrRow.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
                        rrRow.OperationCode = ptoRow.OperationCode;
                        rrRow.Feature = operationResourceReq.Feature;
                        rrRow.PreferredWorkCenter = operationResourceReq.PreferredWorkCenter;
                        rrRow.IsMandatoryResource = operationResourceReq.IsMandatoryResource;

                        rrDt.AddProductTreeOperationResourceRequirementsRow(rrRow);
                        // At most one requirement is created per operation. When the lookup
                        // already found one, it is kept unchanged.
                        tx.UpdateUserTable(rrDt);
                    }
                }
            }
        }
    }
}
