using System;
using System.Collections.Generic;
using System.Data;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;

namespace TorveRex {
	public partial class BxPPSBLLModule : BxBLLModule {
		/// <summary>
		/// Returns all bookings for one work centre and operation in ascending posting date and
		/// time, unlike PDCBookingGetLast, which sorts descending.
		/// </summary>
		public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByWorkCenterAndOperationIDInner(BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx, string workCenterCode, string productionOrderOperationID, bool includeUndone) {
			string _where = ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode) + " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, productionOrderOperationID);

			// By default, undone bookings are excluded.
			if (!includeUndone)
				_where += " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);

			// needed to guarantee that PDC bookings for an operation are read in chronological order (in case same operation is reworked later and has several PDC bookings, potentially with several time recordings)!
			string _order = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn);

			BxPPSDataSet.PDCBookingDataTable _table = dal.PDCBookingsQuery(tx, _where, _order);

			return _table;
		}
		
		/// <summary>
		/// initializes a new PDCBooking and returns it. After this method, it should be fixed when the method PDCBookingsProcessPostingCode is executed. 
		/// </summary>
		public BxPPSDataSet.PDCBookingRow PDCBookingInitializeDataRow(BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationRow allocRow, BxPPSDataSet.ProductionOrders_LinesRow prodOrderLineForOper) {
			
			// create a new row
			BxPPSDataSet.PDCBookingDataTable _bookingTable = BxPPSDataSet.Me.NewPDCBookingDataTable();
			// The row is created in its own fresh table and added to it at the end, so the caller
			// gets a row that belongs to a table but is not yet stored.
			BxPPSDataSet.PDCBookingRow _bookingRow = _bookingTable.NewPDCBookingRow();
			BxCoreUtility.SetCodeAndName(_bookingRow, 1, true);
			_bookingRow.AllocationCode = allocRow.Code;
			_bookingRow.WorkCenter = allocRow.WorkCenterCode;
			_bookingRow.WorkCenterNameTrans = allocRow.WorkCenterNameTrans;
			_bookingRow.ProductionOrderDocEntry = prodOrderLineForOper.DocumentAbsoluteEntrySBO;
			_bookingRow.ProductionOrderDocLine = prodOrderLineForOper.LineNumberSBO;
			_bookingRow.ProductionOrderDocNum = prodOrderLineForOper.DocNumberTrans;
			_bookingRow.ProductionOrderOperationID = prodOrderLineForOper.BxID;

			// register more data that will be used during posting
			_bookingRow.OperationCode = prodOrderLineForOper.ItemNoSBO;
			_bookingRow.OperationNameTrans = prodOrderLineForOper.ItemNameTrans;

			// Reads the operation master by the operation's item code so the booking carries that
			// operation's time unit.
			BxPPSDataSet.ManufacturingOperationRow _operRow = ManufacturingOperationGetByItemCode(session, _bookingRow.OperationCode);
			// the posting dates and time will be determined later on, during PDCBookingsPost!
			_bookingRow.TimeUoMTrans = _operRow.OperationTimeUoM;
			// Default posting code. Callers may change it before posting.
			_bookingRow.PostingCode = BxPPSDataSet.VVPDCPostingCodeEnum.PostedDataColl;	// default = posted data collection
			
			// finish
			_bookingTable.AddPDCBookingRow(_bookingRow);

			return _bookingRow;
		}

		/// <summary>
		/// Materials are always returned. Product lines and the main product are returned only for
		/// the posting codes handled below; any other posting code gives empty product lists.
		/// </summary>
		public void PDCBookingGetRequiredMaterialsAndProducts(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow bookingRow, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLineForOper, out BxPPSDataObjectSet.ProductionOrders_LinesObjectList resultProducts, out BxPPSDataObjectSet.ProductionOrdersObjectList resultMainProduct, out BxPPSDataObjectSet.ProductionOrders_LinesObjectList resultMaterials) {

			//based on posting code we must deactivate the booking of the items or of the subproducts
			bool postingCodeWithNoMaterials = false;
			bool processproducts = false;
			bool processSubproducts = false;
			// Final feedback reports main products only, refund reports products and subproducts,
			// and interrupt feedback reports lines of milestone type Materials.
			if (bookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessFinalFeedback)//quantity feedback at process end 
				{
				processproducts = true;
			}
			else if (bookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessRefundFeedback)//refund of ressources for process
				{
				processproducts = true;
				processSubproducts = true;
			}
			else if (bookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessInterruptFeedback)//quantity of products delivered for process stop
				{
				postingCodeWithNoMaterials = true;
			}

			resultProducts = new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
			resultMainProduct = new BxPPSDataObjectSet.ProductionOrdersObjectList();

			// now get all the milestoned material lines for the production order lines (for this operation)
			resultMaterials = MaterialsGetAllMilestonedForProdOrderOperationAndPDCBooking(session, bookingRow);

			// now get all the milestoned product lines for the production order lines (for this operation)
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList _productionOrderLinesOfProducts = ProductsGetAllMilestonedForProdOrderOperationAndPDCBooking(session, bookingRow);
			foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow _productsLine in _productionOrderLinesOfProducts) {
				if ((_productsLine.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Products && processproducts) || (_productsLine.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Subproducts && processSubproducts) || (_productsLine.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Materials && postingCodeWithNoMaterials)) {

					// filter result: we are only reporting completely final feedback, including the final yield and scrap of the main product!
					resultProducts.Add(_productsLine);
				}
			}

			BxPPSDataObjectSet.ProductionOrdersObjectRow _prodOrder = ProdOrderGetByDocEntry(session, bookingRow.ProductionOrderDocEntry);
			// The production order header is added as main product only when it is in the same
			// milestone group as the operation line, and then only under the same milestone and
			// posting-code rule as the lines.
			if (_prodOrder.MilestoneGroup == prodOrderLineForOper.MilestoneGroup) {
				// we are going to book documentos to the same production order that this milestone group belongs. 
				// therefore, we need to populate the collection resultMainProduct from the row _prodOrder (we are going to report the documento to it!)
				if ((_prodOrder.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Products && processproducts) || (_prodOrder.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Subproducts && processSubproducts) || (_prodOrder.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Materials && postingCodeWithNoMaterials)) {

					// filter result: we are only reporting completely final feedback, including the final yield and scrap of the main product!
					resultMainProduct.Add(_prodOrder);
				}
			}

		}

		/// <summary>
		/// returns the latest booking.
		/// </summary>
		public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetLast(BxDBConnectionParams session, string workCenterCode, string productionOrderOperationID, bool includeUndone) {
			// NULL_Int means no employee filter.
			return PDCBookingGetLast(session, workCenterCode, productionOrderOperationID, includeUndone, BxCoreUtility.NULL_Int);
		}

		/// <summary>
		/// returns the latest booking.
		/// </summary>
		/// <param name="employeeID">an employeeID, or, if not needed, NULL_Int or -1</param>
		public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetLast(BxDBConnectionParams session, string workCenterCode, string productionOrderOperationID, bool includeUndone, int employeeID) {
			// An empty list means no posting-code filter.
			return PDCBookingGetLast(session, workCenterCode, productionOrderOperationID, includeUndone, employeeID, new List<BxPPSDataSet.VVPDCPostingCodeEnum>());
		}

		/// <summary>
		/// returns the latest booking.
		/// </summary>
		/// <param name="employeeID">an employeeID, or, if not needed, NULL_Int or -1</param>
		public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetLast(BxDBConnectionParams session, string workCenterCode, string productionOrderOperationID, bool includeUndone, int employeeID, BxPPSDataSet.VVPDCPostingCodeEnum postingCode) {
			List<BxPPSDataSet.VVPDCPostingCodeEnum> _postingCodes = new List<BxPPSDataSet.VVPDCPostingCodeEnum>();
			_postingCodes.Add(postingCode);
			return PDCBookingGetLast(session, workCenterCode, productionOrderOperationID, includeUndone, employeeID, _postingCodes);
		}

		/// <returns>for every pair of given workCenterCode and productionOrderOperationID, the corresponding result entry in the resulting list is null, if no value for this pair was found.</returns>
		public virtual List<BxPPSDataSet.PDCBookingRow> PDCBookingGetLast(
				BxDBConnectionParams session,
				List<KeyValuePair<string /* workCenterCode */, string /* productionOrderOperationID */>> workCenterCodesproductionOrderOperationIDs,
				bool includeUndone) {
			List<BxPPSDataSet.PDCBookingRow> _result = new List<BxPPSDataSet.PDCBookingRow>();
			string _query;
			string _order;
			DataRow[] _rows;

			// Batch form: one database query covers all pairs with IN clauses, then each pair is
			// resolved in memory. The IN clauses also match cross combinations, which is why each
			// pair is filtered again below.
			using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						_query = null;
						List<string> _workCenters = new List<string>();
						List<string> _productionOrderOperationIDs = new List<string>();
						foreach (KeyValuePair<string /* workCenterCode */, string /* productionOrderOperationID */> _pair in workCenterCodesproductionOrderOperationIDs) {
							if (!_workCenters.Contains(_pair.Key))
								_workCenters.Add(_pair.Key);

							if (!_productionOrderOperationIDs.Contains(_pair.Value))
								_productionOrderOperationIDs.Add(_pair.Value);
						}
						if (workCenterCodesproductionOrderOperationIDs.Count == 0) {
							tx.Commit();
							return _result;
						}
						if (_productionOrderOperationIDs.Count > 0)
							_query = ClauseIN(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, _productionOrderOperationIDs);
						if (_workCenters.Count > 0)
							_query = _query + " AND " + ClauseIN(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, _workCenters);
						if (!includeUndone)
							_query = _query + " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);

						_order = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + " DESC , " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + " DESC ";
						// Tie-breaker after equal posting date and time: Code is compared as a
						// number by left-padding it with zeros to 8 characters, so "999" sorts
						// below "1000000". Plain string order would put "1000000" first. Codes
						// longer than 8 characters are cut or compared unpadded, so the numeric
						// order only holds up to 8 digits.
						_order += BxCoreUtility.DBTYPE_HANA ? ", lpad(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0') DESC " : ", RIGHT(REPLICATE('0', " + 8 + ") + " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", " + 8 + ") DESC ";

						// If no operation IDs were given, the query starts with the joiner, which
						// is stripped here. An empty pair list has already returned above, so
						// _query is not null here.
						if (_query.StartsWith(" AND "))
							_query = _query.Substring(5);

						BxPPSDataSet.PDCBookingDataTable _table = dal.PDCBookingsQuery(tx, _query, _order);
						// Distinct work centres and operation IDs actually returned, used to skip
						// pairs that cannot match.
						List<BxPPSDataSet.PDCBookingRow> _rowList = new List<BxPPSDataSet.PDCBookingRow>(_table.Select() as BxPPSDataSet.PDCBookingRow[]);
						_productionOrderOperationIDs = new List<string>();
						_workCenters = new List<string>();
						foreach (BxPPSDataSet.PDCBookingRow _row in _rowList) {
							if (!_workCenters.Contains(_row.WorkCenter))
								_workCenters.Add(_row.WorkCenter);

							if (!_productionOrderOperationIDs.Contains(_row.ProductionOrderOperationID))
								_productionOrderOperationIDs.Add(_row.ProductionOrderOperationID);
						}

						_workCenters.Sort(BxCoreUtility.SortedListComparer);
						_productionOrderOperationIDs.Sort(BxCoreUtility.SortedListComparer);

						foreach (KeyValuePair<string /* workCenterCode */, string /* productionOrderOperationID */> _pair in workCenterCodesproductionOrderOperationIDs) {
							_query = "";
							// An in-memory filter is built only when this operation ID occurs in
							// the fetched rows. Both lists are sorted with the same comparer, so
							// BinarySearch is valid on them.
							if (!BxCoreUtility.IsEmpty(_pair.Value) && _productionOrderOperationIDs.BinarySearch(_pair.Value, BxCoreUtility.SortedListComparer) >= 0) {
								_query = BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn.ColumnName + " = '" + _pair.Value.Replace("'", "''") + "'";

								// The work-centre clause, and so the IsUndone clause, is added
								// only when this pair's work centre also occurs in the rows.
								// A given work centre that does not occur there gives no match.
								if (!BxCoreUtility.IsEmpty(_pair.Key) && _workCenters.BinarySearch(_pair.Key, BxCoreUtility.SortedListComparer) >= 0) {
									_query = _query + " AND " + BxPPSDataSet.Me.PDCBooking.WorkCenterColumn.ColumnName + " = '" + _pair.Key.Replace("'", "''") + "'";

									if (!includeUndone)
										_query = _query + " AND " + BxPPSDataSet.Me.PDCBooking.IsUndoneColumn.ColumnName + " = 'N'";

									if (_query.StartsWith(" AND "))
										_query = _query.Substring(5);
								} else if (!BxCoreUtility.IsEmpty(_pair.Key)) {
									_query = "";
								}
							}

							// DataTable.Select keeps the table's descending order from the
							// database, so the first match is the latest booking for the pair.
							_rows = BxCoreUtility.IsEmpty(_query) ? null : _table.Select(_query);
							if (_rows != null && _rows.Length > 0) {
								_result.Add(_rows[0] as BxPPSDataSet.PDCBookingRow);
							} else {

								// A null is added for a pair with no match, so the result has one
								// entry per input pair in the same order, duplicates included.
								_result.Add(null);
							}
						}


						tx.Commit();
						return _result;

					} catch (Exception _err) {
						tx.Rollback();
						// The original exception is kept as the inner exception.
						throw new Exception(_err.Message, _err);
					}
				}
			}
		}

		/// <summary>
		/// returns the latest booking.
		/// </summary>
		/// <param name="employeeID">an employeeID, or, if not needed, NULL_Int or -1</param>
		public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetLast(BxDBConnectionParams session, string workCenterCode, string productionOrderOperationID, bool includeUndone, int employeeID, List<BxPPSDataSet.VVPDCPostingCodeEnum> postingCodes) {
			using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						BxPPSDataSet.PDCBookingRow _result = PDCBookingGetLastInner(dal, tx, workCenterCode, productionOrderOperationID, includeUndone, employeeID, postingCodes);

						tx.Commit();
						return _result;

					} catch (Exception _err) {
						tx.Rollback();
						throw new Exception(_err.Message, _err);
					}
				}
			}
		}


		private BxPPSDataSet.PDCBookingRow PDCBookingGetLastInner(BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx, string workCenterCode, string productionOrderOperationID, bool includeUndone, int employeeID, List<BxPPSDataSet.VVPDCPostingCodeEnum> postingCodes) {
			BxPPSDataSet.PDCBookingRow _result = null;

			string _query = null;

			if (!BxCoreUtility.IsEmpty(productionOrderOperationID))
				_query = ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, productionOrderOperationID);

			if (!BxCoreUtility.IsEmpty(workCenterCode))
				_query = _query + " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode);

			// The employee filter is skipped when employeeID is the empty value.
			if (!BxCoreUtility.IsEmpty(employeeID))
				_query = _query + " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn, employeeID);

			// Posting codes are matched on their integer values.
			if (postingCodes != null && postingCodes.Count > 0) {
				List<int> _intlst = new List<int>();
				foreach (BxPPSDataSet.VVPDCPostingCodeEnum _postingCode in postingCodes)
					_intlst.Add(BxPPSDataSet.VVPDCPostingCode.ToInt(_postingCode));

				_query = _query + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBooking.PostingCodeColumn, _intlst);
			}

			if (!includeUndone)
				_query = _query + " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);

			string _order = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + " DESC , " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + " DESC ";
			// this is the criteria for choosing the last "bookings", after sorting them in reverse chronological order by postingDate and postingTime
			// in case those are exactly the same, it is safe to assume that they were manually injected in the Documentos table and therefore, the one with highest Code is the most recently added line.
			// sorting this by string would produce the wrong result when sorting "1000000" before "999", as 1 is before 9 in alphabetical order.
			// therefore, we sort it by nummeric order in a way that was adapted to hana and similar dbtypes.
			_order += BxCoreUtility.DBTYPE_HANA ? ", lpad(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0') DESC " : ", RIGHT(REPLICATE('0', " + 8 + ") + " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", " + 8 + ") DESC ";

			// If neither an operation ID nor a work centre is given, the first appended clause
			// starts with " AND ", which is removed here. If no filter at all applies, _query is
			// null and StartsWith throws.
			if (_query.StartsWith(" AND "))
				_query = _query.Substring(5);

			// The final argument limits the result to one row, so the first row of the descending
			// order is the latest booking.
			BxPPSDataSet.PDCBookingDataTable _table = dal.PDCBookingsQuery(tx, _query, _order, 1);
			if (_table != null && _table.Count > 0)
				_result = _table[0];

			return _result;
		}



		/// <param name="isSetup">in case it's a teardown booking, false should be passed.</param>
		public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetLastSetupOrTeardownBooking(BxDBConnectionParams session, string workcenterCode, string productionOrderOperationID, bool isSetup, bool includeUndone) {
			BxPPSDataSet.PDCBookingRow _lastSetupTeardownBooking;
			List<BxPPSDataSet.VVPDCPostingCodeEnum> _postingCodes = new List<BxPPSDataSet.VVPDCPostingCodeEnum>();

			if (isSetup) {
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.Setup);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.SetupWithChange);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.SetupEmployee);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialChangeProcess);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.PostingSecondarySetupFeedback);
				// Employee is not filtered, so setup bookings by any employee count.
				_lastSetupTeardownBooking = PDCBookingGetLast(session, workcenterCode, productionOrderOperationID, includeUndone, BxCoreUtility.NULL_Int, _postingCodes);
			} else {
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.TearDown);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.TearDownWithChange);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.TearDownEmployee);
				// This set differs from the setup set: it includes an automatic employee teardown,
				// and there is no counterpart to MaterialChangeProcess.
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.TearDownEmployeeAutom);
				_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.PostingSecondaryTearDownFeedback);
				_lastSetupTeardownBooking = PDCBookingGetLast(session, workcenterCode, productionOrderOperationID, includeUndone, BxCoreUtility.NULL_Int, _postingCodes);
			}
			return _lastSetupTeardownBooking;
		} // PDCBookingGetLastSetupOrTeardownBooking


		/// <summary>
		/// in case the last setup/teardown booking is pretty old (compared to "currentTime"), 
		/// TotalSeconds can yield BIG numbers. It's better to convert before adding,
		/// </summary>
		public virtual decimal PDCBookingGetTimeSinceLastSetupOrTeardownBooking(BxDBConnectionParams session, string workcenterCode, string productionOrderOperationID, bool isSetup, DateTime currentDateAndTime) {
			// Undone bookings are excluded. If there is no matching booking, the row is null and
			// the next line throws.
			BxPPSDataSet.PDCBookingRow _lastSetupTeardownBooking = PDCBookingGetLastSetupOrTeardownBooking(session, workcenterCode, productionOrderOperationID, isSetup, false);
			DateTime _previousPostingDateAndTime = BxCoreUtility.JoinDateTimeComposite(_lastSetupTeardownBooking.PostingDate, _lastSetupTeardownBooking.PostingTime);
			// Returns seconds. Example: last booking at 08:00:00 and current time 08:30:15 gives
			// 1815.
			return BxCoreUtility.DoubleToDecimal((currentDateAndTime - _previousPostingDateAndTime).TotalSeconds);
		} // PDCBookingGetTimeSinceLastSetupOrTeardownBooking

		// calculates the time since the last booking that counted the time spent for this op
		public virtual decimal PDCBookingGetTimeSinceLastJobBooking(BxDBConnectionParams session, string workcenterCode, string productionOrderOperationID, DateTime currentDateAndTime) {
			List<BxPPSDataSet.VVPDCPostingCodeEnum> _postingCodes = new List<BxPPSDataSet.VVPDCPostingCodeEnum>();

			_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessInterruptFeedback);
			_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessIntermediateFeedback);

			_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessFinalFeedback);
			_postingCodes.Add(BxPPSDataSet.VVPDCPostingCodeEnum.PostingProcessRefundFeedback);
			// Only process feedback bookings count as job bookings, not setup or teardown ones.
			// There is no employee filter and undone bookings are excluded. A null result makes
			// the next line throw.
			BxPPSDataSet.PDCBookingRow _lastJobBooking = PDCBookingGetLast(session, workcenterCode, productionOrderOperationID, false, BxCoreUtility.NULL_Int, _postingCodes);

			DateTime _lastPostingDateAndTime = BxCoreUtility.JoinDateTimeComposite(_lastJobBooking.PostingDate, _lastJobBooking.PostingTime);
			return BxCoreUtility.DoubleToDecimal((currentDateAndTime - _lastPostingDateAndTime).TotalSeconds);
		} // PDCBookingGetTimeSinceLastJobBooking
	}
}
