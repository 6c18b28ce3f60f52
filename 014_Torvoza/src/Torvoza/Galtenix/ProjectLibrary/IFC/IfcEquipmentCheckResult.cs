/*
 * Holds one check result as public fields: room and article numbers and names, optional Room and
 * Article objects, two integer quantities, and a severity with its text. Load and Save are
 * overridden to do nothing and return false, so an instance is filled and read only through its
 * fields.
 */
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
#pragma warning disable 1591

		public class IfcEquipmentCheckResult : DBRecord
		{
			public string room_func_no = "";
			public string room_name = "";
			public Article oArticle;
			public string article_func_no = "";
			public string article_name = "";
      public string severity_text = "";

      public int severity = 0;
			public int galtenix_quantity = 0;
			public int bim_quantity = 0;
			public Room oRoom;
      public int room_id = 0;
      public IfcEquipmentCheckResult(int nId, Project oProject) : base(nId, oProject)
			{
			}

			override public Boolean Load(SQLQuery oQuery)
			{
				Boolean lResult = false;

				return lResult;
			}

			public override bool Save()
			{
				Boolean lResult = false;

				return lResult;
			}


	}
#pragma warning restore 1591
}
