/*
 * Reads and deletes recipes through ADO.NET transactions, and turns a recipe's lines into SAP
 * Business One bills of materials through the DI API transaction that callers pass in. Recipe
 * lines are grouped by package code, and that grouping is split into product lines and package
 * lines. A package item named product code plus package code is created for each package that has
 * no item yet. A bill of materials is then added or updated for the product, or for each package.
 * Each one is saved, repaired if needed and then handed to a user query, which can change its
 * quantity and append a package operation line. Most DI API writes are retried up to three times,
 * and a final failure is thrown through HandleIfErrorDoc.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPSDataSets;
using BxLibCore;
using BxPPSLocalization;
using BxDALforSBODIAPI;
using SAPbobsCOM;
using VVBomMilestoneTypeEnum = BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum;
using VVBOMRowType = BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum;
using VVBOMComponentMilestoneType = BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Runs the delete in its own ADO.NET transaction. On any exception it rolls back and
        /// throws a new Exception that keeps the original message and carries it as the inner
        /// exception.
        /// </summary>
        public void RecipeLines_Delete(BxPPSDataSet.RecipeLinesDataTable recipeLines)
        {
            using (BxIADONETTransaction tx = StartADONETTransaction())
            {
                try
                {
                    RecipeLines_Delete_InTX(recipeLines, tx);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Works inside the caller's transaction and does not commit, so the caller decides whether
        /// to commit or roll back.
        /// </summary>
        public void RecipeLines_Delete_InTX(BxPPSDataSet.RecipeLinesDataTable recipeLines, BxIADONETTransaction tx)
        {
            tx.DeleteUserTable(recipeLines);
        }

        /// <summary>
        /// Returns recipes whose item code lies in the given range and whose Released flag equals
        /// the argument. If onlyLastVersion is set, only the highest version of each item code is
        /// kept.
        /// </summary>
        public BxPPSDataSet.RecipeDataTable Recipes_QueryByItemCodeInterval(string itemCodeFrom, string itemCodeTo, bool onlyLastVersion, bool released)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    string filter = BxCoreUtility.ClauseRange(BxPPSDataSet.Me.Recipe.ItemCodeColumn, itemCodeFrom, itemCodeTo);
                    // If the range clause comes back empty, the AND is left out so the released
                    // clause stands alone.
                    if (!BxCoreUtility.IsEmpty(filter)) filter += " AND ";
                    filter += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Recipe.ReleasedColumn, released);

                    // order by usado na para preencher "only last version"
                    string order = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Recipe.ItemCodeColumn) + ", " +
                        BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Recipe.VersionColumn) + " DESC ";

                    // The ordering is item code, then version descending, so the first row met for
                    // each item code holds its highest version. The pruning below depends on that
                    // order.
                    BxPPSDataSet.RecipeDataTable result = tx.QueryDataTable<BxPPSDataSet.RecipeDataTable>(filter, order);

                    if (onlyLastVersion)
                    {
                        // First pass: the first row seen for each item code records its version.
                        // For example, rows A v3, A v2, B v1 give {A:3, B:1}.
                        BxDictionary<string, int> lastVersionByItemCode = new BxDictionary<string, int>(BxCoreUtility.DictionaryEqualityComparer);

                        foreach (BxPPSDataSet.RecipeRow recipeRow in result)
                        {
                            if (!lastVersionByItemCode.ContainsKey(recipeRow.ItemCode))
                            {
                                lastVersionByItemCode.Add(recipeRow.ItemCode, recipeRow.Version);

                                // quando removemos registos desnecessários, os campos transientes não ficam preenchidos.
                                // vamos preenche-los aqui a posteriori para não desperdiçar a query.
                                Recipe_FillTransientFields_InTX(tx, recipeRow);
                            }
                        }

                        // removemos todos os que não tiverem a versão com a versão com a última versão encontrada no grupo.
                        for (int index = result.Count - 1; index >= 0; index--)
                        {
                            // Walking from the last index down means removing the current row does
                            // not shift the rows still to be checked.
                            BxPPSDataSet.RecipeRow recipeRow = result[index];
                            int version;
                            // A row is dropped when its version differs from the recorded one. In
                            // the example A v2 goes, and A v3 and B v1 remain.
                            if (!lastVersionByItemCode.TryGetValue(recipeRow.ItemCode, out version) || recipeRow.Version != version)
                            {
                                result.RemoveRecipeRow(recipeRow);
                            }
                        }
                    }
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
        /// Groups the lines by PackageCode, and a null code is mapped to the empty string. Lines
        /// without a package therefore share the "" key, and each list keeps the input order.
        /// </summary>
        public BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> Recipe_GetRowsByPackageCodes(BxPPSDataSet.RecipeLinesDataTable recipeLines)
        {
            BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> result = new BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>>();
            foreach (BxPPSDataSet.RecipeLinesRow row in recipeLines)
            {
                List<BxPPSDataSet.RecipeLinesRow> list;
                // The same null-to-empty mapping is used for both the lookup and the insert, so
                // null and "" never form two separate groups.
                if (!result.TryGetValue(row.PackageCode == null ? string.Empty : row.PackageCode, out list)) result.Add(row.PackageCode == null ? string.Empty : row.PackageCode, list = new List<BxPPSDataSet.RecipeLinesRow>());
                list.Add(row);
            }

            return result;
        }

        /// <summary>
        /// Groups with an empty key go to productRowsByPackageCodes. Every other group goes to
        /// packageRowsByPackageCodes, and its item code, product plus key, is appended to packages.
        /// For example, product "P1" with key "A" adds "P1A". The lists are shared, not copied.
        /// </summary>
        public void Recipe_SplitRowsByPackageCodes(string product, BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> rowsByPackageCodes, BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> productRowsByPackageCodes, BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> packageRowsByPackageCodes, List<string> packages)
        {
            foreach (KeyValuePair<string, List<BxPPSDataSet.RecipeLinesRow>> pair in rowsByPackageCodes)
            {
                if (!BxCoreUtility.IsEmpty(pair.Key))
                {
                    packageRowsByPackageCodes.Add(pair.Key, pair.Value);
                    packages.Add(product + pair.Key);
                }
                else
                {
                    productRowsByPackageCodes.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// DI API calls return 0 on success, and in that case null is returned. Otherwise the
        /// message is item code, error code and the company's last error description. It is thrown
        /// with the "SBODIError: " prefix when throwExceptionOnError is set, and returned when it
        /// is not.
        /// </summary>
        public string HandleIfErrorDoc(string itemCode, int errorCode, bool throwExceptionOnError, Company company)
        {
            if (errorCode != 0)
            {
                string errDesc = company.GetLastErrorDescription();
                string error = itemCode + " " + errorCode + " " + errDesc;
                if (throwExceptionOnError) throw new Exception("SBODIError: " + error);
                return error;
            }
            return null;
        }

        /// <summary>
        /// Unlike HandleIfErrorDoc, it does not test the code. It always builds a localized message
        /// from the code and description it is given, then throws it or returns it.
        /// </summary>
        public string HandleIfErrorLine(string itemCode, int lineNum, bool throwExceptionOnError, int lastErrorCode, string lastErrorDesc)
        {
            string error = L.ItemCode + ": " + itemCode + L.Line + lineNum + " " + L.Error0Format(lastErrorCode + ": " + lastErrorDesc);
            if (throwExceptionOnError) throw new Exception("SBODIError: " + error);
            return error;
        }

        /// <summary>
        /// For each group, ensures that an item product+key exists. Existing items are left
        /// untouched. A missing item is created with a name made of the product's SBO name, the
        /// localized package word and the key, when the product item is found.
        /// </summary>
        public void Recipe_ItemsAddForPackages_InTX(BxSBODITransaction tx, BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> rowsByPackageCodes, string product)
        {
            BxPPSDataSet.ItemsRow productItemRow = ItemsGetByItemCode_InTX(tx, product, false);
            foreach (KeyValuePair<string, List<BxPPSDataSet.RecipeLinesRow>> pair in rowsByPackageCodes)
            {
                string itemCode = product + pair.Key;
                if (ItemsGetByItemCode_InTX(tx, itemCode, false) == null)
                {
                    using (COMObjRef<Items> item = new COMObjRef<Items>(tx, BoObjectTypes.oItems))
                    {
                        item.Obj.ItemCode = itemCode;

                        if (productItemRow != null)
                        {
                            item.Obj.ItemName = productItemRow.ItemNameSBO + " " + L.Package + " " + pair.Key;
                        }

                        // A negative group setting means no item group is assigned. Otherwise the
                        // group is loaded so that its planning system and procurement method can
                        // be copied onto the new item.
                        if (FPItemGroups.TheComponentItemGroup >= 0)
                        {
                            using (COMObjRef<ItemGroups> group = new COMObjRef<ItemGroups>(tx, BoObjectTypes.oItemGroups))
                            {
                                group.Obj.GetByKey(FPItemGroups.TheComponentItemGroup);

                                item.Obj.ItemsGroupCode = FPItemGroups.TheComponentItemGroup;
                                item.Obj.PlanningSystem = group.Obj.PlanningSystem;
                                item.Obj.ProcurementMethod = group.Obj.ProcurementMethod;
                            }
                        }

                        // New package items always get batch management, manual issue, a
                        // production multiple of 1 and a fixed sub-group value.
                        item.Obj.ManageBatchNumbers = BoYesNoEnum.tYES;
                        item.Obj.IssueMethod = BoIssueMethod.im_Manual;
                        item.Obj.InventoryUOM = L.Package; //Não é preciso converter para DBname. O SBO guarda com o nome por completo.
                        item.Obj.UserFields.Fields.Item(BxPPSDataSet.Me.Items.ProductionMultipleColumn.ColumnName).Value = 1;
                        item.Obj.UserFields.Fields.Item(BxPPSDataSet.Me.Items.ItemSubGroupColumn.ColumnName).Value = "CS";
                        // Throwing is enabled, so a failed Add stops the loop, and the items still
                        // left to create are not created.
                        HandleIfErrorDoc(itemCode, item.Obj.Add(), true, tx.Company);
                    }
                }
            }
        }

        /// <summary>
        /// Called with groups, it builds one bill of materials per group key. Called without groups
        /// but with packages, it builds one for the product itself with an empty line table. If
        /// both are null, nothing happens.
        /// </summary>
        public void Recipe_BoMsAdd_InTX(BxSBODITransaction tx, BxDictionary<string, List<BxPPSDataSet.RecipeLinesRow>> rowsByPackageCodes, decimal quantity, List<string> packages, BxPPSDataSet.RecipeLinesDataTable recipeLines, decimal techLoss, BxPPSDataSet.RecipeRow recipe, BxDictionary<string, BxPPSDataSet.ItemsRow> itemsByItemCode, List<string> bomProductCodes)
        {
            if (rowsByPackageCodes != null)
            {
                foreach (KeyValuePair<string, List<BxPPSDataSet.RecipeLinesRow>> pair in rowsByPackageCodes)
                {
                    BxPPSDataSet.RecipeLinesDataTable linesForBoM = BxPPSDataSet.Me.NewRecipeLinesDataTable();
                    foreach (BxPPSDataSet.RecipeLinesRow row in pair.Value)
                    {
                        // Each row is cloned into a new table, so the later stages can change
                        // linesForBoM without touching the rows held in the dictionary.
                        linesForBoM.AddRecipeLinesRow(BxCoreUtility.CloneRowTyped(row, linesForBoM.NewRecipeLinesRow()));
                    }
                    Recipe_BoMsAddForProductOrPackage_InTX(tx, recipe, recipeLines, quantity, pair.Key, packages, techLoss, linesForBoM, bomProductCodes);
                }
            }
            else if (packages != null)
            {
                BxPPSDataSet.RecipeLinesDataTable linesForBoM = BxPPSDataSet.Me.NewRecipeLinesDataTable();
                Recipe_BoMsAddForProductOrPackage_InTX(tx, recipe, recipeLines, quantity, null, packages, techLoss, linesForBoM, bomProductCodes);
            }
        }

        public void Recipe_BoMsAddForProductOrPackage_InTX(BxSBODITransaction tx, BxPPSDataSet.RecipeRow recipe, BxPPSDataSet.RecipeLinesDataTable recipeLines, decimal quantity, string packageCode, List<string> packages, decimal techLoss, BxPPSDataSet.RecipeLinesDataTable linesForBoM, List<string> bomProductCodes) // linesForBoM é para alterar sem mexer na original.
        {
            bool packageIsNull = packages == null;
            // C# concatenation treats a null packageCode as empty, so a null package yields the
            // recipe's own item code.
            string itemCode = recipe.ItemCode + packageCode;

            using (COMObjRef<ProductTrees> bom = new COMObjRef<ProductTrees>(tx, BoObjectTypes.oProductTrees))
            {
                // When a bill of materials already exists it is loaded, so the save further down
                // becomes an Update instead of an Add.
                bool bomFound = ProductTreeGetByProductCodeInsideTransaction(tx, itemCode) != null;
                if (bomFound) bom.Obj.GetByKey(itemCode); // queremos adicionar ao que existe
                List<string> itemCodes = new List<string>();
                // The item codes come from the full recipeLines and not from linesForBoM. They
                // decide which existing lines are kept aside as matches.
                foreach (BxPPSDataSet.RecipeLinesRow row in recipeLines)
                {
                    itemCodes.Add(row.ItemCode);
                }
                BxDictionary<string, List<Recipe_BoMLine>> itemsExist = new BxDictionary<string, List<Recipe_BoMLine>>();
                ProductTrees_Lines bomItems = bom.Obj.Items;
                Fields bomItemsUserFields = bomItems.UserFields.Fields;
                if (!bomFound)
                {
                    bom.Obj.TreeCode = itemCode;
                    // The milestone type is set only on a new tree. An existing tree keeps the
                    // value it has.
                    bom.Obj.UserFields.Fields.Item(BxPPSDataSet.Me.ProductTrees.MilestoneTypeColumn.ColumnName).Value = ((int)VVBomMilestoneTypeEnum.CodProduto).ToString();
                }
                else
                {
                    // Lines matching recipe items are captured into itemsExist before every
                    // current line is deleted, so the line-building step can reuse their values.
                    Recipe_BoMsAddForProductOrPackage_GetExistingBoMLinesDictionaryAndDeleteThem_InTX(itemCodes, itemsExist, bomItems, bomItemsUserFields);
                }

                if (!packageIsNull)
                {
                    // Technical loss is a percentage. For example, techLoss 5 and quantity 200
                    // give 95*200/100 = 190. This reduction only happens when packages is not
                    // null, and the reduced value flows into the item, the bill of materials and
                    // the user query.
                    if (techLoss > 0) quantity = (100 - techLoss) * quantity / 100;

                    using (COMObjRef<Items> item = new COMObjRef<Items>(tx, BoObjectTypes.oItems))
                    {
                        item.Obj.GetByKey(itemCode);
                        // The order multiple and the production multiple are both quantity times
                        // the recipe's OrderMultipleInProdUoM, for example 190*2 = 380. Items per
                        // production unit is the plain quantity, here 190.
                        item.Obj.OrderMultiple = BxCoreUtility.DecimalToDouble(quantity * recipe.OrderMultipleInProdUoM);
                        item.Obj.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.ProductionMultipleColumn)).Value = BxCoreUtility.DecimalToDouble(quantity * recipe.OrderMultipleInProdUoM);
                        item.Obj.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.ItemsPerProductionUnitColumn)).Value = BxCoreUtility.DecimalToDouble(quantity);
                        int result = 0;
                        // Update is tried up to three times and stops at the first success. Only
                        // the last result is checked, so an error is raised only if all three
                        // tries fail.
                        for (int i = 0; i < 3; i++)
                        {
                            result = item.Obj.Update();
                            if (result == 0)
                            {
                                break;
                            }
                        }
                        HandleIfErrorDoc(itemCode, result, true, tx.Company);
                    }
                }
                bom.Obj.Quantity = BxCoreUtility.ToDouble(quantity);
                bom.Obj.UserFields.Fields.Item(BxPPSDataSet.Me.ProductTrees.RecipeVersionColumn.ColumnName).Value = recipe.Version;
                // The rejected-goods warehouse is read from the configuration key "BOMREJWH" in
                // the same transaction.
                bom.Obj.UserFields.Fields.Item(BxPPSDataSet.Me.ProductTrees.RejectedWarehouseColumn.ColumnName).Value = GetBXConfigValue(tx, "BOMREJWH");

                // The lines are rebuilt from linesForBoM, the packages and the captured
                // itemsExist, on the same Items object and user fields that were cleared above.
                Recipe_BoMsAddForProductOrPackage_Lines_InTX(tx, recipeLines, packages, linesForBoM, recipe.ItemCode, packageIsNull, itemsExist, bomItems, bomItemsUserFields);

                int result2 = 0;
                // One loop serves both cases. A new tree is retried with Add and an existing one
                // with Update, up to three times each, and only the last result is checked.
                for (int i = 0; i < 3; i++)
                {
                    if (!bomFound)      // adicionar
                    {
                        result2 = bom.Obj.Add();
                        if (result2 == 0)
                        {
                            break;
                        }
                    }
                    else                // atualizar
                    {
                        result2 = bom.Obj.Update();
                        if (result2 == 0)
                        {
                            break;
                        }
                    }
                }
                HandleIfErrorDoc(itemCode, result2, true, tx.Company);

                // repair tree se necessário
                bool hasBeenRepaired;
                // The repair is run only after the save succeeded, because HandleIfErrorDoc throws
                // before it otherwise. The hasBeenRepaired flag may be overwritten by the
                // follow-up step.
                ProductTreeRepairIfBrokenInTransaction(itemCode, "treeviewimg", out hasBeenRepaired, tx, null);

                // Item codes are recorded only after a successful save, so the caller's list holds
                // only trees that were written.
                bomProductCodes.Add(itemCode);

                // VERIFICA QUERY USER AFTER RELEASE TO BOM
                // se devolver algo vai acrescentar como package operation
                UserQuery_Recipe_AfterReleaseToBoM_Result uqResult = UserQueryExecute_Recipe_AfterReleaseToBoM_InTX(tx, recipe, itemCode, quantity, packageCode);
                // The BoM object, the line references, the result and the repair flag are passed
                // by reference, so the follow-up step can reload the tree and update it again.
                Recipe_BoMsAddForProductOrPackage_UpdateBoMIfNeededAfterUserQuery_Recipe_AfterReleaseToBoM_InTX(tx, itemCode, bom, ref bomItems, ref bomItemsUserFields, ref result2, ref hasBeenRepaired, uqResult, recipe);
            }
        }

        /// <summary>
        /// Makes Count passes. Each pass reads the current line and, if its item code is one of the
        /// recipe's, copies its issue method, item code, quantity and every user field into a
        /// Recipe_BoMLine grouped by item code. The current line is then deleted whether it matched
        /// or not. Duplicate item codes each get their own entry.
        /// </summary>
        void Recipe_BoMsAddForProductOrPackage_GetExistingBoMLinesDictionaryAndDeleteThem_InTX(List<string> itemCodes, BxDictionary<string, List<Recipe_BoMLine>> itemsExist, ProductTrees_Lines bomItems, Fields bomItemsUserFields)
        {
            int count = bomItems.Count;
            for (int i = 0; i < count; i++)
            {
                if (itemCodes.Contains(bomItems.ItemCode))
                {
                    Recipe_BoMLine bomLine = new Recipe_BoMLine();
                    bomLine.IssueMethod = bomItems.IssueMethod;
                    bomLine.ItemCode = bomItems.ItemCode;
                    bomLine.Quantity = bomItems.Quantity;
                    foreach (Field field in bomItemsUserFields)
                    {
                        bomLine.UserFields.Add(field.Name, field.Value);
                    }

                    List<Recipe_BoMLine> list;
                    if (!itemsExist.TryGetValue(bomLine.ItemCode, out list)) itemsExist.Add(bomLine.ItemCode, list = new List<Recipe_BoMLine>());
                    list.Add(bomLine);
                }
                bomItems.Delete();
            }
        }

        /// <summary>
        /// Does nothing unless the user query returned a nonzero BoM quantity, or both a package
        /// operation item code and a quantity.
        /// </summary>
        void Recipe_BoMsAddForProductOrPackage_UpdateBoMIfNeededAfterUserQuery_Recipe_AfterReleaseToBoM_InTX(BxSBODITransaction tx, string itemCode, COMObjRef<ProductTrees> bom, ref ProductTrees_Lines bomItems, ref Fields bomItemsUserFields, ref int result, ref bool hasBeenRepaired, UserQuery_Recipe_AfterReleaseToBoM_Result uqResult, BxPPSDataSet.RecipeRow recipe)
        {
            if (uqResult.BoMQuantity != 0 || (!BxCoreUtility.IsEmpty(uqResult.PackageOperationItemCode) && !BxCoreUtility.IsEmpty(uqResult.PackageOperationQuantity)))
            {
                // voltar a consultar a estrutura porque o código anterior pode ter causado "Unable to update existing item"
                bom.Obj.GetByKey(itemCode);
                if (!BxCoreUtility.IsEmpty(bom.Obj.Items.ItemCode)) bom.Obj.Items.Add();    // neste caso é para adicionar package operation e não substituir a primeira linha.

                if (!BxCoreUtility.IsEmpty(uqResult.BoMQuantity))       // altera a quantidade da etiqueta/embalagem que foi criada com getByKey
                {
                    bom.Obj.Quantity = BxCoreUtility.DecimalToDouble(uqResult.BoMQuantity);

                    // This repeats the item multiples update from the main method, but with the
                    // query's quantity and without any technical-loss reduction.
                    using (COMObjRef<Items> item = new COMObjRef<Items>(tx, BoObjectTypes.oItems))
                    {
                        item.Obj.GetByKey(itemCode);
                        item.Obj.OrderMultiple = BxCoreUtility.DecimalToDouble(uqResult.BoMQuantity * recipe.OrderMultipleInProdUoM);
                        item.Obj.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.ProductionMultipleColumn)).Value = BxCoreUtility.DecimalToDouble(uqResult.BoMQuantity * recipe.OrderMultipleInProdUoM);
                        item.Obj.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.ItemsPerProductionUnitColumn)).Value = BxCoreUtility.DecimalToDouble(uqResult.BoMQuantity);
                        // Update is tried up to three times and stops at the first success. An
                        // error is raised only if all three tries fail.
                        int itemResult = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            itemResult = item.Obj.Update();
                            if (itemResult == 0)
                            {
                                break;
                            }
                        }
                        HandleIfErrorDoc(itemCode, itemResult, true, tx.Company);
                    }
                }

                if (!BxCoreUtility.IsEmpty(uqResult.PackageOperationItemCode) && !BxCoreUtility.IsEmpty(uqResult.PackageOperationQuantity))
                {
                    // The line references are taken again from the reloaded tree, and because they
                    // are passed by reference, the caller's copies are replaced too. The line
                    // being filled is either the one added above or the empty first line of a tree
                    // that has no lines.
                    bomItems = bom.Obj.Items;
                    bomItemsUserFields = bomItems.UserFields.Fields;
                    bomItems.ItemCode = uqResult.PackageOperationItemCode;
                    bomItems.Quantity = BxCoreUtility.DecimalToDouble(uqResult.PackageOperationQuantity);
                    // The line is marked as an operation in both row type and milestone type, gets
                    // a new BxID from the sequence, and is backflushed. The warehouse is set only
                    // when the query supplies one.
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.RowTypeColumn.ColumnName).Value = ((int)VVBOMRowType.Operacao).ToString();
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.MilestoneTypeColumn.ColumnName).Value = ((int)VVBOMComponentMilestoneType.Operacao).ToString();
                    bomItemsUserFields.Item(BxPPSDataSet.Me.ProductTrees_Lines.BxIDColumn.ColumnName).Value = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                    bomItems.IssueMethod = BoIssueMethod.im_Backflush;
                    if (!BxCoreUtility.IsEmpty(uqResult.PackageOperationWarehouse)) bomItems.Warehouse = uqResult.PackageOperationWarehouse;
                }
                result = 0;
                // The reloaded tree is saved with up to three Update tries, and the final result
                // is also written back to the caller's result variable.
                for (int i = 0; i < 3; i++)
                {
                    result = bom.Obj.Update();
                    if (result == 0)
                    {
                        break;
                    }
                }
                HandleIfErrorDoc(itemCode, result, true, tx.Company);

                // repair tree se necessário
                // depois pusemos também dentro do if, para fixar a etiqueta.
                ProductTreeRepairIfBrokenInTransaction(itemCode, "treeviewimg", out hasBeenRepaired, tx, null);

                // Fixar a etiqueta, em vez de criar uma ordem de produção. 
                if (!BxCoreUtility.IsEmpty(uqResult.PackageOperationItemCode) && !BxCoreUtility.IsEmpty(uqResult.PackageOperationQuantity) && !BxCoreUtility.IsEmpty(uqResult.PackageOperationAfterTime))
                {
                    // The saved operation line is looked up by father, item code and operation
                    // type. Exactly one line is expected, and zero or several lines throw a
                    // localized exception.
                    string where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn, itemCode) + " AND " +
                            BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.ItemCodeSBOColumn, uqResult.PackageOperationItemCode);
                    where += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.TypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.Operacao));
                    BxPPSDataSet.ProductTrees_LinesDataTable linesDT = tx.QueryDataTable<BxPPSDataSet.ProductTrees_LinesDataTable>(where);
                    if (linesDT.Count > 0)
                    {
                        if (linesDT.Count > 1) throw new Exception(L.MoreThanOneProductTreesLineFoundByFilterFormat(where));
                        // The operation record is loaded through the line's BxID, and only its
                        // after-time is replaced with the query's value before it is written back.
                        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow operation = ProductTreeOperationGetByCodeInner(linesDT[0].BxID, false, false, DAL, tx);
                        operation.AfterTimeInSeconds = uqResult.PackageOperationAfterTime;
                        ProductTreeOperation_Update_InTX(tx, operation);
                    } else throw new Exception(L.NoBoMLineFoundForOperationCodeProductCodeFormat(uqResult.PackageOperationItemCode, itemCode));
                }
            }
        }

        /// <summary>
        /// Copies every property of the operation object into a fresh row that is not attached to
        /// any table. Empty strings are turned into nulls, and the row is written through
        /// UpdateDataRow in the caller's transaction without a commit.
        /// </summary>
        public void ProductTreeOperation_Update_InTX(BxSBODITransaction tx, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow bomOper)
        {
            BxPPSDataSet.ProductTreeOperationRow dr = BxPPSDataSet.Me.NewProductTreeOperationDataTable().NewProductTreeOperationRow();
            bomOper.SaveToDataRowWithAllProperties(dr);
            BxCoreUtility.NullifyEmptyStrings(dr);
            tx.UpdateDataRow(dr);
        }
    }
}
