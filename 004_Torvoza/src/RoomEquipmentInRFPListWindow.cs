using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.ProjectLibrary.ArticleVisitor;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Graph.Model;

/// <summary>
/// Equipment tab that shows the planned equipment from the database. While a building model is
/// connected, it shows the occurrences read from that model instead.
/// </summary>
public class RoomEquipmentInRFPListWindow : AbstractRoomEquipmentInRFPListWindow
{
	protected __Usual oHandler ;

	/// <summary>
	/// Starts false, so the planned-equipment data is loaded until a model connects.
	/// </summary>
	protected bool lShowIfc = false ;

	public RoomEquipmentInRFPListWindow(__Usual oOwner, __Usual oProject, [DefaultParameterValue(null, 0)] __Usual oEventHandler) : base (oOwner, oProject)
	{
		oHandler = oEventHandler ;
		return ;
		}


[ClipperCallingConvention(new string[] { })]

	public virtual void BuildIfcListView(params __Usual[] a)
	{

		if ( Functions.Empty ( oListWindow ) )
		{
			oListWindow = new OccurrenceListWindow ( this , new __Usual(oProject) ) ;
			}
		// Columns are cleared before they are added, because this runs again on every model
		// connect and would otherwise stack duplicate columns.
		oListWindow . ClearColumns (  ) ;
		oListWindow . DeleteAllColumns (  ) ;

		DBRecordListWindowProperties oProperties ;

		oProperties = new DBRecordListWindowProperties (  ) ;
		// The "_IFC" suffix keeps the saved column layout of the model list apart from the layout
		// of the planned-equipment list, which uses the plain class name.
		oProperties . cUniqueSavedListColumnsKey = Functions . Symbol2String ( Functions.ClassName ( this) ) + "_IFC" ;
		
		oListWindow . SetProperties ( oProperties ) ;

		oListWindow . AddSimpleColumn(Language.GetLang("LANG_ARTICLE_NO") + ":", (__Symbol) "ARTICLENUMBER", 9 , (__Usual) "C", 1  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_BIM_ID") + ":", (__Symbol) "ARTICLEBIMID", 8 , (__Usual) "C", 1  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_NAME") + ":", (__Symbol) "ARTICLENAME", 20 , (__Usual) "C", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_QUANTITY") + ":", (__Symbol) "QUANTITY", 5 , (__Usual) "I", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_ON_DRAWING") + ":", (__Symbol) "NODRAWN", 8 , (__Usual) "I", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_TO_BE_DRAWN") + ":", (__Symbol) "ARTICLETOBEDRAWNTEXT", 8 , (__Usual) "C", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_PRICE") + ":", (__Symbol) "ARTICLEPRICE", 8 , (__Usual) "Price", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_RESPONSIBILITY") + ":", (__Symbol) "ARTICLERESPONSIBILITY", 6 , (__Usual) "C", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_BUDGET") + ":", (__Symbol) "ARTICLEBUDGETGROUP", 6 , (__Usual) "C", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_BIP") + ":", (__Symbol) "ARTICLEBIPTEXT", 5 , (__Usual) "C", 3  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_REFERENCE") + ":", (__Symbol) "ARTICLEPRICEREFERENCE", 8, (__Usual) "C", 3 ) ;

		
		ImageList oImageList = new ImageList((__Usual) 3, new Dimension ( 16, 16), __Usual._NIL, (__Usual) 33  );

		oImageList.Add ( (__Usual) new Icon((__Usual) 3 ) ) ;
		oImageList.Add ( (__Usual) new Icon((__Usual) 1 )) ;
		oImageList.Add ( (__Usual) new Icon( (__Usual) new Resource_IDT_IFC() )) ;

		((ListView) oListWindow . ListView).SmallImageList = (__Usual) oImageList ;
		
		oListWindow . BuildListView() ;
		return ;
		}


[ClipperCallingConvention(new string[] { "oEvent" })]

	public virtual __Usual ListViewSelectionChanged(params __Usual[] a)
	{
        __Usual RetVal = default(__Usual);
		if ( a != null && a.Length > 0 ) 
		{
			__Usual oEvent = (__Usual) a[0] ;
			
			}
		
		if ( lShowIfc )
		{
			// The event handler is optional, so selections are only passed on when one was given.
			if ( oHandler != __Usual._NIL ) 
			{
				Functions.__InternalSend ( oHandler, "SelectIfcArticles", (__Usual) oListWindow . GetSelectedDBRecords(  )) ;
				
				}
			}
		RetVal = (__Usual) true ;
		return RetVal;
		}


	public virtual void NotifyIfcConnect()
	{
		ShowIfcData( true ) ;
		return ;
		}


	public virtual __Usual ShowIfcData (bool lShow )
	{
        __Usual RetVal = default(__Usual);
		// The flag is set before DrawControls and the rebuild, because LoadFromItem and Load read
		// it to choose between model data and database data.
		lShowIfc = lShow ;
		DrawControls(  ) ;
		if ( lShowIfc )
		{
			BuildIfcListView(  ) ;
			
			// The same menu item is disabled while model data is shown and enabled again in the
			// else branch, so the two branches must keep using the same id.
			Functions.__InternalSend ( ((Control) oListWindow . ListView).ContextMenu, "DisableItem", (__Usual) 1387 ) ;
			}
		else
		{
			Functions.__InternalSend ( ((Control) oListWindow . ListView).ContextMenu, "EnableItem", (__Usual) 1387 ) ;
			
			}
		RetVal = __Usual._NIL ;
		return RetVal;
		}


	public virtual void NotifyIfcDisconnect()
	{
		ShowIfcData ( false  ) ;
		return ;
		}


