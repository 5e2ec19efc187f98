// A business object of the SAP DI API held for a using block.
using System;
using System.Runtime.InteropServices;
using BxDALInterfaces;
using SAPbobsCOM;

namespace BxDALforSBODIAPI
{
	/// <summary>Gets a business object of type T from the company; Dispose releases it when it is a COM object.</summary>
	public class COMObjRef<T> : IDisposable where T : class
	{
		private T myObj;

		public COMObjRef(BxISBODITransaction tx, BoObjectTypes objectType)
			: this(tx.Company, objectType)
		{
		}

		public COMObjRef(Company company, BoObjectTypes objectType)
		{
			myObj = (T)company.GetBusinessObject(objectType);
		}

		public T Obj { get { return myObj; } }

		public void Dispose()
		{
			if (myObj != null && Marshal.IsComObject(myObj))
				Marshal.ReleaseComObject(myObj);
			myObj = null;
		}
	}
}
