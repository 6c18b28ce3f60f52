/*
 * Hosts a WPF column editor inside a Vulcan dialog so the user can pick which export attributes
 * are included and in what order. GetIncludedColumns returns the SelectName of each included
 * attribute in the editor's order. RestoreIncludedColumns takes such a list back, sets IsIncluded
 * and CurrentPosition on every available attribute, and replaces the view model.
 * ResetIncludedColumns runs the view model's reset command. Header and Description are only
 * stored. Destroy drops the view and view model before the base teardown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Wpf.Controls;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Excel
{
    public class ExcelExportGridListViewDialog : global::WpfContainerDialog
	{
		private GridListViewColumnEditorControl oView;
		private GridListViewColumnEditorViewModel oViewModel;
		private string cHeader;
		private string cDescription;

		public ExcelExportGridListViewDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, IList<IAttributeDefinition> columndefinitions) : base(oOwner)
		{
			this.cHeader = "";
			this.cDescription = "";
			this.Size = new Dimension(600, 310);
			this.oViewModel = new GridListViewColumnEditorViewModel(columndefinitions);
			// Hides the control's own OK and Cancel buttons.
			this.oViewModel.IsCancelAndOKButtonVisible = false;
			this.oView = new GridListViewColumnEditorControl();
			this.oView.DataContext = this.oViewModel;
			// Wraps the WPF control at origin (0,0) so it can be shown in this Vulcan dialog.
			this.UserControl = new global::WpfUserControl(this.oView, this, -1, new Vulcan.VO.Point(0, 0), new Dimension(100, 100));
			return;
		}

		public virtual string Description
		{
			get
			{
				return this.cDescription;
			}
			set
			{
				this.cDescription = value;
				return;
			}
		}

		public virtual void ResetIncludedColumns()
		{
			this.oViewModel.ResetCommand.Execute(null);
			return;
		}

		public override bool HasChanged
		{
			get
			{
				// Returns false in every case.
				return false;
			}
		}

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual QueryClose(params __Usual[] a)
		{
			// Returns false for every close request, whatever the argument.
			return false;
		}

		public virtual string Header
		{
			get
			{
				return this.cHeader;
			}
			set
			{
				this.cHeader = value;
				return;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] nil)
		{
			__Usual RetVal;
            // The view and view model references are cleared before base teardown runs.
            this.oView = null;
			this.oViewModel = null;
			RetVal = base.Destroy();
			return RetVal;
		}

		public virtual string[] GetIncludedColumns()
		{
            IList<IAttributeDefinition> IncludedColumns = this.oViewModel.IncludedColumnDefinitionsOrdered;
            string[] ColumnNames = new string[IncludedColumns.Count];
            for (int i = 0; i <= IncludedColumns.Count - 1; i++)
            {
                // Every included definition must be a GridListViewAttributeDefinition wrapping an
                // ExportAttribute, or the cast throws InvalidCastException.
                GridListViewAttributeDefinition oColumnDef = (GridListViewAttributeDefinition) IncludedColumns[i];
                ExportAttribute oDef = (ExportAttribute) oColumnDef.Definition;
                // i + 1 - 1 is just i; the result array is zero-based and keeps the editor's
                // order.
                ColumnNames[i + 1 - 1] = oDef.SelectName;  
            }
            return ColumnNames;
		}

        /// <summary>
        /// Stellt die Ausgewählten Attribute wieder her
        /// </summary>
        /// <param name="oColumns"></param>
        public virtual void RestoreIncludedColumns(string[] oColumns)
        {
            List<IAttributeDefinition> AttributeList = new List<IAttributeDefinition>();
            IList<IAttributeDefinition> oDefinitions = this.oViewModel.AvailableColumnDefinitions;
            for (int i = 0; i <= oDefinitions.Count - 1; i++)
            {
                GridListViewAttributeDefinition oColumnDef = (GridListViewAttributeDefinition)oDefinitions[i];
                ExportAttribute oDef = (ExportAttribute)oColumnDef.Definition;

                // Returns -1 when the name is not in the saved list; a null oColumns throws
                // ArgumentNullException.
                int iColumnPosition = Array.IndexOf(oColumns, oDef.SelectName);

                // Included but not saved: it is switched off. Saved: it is switched on if needed
                // and its position is set. Positions are 1-based, so for {"a","b"} the attribute
                // "b" gets position 2. Attributes neither included nor saved stay as they are.
                if(oDef.IsIncluded == true)
                {
                    if (iColumnPosition < 0)
                    {
                        oDef.IsIncluded = false;
                    }
                    else
                    {
                        oDef.CurrentPosition = iColumnPosition + 1;
                    }
                }
                else
                {
                    if (iColumnPosition >= 0)
                    {
                        oDef.IsIncluded = true;
                        oDef.CurrentPosition = iColumnPosition + 1;
                    }
                }

                // Every available attribute is kept, included or not, so the new view model still
                // offers all of them.
                AttributeList.Add(oDef);
            }

            // A new view model replaces the old one in both the field and the DataContext, so the
            // control binds to the restored state.
            this.oView.DataContext = this.oViewModel = new GridListViewColumnEditorViewModel(AttributeList);
            // Set again because it applies to the new view model instance.
            this.oViewModel.IsCancelAndOKButtonVisible = false;
        }
	}
}