[ClipperCallingConvention(new string[] { })]

	public override void AddSpecialColumn(params __Usual[] a)
	{
		// Adds the existing-quantity column, then the dynamic data columns and the occurrence spec
		// columns, in that order.
		oListWindow . AddSimpleColumn(Language.GetLang ("LANG_EXSITING_QUANTITY") + ":", (__Symbol) "EXISTINGQUANTITY", 8, "N", 4  ) ; 
		
		string oSQL = "article_room_quantity_data {0} ON (ps.room_id={0}.room_id AND ps.article_id={0}.article_id AND ps.quantity_id={0}.quantity_id AND {0}.flag_no=? AND {0}.group_no=? AND {0}.group_element_no=? AND {0}.field_no=?) " ;
		__Array oColumns = DynamicDBRecordColumnBuilder.Build(oProject.ArticleInstanceWindowCache, oSQL, (__Symbol) "GETDYNDATA", "ad");
		oListWindow . AddColumns(oColumns) ;
		
		oColumns = OccurrenceSpecColumn .Build(oProject.ArticleTypeWindowCache) ;
		oListWindow . AddColumns(oColumns) ;
		return ;
		}


	public virtual void ChangeSelectionToArticle( IfcRoot oIfcArticle )
	{
		int i ;
		int count ;

		int j;
		int jcounter;
		
		__Array aTemp;

		aTemp = oListWindow . Items ;

		count = (int) Functions.ALen(aTemp);

		i = 1;
		while (i <= count)
		{
			// Only occurrence rows are searched; any other kind of item in the list is skipped.
			if ( Functions.IsInstanceOfUsual( aTemp.__GetElement( i-1), "IFCROOMARTICLEOCCURRENCE" )) 
			{
				IfcRoomArticleOccurrence oRoomArticle = (IfcRoomArticleOccurrence ) __Usual.ToObject( aTemp.__GetElement( i-1)) ;

				jcounter = (int) Functions.ALen(oRoomArticle.IfcElements);

				j=1;
				while (j <= jcounter)
				{
					IfcRoot oIfcElement = (IfcRoot) __Usual.ToObject(oRoomArticle.IfcElements.__GetElement(j-1));
					
					// Matching is by GUID, and the loop does not stop at the first hit, so every
					// row that holds the element gets selected.
					if (oIfcElement.GUID == oIfcArticle.GUID)
					{
						oListWindow.SelectDbRecord( oRoomArticle );
						}
						
					j += 1;
				} // while
			} // if

			i += 1;
			} // end while
		return ;
		}


	public override  bool LoadFromItem(AbstractRoom oRoom,bool lForceReload)
	{
        bool RetVal = default(bool);
		
		// With an empty room nothing is loaded and the list is left as it was.
		if ( ! Functions.Empty ( oRoom ) ) 
		{
			if ( lShowIfc )
			{
				RetVal = LoadIfc ( oRoom ) ;
				}
			else
			{
				RetVal = base.LoadFromItem( oRoom , lForceReload ) ;
				}
			}
		else
		{
			RetVal = false ;
			}
		return RetVal;
		}


	public override  bool Load(FieldDataManager oFieldDataManager,bool lForceReload)
	{
        bool RetVal = default(bool);
		
		if ( lShowIfc )
		{
			// This path loads the model data for the oRoom field and ignores the field data
			// manager.
			RetVal = LoadIfc ( oRoom ) ;
			}
		else
		{
			RetVal = base.Load( oFieldDataManager , lForceReload ) ;
			}
		return RetVal;
		}


	public virtual bool LoadIfc(AbstractRoom oRoom)
	{
        bool RetVal = default(bool);

		IfcArticleReader oIfcArticleReader = new IfcArticleReader(  (__Usual)(object) oProject ) ;
		
		oListWindow . Items = oIfcArticleReader.GetRoomArticleOccurrence((DBItem)oRoom );
			
		RetVal = true ;

		return RetVal;
		}
}


/// <summary>
/// Tab page that lists the relation requirements in which the loaded room is either the source or
/// the target.
/// </summary>
public class RelationRequirementsInRFPListWindow : TabDialogPage
{
	
	protected DBRecordListWindow2 oListWindow ;
	protected Project oProject ;

