/*
 * Builds plain-text rows for purchase orders and purchase quotations that describe the materials,
 * by-products, unfinished products and main product of a production order operation, and writes
 * material-tracking rows for purchase order and quotation lines. Each public text-line method
 * opens a DAL module and an ADO.NET transaction, fills a typed data table by calling the protected
 * Add helpers in a fixed order with a shared running lineSeq, then passes the whole table to the
 * DAL in one call and commits. The LineMaterials methods use an SBO DI transaction and
 * UpdateUserTable instead. On any exception they roll back if the transaction is still open and
 * rethrow a wrapped Exception.
 */
using System;
using System.Globalization;

using SAPbobsCOM;

using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{

		/// <summary>
		/// Writes text rows grouped by kind in this order: PurchaseMaterial, Source and Production
		/// materials, then ByProduct and UnfinishedProduct products, then the main product, then a
		/// quantity remark. For example, with two PurchaseMaterial rows, one ByProduct, and an
		/// operation that is the last one, the rows get LineSeqSBO 0, 1, 2 and 3.
		/// </summary>
		public virtual void PurchaseOrderTextLinesCreate( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseOrdersRow puOrder, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList materials, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList products, 
			string operationID, 
			BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, 
			decimal quantity, 
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation )
		{
			// The using blocks dispose the transaction before the DAL module, even when an
			// exception escapes. The same dalModule serves both the last-operation lookup and the
			// final write, so both run inside this transaction.
			using ( BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get( session ).GetDALModule() )
			using ( BxIADONETTransaction transaction = StartADONETTransaction( dalModule, session ) )
			{
				try
				{
					// Rows are only collected in memory here. Nothing is written to the purchase
					// order's text lines until the single DAL call near the end, so an exception
					// while building leaves no partial text lines behind.
					BxPPSDataSet.PurchaseOrders_TextLinesDataTable dTable = BxPPSDataSet.Me.NewPurchaseOrders_TextLinesDataTable();
					// Shared counter passed to every helper. It is incremented only after a row
					// has been added, so sequence numbers stay contiguous from 0 in the order the
					// rows are created.
					int lineSeq = 0;

					// Three separate passes over the same list group the rows by type: all
					// PurchaseMaterial rows come first, then Source, then Production, whatever
					// their order in the list. Material rows of any other type produce no text
					// line.
					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
						if ( material.RowType == BxPPSDataSet.VVBOMRowTypeEnum.PurchaseMaterial )
						{
							AddPurchaseOrderTextLineMaterialRow( session, dTable, puOrder, material, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
						if ( material.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Source )
						{
							AddPurchaseOrderTextLineMaterialRow( session, dTable, puOrder, material, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
						if ( material.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Production )
						{
							AddPurchaseOrderTextLineMaterialRow( session, dTable, puOrder, material, quantity, lineSeq );
							++lineSeq;
						}

					// Two passes put all ByProduct rows before all UnfinishedProduct rows.
					// Products of any other type are skipped.
					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow product in products )
						if ( product.ProductTypeTrans == BxPPSDataSet.VVProductTypeEnum.ByProduct )
						{
							AddPurchaseOrderTextLineByUfProductRow( session, dTable, puOrder, product, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow product in products )
						if ( product.ProductTypeTrans == BxPPSDataSet.VVProductTypeEnum.UnfinishedProduct )
						{
							AddPurchaseOrderTextLineByUfProductRow( session, dTable, puOrder, product, quantity, lineSeq );
							++lineSeq;
						}

					// Looks up the production order's last operation line by its AbsoluteEntrySBO,
					// within the open transaction.
					BxPPSDataObjectSet.ProductionOrders_LinesObjectRow lastOperation = dalModule.ProdOrderLineGetLastOperationForDocEntry( transaction, prodOrder.AbsoluteEntrySBO );

					// The main product line is added only when the operation being outsourced is
					// the production order's last one. The string == compares the IDs ordinally by
					// value.
					if ( operationID == lastOperation.BxID )
					{
						AddPurchaseOrderTextLineMainProductRow( session, dTable, puOrder, prodOrder, quantity, lineSeq );
						++lineSeq;
					}

					// The remark is added only when ItemsPerOutsourcingUnit is neither 0 nor 1. It
					// shows the caller's quantity unscaled, and because it is the last row,
					// lineSeq is not advanced afterwards.
					if( operation.ItemsPerOutsourcingUnit != 0 && operation.ItemsPerOutsourcingUnit != 1 )
                    {
						BxPPSDataSet.PurchaseOrders_TextLinesRow remarkRow = dTable.NewPurchaseOrders_TextLinesRow();
						remarkRow.DocEntrySBO = puOrder.DocEntrySBO;
						remarkRow.LineSeqSBO = lineSeq;
						remarkRow.AftLineNumSBO = 0;
						remarkRow.OrderNumSBO = lineSeq + 1;
						remarkRow.LineTypeSBO = "T";

						// Formats the quantity with the session's decimal and thousands
						// separators. In .NET the last NumberGroupSizes entry repeats, so digits
						// stay grouped in threes at any length.
						NumberFormatInfo NumFormat = new NumberFormatInfo();
						NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
						NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
						NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

						string lineText = BxPPSLocalization.L.OrderedQuantity + ": " + BxCoreUtility.DecimalToString( quantity, NumFormat );

						remarkRow.LineTextSBO = lineText;
						remarkRow.LogInstancSBO = 0;
						remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseOrders;
						dTable.AddPurchaseOrders_TextLinesRow( remarkRow );

					}

					// Writes all collected rows in one call inside the transaction; the commit
					// follows only if it succeeds.
					dalModule.PurchaseOrderTextLinesCreate( 
						transaction, 
						dTable );

					transaction.Commit();
				}
				catch( Exception exc )
				{
					// Rolls back only while the transaction is still open. The new Exception keeps
					// the original message and carries the original exception as InnerException,
					// so callers always receive the base Exception type.
					if ( transaction.InTransaction )
						transaction.Rollback();
					throw new Exception( exc.Message, exc );
				}
			}
		}


		/// <summary>
		/// Same sequence and rules as PurchaseOrderTextLinesCreate, but it fills the quotation
		/// text-line table, labels the remark with QuantityQuoted, and tags rows with
		/// oPurchaseQuotations.
		/// </summary>
		public virtual void PurchaseQuotationTextLinesCreate( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseQuotationsRow puQuotation, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList materials, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList products, 
			string operationID, 
			BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder,
			decimal quantity, 
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation )
		{
			using ( BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get( session ).GetDALModule() )
			using ( BxIADONETTransaction transaction = StartADONETTransaction( dalModule, session ) )
			{
				try
				{
					BxPPSDataSet.PurchaseQuotations_TextLinesDataTable dTable = BxPPSDataSet.Me.NewPurchaseQuotations_TextLinesDataTable();
					int lineSeq = 0;

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
						if ( material.RowType == BxPPSDataSet.VVBOMRowTypeEnum.PurchaseMaterial )
						{
							AddPurchaseQuotationTextLineMaterialRow( session, dTable, puQuotation, material, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
						if ( material.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Source )
						{
							AddPurchaseQuotationTextLineMaterialRow( session, dTable, puQuotation, material, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
						if ( material.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Production )
						{
							AddPurchaseQuotationTextLineMaterialRow( session, dTable, puQuotation, material, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow product in products )
						if ( product.ProductTypeTrans == BxPPSDataSet.VVProductTypeEnum.ByProduct )
						{
							AddPurchaseQuotationTextLineByUfProductRow( session, dTable, puQuotation, product, quantity, lineSeq );
							++lineSeq;
						}

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow product in products )
						if ( product.ProductTypeTrans == BxPPSDataSet.VVProductTypeEnum.UnfinishedProduct )
						{
							AddPurchaseQuotationTextLineByUfProductRow( session, dTable, puQuotation, product, quantity, lineSeq );
							++lineSeq;
						}

					// Reads the last operation line through the same transaction that later writes
					// the quotation text lines.
					BxPPSDataObjectSet.ProductionOrders_LinesObjectRow lastOperation = dalModule.ProdOrderLineGetLastOperationForDocEntry( transaction, prodOrder.AbsoluteEntrySBO );

					// The main product row is written only when this operation is the final one.
					if ( operationID == lastOperation.BxID )
					{
						AddPurchaseQuotationTextLineMainProductRow( session, dTable, puQuotation, prodOrder, quantity, lineSeq );
						++lineSeq;
					}

					// A remark row is added only when ItemsPerOutsourcingUnit is neither 0 nor 1;
					// lineSeq is not advanced because nothing follows it.
					if( operation.ItemsPerOutsourcingUnit != 0 && operation.ItemsPerOutsourcingUnit != 1 )
					{
						BxPPSDataSet.PurchaseQuotations_TextLinesRow remarkRow = dTable.NewPurchaseQuotations_TextLinesRow();
						remarkRow.DocEntrySBO = puQuotation.DocEntrySBO;
						remarkRow.LineSeqSBO = lineSeq;
						remarkRow.AftLineNumSBO = 0;
						remarkRow.OrderNumSBO = lineSeq + 1;
						remarkRow.LineTypeSBO = "T";

						NumberFormatInfo NumFormat = new NumberFormatInfo();
						NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
						NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
						NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };


						string lineText = BxPPSLocalization.L.QuantityQuoted + ": " + BxCoreUtility.DecimalToString( quantity, NumFormat );
						
						remarkRow.LineTextSBO = lineText;
						remarkRow.LogInstancSBO = 0;
						remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseQuotations;
						dTable.AddPurchaseQuotations_TextLinesRow( remarkRow );

					}

					// The whole quotation text-line table is written in one call before the
					// commit.
					dalModule.PurchaseQuotationTextLinesCreate( 
						transaction, 
						dTable );

					transaction.Commit();
				}
				catch( Exception exc )
				{
					// The rollback is guarded by InTransaction. The rethrow wraps the original
					// exception with the same message.
					if ( transaction.InTransaction )
						transaction.Rollback();
					throw new Exception( exc.Message, exc );
				}
			}
		}

		/// <summary>
		/// Adds one text row for a material line. The text has the shape "&lt;label&gt; &lt;item
		/// no&gt;: &lt;item name&gt; &lt;Quantity_&gt;&lt;amount&gt;", where the amount is the
		/// caller's quantity times BaseQuantitySBO. For example, quantity 10 and base quantity 2.5
		/// give 25.
		/// </summary>
		protected void AddPurchaseOrderTextLineMaterialRow( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseOrders_TextLinesDataTable dTable, 
			BxPPSDataSet.PurchaseOrdersRow puOrder, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material, 
			decimal quantity, 
			int lineSeq )
		{
			// Every helper fills the header fields the same way: DocEntrySBO ties the row to the
			// purchase document, and OrderNumSBO is one more than LineSeqSBO, so sequence 0
			// becomes order 1.
			BxPPSDataSet.PurchaseOrders_TextLinesRow remarkRow = dTable.NewPurchaseOrders_TextLinesRow();
			remarkRow.DocEntrySBO = puOrder.DocEntrySBO;
			remarkRow.LineSeqSBO = lineSeq;
			remarkRow.AftLineNumSBO = 0;
			remarkRow.OrderNumSBO = lineSeq + 1;
			remarkRow.LineTypeSBO = "T";

			string lineText = "";

			// Chooses the label by row type. A row type outside the three cases leaves the label
			// empty, and the text then starts with the separating space.
			switch( material.RowType )
			{
				case BxPPSDataSet.VVBOMRowTypeEnum.PurchaseMaterial:
					lineText += BxPPSLocalization.L.SupplierMaterial_;
					break;
				case BxPPSDataSet.VVBOMRowTypeEnum.Source:
					lineText += BxPPSLocalization.L.CustomerMaterial_;
					break;
				case BxPPSDataSet.VVBOMRowTypeEnum.Production:
					lineText += BxPPSLocalization.L.UnfinishedMaterial_;
					break;
			}

			NumberFormatInfo NumFormat = new NumberFormatInfo();
			NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
			NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
			NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

			// A space is inserted between the label and the item number here, unlike the product
			// helpers, which append the item number directly after the label.
			lineText = lineText + " " + material.ItemNoSBO + ": " + material.ItemNameTrans + " " + 
				BxPPSLocalization.L.Quantity_ + BxCoreUtility.DecimalToString( quantity * material.BaseQuantitySBO, NumFormat );

			remarkRow.LineTextSBO = lineText;
			remarkRow.LogInstancSBO = 0;
			remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseOrders;
			dTable.AddPurchaseOrders_TextLinesRow( remarkRow );
		}

		/// <summary>
		/// Quotation counterpart of AddPurchaseOrderTextLineMaterialRow. It builds the same text,
		/// scales the quantity by BaseQuantitySBO, and tags the row as oPurchaseQuotations.
		/// </summary>
		protected void AddPurchaseQuotationTextLineMaterialRow( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseQuotations_TextLinesDataTable dTable, 
			BxPPSDataSet.PurchaseQuotationsRow puQuotation, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material, 
			decimal quantity, 
			int lineSeq )
		{
			BxPPSDataSet.PurchaseQuotations_TextLinesRow remarkRow = dTable.NewPurchaseQuotations_TextLinesRow();
			remarkRow.DocEntrySBO = puQuotation.DocEntrySBO;
			remarkRow.LineSeqSBO = lineSeq;
			remarkRow.AftLineNumSBO = 0;
			remarkRow.OrderNumSBO = lineSeq + 1;
			remarkRow.LineTypeSBO = "T";

			string lineText = "";

			switch( material.RowType )
			{
				case BxPPSDataSet.VVBOMRowTypeEnum.PurchaseMaterial:
					lineText += BxPPSLocalization.L.SupplierMaterial_;
					break;
				case BxPPSDataSet.VVBOMRowTypeEnum.Source:
					lineText += BxPPSLocalization.L.CustomerMaterial_;
					break;
				case BxPPSDataSet.VVBOMRowTypeEnum.Production:
					lineText += BxPPSLocalization.L.UnfinishedMaterial_;
					break;
			}

			NumberFormatInfo NumFormat = new NumberFormatInfo();
			NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
			NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
			NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

			lineText = lineText + " " + material.ItemNoSBO + ": " + material.ItemNameTrans + " " + 
				BxPPSLocalization.L.Quantity_ + BxCoreUtility.DecimalToString( quantity * material.BaseQuantitySBO, NumFormat );

			remarkRow.LineTextSBO = lineText;
			remarkRow.LogInstancSBO = 0;
			remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseQuotations;
			dTable.AddPurchaseQuotations_TextLinesRow( remarkRow );

		}

		/// <summary>
		/// Adds one text row for a by-product or unfinished product. It scales the quantity by the
		/// product's planned amount per piece of its own production order, which it loads with
		/// ProdOrderGetByDocEntry.
		/// </summary>
		protected void AddPurchaseOrderTextLineByUfProductRow( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseOrders_TextLinesDataTable dTable, 
			BxPPSDataSet.PurchaseOrdersRow puOrder, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectRow product, 
			decimal quantity, 
			int lineSeq )
		{
			BxPPSDataObjectSet.ProductionOrdersObjectRow mainProd = ProdOrderGetByDocEntry( session, product.DocumentAbsoluteEntrySBO );
			// Per-piece quantity with the sign flipped. A product line planned at -20 on an order
			// planned for 10 gives 2, and with quantity 5 the text shows 10. If the main order's
			// planned quantity is 0, decimal division throws DivideByZeroException, which makes
			// the public caller roll back.
			decimal ufQtyPerPcs = -product.PlannedQuantitySBO / mainProd.PlannedQuantitySBO;

			BxPPSDataSet.PurchaseOrders_TextLinesRow remarkRow = dTable.NewPurchaseOrders_TextLinesRow();
			remarkRow.DocEntrySBO = puOrder.DocEntrySBO;
			remarkRow.LineSeqSBO = lineSeq;
			remarkRow.AftLineNumSBO = 0;
			remarkRow.OrderNumSBO = lineSeq + 1;
			remarkRow.LineTypeSBO = "T";

			string lineText = "";

			// production order is a by product/unfinished product
			switch( product.ProductTypeTrans )
			{
				case BxPPSDataSet.VVProductTypeEnum.ByProduct:
					lineText += BxPPSLocalization.L.ByProduct_;
					break;
				case BxPPSDataSet.VVProductTypeEnum.UnfinishedProduct:
					lineText += BxPPSLocalization.L.UnfinishedProduct_;
					break;
			}

			// Falls back to the item master name when ItemNameTrans is null or empty. If no item
			// is found, the name stays null or empty, and the text shows nothing between ": " and
			// the following space.
			string productName = product.ItemNameTrans;
			if ( string.IsNullOrEmpty( productName ) )
			{
				BxPPSDataSet.ItemsRow itemsRow = ItemsGetByItemCode( session, product.ItemNoSBO );
				if( itemsRow != null )
					productName = itemsRow.ItemNameSBO;
			}

			NumberFormatInfo NumFormat = new NumberFormatInfo();
			NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
			NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
			NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

			// The label is directly followed by the item number, with no space added here.
			lineText = lineText + product.ItemNoSBO + ": " + productName + " " + 
				BxPPSLocalization.L.Quantity_ + BxCoreUtility.DecimalToString( quantity * ufQtyPerPcs, NumFormat );

			remarkRow.LineTextSBO = lineText;
			remarkRow.LogInstancSBO = 0;
			remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseOrders;
			dTable.AddPurchaseOrders_TextLinesRow( remarkRow );
		}

		/// <summary>
		/// Quotation counterpart of AddPurchaseOrderTextLineByUfProductRow. It uses the same
		/// per-piece calculation, the same item name fallback, and the oPurchaseQuotations object
		/// type.
		/// </summary>
		protected void AddPurchaseQuotationTextLineByUfProductRow( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseQuotations_TextLinesDataTable dTable, 
			BxPPSDataSet.PurchaseQuotationsRow puQuotation, 
			BxPPSDataObjectSet.ProductionOrders_LinesObjectRow product, 
			decimal quantity, 
			int lineSeq )
		{
			BxPPSDataObjectSet.ProductionOrdersObjectRow mainProd = ProdOrderGetByDocEntry( session, product.DocumentAbsoluteEntrySBO );
			// Same sign-flipped ratio. A zero planned quantity on the main order throws here.
			decimal ufQtyPerPcs = -product.PlannedQuantitySBO / mainProd.PlannedQuantitySBO;

			BxPPSDataSet.PurchaseQuotations_TextLinesRow remarkRow = dTable.NewPurchaseQuotations_TextLinesRow();
			remarkRow.DocEntrySBO = puQuotation.DocEntrySBO;
			remarkRow.LineSeqSBO = lineSeq;
			remarkRow.AftLineNumSBO = 0;
			remarkRow.OrderNumSBO = lineSeq + 1;
			remarkRow.LineTypeSBO = "T";

			string lineText = "";

			// production order is a by product/unfinished product
			switch( product.ProductTypeTrans )
			{
				case BxPPSDataSet.VVProductTypeEnum.ByProduct:
					lineText += BxPPSLocalization.L.ByProduct_;
					break;
				case BxPPSDataSet.VVProductTypeEnum.UnfinishedProduct:
					lineText += BxPPSLocalization.L.UnfinishedProduct_;
					break;
			}

			string productName = product.ItemNameTrans;
			if ( string.IsNullOrEmpty( productName ) )
			{
				// Item master lookup, used only when the translated name is missing.
				BxPPSDataSet.ItemsRow itemsRow = ItemsGetByItemCode( session, product.ItemNoSBO );
				if( itemsRow != null )
					productName = itemsRow.ItemNameSBO;
			}

			NumberFormatInfo NumFormat = new NumberFormatInfo();
			NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
			NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
			NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

			lineText = lineText + product.ItemNoSBO + ": " + productName + " " + 
				BxPPSLocalization.L.Quantity_ + BxCoreUtility.DecimalToString( quantity * ufQtyPerPcs, NumFormat );

			remarkRow.LineTextSBO = lineText;
			remarkRow.LogInstancSBO = 0;
			remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseQuotations;
			dTable.AddPurchaseQuotations_TextLinesRow( remarkRow );
		}

		/// <summary>
		/// Adds the main product row from the production order header. The caller's quantity is
		/// shown as is, without any per-piece scaling.
		/// </summary>
		protected void AddPurchaseOrderTextLineMainProductRow( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseOrders_TextLinesDataTable dTable, 
			BxPPSDataSet.PurchaseOrdersRow puOrder, 
			BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, 
			decimal quantity, 
			int lineSeq )
		{
			BxPPSDataSet.PurchaseOrders_TextLinesRow remarkRow = dTable.NewPurchaseOrders_TextLinesRow();
			remarkRow.DocEntrySBO = puOrder.DocEntrySBO;
			remarkRow.LineSeqSBO = lineSeq;
			remarkRow.AftLineNumSBO = 0;
			remarkRow.OrderNumSBO = lineSeq + 1;
            remarkRow.LineTypeSBO = "T";

			// The label is followed directly by the item number, as in the product helpers.
			string lineText = BxPPSLocalization.L.MainProduct_;

			NumberFormatInfo NumFormat = new NumberFormatInfo();
			NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
			NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
			NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

			lineText = lineText + prodOrder.ItemNoSBO + ": " + prodOrder.ItemNameTrans + " " + 
				BxPPSLocalization.L.Quantity_ + BxCoreUtility.DecimalToString( quantity, NumFormat );

			remarkRow.LineTextSBO = lineText;
			remarkRow.LogInstancSBO = 0;
			remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseOrders;
			dTable.AddPurchaseOrders_TextLinesRow( remarkRow );
		}

		/// <summary>
		/// Quotation counterpart of AddPurchaseOrderTextLineMainProductRow. It shows the unscaled
		/// quantity and uses the oPurchaseQuotations object type.
		/// </summary>
		protected void AddPurchaseQuotationTextLineMainProductRow( 
			BxDBConnectionParams session, 
			BxPPSDataSet.PurchaseQuotations_TextLinesDataTable dTable, 
			BxPPSDataSet.PurchaseQuotationsRow puQuotation, 
			BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, 
			decimal quantity, 
			int lineSeq )
		{
			BxPPSDataSet.PurchaseQuotations_TextLinesRow remarkRow = dTable.NewPurchaseQuotations_TextLinesRow();
			remarkRow.DocEntrySBO = puQuotation.DocEntrySBO;
			remarkRow.LineSeqSBO = lineSeq;
			remarkRow.AftLineNumSBO = 0;
			remarkRow.OrderNumSBO = lineSeq + 1;
			remarkRow.LineTypeSBO = "T";

			string lineText = BxPPSLocalization.L.MainProduct_;

			NumberFormatInfo NumFormat = new NumberFormatInfo();
			NumFormat.NumberDecimalSeparator = session.DecimalSeparator;
			NumFormat.NumberGroupSeparator = session.ThousandsSeparator;
			NumFormat.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3 };

			lineText = lineText + prodOrder.ItemNoSBO + ": " + prodOrder.ItemNameTrans + " " + 
				BxPPSLocalization.L.Quantity_ + BxCoreUtility.DecimalToString( quantity, NumFormat );

			remarkRow.LineTextSBO = lineText;
			remarkRow.LogInstancSBO = 0;
			remarkRow.ObjTypeSBO = (int)BoObjectTypes.oPurchaseQuotations;
			dTable.AddPurchaseQuotations_TextLinesRow( remarkRow );
		}

        /// <summary>
        /// Creates one material row for every entry in materials, whatever its row type, unlike the
        /// text-line methods. QuantityPlanned is scaled by each material's BaseQuantitySBO.
        /// QuantityDelivered is copied unchanged to every row. An empty list still passes an empty
        /// table to UpdateUserTable and commits.
        /// </summary>
        public virtual void PurchaseOrderLineMaterialsCreate( 
			BxDBConnectionParams session,
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList materials,
			string supplierCode,
			string operationObjEntry,
            string puOrderLineExtCode,
            decimal quantityDelivered,
            decimal quantityPlanned )
        {
            // Uses an SBO DI transaction rather than ADO.NET because the rows are written through
            // UpdateUserTable.
            using ( BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get( session ).GetDALModule() )
            using ( BxISBODITransaction transaction = StartSBODITransaction( dalModule, session, false ) )
            {
                try
                {
                    BxPPSDataSet.PurchaseOrderLineMaterialsDataTable dTable = BxPPSDataSet.Me.NewPurchaseOrderLineMaterialsDataTable();

					foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
                    {
                        BxPPSDataSet.PurchaseOrderLineMaterialsRow matRow = dTable.NewPurchaseOrderLineMaterialsRow();
                        matRow.PurchaseOrderLineExtensionCode = puOrderLineExtCode;
                        matRow.RowType = material.RowType;
						matRow.ProductionOrderOperationID = operationObjEntry;
                        matRow.ProductionOrderMaterialLineID = material.BxID;
                        matRow.Supplier = supplierCode;
                        matRow.MaterialCode = material.ItemNoSBO;
                        matRow.QuantityDelivered = quantityDelivered;
                        // For example, quantityPlanned 4 and BaseQuantitySBO 3 store 12 for this
                        // material.
                        matRow.QuantityPlanned = quantityPlanned * material.BaseQuantitySBO;
                        // One sequence number is requested per row and used for both Code and
                        // Name. Every row therefore gets a distinct key, provided the sequence
                        // service never repeats a number.
                        matRow.Code = matRow.Name = BxPPS_BLL.BxPPS_BLLModulesManager.Get( session ).GetSequenceService().GetNextNumber();
                        dTable.AddPurchaseOrderLineMaterialsRow( matRow );
                    }

                    // All rows are written together, then committed.
                    transaction.UpdateUserTable( dTable );

                    transaction.Commit();
                }
                catch ( Exception exc )
                {
                    // On failure the rollback is guarded by InTransaction. The rethrow wraps the
                    // original exception with the same message.
                    if ( transaction.InTransaction )
                        transaction.Rollback();
                    throw new Exception( exc.Message, exc );
                }
            }
        }

        /// <summary>
        /// Quotation counterpart of PurchaseOrderLineMaterialsCreate. It builds one row per
        /// material, scales QuantityPlanned by BaseQuantitySBO, and takes Code and Name from the
        /// same sequence number.
        /// </summary>
        public virtual void PurchaseQuotationLineMaterialsCreate(
            BxDBConnectionParams session,
            BxPPSDataObjectSet.ProductionOrders_LinesObjectList materials,
            string supplierCode,
			string operationObjEntry,
			string puQuotationLineExtCode,
            decimal quantityDelivered,
            decimal quantityPlanned )
        {
            using ( BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get( session ).GetDALModule() )
            using ( BxISBODITransaction transaction = StartSBODITransaction( dalModule, session, false ) )
            {
                try
                {
                    BxPPSDataSet.PurchaseQuotationLineMaterialsDataTable dTable = BxPPSDataSet.Me.NewPurchaseQuotationLineMaterialsDataTable();

                    foreach ( BxPPSDataObjectSet.ProductionOrders_LinesObjectRow material in materials )
                    {
                        BxPPSDataSet.PurchaseQuotationLineMaterialsRow matRow = dTable.NewPurchaseQuotationLineMaterialsRow();
                        matRow.PurchaseQuotationLineExtensionCode = puQuotationLineExtCode;
                        matRow.RowType = material.RowType;
						matRow.ProductionOrderOperationID = operationObjEntry;
                        matRow.ProductionOrderMaterialLineID = material.BxID;
                        matRow.Supplier = supplierCode;
                        matRow.MaterialCode = material.ItemNoSBO;
                        matRow.QuantityDelivered = quantityDelivered;
                        matRow.QuantityPlanned = quantityPlanned * material.BaseQuantitySBO;
                        // Fetches a fresh sequence number for each row, shared by Code and Name.
                        matRow.Code = matRow.Name = BxPPS_BLL.BxPPS_BLLModulesManager.Get( session ).GetSequenceService().GetNextNumber();
                        dTable.AddPurchaseQuotationLineMaterialsRow( matRow );
                    }

                    transaction.UpdateUserTable( dTable );

                    transaction.Commit();
                }
                catch ( Exception exc )
                {
                    if ( transaction.InTransaction )
                        transaction.Rollback();
                    throw new Exception( exc.Message, exc );
                }
            }
        }

        /// <summary>
        /// Writes a caller-prepared material table inside its own transaction. No fields are set or
        /// checked here, so the caller's rows are passed to UpdateUserTable as they are.
        /// </summary>
        public virtual void PurchaseOrderLineMaterialsUpdate( BxDBConnectionParams session, BxPPSDataSet.PurchaseOrderLineMaterialsDataTable materials )
        {
            using ( BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get( session ).GetDALModule() )
            using ( BxISBODITransaction transaction = StartSBODITransaction( dalModule, session, false ) )
            {
                try
                {
                    transaction.UpdateUserTable( materials );
                    transaction.Commit();
                }
                catch ( Exception exc )
                {
                    if ( transaction.InTransaction )
                        transaction.Rollback();
                    throw new Exception( exc.Message, exc );
                }
            }
        }
    }
}
