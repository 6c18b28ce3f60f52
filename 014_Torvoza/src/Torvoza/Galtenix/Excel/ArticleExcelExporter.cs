/*
 * Exports articles to Excel. BuildItemExportAttributes reads the function structure level names
 * and adds a number, name and hidden id attribute per level. It chains self-joins over
 * article_func_structure into cStaticFromAndJoinClause and puts the level columns before the
 * default columns. It then appends custom article attributes from ArticleAttributeBuilder, and can
 * drop a fixed set of them. BuildItemTableQuery joins the chosen data columns with that clause and
 * the where clause into a CREATE TEMP TABLE statement. It also rewrites two marker values in the
 * parameters first.
 */
using System;
using System.Linq;
using Vulcan;
using static VulcanRTFuncs.Functions;
using Library;
using Torvoza.Galtenix.Excel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using LNG = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Excel
{
	public class ArticleExcelExporter : DynamicDataExcelExporter
	{
		/// <summary>
		/// This holds two column names per level in level order: saNno, then saNname.
		/// </summary>
		public string[] LEVEL_COLUMNS;

		/// <summary>
		/// After the attributes are built, this is replaced by an array with the level columns
		/// placed first.
		/// </summary>
		private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { "article_func_no", "article.name", "article.price", "article.responsibility", "article.budget_group", "bip" };

		private bool lIgnoreSomeAttributes = false;
		/// <summary>
		/// These select names are removed from the custom attributes only if IgnoreSomeAttributes
		/// is set before the attributes are built.
		/// </summary>
		private __Array aIgnoredAttributes = new __Array(new __Usual[] { "ao_gross", "ao_net", "ao_gross_price", "ao_net_price", "ao_existing_quantity" });

		public ArticleExcelExporter(Project oProject, global::IExcelWrapper oExcel)
			: base(oProject, oExcel, oProject.ArticleTypeWindowCache)
		{
			cItemPrimaryKey = "article_id";
			cItemTable = "article USING (article_id) LEFT JOIN article_tender_structure ts ON (ts.level_id=article.tender_id)";
			cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'article_field', 'a')";
			cQueryFillDynGuiFunc = "fill_flat_article_temp_table(id, ?, ?) ";
			cTablePrefix = "a";

			aDynDataIndexColumnNames = new __Array(new __Usual[] { "id" });
			cDynDataGroupName = LNG.GetLang("LANG_ARTICLE_SPECIFICATION");

			cItemColumnModuleName = LNG.GetLang("LANG_ARTICLE");
			cTitle = LNG.GetLang("LANG_ARTICLES");
			aOrderKeys = new __Array(new __Usual[] { "article_func_no" });
			oExporterType = ExporterType.ArticleExporter;
		}

		public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
		{
			string cItemWhereClause = "";
			string cItemDataQuery = "";
			aItemTableQueryParams = new __Array(new __Usual[0]);

			// The clause is copied from the static version on every call, so a trimmed comma does
			// not carry over to a later build.
			cFromAndJoinClause = cStaticFromAndJoinClause;
			cItemDataQuery = BuildItemDataQuery(oConfig);
			// The static clause starts with the comma after the data columns; with none chosen (an
			// equipment export's articles) it is dropped.
			if (Empty(cItemDataQuery))
				cFromAndJoinClause = cFromAndJoinClause.TrimStart(',');

			cItemWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);

			int nCount = (int)ALen(aItemTableQueryParams);
			for (int n = 1; n <= nCount; n++)
			{
				// Marker strings in the parameters are replaced by fixed values:
				// "article-occurence-type" becomes "all-only-room", and
				// "article-occurence-restriction" becomes true.
				if (aItemTableQueryParams.__GetElement(n - 1) == (__Usual)"article-occurence-type")
				{
					aItemTableQueryParams.__SetElement("all-only-room", n - 1);
				}
				else if (aItemTableQueryParams.__GetElement(n - 1) == (__Usual)"article-occurence-restriction")
				{
					aItemTableQueryParams.__SetElement(true, n - 1);
				}
			}

			cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cItemDataQuery + cFromAndJoinClause + " WHERE sa1.parent IS NULL ";
			if (lItemWhereClause)
			{
				cItemTableQuery += " AND " + cItemWhereClause;
			}
			cCreateItemTableQueryGetPart = cItemTableQuery;
			aCreateItemTableParamsGetPart = aItemTableQueryParams;
		}

		public sealed override string[] DefaultIncludedColumns
		{
			get { return DEFAULT_INCLUDED_COLUMNS; }
		}

		public bool IgnoreSomeAttributes
		{
			set { lIgnoreSomeAttributes = value; }
		}

		protected sealed override void BuildItemExportAttributes()
		{
			string cFrom = "";
			string cWhere = "";

			string cAttributeSelectName = "";
			string cLevelName = "";
			string cNameAttribute = "";
			string cNoAttribute = "";

			int n, i, j;
			__Array aTmp;

			SQLQuery oQuery;

			Torvoza.Galtenix.Classes.ArticleAttributeBuilder oAttBuilder = new Torvoza.Galtenix.Classes.ArticleAttributeBuilder(oProject);

			bool lBuildWhereClause = false;

			// aItemAttributes skapas alltid
			aItemAttributes = new __Array(new __Usual[0]);
			oQuery = new SQLQuery(oProject.Connection, "SELECT name FROM article_func_structure_name ORDER BY no", __Usual._NIL);
			if (!oQuery.Success)
			{
				global::Library.Functions.DebugOutput("ArticleExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
				oQuery.Close();
				return;
			}
			else
			{
				// Two slots are reserved per level row, matching the pair written at the end of
				// each loop pass.
				LEVEL_COLUMNS = new string[2 * oQuery.RowCount];
			}

			n = 1;
			while (!oQuery.EOF)
			{
				lBuildWhereClause = true;
				cLevelName = "sa" + AsString(n) + "name";
				cNoAttribute = "sa" + AsString(n) + "no";
				cAttributeSelectName = "E'\\''||sa" + AsString(n) + "." + "no::varchar";
				cNameAttribute = "sa" + AsString(n) + "." + "name";

				if (n == 1)
				{
					cFrom = "article_func_structure sa" + AsString(n);
				}
				else
				{
					cFrom += " LEFT JOIN article_func_structure sa" + AsString(n) + " ON sa" + AsString(n - 1) + ".level_id=sa" + AsString(n) + ".parent";
					cWhere += " OR ";
				}

				AAdd(aItemAttributes, new ExportAttribute(cAttributeSelectName, cLevelName, (string)oQuery.FieldGetByName("name") + " (" + LNG.GetLang("LANG_NO") + ")", 3, 1, "C"));
				AAdd(aItemAttributes, new ExportAttribute(cNameAttribute, cNoAttribute, (string)oQuery.FieldGetByName("name") + " (" + LNG.GetLang("LANG_NAME") + ")", 3, 1, "C"));
				AAdd(aItemAttributes, new ExportAttribute("sa" + AsString(n) + ".level_id", "sa" + AsString(n) + "level_id", "", 2, 1, "C"));
				// Each level adds one OR term, so an article joins at whichever level its level_id
				// matches.
				cWhere += "article.level_id=sa" + AsString(n) + ".level_id";

				AAdd(aLevels, "sa" + AsString(n) + ".level_id");

				// For example, level n=2 fills indices 2 and 3.
				LEVEL_COLUMNS[2 * n - 2] = cNoAttribute;
				LEVEL_COLUMNS[2 * n - 1] = cLevelName;

				n = n + 1;
				oQuery.Skip(1);
			}

			oQuery.Close();
			string[] DEFAULT_INCLUDED_COLS = DEFAULT_INCLUDED_COLUMNS;

			string[] cCombined = new string[LEVEL_COLUMNS.Length + DEFAULT_INCLUDED_COLS.Length];
			System.Array.Copy(LEVEL_COLUMNS, cCombined, LEVEL_COLUMNS.Length);

			// After the loop, n is one more than the number of levels, so 2 * (n - 1) is the end
			// of the level columns. For example, with 3 levels n is 4, the defaults start at index
			// 6, and the combined array holds 12 names.
			System.Array.Copy(DEFAULT_INCLUDED_COLS, 0, cCombined, 2 * (n - 1), DEFAULT_INCLUDED_COLS.Length);

			DEFAULT_INCLUDED_COLUMNS = cCombined;

			if (lBuildWhereClause)
			{
				// The clause starts with a comma because it follows the data column list directly
				// in the SELECT.
				cStaticFromAndJoinClause = ", article.article_id as id, article.article_id FROM " + cFrom + " JOIN article ON (" + cWhere + ") LEFT JOIN nkkn_group n ON article.nkkn_group=n.code ";
			}
			else
			{
				// With no function structure levels, no join clause exists, so the exporter is
				// flagged as unable to run.
				lExporterCanNotRun = true;
			}

			aTmp = oAttBuilder.ExportAttributes();

			// Ignorera vissa vecset-attribut i custom-attributes
			if (lIgnoreSomeAttributes)
			{
				// ADel shifts the later elements down and clears the last one, and ASize drops
				// that slot. i-- then rechecks the element that moved into position i. For
				// example, removing element 2 of 4 moves element 3 into place 2.
				for (i = 1; i <= (int)ALen(aTmp); i++)
				{
					cNoAttribute = ((ExportAttribute)__Usual.ToObject(aTmp.__GetElement(i - 1))).SelectName;
					// AScan returns the 1-based position of the first ignored name equal to this
					// select name, or 0 when there is none.
					j = (int)AScan(aIgnoredAttributes, new SelectNameMatchBlock(cNoAttribute));
					if (j > 0)
					{
						ADel(aTmp, (uint)i);
						ASize(aTmp, ALen(aTmp) - 1);
						i--;
					}
				}
			}

			global::Library.Functions.AAppend(aItemAttributes, aTmp);
		}

		/// <summary>
		/// This is a one-argument codeblock for AScan that returns true when the scanned element
		/// equals the stored select name.
		/// </summary>
		private sealed class SelectNameMatchBlock : Codeblock
		{
			private string cSelectName;

			internal SelectNameMatchBlock(string cSelectName) : base(1)
			{
				this.cSelectName = cSelectName;
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual cName = _BlockArg(args, 0);
				return cName == (__Usual)cSelectName;
			}
		}
	}
}