	public RelationRequirementsInRFPListWindow(Window oOwner, Project oProject) : base(oOwner)
	{
		this.oProject = oProject ;
		}

[ClipperCallingConvention(new string[] { })]
	public override void DrawControls(params __Usual[] a)
	{
		// Controls are built only once; later calls return at once.
		if ( lControlsDrawn )
		{
			return ;
			}
		
		base.DrawControls(  ) ;
		
		oListWindow = new DBRecordListWindow2 ( this , new __Usual(oProject)) ;
		
		DBRecordListWindowProperties oProperties ;
		
		oProperties = new DBRecordListWindowProperties (  ) ;
		oProperties.cUniqueSavedListColumnsKey =  Functions.Symbol2String(  Functions.ClassName( this ) ) ;
		
		oListWindow . SetProperties( oProperties ) ;
		
		oListWindow . OwnerAlignment = (__Usual) 10 ;
		
		// This list has no context menu.
		oListWindow . ListView . ContextMenu = null ;
		
		oListWindow . AddAccessColumn(Language.GetLang("LANG_TYPE") + ":", (__Symbol) "DEFINITION", (__Symbol) "TYPE", 20, (__Usual) "C", 1  ) ;
		oListWindow . AddAccessColumn(Language.GetLang("LANG_NAME") + ":", (__Symbol) "DEFINITION", (__Symbol) "NAME", 20, (__Usual) "C", 1  ) ;
		oListWindow . AddSimpleColumn(Language.GetLang("LANG_RELATION_TO") + ":", (__Symbol) "TOITEMNAME", 20, (__Usual) "C", 1  ) ;
		
		oListWindow . BuildListView(  ) ;
		
		oListWindow . Show(  ) ;
		
		lControlsDrawn = true ;
		return ;
		}


	public override bool Load(FieldDataManager oFieldDataManager,bool lForceReload)
	{
		Requirement oRequirement = null;
			
		// The base page is always loaded with false, whatever lForceReload is.
		base.Load( oFieldDataManager , false ) ;
		
		// Returning true here means there was nothing to load, which is not counted as a failure.
		if ( ! lControlsDrawn || Functions.Empty ( oFieldDataManager ) || Functions.Empty ( oFieldDataManager . Item ) )
		{
			return true ;
			}
		
		DBItem oData = oFieldDataManager . Item ;
			
		Room oRoom = (Room ) oData ;

		// The room id is bound to both placeholders, so a relation matches whichever side the room
		// is on.
		SQLQuery oStmt = new SQLQuery ( oProject . Connection , "SELECT r.*, d.* FROM requirement_relation r "
														 + "JOIN requirement_definition d ON (d.id= r.definition_id) "
														 + "WHERE (r.from_room=? OR r.to_room=?) " 
														 + "ORDER BY d.type, d.name" ,new __Array( new __Usual[] { oRoom.ID, oRoom.ID } ) ,__Usual._NIL ,(__Usual) false ) ;
			
		if (!oStmt.Success)
		{
			// The statement is closed before a failed load returns false.
			oStmt.Close(  ) ;
			return false ;
			}
		
		__Array aData= new __Array( new __Usual[0] ) ;
			
		while ( ! oStmt.EOF  )
		{
			RequirementDefinition oRequirementDefinition = new RequirementDefinition (  oStmt.FieldGetIntByName("definition_id"), oProject ) ;
			
			oRequirementDefinition.Load( oStmt ) ;
			
			uint uiFromRoom, uiFromLevel, uiToRoom, uiToLevel;

			uiFromLevel = (uint)oStmt.FieldGetIntByName("from_level");
			
			uiFromRoom = (uint)oStmt.FieldGetIntByName("from_room");

			uiToLevel = (uint)oStmt.FieldGetIntByName("to_level");

			uiToRoom = (uint)oStmt.FieldGetIntByName("to_room");
			
			// When the room is the source, the other side is to_room, or to_level when to_room is
			// 0. For example, from_room=7, to_room=0, to_level=3 relates room 7 to level 3.
			if ( uiFromRoom == oRoom.ID )
			{
					
				if ( uiToRoom > 0 )
				{
					Room toRoom = new Room((int)uiToRoom, oProject);
					oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oRoom, toRoom);
				}
				else
				{
					RoomLevel toLevel = new RoomLevel((int)uiToLevel, "", oProject, "", 0);
					oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oRoom, toLevel);
				}
					
				} else if ( uiToRoom == oRoom . ID ) {
					
				if ( uiFromRoom > 0 )
				{
					Room fromRoom = new Room((int)uiFromRoom, oProject);
					oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oRoom, fromRoom);
				}
				else
				{
					RoomLevel fromLevel = new RoomLevel((int)uiFromLevel, "", oProject, "", 0);
					oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oRoom, fromLevel);
				}
				}
				
			Functions.AAdd ( aData , oRequirement ) ;
				
			oStmt.Skip( 1 ) ;
			} // while
			
		// After the query loop, the other side of each requirement is loaded in a second pass. A
		// non-null ToLevel marks a level target; otherwise the target is taken to be a room.
		for (uint i = 1; i <= Functions.ALen(aData); i++)
		{
			oRequirement = (Requirement) __Usual.ToObject(aData.__GetElement((int)i - 1));
			if (oRequirement.ToLevel != null)
			{
				oRequirement.ToLevel.Load((SQLQuery) null);
			}
			else
			{
				oRequirement.ToRoom.Load((SQLQuery) null);
			}
		}

		oListWindow . Items = aData ;
		
		return true ;
		}
}
