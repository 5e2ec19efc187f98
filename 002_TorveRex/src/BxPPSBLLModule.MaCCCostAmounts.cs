/*
 * Business-layer operations for three kinds of costing data: cost amounts linked to one of several
 * parent kinds, intermediate costs, and cost schemas with their ordered lines. Each public entry
 * point gets a DAL module for the session and opens an ADO.NET transaction. The transaction is
 * read-only for queries and checks and read-write for updates. The entry point then delegates to
 * an InsideTransaction method, commits, and on any exception rolls back and rethrows. Updating
 * cost amounts replaces a parent's whole set in four steps: validate the incoming rows, give new
 * rows sequence codes, rewrite their parent links, then delete stored rows the caller no longer
 * lists before saving the rest. Intermediate-cost updates first check that no row being deleted is
 * still referenced.
 */
using System;
using System.Data;
using SAPbobsCOM;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using TorveRex;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;

namespace TorveRex
{
  public partial class BxPPSBLLModule : BxBLLModule
  {
    #region MaCCCostAmount

    #region Query

    /// <summary>
    /// Matches parentCode against the one column that belongs to parentType and returns the rows
    /// ordered by cost type. An unknown parentType throws BxUserException before any query runs.
    /// </summary>
    public virtual BxPPSDataObjectSet.MaCCCostAmountObjectList MaCCCostAmountQueryInsideTransaction(
      BxPPSDALModule dal, BxIDALTransaction tx,
      BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType, string parentCode
    )
    {
      string clause = null;

      switch (parentType)
      {
        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PROFIT_CENTER:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ProfitCenterColumn, parentCode);
          break;

        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.RESOURCE_FEATURE:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ResourceFeatureColumn, parentCode);
          break;

        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.WORK_CENTER:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.WorkCenterColumn, parentCode);
          break;

