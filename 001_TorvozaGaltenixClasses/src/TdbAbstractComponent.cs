/*
 * Holds the shared base for database-backed items that carry a description, manufacturer,
 * supplier, product, alternative number and NS3420 data. Load fills these fields from one row of
 * an SQLQuery. The tracked setters raise lHasChanged only when a value actually differs.
 * GetLastChanged runs a subclass-supplied query to fetch the last change time and user. GetDynData
 * hands field lookups to an injected ListWindowFieldDataManager.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using Library;
using VulcanVOSystemClasses;
using VulcanRT;


namespace Torvoza.Galtenix.Classes{
	public abstract class TdbAbstractComponent : DBItem
	{

		protected 	string	cDescription			= "" ;
		/// <summary>
		/// SQL text that GetLastChanged runs with nID as its only parameter. It stays empty here,
		/// so a subclass has to assign it; otherwise GetLastChanged only writes a debug message.
		/// </summary>
		protected	string	cLastChangedQuery		= "" ;
		protected string 		cManufacturerName	= "" ;
		protected string 		cSupplierName		= "" ;
		protected string 		cManufacturerOrgNo	= "";
		protected string 		cSupplierOrgNo		= "";
		protected int			nManufacturerId 	= 0 ;
		protected int			nSupplierId 		= 0 ;
		protected string		cProductName		= "";
		protected string		cAlternativeNo		= "";
		protected 	string			cNS3420Code			= "" ;
		protected 	string			cNS3420Text			= "" ;
		protected 	string			cNS3420SubText		= "" ;
		protected 	string			cNS3420Version		= "" ;
		protected 	int			nNS3420PostNo		= 0 ;
		/// <summary>
		/// Source of values for GetDynData. It stays null until the write-only
		/// ListWindowFieldDataManager property is assigned.
		/// </summary>
		protected ListWindowFieldDataManager oListWindowFieldDataManager ;

		public virtual string AlternativeNo {
			get {
				var cRes = cAlternativeNo ;
				return cRes ;
			}
			set {
				// lHasChanged is set only when StrEquals reports a difference, so assigning the
				// current value again leaves the item unchanged. The other tracked setters below
				// follow the same pattern.
				if (!global::Library.Functions.StrEquals(value, cAlternativeNo))
				{
					cAlternativeNo	= value ;
					lHasChanged		= true ;
				}
			}
		}

		/// <summary>
		/// Copies the named columns of the query's current row into the fields and base members. It
		/// does not touch the NS3420 fields or lHasChanged, and it returns true regardless of the
		/// column contents.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		 {
			 cDescription	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description")) ;
			 cName			= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")) ;
			 nManufacturerId	= global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("manufacturer")) ;
			 cManufacturerName	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name")) ;
			 cManufacturerOrgNo	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_org_no")) ;
			 nSupplierId		= global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier")) ;
			 cSupplierName		= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name")) ;
			 cSupplierOrgNo		= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_org_no")) ;
			 cProductName		= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("product_name")) ;
			 cAlternativeNo		= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("alternative_no")) ;
			 cCreatedBy	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by")) ;
			 // The created timestamp is stored as a formatted string, not as a date value.
			 cCreated	= global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created")) ;
			 return true ;
		 }
     	public TdbAbstractComponent(int nId, Project oProject) : base(nId, oProject )
		{
		}
		public virtual string Description {
			get {
				var cRes = cDescription ;
				return cRes ;
			}
			set {
				if (!global::Library.Functions.StrEquals(value, cDescription))
				{
					cDescription	= value ;
					lHasChanged		= true ;
				}
			}
		}


		public virtual string NS3420SubText {
			get {
				var cRes = cNS3420SubText ;
				return cRes ;
			}
			set {
				if (!global::Library.Functions.StrEquals(value, cNS3420SubText))
				{
					cNS3420SubText	= value ;
					lHasChanged		= true ;
				}
			}
		}



		/// <summary>
		/// Fills cChanged and cChangedBy from the first row returned by cLastChangedQuery. The
		/// query is expected to return columns named "time" and "username".
		/// </summary>
		public override void GetLastChanged(params __Usual[] args) {

			if (VulcanRTFuncs.Functions.Empty((__Usual)cLastChangedQuery))
			{
				global::Library.Functions.DebugOutput((__Usual)"ERROR - last changed query must be set by all subclasses") ;
			}
			else
			{
				var oQuery = new SQLQuery(oProject.Connection, cLastChangedQuery, new __Array(new __Usual[] { (__Usual)nID }), false) ;
				// When the query fails or returns no row, cChanged and cChangedBy keep their
				// earlier values. The query is closed on both paths.
				if (oQuery.Success && !oQuery.EOF)
				{
					cChanged	 	= global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time")) ;
					cChangedBy	 	= global::Library.Functions.FromDBToString(oQuery.FieldGetByName("username")) ;
				}
				oQuery.Close() ;
			}

		}
		/// <summary>
		/// Looks up a list-window field value for this item through the field data manager. If no
		/// manager has been set, it returns an empty string instead.
		/// </summary>
		public virtual __Usual GetDynData(String cFieldId)
		{
			__Usual cRes ;
			if (VulcanRTFuncs.Functions.Empty(new __Usual(oListWindowFieldDataManager)))
			{
				global::Library.Functions.DebugOutput((__Usual)"Empty listWindowFieldDataManager - either set this or overwrite this method") ; // Do not translate
				cRes	= (__Usual)"" ;
			}
			else
			{
				cRes = 	oListWindowFieldDataManager.Get(cFieldId, (DBItem)this ) ;
			}
			return cRes ;
		}
		public virtual ListWindowFieldDataManager ListWindowFieldDataManager {
			set {
				oListWindowFieldDataManager	= value ;
			}
		}

		public virtual int ManufacturerId {
			get {
				var nRes = nManufacturerId ;
				return nRes ;
			}
			set {
				// The ids are compared as plain ints. Setting 0 on a new item whose id is already
				// 0 therefore does not mark it changed.
				if (value != nManufacturerId)
				{
					nManufacturerId 	= value ;
					lHasChanged		= true ;
				}
			}
		}
		/// <summary>
		/// Unlike the tracked setters, this setter and the other name and organisation-number
		/// setters assign directly and never set lHasChanged.
		/// </summary>
		public virtual string ManufacturerName {
			get {
				var cRes = cManufacturerName ;
				return cRes ;
			}
			set {
				cManufacturerName = value ;
			}
		}
		public virtual int NS3420PostNo {
			get {
				var nRes = nNS3420PostNo ;
				return nRes ;
			}
			set {
				if (value != nNS3420PostNo)
				{
					nNS3420PostNo	= value ;
					lHasChanged	= true ;
				}
			}
		}

		public virtual string ManufacturerOrgNo {
			get {
				var cRes = cManufacturerOrgNo ;
				return cRes ;
			}
			set {
				cManufacturerOrgNo = value ;
			}
		}
		public virtual string NS3420Code {
			get {
				var cRes = cNS3420Code ;
				return cRes ;
			}
			set {
				if (!global::Library.Functions.StrEquals(value, cNS3420Code))
				{
					cNS3420Code		= value ;
					lHasChanged		= true ;
				}
			}
		}

		public virtual string NS3420Version {
			get {
				var cRes = cNS3420Version ;
				return cRes ;
			}
			set {
				if (!global::Library.Functions.StrEquals(value, cNS3420Version))
				{
					cNS3420Version	= value ;
					lHasChanged		= true ;
				}
			}
		}

		public virtual string NS3420Text {
			get {
				var cRes = cNS3420Text ;
				return cRes ;
			}
			set {
				if (!global::Library.Functions.StrEquals(value, cNS3420Text))
				{
					cNS3420Text	= value ;
					lHasChanged		= true ;
				}
			}
		}



		public virtual string ProductName {
			get {
				var cRes = cProductName ;
				return cRes ;
			}
			set {
				if (!global::Library.Functions.StrEquals(value, cProductName))
				{
					cProductName	= value ;
					lHasChanged		= true ;
				}
			}
		}

		public virtual int SupplierId {
			get {
				var nRes = nSupplierId ;
				return nRes ;
			}
			set {
				if (value != nSupplierId)
				{
					nSupplierId 	= value ;
					lHasChanged		= true ;
				}
			}
		}
		public virtual string SupplierName {
			get {
				var cRes = cSupplierName ;
				return cRes ;
			}
			set {
				cSupplierName = value ;
			}
		}
		public virtual string SupplierOrgNo {
			get {
				var cRes = cSupplierOrgNo ;
				return cRes ;
			}
			set {
				cSupplierOrgNo = value ;
			}
		}
		}
}
