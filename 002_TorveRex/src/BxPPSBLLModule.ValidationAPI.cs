/*
 * Turns a saved recipe into product trees inside an SBO DI transaction, and runs named user
 * queries that validate recipes or return values. Recipe_ReleaseToBoM is the entry point for
 * releasing. It runs the before-release user query, then loads and checks the recipe lines in a
 * read-only ADO.NET transaction. Next it releases each child recipe recursively. Last, it groups
 * the lines by package and writes the package trees before the product tree, with line items
 * filled through Recipe_BoMsAddForProductOrPackage_Lines_InTX. Each user-query helper reads its
 * SQL text from OUQR by name and replaces the [%n] placeholders with SQL-literal values. The text
 * then either returns rows or collects the SQL messages as error text. Most public wrappers open
 * their own transaction, commit on success, and roll back and rethrow with the same message on
 * failure.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using BxLibCore;
using BxPPSDataSets;
using TxDataSets;
using BxDALInterfaces;
using BxDALforADONET;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region BoM
        /// <summary>
        /// Fills the SBO product-tree line object for each recipe line, one line at a time. The
        /// helper Recipe_BoMsAdd_Lines_AddBoMBOLineIfNeeded adds a filled line only when the next
        /// line is about to be written. So the line filled in the last iteration has not yet been
        /// added when this method returns. A recipe line whose code is not in linesForBoM, and
        /// which does not match a pending package, produces no tree line at all.
        /// </summary>
        private void Recipe_BoMsAddForProductOrPackage_Lines_InTX(BxDALforSBODIAPI.BxSBODITransaction tx, BxPPSDataSet.RecipeLinesDataTable recipeLines, List<string> packages,
            BxPPSDataSet.RecipeLinesDataTable linesForBoM, string mainProduct, bool isPackage, BxDictionary<string, List<Recipe_BoMLine>> itemsExist,
            SAPbobsCOM.ProductTrees_Lines bomItems, SAPbobsCOM.Fields bomItemsUserFields)
        {
            // Counts helper calls, not added lines, and starts at zero for each call of this
            // method. On the first helper call nothing is added, so the first recipe line writes
            // into whatever line object is current.
            int lastProductOrPackageLineNum = 0;
            foreach (BxPPSDataSet.RecipeLinesRow currentRecipeLine in recipeLines)
            {
                // Assigned only inside the condition below, through short-circuit evaluation. It
                // holds a value only when the tree is for a product and the line's code is absent
                // from linesForBoM. For example, mainProduct "P100" and PackageCode "-B" give
                // "P100-B", because the two are joined with no separator.
                string currentPackage;
                // adding Packages without BoM and without operations
                if (!isPackage // Bom is for Product
                    && linesForBoM.FindByCode(currentRecipeLine.Code) == null // hasn't BoM, so it's not subassembly
                    && packages.Contains(currentPackage = mainProduct + currentRecipeLine.PackageCode) // is it subassembly, so need to add the line
                    )
                {
                    // here is the subassembly
                    // adding product or package line
                    lastProductOrPackageLineNum = Recipe_BoMsAdd_Lines_AddBoMBOLineIfNeeded(tx, bomItems, lastProductOrPackageLineNum);
                    // The whole package item goes in as one sub-assembly unit, so its quantity is
                    // fixed at 1 whatever the recipe line's quantity is.
                    bomItems.ItemCode = currentPackage;
                    bomItems.Quantity = 1;
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.RowTypeColumn.ColumnName).Value = ((int)BxPPSDataSet.VVBOMRowTypeEnum.Product).ToString();
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.MilestoneTypeColumn.ColumnName).Value = ((int)BxPPSDataSet.VVMilestoneTypeEnum.None).ToString();
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.ConsignationSizeColumn.ColumnName).Value = currentRecipeLine.ConsignationSize.ToDouble();
                    bomItems.IssueMethod = SAPbobsCOM.BoIssueMethod.im_Manual;
                    // Removing the package makes Contains fail for later lines with the same
                    // package code. Each package is therefore added only once per tree, and the
                    // shared list shows the caller which packages were consumed.
                    packages.Remove(currentPackage);
                }
                else if (linesForBoM.FindByCode(currentRecipeLine.Code) != null)
                {
                    // we are here if the current line has BoM (sub-assembly)
                    // getting the BoM line
                    // adding if it's not already done
                    lastProductOrPackageLineNum = Recipe_BoMsAdd_Lines_AddBoMBOLineIfNeeded(tx, bomItems, lastProductOrPackageLineNum);

                    // This line has its own BoM entry in linesForBoM, so it is written with its
                    // own item and quantity. The settings below depend on whether a stored line
                    // exists for this item in itemsExist.
                    bomItems.ItemCode = currentRecipeLine.ItemCode;
                    bomItems.Quantity = currentRecipeLine.Quantity.ToDouble();
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.ConsignationSizeColumn.ColumnName).Value = currentRecipeLine.ConsignationSize.ToDouble();

                    List<Recipe_BoMLine> itemLines;

                    // new BoM Line wasn't added, there is no known BoM Line for this ItemCode
                    if (!itemsExist.TryGetValue(currentRecipeLine.ItemCode, out itemLines))
                    {
                        // Only Product rows keep the Product type; every other row type is written
                        // as Operation.
                        bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.RowTypeColumn.ColumnName).Value = (currentRecipeLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Product
                            ? ((int)BxPPSDataSet.VVBOMRowTypeEnum.Product).ToString()
                            : ((int)BxPPSDataSet.VVBOMRowTypeEnum.Operation).ToString());
                        // Product rows are issued manually and Operation rows by backflush. Any
                        // other row type leaves IssueMethod as it already stands on the line
                        // object.
                        if (currentRecipeLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Product)
                        {
                            bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.MilestoneTypeColumn.ColumnName).Value = ((int)BxPPSDataSet.VVMilestoneTypeEnum.None).ToString();
                            bomItems.IssueMethod = SAPbobsCOM.BoIssueMethod.im_Manual;
                        }
                        else if (currentRecipeLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                        {
                            bomItems.IssueMethod = SAPbobsCOM.BoIssueMethod.im_Backflush;
                        }
                    }
                    else
                    {
                        // The stored lines for an item are used first-in, first-out. For example,
                        // if itemsExist["X"] holds [L1, L2], the first X line takes L1 and the
                        // second takes L2. After that the key is removed, so a third X line falls
                        // back to the new-line branch above.
                        Recipe_BoMLine itemLine = itemLines[0];
                        itemLines.RemoveAt(0);
                        if (itemLines.Count == 0)
                            itemsExist.Remove(currentRecipeLine.ItemCode);

                        bomItems.IssueMethod = itemLine.IssueMethod;
                        // Copies every user field from the stored line. This includes the
                        // consignation size set just above, which the stored value replaces
                        // whenever that field is in the collection.
                        foreach (SAPbobsCOM.Field userField in bomItemsUserFields)
                        {
                            userField.Value = itemLine.UserFields[userField.Name];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the line filled since the previous call, then clears ItemCode so the next fill
        /// starts blank. The counter c is returned incremented and must be passed back in by the
        /// caller. The first call (c == 0) only advances c to 1, because nothing is filled yet.
        /// </summary>
        private int Recipe_BoMsAdd_Lines_AddBoMBOLineIfNeeded(BxDALforSBODIAPI.BxSBODITransaction tx, SAPbobsCOM.ProductTrees_Lines bomItems, int c)
        {
            if (c++ != 0)
            {
                string itemCode = bomItems.ItemCode;
                // An empty ItemCode marks a line that was never filled, so nothing is added. The
                // counter still advances, because it counts calls.
                if (!itemCode.IsEmpty())
                {
                    bomItems.Add();
                    int errorCode;
                    string errorDescription;
                    // The Add result is not checked directly; the last error on the company object
                    // is read instead.
                    tx.Company.GetLastError(out errorCode, out errorDescription);
                    if (errorCode != 0)
                    {
                        // c has already been incremented, so c - 2 is the zero-based position of
                        // the line just added. For example, the second call raises c from 1 to 2
                        // and reports index 0; the third call reports index 1.
                        HandleIfErrorLine(itemCode, c - 2, true, errorCode, errorDescription);
                    }
                }
                bomItems.ItemCode = string.Empty;
            }
            return c;
        }

        /// <summary>
        /// Releases one recipe, and all recipes of its component items before it. A recipe already
        /// marked Released is skipped unless forceRelease is true, and the same flag is passed down
        /// to the children. Errors from the before-release query abort the release with a formatted
        /// message.
        /// </summary>
        public void Recipe_ReleaseToBoM(BxPPSDataSet.RecipeRow recipe, bool forceRelease)
        {
            if (!forceRelease && recipe.Released)
                return;

            string errors = UserQueryExecute_Recipe_BeforeReleaseToBoM(recipe);
            if (errors.IsEmpty())
            {
                List<string> packages = new List<string>();
                List<string> childProductItems = new List<string>();

                BxPPSDataSet.RecipeLinesDataTable linesForBoM = null;

                using (BxDALforADONET.BxADONETTransaction tx = StartADONETReadOnlyTransaction())
                {
                    try
                    {
                        // Lines already in memory on the recipe row take priority. The database is
                        // read only when the row has none loaded.
                        linesForBoM = (recipe.RecipeLines != null && recipe.RecipeLines.Count > 0
                            ? recipe.RecipeLines
                            : RecipeLines_GetByRecipeCode_InTX(recipe.Code, tx));

                        if (linesForBoM.Count == 0)
                            throw new Exception(BxPPSLocalization.L.NoLinesSavedForThisRecipe);

                        // Throws unless the last line with a non-empty item code is an Operation.
                        // This runs before any tree is written.
                        ChekIfLastRowIsOperation(recipe, linesForBoM);

                        foreach (BxPPSDataSet.RecipeLinesRow currentLine in linesForBoM)
                        {
                            // Every line's item code is collected, including duplicates and empty
                            // codes. The list is used both for the recursive release and for the
                            // item lookup below.
                            childProductItems.Add(currentLine.ItemCode);
                        }

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }

                // here we release all
                // saved recipe in BxPPS that has the products saved in childProductItems,
                // so we call Recipe_ReleaseToBoM for them 
                foreach (string childProductItem in childProductItems)
                {
                    BxPPSDataSet.RecipeRow childRecipe = Recipe_QueryByItemCode(childProductItem);

                    if (childRecipe != null)
                        this.Recipe_ReleaseToBoM(childRecipe, forceRelease);
                }

                using (BxDALforSBODIAPI.BxSBODITransaction tx = this.StartSBODITransaction(false))
                {
                    try
                    {
                        // Item master data is loaded once for all component codes, then indexed by
                        // item code with the library's comparer. Empty codes and repeated codes
                        // are skipped. If FindByItemCode finds no row, null is stored for that
                        // code.
                        BxPPSDataSet.ItemsDataTable itemsInfo = ItemsQueryByItemCodes_InTX(tx, childProductItems);
                        BxDictionary<string, BxPPSDataSet.ItemsRow> itemsByItemCode = new BxDictionary<string, BxPPSDataSet.ItemsRow>(BxCoreUtility.DictionaryEqualityComparer);
                        foreach (BxPPSDataSet.RecipeLinesRow line in linesForBoM)
                        {
                            if (!BxCoreUtility.IsEmpty(line.ItemCode) && !itemsByItemCode.ContainsKey(line.ItemCode))
                                itemsByItemCode.Add(line.ItemCode, itemsInfo.FindByItemCode(line.ItemCode));
                        }

                        BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> rowsByPackages = Recipe_GetRowsByPackageCodes(linesForBoM);
                        BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> rowsWithPackagesForProducts = new BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>>();
                        BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> rowsWithPackagesForPackages = new BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>>();

                        List<string> packageCodesForSubPackages = new List<string>();

                        // Splits the package groups into rows for package trees and rows for the
                        // product tree. It also fills packageCodesForSubPackages, which is handed
                        // only to the product-tree call.
                        Recipe_SplitRowsByPackageCodes(recipe.ItemCode, rowsByPackages, rowsWithPackagesForProducts, rowsWithPackagesForPackages, packageCodesForSubPackages);

                        // When no package groups exist, no tree is written here, but the recipe is
                        // still marked as released below.
                        if (rowsByPackages.Count > 0)
                        {
                            // Package items are created before any tree references them. Package
                            // trees use quantity 1 and no technology loss. The product tree uses
                            // the recipe quantity and technology loss. The same packages list is
                            // passed to both calls.
                            Recipe_ItemsAddForPackages_InTX(tx, rowsWithPackagesForPackages, recipe.ItemCode);

                            Recipe_BoMsAdd_InTX(tx, rowsWithPackagesForPackages, 1.0M, null, linesForBoM, 0.0M, recipe, itemsByItemCode, packages);
                            Recipe_BoMsAdd_InTX(tx, rowsWithPackagesForProducts, recipe.Quantity, packageCodesForSubPackages, linesForBoM, recipe.TechnologyLoss, recipe, itemsByItemCode, packages);
                        }

                        recipe.Released = true;
                        // Release time is truncated to hour and minute. The clock is read through
                        // the transaction's connection parameters.
                        DateTime currentDateTime = tx.DBConnectionParams.GetDateTimeNow();
                        recipe.ReleaseDate = currentDateTime.Date;
                        recipe.ReleaseTime = new BxTime(currentDateTime.Hour, currentDateTime.Minute);
                        // The Released flag is saved in the same transaction as the trees, so a
                        // rollback undoes both.
                        tx.UpdateDataRow(recipe);

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
                try
                {
                    // Cleanup runs after the commit, and its exceptions are swallowed, so a
                    // failure here never undoes or blocks a completed release.
                    RemoveUnreferencedProdTreeOperationsAndRelatedResourceRequirementsAndSuppliersAndParameters(this.DBConnectionParams);
                }
                catch
                {
                }
            }
            else
            {
                // Reached only when the before-release user query returned message text.
                throw new Exception(BxPPSLocalization.L.Error0Format(errors));
            }
        }
        #endregion

        #region UserQueries - DatabaseValidation (UI expression, system check)
        #region UserQueryExecute_Recipe
        /// <summary>
        /// Runs the before-add-or-update recipe query in its own transaction. It returns null when
        /// the query is missing or produces no messages; otherwise it returns the messages
        /// separated by newlines.
        /// </summary>
        public string UserQueryExecute_Recipe_BeforeAddOrUpdate(BxPPSDataSet.RecipeRow recipe)
        {
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    string errors = UserQueryExecute_Recipe_BeforeAddOrUpdate_InTX(tx, recipe);
                    tx.Commit();

                    return errors;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Runs the after-add-or-update query only for its side effects; its message text is
        /// discarded.
        /// </summary>
        public void UserQueryExecute_Recipe_AfterAddOrUpdate(BxPPSDataSet.RecipeRow recipe)
        {
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    UserQueryExecute_Recipe_AfterAddOrUpdate_InTX(tx, recipe);
                    tx.Commit();

                    return;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Used by Recipe_ReleaseToBoM as the gate: any non-empty result stops the release.
        /// </summary>
        public string UserQueryExecute_Recipe_BeforeReleaseToBoM(BxPPSDataSet.RecipeRow recipe)
        {
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    string errors = UserQueryExecute_Recipe_BeforeReleaseToBoM_InTX(tx, recipe);
                    tx.Commit();

                    return errors;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        protected string UserQueryExecute_Recipe_BeforeAddOrUpdate_InTX(BxIADONETTransaction tx, BxPPSDataSet.RecipeRow recipe)
        {
            Dictionary<string, string> pars = UserQuery_Recipe_SetParameters(recipe);
            return UserQueryExecute(tx, "BXPPS_Recipe_BeforeAddOrUpdate", "BXPPSSystemQueries", pars);
        }

        protected void UserQueryExecute_Recipe_AfterAddOrUpdate_InTX(BxIADONETTransaction tx, BxPPSDataSet.RecipeRow recipe)
        {
            Dictionary<string, string> pars = UserQuery_Recipe_SetParameters(recipe);
            UserQueryExecute(tx, "BXPPS_Recipe_AfterAddOrUpdate", "BXPPSSystemQueries", pars);
        }

        protected string UserQueryExecute_Recipe_BeforeReleaseToBoM_InTX(BxIADONETTransaction tx, BxPPSDataSet.RecipeRow recipe)
        {
            Dictionary<string, string> pars = UserQuery_Recipe_SetParameters(recipe);
            return this.UserQueryExecute(tx, "BXPPS_Recipe_BeforeReleaseToBoM", "BXPPSSystemQueries", pars);
        }

        /// <summary>
        /// Extends the seven recipe placeholders with [%8] for the product code, [%9] for the
        /// quantity and [%10] for the package code. It then reads five named columns from the first
        /// result row only. With no rows, the defaults of a new result object are returned.
        /// </summary>
        protected UserQuery_Recipe_AfterReleaseToBoM_Result UserQueryExecute_Recipe_AfterReleaseToBoM_InTX(BxIDALTransaction tx, BxPPSDataSet.RecipeRow recipe, string bomProductCode, decimal bomQuantity, string packageCode)
        {
            UserQuery_Recipe_AfterReleaseToBoM_Result queryResult = new UserQuery_Recipe_AfterReleaseToBoM_Result();

            Dictionary<string, string> pars = UserQuery_Recipe_SetParameters(recipe);
            pars.Add("[%8]", BxCoreUtility.ToSQLString(bomProductCode));
            pars.Add("[%9]", BxCoreUtility.ToSQLString(bomQuantity));
            pars.Add("[%10]", BxCoreUtility.ToSQLString(packageCode));

            List<string> colNames = new List<string>();
            colNames.Add("BoMQuantity");
            colNames.Add("PackageOperationItemCode");
            colNames.Add("PackageOperationQuantity");
            colNames.Add("PackageOperationWarehouse");
            colNames.Add("PackageOperationAfterTime");

            // Column values missing from an ADO.NET result come back as null, not as an exception.
            List<Dictionary<string, object>> userQueryResults = (UserQueryExecute(tx, "BXPPS_Recipe_AfterReleaseToBoM", "BXPPSSystemQueries", colNames, pars));

            if (userQueryResults.Count > 0)
            {
                Dictionary<string, object> userQueryResultsLine = userQueryResults[0];
                // UserQueryExecute adds a key for every requested column, so this check passes
                // whenever a row exists.
                if (userQueryResultsLine.Count > 0)
                {
                    queryResult.BoMQuantity = BxCoreUtility.ToDecimal(userQueryResultsLine[colNames[0]]);
                    queryResult.PackageOperationItemCode = BxCoreUtility.ToString(userQueryResultsLine[colNames[1]]);
                    queryResult.PackageOperationQuantity = BxCoreUtility.ToDecimal(userQueryResultsLine[colNames[2]]);
                    queryResult.PackageOperationWarehouse = BxCoreUtility.ToString(userQueryResultsLine[colNames[3]]);
                    queryResult.PackageOperationAfterTime = BxCoreUtility.ToDecimal(userQueryResultsLine[colNames[4]]);
                }
            }


            return queryResult;
        }
        #endregion

        /// <summary>
        /// Placeholders [%1] to [%7] carry the recipe code, item code, quantity, order multiple,
        /// quantity mode as an integer, technology loss and version. Each value is converted with
        /// ToSQLString before it is inserted into the query text.
        /// </summary>
        private Dictionary<string, string> UserQuery_Recipe_SetParameters(BxPPSDataSet.RecipeRow recipe)
        {
            Dictionary<string, string> pars = new Dictionary<string, string>();

            pars.Add("[%1]", recipe.Code.ToSQLString());
            pars.Add("[%2]", recipe.ItemCode.ToSQLString());
            pars.Add("[%3]", recipe.Quantity.ToSQLString());
            pars.Add("[%4]", recipe.OrderMultipleInProdUoM.ToSQLString());
            pars.Add("[%5]", ((int)recipe.RecipeQuantityMode).ToSQLString());
            pars.Add("[%6]", recipe.TechnologyLoss.ToSQLString());
            pars.Add("[%7]", recipe.Version.ToSQLString());
            
            return pars;
        }
        #endregion

        #region UserQuery_GetResult
        /// <summary>
        /// Returns false when the query is missing, returns no rows, lacks the column, or yields
        /// null. Only a non-null value that BoolParse rejects raises an error, and that error names
        /// the query.
        /// </summary>
        public bool UserQuery_GetBoolResult(BxIDALTransaction tx, Dictionary<string, string> parameters, string userQueryName, string resultColName)
        {
            bool result = false;
            List<string> resultColNames = new List<string>();

            resultColNames.Add(resultColName);

            List<Dictionary<string, object>> userQueryResults = (this.UserQueryExecute(tx, userQueryName, "BXPPSSystemQueries", resultColNames, parameters));

            object userQueryResultCell = null;
            if (userQueryResults.Count > 0)
            {
                if (userQueryResults[0].TryGetValue(resultColName, out userQueryResultCell))
                {
                    if (userQueryResultCell != null)
                    {
                        try
                        {
                            result = userQueryResultCell.BoolParse();
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("User Query: " + userQueryName + ": the result can't be parsed to bool.", ex);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors the bool version with 0 as the default. The cell is turned into a string first
        /// and then parsed as a decimal.
        /// </summary>
        public decimal UserQuery_GetDecimalResult(BxIDALTransaction tx, Dictionary<string, string> parameters, string userQueryName, string resultColName)
        {
            decimal result = 0m;
            List<string> resultColNames = new List<string>();

            resultColNames.Add(resultColName);

            List<Dictionary<string, object>> userQueryResults = (this.UserQueryExecute(tx, userQueryName, "BXPPSSystemQueries", resultColNames, parameters));

            object userQueryResultCell = null;
            if (userQueryResults.Count > 0)
            {
                if (userQueryResults[0].TryGetValue(resultColName, out userQueryResultCell))
                {
                    if (userQueryResultCell != null)
                    {
                        try
                        {
                            result = BxCoreUtility.ToString(userQueryResultCell).DecimalParse();
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("User Query: " + userQueryName + ": the result can't be parsed to decimal.", ex);
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region Database Validator SQL
        /// <summary>
        /// Runs the SQL in a read-only transaction. It returns true when at least one SQL message
        /// came back; the messages are in errors.
        /// </summary>
        public bool ExecuteDBValidatorSQL(string sql, out string errors, params string[] args)
        {
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction())
            {
                try
                {
                    bool result = this.ExecuteDBValidatorSQL_InTX(tx, sql, out errors, args);
                    tx.Commit();

                    return result;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        public bool ExecuteDBValidatorSQL_InTX(BxIADONETTransaction tx, string sql, out string errors, params string[] args)
        {
            errors = null;
            // The SQL messages returned by ExecuteSQL are treated as validation output. Each one
            // is appended with a trailing newline, so two messages give "m1\nm2\n".
            IList<System.Data.SqlClient.SqlError> sqlErrors = tx.ExecuteSQL(tx.DBConnectionParams.Timeout, false, args, sql);
            foreach (System.Data.SqlClient.SqlError error in sqlErrors)
            {
                BxCoreUtility.DebugWriteLine(error.Message);
                errors += error.Message + "\n";
            }
            // errors stays null when no message arrives, which makes the result false.
            return errors != null;
        }
        #endregion

        #region Check if last row is operation
        /// <summary>
        /// Scans from the end, skipping lines with an empty item code, and checks only the first
        /// non-empty one. For example, [Product A, Operation B, empty] passes on B, while
        /// [Operation B, Product A] throws on A. A table with no non-empty item code passes.
        /// </summary>
        public void ChekIfLastRowIsOperation(BxPPSDataSet.RecipeRow recipe, BxPPSDataSet.RecipeLinesDataTable recipeLines)
        {
            for (int recipeLineIndex = recipeLines.Count - 1; recipeLineIndex >= 0; recipeLineIndex--)
            {
                BxPPSDataSet.RecipeLinesRow recipeLine = recipeLines[recipeLineIndex];
                if (!recipeLine.ItemCode.IsEmpty())
                {
                    if (recipeLine.RowType != BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                    {
                        throw new Exception(BxPPSLocalization.L.LastRowShouldBeAnOperationForTheRecipeWFormat(recipe.ItemCode, recipe.Version));
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        #endregion

        #region NavigateQuery
        /// <summary>
        /// Moves between recipes in (ItemCode, Version) order and wraps around at either end. For
        /// example, with (A,1), (A,2) and (B,1), Next from (A,2) gives (B,1). Next from (B,1) finds
        /// nothing, returns (A,1) and reports LastRecord.
        /// </summary>
        public DataRow Recipe_NavigateQuery(object pkValue, BxNavigationType type, out BxNavigationResultType resultType)
        {
            resultType = BxNavigationResultType.Normal;

            // Used here only for column names and clause building.
            BxPPSDataSet.RecipeDataTable recipes = BxPPSDataSet.Me.Recipe;

            BxPPSDataSet.RecipeRow curRecipe = Recipe_QueryByRecipeCode((string)pkValue, false);

            string itemCode = null;
            int version = 0;
            // When pkValue matches no recipe, itemCode stays null. Next and Previous then add no
            // criteria and return the first row in their ordering.
            if (curRecipe != null)
            {
                itemCode = curRecipe.ItemCode;
                version = curRecipe.Version;
            }

            string criteria = null;

            string orderBy = recipes.ItemCodeColumn.DBColumnName();
            switch (type)
            {
                case BxNavigationType.First:
                    orderBy += ", " + recipes.VersionColumn.DBColumnName();
                    break;

                case BxNavigationType.Last:
                    // DESC is applied to both columns, so Last and Previous walk from the highest
                    // item code and version downward.
                    orderBy += " DESC, " + recipes.VersionColumn.DBColumnName() + " DESC";
                    break;

                case BxNavigationType.Next:
                    {
                        orderBy += ", " + recipes.VersionColumn.DBColumnName();
                        if (!itemCode.IsEmpty())
                        {
                            // Selects later versions of the same item, or any later item code, so
                            // the first row in ascending order is the immediate successor.
                            criteria = " (" + recipes.ItemCodeColumn.ClauseEQ(itemCode) + " AND " + recipes.VersionColumn.ClauseGT(version) + ") " +
                                        " OR " + recipes.ItemCodeColumn.ClauseGT(itemCode);
                        }
                    }
                    break;

                case BxNavigationType.Previous:
                    {
                        orderBy += " DESC, " + recipes.VersionColumn.DBColumnName() + " DESC";
                        if (!itemCode.IsEmpty())
                        {
                            criteria = " (" + recipes.ItemCodeColumn.ClauseEQ(itemCode) + " AND " + recipes.VersionColumn.ClauseLT(version) + ") " +
                                        " OR " + recipes.ItemCodeColumn.ClauseLT(itemCode);
                        }
                    }
                    break;

                default:
                    throw new Exception("Unknown navigation type: " + type.ToString());
            }

            BxPPSDataSet.RecipeRow newRecipe = Recipe_QueryFirst(criteria, orderBy, true);

            if (newRecipe == null)
            {
                // The fallback reuses the same ordering without criteria. Next wraps to the first
                // recipe and Previous wraps to the last. First and Last leave resultType Normal,
                // and on an empty table they return null.
                newRecipe = Recipe_QueryFirst(null, orderBy, true);
                switch (type)
                {
                    case BxNavigationType.Next: resultType = BxNavigationResultType.LastRecord; break;
                    case BxNavigationType.Previous: resultType = BxNavigationResultType.FirstRecord; break;

                }
            }

            return newRecipe;
        }
        #endregion

        #region UserQueries - UserQuery_Recipe

        #region Private UserQueryExecute functions
        /// <summary>
        /// Looks up the stored query text by name in OUQR. If none is found or the text is empty,
        /// it returns an empty list. Otherwise it returns one dictionary per row, in recordset
        /// order, keyed by every requested column name.
        /// </summary>
        public List<Dictionary<string, object>> UserQueryExecute(BxIDALTransaction tx, string name, string queryCategory, List<string> colNames, Dictionary<string, string> parameters)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            string sql = "";
            string qerySql = "SELECT QString FROM OUQR WHERE QName = " + BxCoreUtility.ToSQLString(name);

            using (TxISQLRecordset rst = tx.GetRecordset(qerySql))
            {
                if (!rst.EoF)
                    sql = rst.GetFieldString("QString");
            }

            if (!sql.IsEmpty())
            {
                // Longer keys are replaced first, so a shorter key found inside a longer one
                // cannot break it. The values are pasted into the text as they are, so they must
                // already be SQL literals.
                foreach (string parameter in parameters.Keys.OrderByDescending(key => key.Length))
                {
                    sql = sql.Replace(parameter, parameters[parameter]);
                }

                using (TxISQLRecordset rst = tx.GetRecordset(sql))
                {
                    while (!rst.EoF)
                    {
                        Dictionary<string, object> resultLine = new Dictionary<string, object>();
                        foreach (string colName in colNames)
                        {
                            object fieldValue;
                            // For ADO.NET recordsets, an absent column maps to null. Other
                            // recordset types are asked for the field directly.
                            if (rst is TxADONETRecordset && !((TxADONETRecordset)rst).FieldNames.Contains(colName))
                            {
                                fieldValue = null;
                            }
                            else
                            {
                                fieldValue = rst.GetFieldValue(colName);
                            }

                            resultLine.Add(colName, fieldValue);
                        }
                        result.Add(resultLine);
                        rst.MoveNext();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same lookup and substitution as the row-returning overload. The resulting SQL runs as a
        /// validator, and its messages are returned as error text, or null when there are none.
        /// </summary>
        public string UserQueryExecute(BxIADONETTransaction tx, string name, string queryCategory, Dictionary<string, string> parameters)
        {
            string errors = null;

            string sql = "";
            string qerySql = "SELECT QString FROM OUQR WHERE QName = " + BxCoreUtility.ToSQLString(name);

            using (TxISQLRecordset rst = tx.GetRecordset(qerySql))
            {
                if (!rst.EoF)
                    sql = rst.GetFieldString("QString");
            }

            if (!sql.IsEmpty())
            {
                foreach (string parameter in parameters.Keys.OrderByDescending(key => key.Length))
                {
                    sql = sql.Replace(parameter, parameters[parameter]);
                }

                this.ExecuteDBValidatorSQL_InTX(tx, sql, out errors);
            }

            return errors;
        }
        #endregion

        #region UserQuery_Backup
        /// <summary>
        /// Returns the customization field rows whose Module column equals moduleName.
        /// </summary>
        public TxDataSet.CustomizationFieldsDataTable Customization_GetFieldsForModule(string moduleName)
        {
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    TxDataSet.CustomizationFieldsDataTable fields = tx.QueryDataTable<TxDataSet.CustomizationFieldsDataTable>(TxDataSet.Me.CustomizationFields.ModuleColumn.ClauseEQ(moduleName));

                    tx.Commit();

                    return fields;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        #endregion

        #region General UserQuery
        public List<List<object>> UserQueryExecute_General(string queryCategory, string queryName, Dictionary<string, string> pars, out List<string> resultFieldNames)
        {
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    List<List<object>> result = UserQueryExecute_General(tx, queryName, queryCategory, pars, out resultFieldNames);

                    tx.Commit();

                    return result;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        
        /// <summary>
        /// Builds 1-based placeholders from the list's positions. For example, ["X", "5"] gives
        /// [%1] = ToSQLString("X") and [%2] = ToSQLString("5").
        /// </summary>
        public List<List<object>> UserQueryExecute_General(string queryCategory, string queryName, List<string> parameters, out List<string> resultFieldNames)
        {
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    Dictionary<string, string> pars = new Dictionary<string, string>();

                    for (int i = 1; i <= parameters.Count; i++)
                    {
                        pars.Add("[%" + i + "]", parameters[i-1].ToSQLString());
                    }

                    List<List<object>> result = UserQueryExecute_General(tx, queryName, queryCategory, pars, out resultFieldNames);

                    tx.Commit();

                    return result;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        #endregion

        #region MobilePDC Function UserQuery
        /// <summary>
        /// Requires exactly ten parameters. Unlike the general list overload, it maps them to
        /// 0-based placeholders [%0] to [%9].
        /// </summary>
        private List<List<object>> _UserQueryExecute_MobilePDC(string queryCategory, string queryName, IList<object> parameters)
        {

            if (parameters.Count != 10) throw new Exception("Parameter's count must be 10");
            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                try
                {
                    Dictionary<string, string> pars = new Dictionary<string, string>();


                    for (int i = 0; i < parameters.Count; i++)
                    {
                        pars.Add("[%" + i + "]", parameters[i].ToSQLString());
                    }

                    List<string> resultFieldNames = new List<string>();
                    List<List<object>> result = UserQueryExecute_General(tx, queryName, queryCategory, pars, out resultFieldNames);

                    tx.Commit();

                    return result;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns null for an empty result. Otherwise it joins the first two columns of the first
        /// row with a colon; a row ("OK", 3) gives "OK:3".
        /// </summary>
        public string UserQueryExecute_MobilePDC(string queryCategory, string queryName, IList<object> parameters)
        {
            List<List<object>> result = _UserQueryExecute_MobilePDC(queryCategory, queryName, parameters);
            if (result.Count == 0) return null;
            else return result[0][0].ToString() + ":" + result[0][1].ToString();
        }

        public List<KeyValuePair<string, decimal>> UserQueryExecute_MobilePDCForDurationFactors(string queryCategory, string queryName, IList<object> parameters)
        {
            List<List<object>> result = _UserQueryExecute_MobilePDC(queryCategory, queryName, parameters);
            List<KeyValuePair<string, decimal>> r = new List<KeyValuePair<string, decimal>>();
            foreach (List<object> line in result)
            {
                // The second column is unboxed straight to decimal, so the query must return that
                // column as a decimal value. Any other boxed numeric type throws
                // InvalidCastException.
                r.Add(new KeyValuePair<string, decimal>(line[0].ToString(), (decimal)line[1]));
            }
            return r;
        }
        #endregion

        #region UserQueries - query queries
        /// <summary>
        /// Runs the transaction overload inside a transaction that the using block disposes, and
        /// returns its list.
        /// </summary>
        public List<string> UserQueries_QueryWithPrefix(string prefix)
        {
            List<string> result;

            using (BxIADONETTransaction tx = this.StartADONETTransaction())
            {
                result = this.UserQueries_QueryWithPrefix(tx, prefix);
            }

            return result;
        }
        #endregion
        #endregion
    }
}