        // Adds a second condition that the product tree operation is null. Rows carrying this
        // manufacturing operation that also belong to a product-tree operation are left out of
        // this parent's set.
        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.MANUFACTURING_OPERATION:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ManufacturingOperationColumn, parentCode);
          clause += " AND " + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.MaCCCostAmount.ProductTreeOperationColumn);
          break;

        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCT_TREE:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ProductTreeColumn, parentCode);
          break;

        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCT_TREE_OPERATION:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ProductTreeOperationColumn, parentCode);
          break;

        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCTION_ORDER:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ProductionOrderColumn, parentCode);
          break;

        case BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCTION_ORDER_OPERATION:
          clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostAmount.ProductionOrderOperationColumn, parentCode);
          break;

        default:
          throw new BxUserException("Invalid parentType");
      }

      var table =
        tx.QueryDataTable<BxPPSDataSet.MaCCCostAmountDataTable>(
          clause, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCCostAmount.CostTypeColumn)
        );

      var list = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
      list.LoadFromDataTableWithAllProperties(table);

      // The data table is released once the list has been loaded from it, and only the list
      // reaches the caller.
      BxPPSDataSet.ClearDisposeNullDataTable(table);
      return list;
    }

    /// <summary>
    /// Runs the query in its own read-only transaction.
    /// </summary>
    public virtual BxPPSDataObjectSet.MaCCCostAmountObjectList MaCCCostAmountQuery(
      BxDBConnectionParams session,
      BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType, string parentCode
    )
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            var o = MaCCCostAmountQueryInsideTransaction(dal, tx, parentType, parentCode);
            tx.Commit();

            return o;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            // Callers get a plain Exception with the original kept as InnerException. This
            // includes the BxUserException raised for an invalid parentType.
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    #endregion

    #region Update

    /// <summary>
    /// Checks rows in list order and stops at the first problem. A cost type must be filled, must
    /// exist, and must not repeat in the list. For example, cost types A, B, A fail on the third
    /// row with the appears-twice message for A. An empty list passes.
    /// </summary>
    protected virtual bool MaCCCostAmountCheckUpdateInsideTransaction(
      BxPPSDALModule dal, BxIADONETTransaction tx,
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate, out string reason
    )
    {
      // Holds the cost type codes already seen; only the keys matter.
      var kCodesList = new BxSortedDictionary<string, bool>();

      for (int i = 0; i < rowsToAddOrUpdate.Count; i++)
      {
        var row = rowsToAddOrUpdate[i];
        string kCode = row.CostType;

        if (BxCoreUtility.IsEmpty(kCode))
        {
          reason = L.MaCCCostTypeMustBeFilled;
          return false;
        }
        else
        {
          // The existence lookup comes before the duplicate test, so a cost type that is both
          // missing and repeated is reported as missing.
          var o = MaCCCostTypeGetByCodeInsideTransaction(dal, tx, kCode);

          if (o == null)
          {
            reason = L.MaCCCostTypeDoesntExistFormat(kCode);
            return false;
          }
        }

        if (kCodesList.ContainsKey(kCode))
        {
          reason = L.MaCCCostTypeAppearsTwiceFormat(kCode);
          return false;
        }
        else
          kCodesList.Add(kCode, true);
      }

      // On success reason is an empty string, not null.
      reason = "";
      return true;
    }

    /// <summary>
    /// Validation only, in a read-only transaction; nothing is written.
    /// </summary>
    public virtual bool MaCCCostAmountCheckUpdate(
      BxDBConnectionParams session,
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate, out string reason
    )
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            bool b = MaCCCostAmountCheckUpdateInsideTransaction(dal, tx, rowsToAddOrUpdate, out reason);
            tx.Commit();

            return b;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Prepares incoming rows for saving and returns the stored rows of this parent that must be
    /// deleted. Here kCodesList holds row codes of existing rows to keep, not cost type codes.
    /// </summary>
    protected virtual BxPPSDataObjectSet.MaCCCostAmountObjectList MaCCCostAmountPrepareUpdateInsideTransaction(
      BxPPSDALModule dal, BxIADONETTransaction tx,
      BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType, string parentCode,
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate
    )
    {
      var kCodesList = new BxSortedDictionary<string, bool>();

      // With a null list there is no validation and nothing is kept, so every stored row of the
      // parent ends up in the returned delete list.
      if (rowsToAddOrUpdate != null)
      {
        string reason;

        if (!MaCCCostAmountCheckUpdateInsideTransaction(dal, tx, rowsToAddOrUpdate, out reason))
        {
          // A failed check aborts before any code is assigned or row changed.
          throw new BxUserException(reason);
        }

        for (int i = 0; i < rowsToAddOrUpdate.Count; i++)
        {
          BxPPSDataObjectSet.MaCCCostAmountObjectRow row =
            rowsToAddOrUpdate[i];

          // A row with an empty or temporary code is new: it takes the next sequence number as its
          // code and is marked Added. Any other row is marked Modified, and its code is kept off
          // the delete list.
          if (IsEmptyOrTempCode(row.Code))
          {
            row.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
            row.RowState = DataRowState.Added;
          }
          else
          {
            kCodesList.Add(row.Code, true);
            row.RowState = DataRowState.Modified;
          }

          // Name mirrors Code. Exactly one parent column is set to parentCode and all others are
          // cleared, so a row coming from another parent loses its old link. ProductionOrder is
          // numeric: with PRODUCTION_ORDER and parentCode "125" it becomes 125; otherwise it is
          // NULL_Int.
          row.Name = row.Code;
          row.ProfitCenter = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PROFIT_CENTER) ? parentCode : null;
          row.ResourceFeature = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.RESOURCE_FEATURE) ? parentCode : null;
          row.WorkCenter = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.WORK_CENTER) ? parentCode : null;
          row.ManufacturingOperation = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.MANUFACTURING_OPERATION) ? parentCode : null;
          row.ProductTree = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCT_TREE) ? parentCode : null;
          row.ProductTreeOperation = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCT_TREE_OPERATION) ? parentCode : null;
          row.ProductionOrder = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCTION_ORDER) ? BxCoreUtility.IntParse(parentCode) : BxCoreUtility.NULL_Int;
          row.ProductionOrderOperation = (parentType == BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODUCTION_ORDER_OPERATION) ? parentCode : null;
        }
      }

      // Runs after new codes are assigned. The result holds only what is already stored for this
      // parent, so new rows never appear in it.
      BxPPSDataObjectSet.MaCCCostAmountObjectList all =
        MaCCCostAmountQueryInsideTransaction(dal, tx, parentType, parentCode);

      // Walks backwards so RemoveAt does not shift the indices still to be visited. Removing index
      // 2 leaves indices 0 and 1 unchanged.
      for (int j = all.Count - 1; j >= 0; j--)
      {
        var row = all[j];

        if (kCodesList.ContainsKey(row.Code))
        {
          all.RemoveAt(j);
        }
      }

      return all;
    }

    /// <summary>
    /// Deletes the stored rows that were dropped, then saves the incoming rows, all inside the
    /// caller's ADO.NET transaction.
    /// </summary>
    protected virtual void MaCCCostAmountUpdateInsideTransaction(
      BxPPSDALModule dal, BxIADONETTransaction tx,
      BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType, string parentCode,
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate
    )
    {
      var objectsToDelete =
        MaCCCostAmountPrepareUpdateInsideTransaction(dal, tx, parentType, parentCode, rowsToAddOrUpdate);

      // One data table serves both steps. It is filled with the rows to delete and deleted,
      // cleared, then refilled with the incoming rows and updated. The Added or Modified state of
      // each row was set during preparation.
      var deleteTable = BxPPSDataSet.Me.NewMaCCCostAmountDataTable();
      objectsToDelete.SaveToDataTableWithAllProperties(deleteTable);

      tx.DeleteUserTable(deleteTable);

      deleteTable.Clear();

      if (rowsToAddOrUpdate != null)
      {
        rowsToAddOrUpdate.SaveToDataTableWithAllProperties(deleteTable);
        tx.UpdateUserTable(deleteTable);
      }

      BxPPSDataSet.ClearDisposeNullDataTable(deleteTable);
    }

    /// <summary>
    /// Preparation runs on readOnlyTx: validation, the cost-type lookups, sequence numbers and
    /// reading the stored rows. The delete and update go through the SBO DI transaction tx. The
    /// caller commits or rolls back both.
    /// </summary>
    protected virtual void MaCCCostAmountUpdateInsideSBOTransaction(
      BxPPSDALModule dal, BxISBODITransaction tx, BxIADONETTransaction readOnlyTx,
      BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType, string parentCode,
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate
    )
    {
      var objectsToDelete =
        MaCCCostAmountPrepareUpdateInsideTransaction(dal, readOnlyTx, parentType, parentCode, rowsToAddOrUpdate);

      var deleteTable = BxPPSDataSet.Me.NewMaCCCostAmountDataTable();
      objectsToDelete.SaveToDataTableWithAllProperties(deleteTable);

      tx.DeleteUserTable(deleteTable);

      deleteTable.Clear();

      if (rowsToAddOrUpdate != null)
      {
        rowsToAddOrUpdate.SaveToDataTableWithAllProperties(deleteTable);
        tx.UpdateUserTable(deleteTable);
      }

      BxPPSDataSet.ClearDisposeNullDataTable(deleteTable);
    }

    /// <summary>
    /// Validation, deletes and saves commit together or are all rolled back.
    /// </summary>
    public virtual void MaCCCostAmountUpdate(
      BxDBConnectionParams session,
      BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType, string parentCode,
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate
    )
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETTransaction(dal, session))
        {
          try
          {
            MaCCCostAmountUpdateInsideTransaction(dal, tx, parentType, parentCode, rowsToAddOrUpdate);
            tx.Commit();
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Gives every row with a real code the temporary code, and keeps rows that already have an
    /// empty or temporary code as they are. A later update of this list inserts every row under a
    /// fresh sequence code. Because no code is kept, all rows stored for the target parent are
    /// deleted.
    /// </summary>
    public virtual void MaCCCostAmountSetAllAdded(
      BxPPSDataObjectSet.MaCCCostAmountObjectList rowsToAddOrUpdate
    )
    {
      if (rowsToAddOrUpdate != null)
      {
        for (int i = 0; i < rowsToAddOrUpdate.Count; i++)
        {
          var row = rowsToAddOrUpdate[i];

          if (!IsEmptyOrTempCode(row.Code))
            row.Code = this.TempCode;

          row.Name = row.Code;
        }
      }
    }

    #endregion

    #endregion


    #region MaCCIntermediateCost

    /// <summary>
    /// Returns the first row whose code matches, or null when there is none.
    /// </summary>
    protected virtual BxPPSDataSet.MaCCIntermediateCostRow MaCCIntermediateCostGetByCodeInsideTransaction(BxPPSDALModule dal, BxIADONETTransaction tx, string code)
    {
      BxPPSDataSet.MaCCIntermediateCostDataTable t = tx.QueryDataTable<BxPPSDataSet.MaCCIntermediateCostDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCIntermediateCost.CodeColumn, code), null);
      if (t.Count > 0) return t.Rows[0] as BxPPSDataSet.MaCCIntermediateCostRow; else return null;
    }

    public virtual BxPPSDataSet.MaCCIntermediateCostRow MaCCIntermediateCostGetByCode(BxDBConnectionParams session, string code)
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            var r = MaCCIntermediateCostGetByCodeInsideTransaction(dal, tx, code);
            tx.Commit();
            return r;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Returns every intermediate cost ordered by code; the table goes to the caller as is.
    /// </summary>
    public virtual BxPPSDataSet.MaCCIntermediateCostDataTable MaCCIntermediateCostQueryAll(BxDBConnectionParams session)
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            var t = tx.QueryDataTable<BxPPSDataSet.MaCCIntermediateCostDataTable>(null, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCIntermediateCost.CodeColumn));
            return t;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Builds code-to-name pairs in code order. When withEmpty is true, an empty code/name pair
    /// comes first.
    /// </summary>
    public virtual BxValidValues MaCCIntermediateCostQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
    {
      BxPPSDataSet.MaCCIntermediateCostDataTable t = MaCCIntermediateCostQueryAll(session);
      BxValidValues vv = new BxValidValues();

      if (withEmpty) vv.Add("", "");

      foreach (BxPPSDataSet.MaCCIntermediateCostRow row in t)
      {
        vv.Add(row.Code, row.Name);
      }

      return vv;
    }

    /// <summary>
    /// Only rowsToDelete are checked, and rowsToAddOrUpdate is not examined. The loop does not stop
    /// at a failure, so reason names the last referenced code: if X and Y are both referenced, the
    /// result is false with Y in the message.
    /// </summary>
    public virtual bool MaCCIntermediateCostCheckUpdate(
      BxDBConnectionParams session, BxPPSDataSet.MaCCIntermediateCostDataTable rowsToAddOrUpdate, BxPPSDataSet.MaCCIntermediateCostDataTable rowsToDelete,
      out string reason
    )
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            reason = null;
            bool b = true;

            if (rowsToDelete != null)
            {
              foreach (BxPPSDataSet.MaCCIntermediateCostRow row in rowsToDelete)
              {
                if (dal.MaCCIntermediateCostHasReference(tx, row.Code))
                {
                  reason = L.MaCCIntermediateCostCannotBeDeletedHasReferenceFormat(row.Code);
                  b = false;
                }
              }
            }

            tx.Commit();
            return b;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Validates, deletes and then saves in one read-write transaction.
    /// </summary>
    public virtual void MaCCIntermediateCostUpdate(
      BxDBConnectionParams session, BxPPSDataSet.MaCCIntermediateCostDataTable rowsToAddOrUpdate, BxPPSDataSet.MaCCIntermediateCostDataTable rowsToDelete)
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETTransaction(dal, session))
        {
          try
          {
            string reason;

            // The check runs through the public method, which opens its own DAL module and
            // read-only transaction, separate from tx.
            if (!this.MaCCIntermediateCostCheckUpdate(session, rowsToAddOrUpdate, rowsToDelete, out reason))
            {
              throw new BxUserException(reason);
            }

            if (rowsToDelete != null) tx.DeleteUserTable(rowsToDelete);
            tx.UpdateUserTable(rowsToAddOrUpdate);
            tx.Commit();
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    #endregion


    #region MaCCCostSchema

    #region Query

    /// <summary>
    /// Returns the lines of one cost schema ordered by line number.
    /// </summary>
    protected virtual BxPPSDataSet.MaCCCostSchemaLineDataTable MaCCCostSchemaLineQueryInsideTransaction(BxPPSDALModule dal, BxIADONETTransaction tx, string code)
    {
      var t = tx.QueryDataTable<BxPPSDataSet.MaCCCostSchemaLineDataTable>(
        BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostSchemaLine.CostSchemaColumn, code),
        BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCCostSchemaLine.LineNoColumn)
      );

      return t;
    }

    public virtual BxPPSDataSet.MaCCCostSchemaLineDataTable MaCCCostSchemaLineQuery(BxDBConnectionParams session, string code)
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            var t = MaCCCostSchemaLineQueryInsideTransaction(dal, tx, code);
            tx.Commit();
            return t;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Returns null when no schema has this code. With loadLines set, the lines are read in the
    /// same transaction and attached to the header row before it is loaded into the object row. The
    /// source table is then released.
    /// </summary>
    protected virtual BxPPSDataObjectSet.MaCCCostSchemaObjectRow MaCCCostSchemaGetByCodeInsideTransaction(
      BxPPSDALModule dal, BxIADONETTransaction tx,
      string code, bool loadLines)
    {
      BxPPSDataSet.MaCCCostSchemaDataTable t = tx.QueryDataTable<BxPPSDataSet.MaCCCostSchemaDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostSchema.CodeColumn, code), null);
      if (t.Count > 0)
      {
        BxPPSDataSet.MaCCCostSchemaRow r = t.Rows[0] as BxPPSDataSet.MaCCCostSchemaRow;
        if (loadLines) r.Lines = this.MaCCCostSchemaLineQueryInsideTransaction(dal, tx, code);

        var or = new BxPPSDataObjectSet.MaCCCostSchemaObjectRow();
        or.LoadFromDataRowWithAllProperties(r);

        BxPPSDataSet.ClearDisposeNullDataTable(t);

        return or;
      }
      else return null;
    }

    /// <summary>
    /// The public overload always loads the schema lines. The protected overload lets derived code
    /// skip them.
    /// </summary>
    public virtual BxPPSDataObjectSet.MaCCCostSchemaObjectRow MaCCCostSchemaGetByCode(BxDBConnectionParams session, string code)
    {
      return this.MaCCCostSchemaGetByCode(session, code, true);
    }

    protected virtual BxPPSDataObjectSet.MaCCCostSchemaObjectRow MaCCCostSchemaGetByCode(BxDBConnectionParams session, string code, bool loadLines)
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            BxPPSDataObjectSet.MaCCCostSchemaObjectRow r = this.MaCCCostSchemaGetByCodeInsideTransaction(dal, tx, code, loadLines);
            tx.Commit();
            return r;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Loads all schemas ordered by code into an object list and releases the source table before
    /// committing.
    /// </summary>
    public virtual BxPPSDataObjectSet.MaCCCostSchemaObjectList MaCCCostSchemaQueryAll(BxDBConnectionParams session)
    {
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        using (var tx = StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            BxPPSDataSet.MaCCCostSchemaDataTable t = tx.QueryDataTable<BxPPSDataSet.MaCCCostSchemaDataTable>(null, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCCostSchema.CodeColumn));

            var l = new BxPPSDataObjectSet.MaCCCostSchemaObjectList();
            l.LoadFromDataTableWithAllProperties(t);

            BxPPSDataSet.ClearDisposeNullDataTable(t);

            tx.Commit();

            return l;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Same pattern as the intermediate-cost list: an optional empty pair first, then code-to-name
    /// pairs in code order.
    /// </summary>
    public virtual BxValidValues MaCCCostSchemaQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
    {
      BxPPSDataObjectSet.MaCCCostSchemaObjectList l = this.MaCCCostSchemaQueryAll(session);
      BxValidValues vv = new BxValidValues();

      if (withEmpty) vv.Add("", "");

      foreach (BxPPSDataObjectSet.MaCCCostSchemaObjectRow row in l)
      {
        vv.Add(row.Code, row.Name);
      }

      return vv;
    }

    #endregion

    #endregion
  }
}
