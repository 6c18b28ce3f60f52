/*
 * Shows a project in three tabs, held by a tab control that fills the window: the system tree, the
 * standard component classifications and the folder tree. Tab changes and explicit selections
 * report the active tab to the view window as a NAVIGATIONTABCHANGED notification with the tab's
 * symbol. Drag and drop works only on the system tree tab. MouseDrag hit-tests the pointer,
 * highlights the node under it and sets the cursor, and MouseButtonUp checks the drop, asks for
 * confirmation and moves each object through the target's MoveTo. A single node named SEARCH under
 * ROOT is added, retitled or removed for searches, and the view window must be set before any tab
 * notification runs.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using System.Windows.Forms;
using static Vulcan.Internal.CompilerServices;
using static VulcanVOWin32APILibrary.Functions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
public partial class TdbSystemNavigationWindows : DialogWindow
{
	/// <summary>
	/// Tab control (id 100) whose pages are the three tree windows; its SelectedTabPage and
	/// CurrentPage decide which tree most methods act on.
	/// </summary>
	protected MyTabControl oTC;

	protected Project oProject;

	protected TdbSystemTreeWindow oSystemTreeWindow;

	protected TdbFolderTreeWindow oFolderTreeWindow;

	protected TdbNavigateStandardComponentWindow oStandardComponentWindow;

	/// <summary>
	/// Receives the tab-change notifications and tab-key forwarding; it is taken from the first
	/// constructor argument or from the TdbViewWindow setter.
	/// </summary>
	protected TdbViewWindow oTdbViewWindow;

	/// <summary>(oOwner, oProject): the navigation pane of the TIDA window: tabs with the system tree, the standard component classifications and the document folders.</summary>
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public TdbSystemNavigationWindows(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, __Usual._NIL, false })
	{
		// The first argument is passed to the base as owner and also kept as the view window; if
		// it is not a TdbViewWindow the field stays null until the setter supplies one.
		oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
		oTdbViewWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TdbViewWindow : null;
		oTC = new MyTabControl(this, 100, new Point(0, 0), new Dimension(260, 600));
		oTC.Surface.Dock = DockStyle.Fill;
		oSystemTreeWindow = new TdbSystemTreeWindow(this, new __Usual(oProject));
		oStandardComponentWindow = new TdbNavigateStandardComponentWindow(this, new __Usual(oProject), new __Usual(oTdbViewWindow));
		oFolderTreeWindow = new TdbFolderTreeWindow(this, new __Usual(oProject));
		// These tab symbols are the same ones passed to SelectTab and to the NAVIGATIONTABCHANGED
		// notifications below.
		oTC.AppendTab(new __Symbol("SYSTEMTREE"), Language.GetLang("LANG_SYSTEM"), oSystemTreeWindow, 0);
		oTC.AppendTab(new __Symbol("STANDARDCOMPONENTS"), Language.GetLang("LANG_STANDARD_COMPONENT"), oStandardComponentWindow, 0);
		oTC.AppendTab(new __Symbol("FOLDERTREE"), Language.GetLang("LANG_FOLDER"), oFolderTreeWindow, 0);
	}

	public virtual void AddLevelItem(TdbLevelItem oLevelItem)
	{
		// Only systems are forwarded to the system tree; any other level item is ignored here.
		if (oLevelItem is TdbSystem)
		{
			oSystemTreeWindow.AddLevelItem(oLevelItem);
		}
	}

	public virtual void AddSearchLevelToSysTree(string cSearch)
	{
		// Returns unless the system tree is the selected tab and its window is not empty.
		if (oTC.SelectedTabPage != oSystemTreeWindow || !(!oSystemTreeWindow.Empty()))
		{
			return;
		}
		if (oSystemTreeWindow.TreeView.Empty())
		{
			return;
		}
		TreeViewItem oTVI = (TreeViewItem)oSystemTreeWindow.TreeView.GetSelectedItem();
		// If the search node is already selected, only its text changes. For example, cSearch
		// "pump" gives the LANG_SEARCH text plus " - 'pump'", and an empty cSearch gives the plain
		// text.
		if (!oTVI.Empty() && oTVI.NameSym == new __Symbol("SEARCH"))
		{
			oTVI.TextValue = Language.GetLang("LANG_SEARCH") + (cSearch.Empty() ? "" : " - '" + cSearch + "'");
			oSystemTreeWindow.TreeView.SetItemAttributes(oTVI);
			return;
		}
		oTVI = new TreeViewItem();
		oTVI.Bold = true;
		oTVI.NameSym = new __Symbol("SEARCH");
		oTVI.Value = new __Usual(new SearchLevelItem(0, "Search", new __Usual(oProject)));
		oTVI.TextValue = Language.GetLang("LANG_SEARCH") + (cSearch.Empty() ? "" : " - '" + cSearch + "'");
		oTVI.StateImageIndex = 3;
		// Any earlier SEARCH node is deleted before adding, so the tree holds one node by that
		// name, attached under ROOT.
		oSystemTreeWindow.TreeView.DeleteItem(new __Symbol("SEARCH"));
		oSystemTreeWindow.TreeView.AddItem(new __Symbol("ROOT"), oTVI);
		oSystemTreeWindow.TreeView.SelectItem(new __Symbol("SEARCH"));
		oSystemTreeWindow.TreeView.EnsureVisible(new __Symbol("SEARCH"));
	}

	public virtual TdbSystemClassification GetSystemClassification(string sLevelItemId)
	{
		if (oSystemTreeWindow.Empty())
		{
			return null;
		}
		// Tree nodes are named by the level item's StrId as a symbol, the same key DeleteLevelItem
		// and UpdateItem use; the cast on return assumes the node's value is a classification.
		TreeViewItem oTVI = (TreeViewItem)oSystemTreeWindow.TreeView.GetItemAttributes(sLevelItemId.String2Symbol());
		if (oTVI.Empty())
		{
			return null;
		}
		return (TdbSystemClassification)__Usual.ToObject(oTVI.Value);
	}

	public virtual void RefreshSystemTree()
	{
		// Same condition as AddSearchLevelToSysTree: the filter is cleared only when the system
		// tree tab is selected and its window is not empty.
		if (!(oTC.SelectedTabPage != oSystemTreeWindow || !(!oSystemTreeWindow.Empty())))
		{
			oSystemTreeWindow.SetFilter("");
		}
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void AddSystem(params __Usual[] a)
	{
		if (oTC.CurrentPage != oSystemTreeWindow)
		{
			Library.Functions.DebugOutput("ERROR: only allowd for system tree");
			return;
		}
		LevelItem oLI = (LevelItem)oSystemTreeWindow.GetSelectedValue();
		if (oLI.Empty())
		{
			Library.Functions.DebugOutput("ERROR: empty levelitem - not adding system");
			return;
		}
		// When a system is selected, the new system is created as its sibling under the system's
		// parent rather than beneath the system itself.
		if (oLI is TdbSystem)
		{
			oLI = oLI.Parent;
		}
		TdbSystem lpSystem = (TdbSystem)oLI.Factory.CreateChild(new __Usual(oLI), new __Usual(oProject), 2);
		if (lpSystem.Empty())
		{
			return;
		}
		// The new system is linked into the model first and then shown in the tree; an empty
		// result from CreateChild leaves both unchanged.
		oLI.AppendChild(lpSystem);
		oSystemTreeWindow.AddLevelItem(lpSystem);
	}

	public virtual void BuildTreeViews()
	{
		oSystemTreeWindow.BuildTreeView();
		oFolderTreeWindow.BuildTreeView();
	}

	[ClipperCallingConvention(new string[] { "oCNE" })]
	public override __Usual TabSelect(params __Usual[] a)
	{
		__Usual result = default(__Usual);
		__Usual oCNE = __Usual._NIL;
		if (a != null && a.Length > 0)
		{
			oCNE = a[0];
		}
		// The base handler runs first, then the view window is told which tab is now active; the
		// standard component tab also reloads the classifications in use each time it is shown.
		base.TabSelect(oCNE);
		if (oTC.SelectedTabPage == oSystemTreeWindow)
		{
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("SYSTEMTREE"));
		}
		else if (oTC.SelectedTabPage == oStandardComponentWindow)
		{
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("STANDARDCOMPONENTS"));
			oStandardComponentWindow.LoadClassificationsInUse();
		}
		else if (oTC.SelectedTabPage == oFolderTreeWindow)
		{
			oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("FOLDERTREE"));
		}
		result = __Usual._NIL;
		return result;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void EndDragDrop(params dynamic[] a)
	{
		// Selecting NIL with DROPHIGHLIGHT clears whatever highlight MouseDrag left on the system
		// tree.
		oSystemTreeWindow.TreeView.SelectItem(__Usual._NIL, new __Symbol("DROPHIGHLIGHT"), false);
	}

	public virtual void DeleteLevelItem(TdbLevelItem oLevelItem)
	{
		oSystemTreeWindow.TreeView.DeleteItem(oLevelItem.StrId.String2Symbol());
	}

	public virtual void LevelItemChanged(LevelItem oLI, TreeViewItem oOldTVI, TreeViewItem oNewTVI)
	{
		// Forwards the change to the owner as a LEVELITEMCHANGED message with the item and both
		// tree nodes.
		Owner.Send(new __Symbol("LEVELITEMCHANGED"), oLI, oOldTVI, oNewTVI);
	}

	[ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
	public virtual dynamic MouseButtonUp(params dynamic[] a)
	{
		object result = default(object);
		dynamic oMouseEvent = null;
		dynamic aObjects = null;
		if (a != null && a.Length > 0)
		{
			// The view hands on the mouse event as its usual.
			oMouseEvent = a[0] is __Usual ? __Usual.ToObject((__Usual)a[0]) : a[0];
			if (a.Length > 1)
			{
				aObjects = a[1];
			}
		}
		string cMsg = "";
		base.MouseButtonUp(new __Usual((object)oMouseEvent));
		// Drops are handled only on the system tree tab, and only when objects are being dragged.
		if (oTC.CurrentPage != oSystemTreeWindow)
		{
			result = __Usual._NIL;
		}
		else if (((object)aObjects).Empty())
		{
			result = __Usual._NIL;
		}
		else
		{
			dynamic nX = oMouseEvent.Position.X;
			// The drop position (in the TIDA window's canvas) is shifted by the tree view's height
			// above that canvas's bottom before the hit test so it lines up with the tree view;
			// MouseDrag uses the same offset.
			dynamic nY = oMouseEvent.Position.Y - _TreeViewBottom();
			TreeViewItem oTVI;
			if (!(oTVI = (TreeViewItem)oSystemTreeWindow.TreeView.GetItemAtPosition(new Point(nX, nY))).Empty())
			{
				// The drop highlight is cleared before any check, so it goes away whether or not
				// the move happens.
				oSystemTreeWindow.TreeView.SelectItem(__Usual._NIL, new __Symbol("DROPHIGHLIGHT"), false);
				uint nLen;
				if ((nLen = ((object)aObjects).ALen()) == 0 || !(__Usual.ToObject(oTVI.Value) is LevelItem))
				{
					result = __Usual._NIL;
				}
				else
				{
					TdbLevelItem oLevelItem = (TdbLevelItem)__Usual.ToObject(oTVI.Value);
					// A node without a parent is a root; only a classification may be dropped
					// there, and only the first dragged object is tested for that.
					if (oTVI.Parent.Empty() && !(__Usual.ToObject(aObjects[0]) is TdbSystemClassification))
					{
						Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_ONLY_CLASSIFICATION_CAN_BE_MOVED_TO_ROOT"), this);
						result = __Usual._NIL;
					}
					else
					{
						DBRecord oObj = __Usual.ToObject(aObjects[0]);
						// Dropping an item onto itself, dropping a search item, or dropping onto
						// the item's current parent or onto a node for which _IsAnyParent reports
						// the dragged item all do nothing.
						if (oObj == oLevelItem)
						{
							result = __Usual._NIL;
						}
						else if (oObj is SearchLevelItem)
						{
							result = __Usual._NIL;
						}
						else if (oObj is LevelItem && (((LevelItem)oObj).Parent == oLevelItem || oLevelItem._IsAnyParent((LevelItem)oObj)))
						{
							result = __Usual._NIL;
						}
						else if (!(oObj is TdbSystem && oLevelItem is TdbSystem))
						{
							TdbSystemClassification oTmp;
							// A target classification that has children but no system children
							// refuses every drop.
							if (!(oLevelItem is TdbSystemClassification && (oTmp = (TdbSystemClassification)oLevelItem).HasChildren && !oTmp.HasSystemChildren))
							{
								// Neighbouring objects are compared by class name. With three
								// objects, j=2 checks the first pair and j=3 the second, so any
								// mismatch aborts before the confirmation.
								if (nLen > 1)
								{
									uint j = 2u;
									while (j <= nLen)
									{
										if (((object)aObjects[(int)j - 2]).ClassName() != ((object)aObjects[(int)j - 1]).ClassName())
										{
											Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CAN_ONLY_MOVE_SAME_TYPE_OF_OBJECTS"), this);
											return __Usual._NIL;
										}
										j++;
									}
								}
								cMsg = Language.GetLang("LANG_CONFIRM_MOVE_1") + "\r\n";
								// Each dragged object adds an indented "Number - Name" line; the
								// target's line follows after the second message text.
								for (uint i = 1u; i <= nLen; i++)
								{
									cMsg += (i > 1 ? "\r\n" : "") + "    " + __Usual.ToObject(aObjects[(int)i - 1]).Number + " - " + __Usual.ToObject(aObjects[(int)i - 1]).Name;
								}
								cMsg += "\r\n" + Language.GetLang("LANG_CONFIRM_MOVE_2") + "\r\n" + "    " + oLevelItem.Number + " - " + oLevelItem.Name;
								if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), cMsg, this))
								{
									result = __Usual._NIL;
								}
								else
								{
									ProgressBarDialog oPB = new ProgressBarDialog(this);
									// The range runs 0..nLen and positions start at 1, so the last
									// object brings the bar to nLen.
									oPB.Range = new Range(0, nLen);
									oPB.Caption = Language.GetLang("LANG_MOVING");
									oPB.Show(3);
									for (uint i = 1u; i <= nLen; i++)
									{
										DBRecord oObj2 = __Usual.ToObject(aObjects[(int)i - 1]);
										oPB.Position = i;
										oPB.AppendProgress(oObj2.Name);
										if (!oLevelItem.MoveTo(oObj2))
										{
											Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_UNABLE_TO_MOVE_ITEM"), this);
											// A failed MoveTo stops the loop; objects moved before
											// it stay moved, and the dialog still closes and the
											// target is still selected.
											break;
										}
										if (oObj2 is LevelItem)
										{
											TdbLevelItem lpLevelItem = (TdbLevelItem)oObj2;
											TreeViewItem oNewTVI;
											if (!(oNewTVI = (TreeViewItem)oSystemTreeWindow.TreeView.GetItemAttributes(lpLevelItem.StrId.String2Symbol())).Empty())
											{
												// When the target node's first child holds a
												// DummyLevelItem, the moved node is deleted instead
												// of re-parented under the target.
												if (!oTVI.FirstChild.Empty() && __Usual.ToObject(((TreeViewItem)oTVI.FirstChild.Value).Value) is DummyLevelItem)
												{
													oSystemTreeWindow.TreeView.DeleteItem(oNewTVI);
												}
												else
												{
													Library.Functions.TreeView_MoveItem(oSystemTreeWindow.TreeView, (__Symbol)oTVI.NameSym, oNewTVI);
												}
											}
											// Refreshes the moved item's node; UpdateItem acts
											// only on systems.
											UpdateItem(lpLevelItem);
										}
									}
									oPB.EndDialog(1);
									oSystemTreeWindow.TreeView.SelectItem(oTVI);
									result = __Usual._NIL;
								}
							}
							else
							{
								result = __Usual._NIL;
							}
						}
						else
						{
							result = __Usual._NIL;
						}
					}
				}
			}
			else
			{
				result = __Usual._NIL;
			}
		}
		return result;
	}

	[ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
	public virtual unsafe dynamic MouseDrag(params dynamic[] a)
	{
		object result = default(object);
		dynamic oMouseEvent = null;
		dynamic aObjects = null;
		if (a != null && a.Length > 0)
		{
			// The view hands on the mouse event as its usual.
			oMouseEvent = a[0] is __Usual ? __Usual.ToObject((__Usual)a[0]) : a[0];
			if (a.Length > 1)
			{
				aObjects = a[1];
			}
		}
		base.MouseDrag(new __Usual((object)oMouseEvent));
		if (oTC.CurrentPage != oSystemTreeWindow)
		{
			// Off the system tree tab the cursor is set to id 32648 and nothing is highlighted.
			SetCursor(LoadCursor(null, (__Psz)(void*)32648u));
			result = __Usual._NIL;
		}
		else if (((object)aObjects).Empty())
		{
			result = __Usual._NIL;
		}
		else
		{
			dynamic nX = oMouseEvent.Position.X;
			dynamic nY = oMouseEvent.Position.Y - _TreeViewBottom();
			TreeViewItem oTVI;
			if ((oTVI = (TreeViewItem)oSystemTreeWindow.TreeView.GetItemAtPosition(new Point(nX, nY))) != null)
			{
				// The node under the pointer is scrolled into view and given the drop highlight
				// that EndDragDrop and MouseButtonUp clear.
				oSystemTreeWindow.TreeView.EnsureVisible(oTVI.NameSym);
				oSystemTreeWindow.TreeView.SelectItem(oTVI.NameSym, new __Symbol("DROPHIGHLIGHT"));
			}
			else
			{
				SetCursor(LoadCursor(null, (__Psz)(void*)32648u));
				return __Usual._NIL;
			}
			uint nLen;
			__Symbol oDragType;
			switch ((nLen = ((object)aObjects).ALen()))
			{
				case 0u:
					{
						SetCursor(LoadCursor(null, (__Psz)(void*)32648u));
						result = __Usual._NIL;
						break;
					}
				default:
					{
						// The first object's class name, as a symbol, is the drag type compared
						// against TDBSYSTEM, TDBSYSTEMCLASSIFICATION and TDBCOMPONENT below.
						oDragType = (__Symbol)((object)aObjects[0]).ClassName();
						for (uint i = 2u; i <= nLen; i++)
						{
							// A mixed selection ends the drag check with cursor 32648, matching
							// the same-type rule MouseButtonUp enforces.
							if (((object)aObjects[(int)i - 1]).ClassName() != (string)oDragType)
							{
								SetCursor(LoadCursor(null, (__Psz)(void*)32648u));
								return __Usual._NIL;
							}
						}
						// The listed target and drag-type pairs set cursor 32512 and stop there;
						// every other case falls through to 32648.
						if (__Usual.ToObject(oTVI.Value) is TdbSystemClassification)
						{
							if (oDragType == new __Symbol("TDBSYSTEM"))
							{
								TdbSystemClassification lpSysClass = (TdbSystemClassification)__Usual.ToObject(oTVI.Value);
								// For systems, 32512 is set when the classification is empty or
								// already holds systems.
								if (!lpSysClass.HasChildren || lpSysClass.HasSystemChildren)
								{
									SetCursor(LoadCursor(null, (__Psz)(void*)32512u));
									result = __Usual._NIL;
									break;
								}
							}
							else if (oDragType == new __Symbol("TDBSYSTEMCLASSIFICATION") && !(((TdbSystemClassification)__Usual.ToObject(oTVI.Value)).FirstChild is TdbSystem))
							{
								SetCursor(LoadCursor(null, (__Psz)(void*)32512u));
								result = __Usual._NIL;
								break;
							}
						}
						else if (__Usual.ToObject(oTVI.Value) is TdbSystem)
						{
							if (oDragType == new __Symbol("TDBCOMPONENT"))
							{
								SetCursor(LoadCursor(null, (__Psz)(void*)32512u));
								result = __Usual._NIL;
								break;
							}
						}
						else if (__Usual.ToObject(oTVI.Value) is TdbSystemTopItem && oDragType == new __Symbol("TDBSYSTEMCLASSIFICATION"))
						{
							SetCursor(LoadCursor(null, (__Psz)(void*)32512u));
							result = __Usual._NIL;
							break;
						}
						SetCursor(LoadCursor(null, (__Psz)(void*)32648u));
						result = __Usual._NIL;
						break;
					}
			}
		}
		return result;
	}

	[ClipperCallingConvention(new string[] { "oControl", "lNext" })]
	public virtual dynamic OnTabKey(params dynamic[] a)
	{
		object result = default(object);
		dynamic lNext = null;
		if (a != null && a.Length > 1)
		{
			lNext = a[1];
		}
		// The tab key is forwarded with its direction to the view window, with this pane passed as
		// the control.
		oTdbViewWindow.OnTabKey(this, lNext);
		result = __Usual._NIL;
		return result;
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void RemoveSearchLevelFromSysTree(params dynamic[] a)
	{
		// Removes the SEARCH node if present; it is the counterpart of AddSearchLevelToSysTree.
		if (!oSystemTreeWindow.Empty() && !oSystemTreeWindow.TreeView.Empty())
		{
			oSystemTreeWindow.TreeView.DeleteItem(new __Symbol("SEARCH"));
		}
	}

	public virtual bool SelectLevelItem(LevelItem oLevelItem)
	{
		if (oLevelItem.Empty())
		{
			Library.Functions.DebugOutput("ERROR: empty list item. Not selecting");
			return false;
		}
		__Symbol nNameSym;
		__Symbol nParentSym;
		LevelItemTreeWindow oTVW;
		// Folders are selected in the folder tree only while that tab is current; anything else
		// goes to the system tree.
		if (oTC.CurrentPage == oFolderTreeWindow && oLevelItem is TdbFolder)
		{
			nNameSym = oLevelItem.StrId.String2Symbol();
			nParentSym = oLevelItem.ParentStrId.String2Symbol();
			oTVW = oFolderTreeWindow;
		}
		else
		{
			if (oTC.CurrentPage != oSystemTreeWindow)
			{
				// If another tab is shown, the user is asked before switching; answering No
				// returns false and changes nothing.
				if (!Library.Functions.YesNoBox(Language.GetLang("LANG_CHOOSE_SYSTEM_TREE"), Language.GetLang("LANG_CHOOSE_SYSTEM_TREE_DESC"), this))
				{
					return false;
				}
				oTC.SelectTab(new __Symbol("SYSTEMTREE"));
				oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("SYSTEMTREE"));
				oTVW = oSystemTreeWindow;
			}
			else
			{
				oTVW = oSystemTreeWindow;
			}
			nNameSym = oLevelItem.StrId.String2Symbol();
			nParentSym = oLevelItem.ParentStrId.String2Symbol();
		}
		// The parent is expanded before the item is scrolled to and selected.
		oTVW.TreeView.Expand(nParentSym);
		oTVW.TreeView.EnsureVisible(nNameSym);
		oTVW.TreeView.SelectItem(nNameSym);
		// The result reports whether a node named by the item's StrId exists in the chosen tree.
		return !((object)oTVW.TreeView.GetItemAttributes(nNameSym)).Empty();
	}

	public virtual bool SelectStandardComponent(TdbStandardComponent oStdComp)
	{
		if (oStdComp.Empty())
		{
			Library.Functions.DebugOutput("ERROR: Empty component - not selecting");
			return false;
		}
		// Only the tab is switched and announced; the component itself is checked for empty and is
		// not located in the tab.
		oTC.SelectTab(new __Symbol("STANDARDCOMPONENTS"));
		oTdbViewWindow.Notify(new __Symbol("NAVIGATIONTABCHANGED"), new __Symbol("STANDARDCOMPONENTS"));
		return true;
	}

	public virtual TdbViewWindow TdbViewWindow
	{
		set
		{
			// The setter also hands the view window to the system tree window; the standard
			// component window keeps the one given at construction.
			oTdbViewWindow = value;
			((TdbTreeWindow)oSystemTreeWindow).TdbViewWindow = value;
		}
	}

	public virtual void UpdateItem(TdbLevelItem oLevelItem)
	{
		if (oLevelItem is TdbSystem)
		{
			// Only systems have their tree node refreshed; other level items are left unchanged.
			oSystemTreeWindow.UpdateTreeViewItem((TreeViewItem)oSystemTreeWindow.TreeView.GetItemAttributes(oLevelItem.StrId.String2Symbol()));
		}
	}
}
