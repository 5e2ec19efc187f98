/*
 * Holds the filters and options for a production order query. These include from/to ranges for
 * dates, products, order numbers, sales orders, projects and series; status flags; sort and
 * display switches; and extra filter strings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSDataSets;
using BxPPS_BLL;
using BxPPSDALModules;
using BxLib;
using BxPPSLocalization;

namespace TorveRex.QueryParamClasses
{
	public class ProdOrderParams
	{
		/// <summary>
		/// Unset bounds hold BxCoreUtility's NULL_Date and NULL_Int markers instead of the types'
		/// default values.
		/// </summary>
		public DateTime DateFrom = BxCoreUtility.NULL_Date;
		public DateTime DateTo = BxCoreUtility.NULL_Date;
		public string ProductCodeFrom;
		public string ProductCodeTo;
		public int ProductionOrderFrom = BxCoreUtility.NULL_Int;
		public int ProductionOrderTo = BxCoreUtility.NULL_Int;
        public int SalesOrderFrom = BxCoreUtility.NULL_Int;
        public int SalesOrderTo = BxCoreUtility.NULL_Int;
		public string ProjectCodeFrom;
		public string ProjectCodeTo;
		public bool WithLines;
		public string Filter;
		public bool IsPlanned;
		public bool IsReleased;
		public bool IsCancelled;
		public bool IsClosed;
        public bool OnlyErrors;
        public bool SortByItemCode;
        public bool SortByItemDescription;
        public bool HideSubassemblyOrders;
        public string AdditionalFilters;
		/// <summary>
		/// Starts at the enum cast of -1 rather than a named member.
		/// </summary>
		public BxPPSDataSet.ProductionOrdersRow.DateTypeEnum DateType = (BxPPSDataSet.ProductionOrdersRow.DateTypeEnum)(-1);
        public int SeriesFrom = BxCoreUtility.NULL_Int;
        public int SeriesTo = BxCoreUtility.NULL_Int;
        public int ItemGroup = BxCoreUtility.NULL_Int;
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<int> DocEntriesFilter = new List<int>();
        public List<int> DocNumbersFilter = new List<int>();
        public string MTOScenario;
                        
        public string CustomCode; // an optional additional key, e.g. for plugins -
                                  // you can add something to your where clause if this contains a specific code

        public bool ShowPmxData;
	}


}
