/*
 * Models report folders and reports as nodes of a tree, persisted to the report_level and report
 * tables through SQLQuery with positional ? parameters. ReportLevel holds what both kinds share:
 * description, built-in flag, parent id, tree images and a context menu. Report builds on
 * ReportLevel, adding the report columns and two template files whose bytes are uploaded into the
 * row on Save and can be written back to disk later. Load must fill an object before Save can
 * update it, and each Save chooses insert, delete or update from the lNew, lDeleted and
 * lHasChanged flags. JrxmlReportInfo separately queries the custom reports matching given flag
 * numbers and turns each into a menu entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using File = System.IO.File;
using FileStream = System.IO.FileStream;
using FileMode = System.IO.FileMode;
using SystemException = System.Exception;
using Path = System.IO.Path;
using Directory = System.IO.Directory;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A stored report: a tree level plus the report table's own columns and up to two templates,
    /// an XSL template and a design template, kept as blobs in the row.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Report : ReportLevel
    {
        #region Fields

        protected bool lShared;
        /// <summary>
        /// Set by the XslTemplateFileName setter when the name changes. While it is true,
        /// cXslTemplateFileName is a local path that Save reads and uploads; Save clears the flag
        /// afterwards.
        /// </summary>
        protected bool lUploadXslFile;
        /// <summary>
        /// Set by the DesignTemplateFileName setter when the name changes and used the same way as
        /// lUploadXslFile, but for cDesignTemplateFileName.
        /// </summary>
        protected bool lUploadDesignFile;

        protected string cFlagNo = "";
        protected string cXslPath = "";
        /// <summary>
        /// Saved to the static_choices column; GetCustomReports searches that column for
        /// "output-format=text/xml".
        /// </summary>
        protected string cStaticChoices = "";
        protected string cModule = "";
        protected string cXslTemplateFileName = "";
        protected string cDesignTemplateFileName = "";

        /// <summary>
        /// Filled only by Load and already formatted for display; Save never writes it back.
        /// </summary>
        protected string cCreatedAt = "";
        protected string cCreatedByFullName = "";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// A new report starts shared and owned by the project's current user; Load later
        /// overwrites both with the stored values.
        /// </summary>
        public Report(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
            lShared = true;
            cCreatedBy = oProject.User.UserName;
        }

        #endregion

        #region Public Properties

        public virtual string XslTemplateFileName
        {
            get { return cXslTemplateFileName; }

            set
            {
                // Only a real change marks the file for upload, so assigning the same path again
                // does not cause the file to be read again on the next Save.
                if (!global::Library.Functions.StrEquals(cXslTemplateFileName, value))
                {
                    cXslTemplateFileName = value;
                    lUploadXslFile = true;
                    
                    OnPropertyChanged("XslTemplateFileName");
                }
            }
        }

        public virtual bool Shared
        {
            get { return lShared; }

            set
            {
                if (value != lShared)
                {
                    lShared = value;
                    OnPropertyChanged("Shared");
                }
            }
        }

        #endregion

        #region Public Methods

        public override bool Editable
        {
            get
            {
                // Built-in reports are never editable. Any other report is editable by a user with
                // AdmRights exactly 1 or by the user recorded in cCreatedBy; anyone else gets
                // false.
                return (!lBuiltIn)
                       && (oProject.User.AdmRights == 1
                           || cCreatedBy == oProject.User.UserName);
            }
        }

        #region Public Methods

        /// <summary>
        /// Builds three SQL fragments (column list, SET clause, placeholder list) in step with two
        /// parallel arrays of values and type flags, extends all five for each pending template
        /// upload, then runs one statement. New objects are inserted; otherwise a delete flag wins
        /// over a change flag. Returns false for a built-in report, a file read error or a failed
        /// query.
        /// </summary>
        public override bool Save()
        {
            FileStream reader = null;
            byte[] readBuffer;
            SQLQuery oSQLQuery;

            /* Column names that we drive the insert or update with */
            var cColumns = "xsl_path, name, static_choices, flag_no, parent, module, " +
                           "description, created_by, shared";

            /* We drive the update query design by using this string wich also includes ? placeholders */
            var cUpdateValues = "xsl_path=?, name=?, static_choices=?, flag_no=?, parent=?" +
                                ", module=?, description=?, created_by=?, shared=?";

            // Nine placeholders, one for each column in cColumns; every template upload appends
            // two to each list, so the counts stay equal.
            var cQuestionMarks = "?,?,?,?,?,?,?,?,?";

            /* A usual array for our variables we want to use in the sql query */
            var lSQLInputTypes = new __Array(new __Usual[]
                                {true, false, false, true, true, false, true, true, false});
            // Values must follow cColumns exactly; lSQLInputTypes holds one flag per value at the
            // same position and is passed to SQLQuery with them.
            var aInput = new __Array(new __Usual[]
                                {cXslPath, cName, cStaticChoices, cFlagNo, nParentID, cModule, cDescription, cCreatedBy, lShared});

            // Built-in rows are never written, not even deleted.
            if (lBuiltIn)
                return false;

            /* Begin uploading files */
            if (lUploadXslFile)
            {
                // The whole file is read into one buffer. Convert.ToInt32 throws OverflowException
                // for a file longer than Int32.MaxValue bytes. On IOException the message is shown
                // and Save returns before any query runs.
                try
                {

                    reader = File.OpenRead(cXslTemplateFileName);
                    var dFileSize = Convert.ToInt32(reader.Length);

                    readBuffer = new byte[dFileSize];
                    reader.Read(readBuffer, 0, dFileSize);
                }
                catch (System.IO.IOException eError)
                {
                    new ErrorBox(__Usual._NIL, eError.Message).Show();
                    return false;
                }
                finally
                {
                    // Closes the stream on both paths; the same variable is reused for the design
                    // file below.
                    if (reader != null)
                        reader.Close();
                }

                /* Update table columns */
                cColumns += ", xsl_template_filename, xsl_template";
                // The SET clause and the placeholder list grow in step with the two new columns,
                // template file name first and blob second.
                cUpdateValues += ", xsl_template_filename=?, xsl_template=?";
                cQuestionMarks += ",?,?";

                // From here on only the bare file name is kept: a path such as C:\t\a.xsl becomes
                // "a.xsl". That name is both stored in the row and left in the property.
                cXslTemplateFileName = Path.GetFileName(cXslTemplateFileName);
                // Two type flags, then the two values in column order: file name, then the file
                // bytes.
                VulcanRTFuncs.Functions.AAdd(lSQLInputTypes, false); 
                VulcanRTFuncs.Functions.AAdd(lSQLInputTypes, false);
                VulcanRTFuncs.Functions.AAdd(aInput, cXslTemplateFileName);
                VulcanRTFuncs.Functions.AAdd(aInput, new __Usual(readBuffer));
            }

            // Same steps as for the XSL template. When both files are pending, the lists grow from
            // 9 to 13 entries, with the XSL pair before the design pair.
            if (lUploadDesignFile)
            {
                try
                {

                    reader = File.OpenRead(cDesignTemplateFileName);
                    var dFileSize = Convert.ToInt32(reader.Length);

                    readBuffer = new byte[dFileSize];
                    reader.Read(readBuffer, 0, dFileSize);
                }
                catch (System.IO.IOException eError)
                {
                    new ErrorBox(__Usual._NIL, eError.Message).Show();
                    return false;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }

                /* Update table columns */
                cColumns += ", design_template_filename, design_template";
                cUpdateValues += ", design_template_filename=?, design_template=?";
                cQuestionMarks += ",?,?";

                cDesignTemplateFileName = Path.GetFileName(cDesignTemplateFileName);
                VulcanRTFuncs.Functions.AAdd(lSQLInputTypes, false);
                VulcanRTFuncs.Functions.AAdd(lSQLInputTypes, false);
                VulcanRTFuncs.Functions.AAdd(aInput, cDesignTemplateFileName);

                VulcanRTFuncs.Functions.AAdd(aInput, new __Usual(readBuffer));
            }

            /* Insert or update Report into the database */
            if (lNew)
            {
                // The INSERT returns the generated report_id, which is read as the first field and
                // becomes nID. Clearing lNew routes later saves to the update branch.
                oSQLQuery = new SQLQuery(oProject.Connection,
                                        String.Format("INSERT INTO report ({0}) VALUES ({1}) RETURNING report_id",
                                                     cColumns,
                                                     cQuestionMarks), aInput, new __Usual((object)null), lSQLInputTypes);

                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return false;
                }
                nID = (int) oSQLQuery.FieldGet(1);
                lNew = false;
                oSQLQuery.Close();
            }
            else if (lDeleted)
            {
                // The delete branch returns at once. Template files read above are not stored, and
                // the upload flags stay set.
                oSQLQuery = new SQLQuery(oProject.Connection, "DELETE FROM report "
                                                     + "WHERE report_id=?", new __Array(new __Usual[] {nID}), new __Usual((object)null), false);

                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return false;
                }
                oSQLQuery.Close();
                return true;
            }
            else if (lHasChanged)
            {
                // nID is appended as a last value with a false type flag to fill the WHERE
                // placeholder. With one template pending this gives 11 column values plus the id,
                // 12 in all.
                oSQLQuery = new SQLQuery(oProject.Connection, String.Format("UPDATE report SET {0} "
                                                                    + "WHERE report_id=?", cUpdateValues), global::Library.Functions.ArrayMerge(aInput, new __Array(new __Usual[] {nID})),
                                        new __Usual((object)null), global::Library.Functions.ArrayMerge(lSQLInputTypes, new __Array(new __Usual[] {false})));

                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return false;
                }
                oSQLQuery.Close();
                lHasChanged = false;
            }

            // Reached after an insert, after an update, or when nothing changed; the upload flags
            // are cleared in each of these cases.
            lUploadXslFile = false;
            lUploadDesignFile = false;
            return true;
        }

        #endregion

        public virtual string DesignTemplateFileName
        {
            get { return cDesignTemplateFileName; }

            set
            {
                if (!global::Library.Functions.StrEquals(cDesignTemplateFileName, value))
                {
                    cDesignTemplateFileName = value;
                    lUploadDesignFile = true;
                    
                    OnPropertyChanged("DesignTemplateFileName");
                }
            }
        }

        /// <summary>
        /// The copy gets id 0, the same name, module, description, flag number, static choices and
        /// XSL path. Template file names, Shared and the creator are not copied, so the constructor
        /// makes the copy shared and owned by the current user. Values go through the setters, so
        /// each raises a change notification.
        /// </summary>
        public virtual Report NewBasedOnThis()
        {
            var oReport = new Report(0, cName, oProject);
            oReport.Module = cModule;
            oReport.Description = cDescription;
            oReport.FlagNo = cFlagNo;
            oReport.StaticChoices = cStaticChoices;
            oReport.XslPath = cXslPath;
            
            return oReport;
        }

        public virtual string FlagNo
        {
            get { return cFlagNo; }

            set
            {
                if (!global::Library.Functions.StrEquals(cFlagNo, value))
                {
                    cFlagNo = value;
                    OnPropertyChanged("FlagNo");
                }
            }
        }

        public virtual string XslPath
        {
            get { return cXslPath; }

            set
            {
                if (!global::Library.Functions.StrEquals(cXslPath, value))
                {
                    cXslPath = value;
                    OnPropertyChanged("XslPath");
                }
            }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Built-in reports get null rather than an empty array. Otherwise each item is an array of
        /// a number, a localized label and true. Make-copy is always offered; edit and delete only
        /// when Editable, so a report the user may not edit gets a single item.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                if ((lBuiltIn))
                    return null;

                var aItems = new __Array(new __Usual[0]);

                if (Editable)
                    VulcanRTFuncs.Functions.AAdd(aItems,
                                   new __Array(new __Usual[]
                                               {1134, Language.Language.GetLang("LANG_EDIT"), true}));

                VulcanRTFuncs.Functions.AAdd(aItems,
                               new __Array(new __Usual[]
                                           {1133, Language.Language.GetLang("LANG_MAKE_COPY"), true}));

                if (Editable)
                    VulcanRTFuncs.Functions.AAdd(aItems,
                                   new __Array(new __Usual[]
                                               {1366, Language.Language.GetLang("LANG_DELETE"), true}));

                return aItems;
            }
        }

        public virtual string StaticChoices
        {
            get { return cStaticChoices; }

            set
            {
                if (!global::Library.Functions.StrEquals(cStaticChoices, value))
                {
                    cStaticChoices = value;
                    OnPropertyChanged("StaticChoices");
                }
            }
        }

        public virtual string Module
        {
            get
            {
                return cModule;
            }

            set
            {
                if (!global::Library.Functions.StrEquals(cModule, value))
                {
                    cModule = value;
                    OnPropertyChanged("Module");
                }
            }
        }

        /// <summary>
        /// Writes the bytes to cFileName and overwrites any existing file (FileMode.Create). When
        /// Empty treats the array as empty, no file is created and the result is false.
        /// </summary>
        private bool SaveToFile(byte[] oTemplate, __Usual cFileName)
        {
            if (!(VulcanRTFuncs.Functions.Empty(new __Usual(oTemplate)))) {
                var oFile = new FileStream((string) cFileName, FileMode.Create);
                oFile.Write(oTemplate, 0, oTemplate.Length);
                oFile.Close();
                return true;
            }
            else
                return false;
        }

        #endregion

        public virtual string CreatedBy
        {
            set
            {
                if (!global::Library.Functions.StrEquals(cCreatedBy, value))
                {
                    cCreatedBy = value;
                    OnPropertyChanged("CreatedBy");
                }
            }
        }

        /// <summary>
        /// Set only by Load, from the created_by_fullname column.
        /// </summary>
        public virtual __Usual CreatedByFullName
        {
            get { return cCreatedByFullName; }
        }

        public virtual string CreatedAt
        {
            get { return cCreatedAt; }
        }

        /// <summary>
        /// base.Load runs first; it reads description, built_in and parent and clears lHasChanged.
        /// The report columns are then assigned straight to the fields, bypassing the setters, so
        /// no notifications fire and both upload flags stay false. The template name fields then
        /// hold the stored bare names, not paths.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            base.Load(oQuery);

            cFlagNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("flag_no"));
            cXslPath = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("xsl_path"));
            cStaticChoices = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("static_choices"));
            cModule = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("module"));
            cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            cCreatedByFullName  = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by_fullname"));
            // created_at is read as a date-time and stored as a display string.
            cCreatedAt = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created_at"));
            lShared = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("shared"));

            cXslTemplateFileName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("xsl_template_filename"));
            cDesignTemplateFileName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("design_template_filename"));
            return true;
        }

        /// <summary>
        /// Reads the design_template blob of row nID, so the report must already have been saved,
        /// and writes it to cFileName through SaveToFile. The result is false when the blob is
        /// empty.
        /// </summary>
        public virtual bool SaveDesignFile(string cFileName)
        {
            var oReport = this;
            var oQuery = new SQLQuery(oProject.Connection, "SELECT design_template FROM report WHERE report_id=?", new __Array(new __Usual[] {nID}));

            if (!(oQuery.Success))
                oQuery.Close();

            var oTemplate = (byte[]) __Usual.ToObject(oQuery.FieldGet(1));
            return oReport.SaveToFile(oTemplate, cFileName);
        }

        /// <summary>
        /// Same as SaveDesignFile, but for the xsl_template blob.
        /// </summary>
        public virtual bool SaveXslFile(string cFileName)
        {
            var oReport = this;
            var oQuery = new SQLQuery(oProject.Connection, "SELECT xsl_template FROM report WHERE report_id=?", new __Array(new __Usual[] {nID}));

            if (!(oQuery.Success))
                oQuery.Close();

            var oTemplate = (byte[]) __Usual.ToObject(oQuery.FieldGet(1));
            return oReport.SaveToFile(oTemplate, cFileName);
        }
    }

    /// <summary>
    /// Creates new child levels for the tree; each Factory access on a ReportLevel returns a new
    /// instance bound to its project.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ReportLevelFactory : LevelItemFactory
    {
        public ReportLevelFactory(Project oProject) : base(oProject)
        {
        }

        #region Public Methods

        /// <summary>
        /// Arguments arrive by position as oParent, oProject and nType, and any that are missing
        /// stay NIL. The new level gets id 0, the localized LANG_NEW text as its name, and its
        /// parent id from the parent object's ID member.
        /// </summary>
        [ClipperCallingConvention(new string[] {"oParent", "oProject", "nType"})]
        public override LevelItem CreateChild(params __Usual[] args)
        {
            __Usual oParent = __Usual._NIL, oProject = __Usual._NIL, nType = __Usual._NIL;

            if (args != null && args.Length > 0)
            {
                oParent = args[0];
                if (args.Length > 1)
                {
                    oProject = args[1];
                    if (args.Length > 2)
                        nType = args[2];
                }
            }

            var oReportLevel = new ReportLevel(0, "", (Project) __Usual.ToObject(oProject));
            oReportLevel.ParentID = (int) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "ID");
            oReportLevel.Name = Language.Language.GetLang("LANG_NEW");

            return oReportLevel;
        }

        #endregion
    }

    /// <summary>
    /// A folder in the report tree. It persists name, parent and description to report_level, and
    /// Report inherits it to share loading of description, built-in flag and parent.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ReportLevel : LevelItem
    {
        #region Fields

        protected bool lBuiltIn;

        protected int nImageIndex;
        protected int nSelectedImageIndex;

        protected string cDescription = "";

        #endregion

        #region Constructors and Destructors

        public ReportLevel(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
            lBuiltIn = false;
        }

        #endregion

        #region Public Properties

        #region Public Methods

        /// <summary>
        /// Each access builds a new factory for the same project.
        /// </summary>
        public override LevelItemFactory Factory
        {
            get { return new ReportLevelFactory(oProject); }
        }

        /// <summary>A folder's node as the report tree names its reports' parent: "PDF" (built in) or "PDFCUSTOM", and its id.</summary>
        public override string StrId
        {
            // For a level with nID 7 this gives "PDF7" when built in and "PDFCUSTOM7" otherwise;
            // Report objects keep the base value.
            get { return this is Report ? base.StrId : (lBuiltIn ? "PDF" : "PDFCUSTOM") + VulcanRTFuncs.Functions.AsString(nID); }
        }

        #region Public Methods

        public override string Label
        {
            get { return cName; }
        }

        /// <summary>
        /// Reads only the columns that levels and reports have in common; Report.Load calls this
        /// first. lHasChanged is cleared because the values have just come from the database.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
            lBuiltIn = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("built_in"));
            nParentID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent"));

            lHasChanged = false;
            return true;
        }

        /// <summary>
        /// A folder that still has children is refused with a localized error message; only an
        /// empty one reaches base.Remove.
        /// </summary>
        public override bool Remove()
        {
            if (HasChildren)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_REPORT_LEVEL_HAS_CHILDREN"),null);
                return false;
            }
            return base.Remove();
        }

        /// <summary>
        /// Plain storage; the values are never set from the database.
        /// </summary>
        public override int TreeImageIndex
        {
            get { return nImageIndex; }
            set { nImageIndex = value; }
        }

        public override int TreeSelectedImageIndex
        {
            get { return nSelectedImageIndex; }
            set { nSelectedImageIndex = value; }
        }

        public override bool Editable
        {
            get { return !lBuiltIn; }
        }

        /// <summary>
        /// Follows the same priority as Report.Save: insert when new, delete when flagged, update
        /// when changed, and built-in levels are skipped. The insert writes lBuiltIn, which is
        /// always false by this point; the update leaves built_in untouched.
        /// </summary>
        public override bool Save()
        {
            SQLQuery oSQLQuery;

            if (lBuiltIn)
                return false;

            if (lNew)
            {
                oSQLQuery = new SQLQuery(oProject.Connection,
                                         "INSERT INTO report_level (name, parent, description, built_in) VALUES (?,?,?,?)"
                                         + " RETURNING level_id",
                                         new __Array(new __Usual[] {cName, nParentID, cDescription, lBuiltIn}),
                                         new __Usual((object)null),
                                         new __Array(new __Usual[] {false, true, true, false}));
                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return false;
                }
                // The returned level_id becomes nID, and the level stops being new.
                nID = (int) oSQLQuery.FieldGet(1);
                lNew = false;
            }
            else if (lDeleted)
            {
                oSQLQuery = new SQLQuery(oProject.Connection, "DELETE FROM report_level "
                                                     + "WHERE level_id=?", new __Array(new __Usual[] {nID}), new __Usual((object)null), false);

                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return false;
                }
                oSQLQuery.Close();
                return true;
            }
            else if (lHasChanged)
            {
                oSQLQuery = new SQLQuery(oProject.Connection, "UPDATE report_level SET name=?, parent=?, description=? "
                                                     + "WHERE level_id=?",
                                         new __Array(new __Usual[] {cName, nParentID, cDescription, nID}),
                                         new __Usual((object)null),
                                         new __Array(new __Usual[] {false, true, true, false}));

                if (!oSQLQuery.Success)
                {
                    oSQLQuery.Close();
                    return false;
                }
                oSQLQuery.Close();
                lHasChanged = false;
            }

            return true;
        }

        public virtual string Description
        {
            get { return cDescription; }

            set
            {
                if (!global::Library.Functions.StrEquals(cDescription, value))
                {
                    cDescription = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public virtual bool BuiltIn
        {
            get { return lBuiltIn; }
        }

        /// <summary>
        /// Keeps the children that are not instances of the class named REPORT, which means nested
        /// levels. The loop counts from 1 while __GetElement is 0-based, hence nIndex - 1. For
        /// example, children [level, report, level] give a two-element array.
        /// </summary>
        public virtual object[] SubLevels
        {
            get
            {
                var aLevels = new __Array( new __Usual[0] );
                var nCount = (int) VulcanRTFuncs.Functions.ALen(aChildren);
                for (var nIndex = 1; nIndex <= nCount; nIndex++)
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(nIndex - 1)), "REPORT") == false)
                        VulcanRTFuncs.Functions.AAdd(aLevels, aChildren.__GetElement(nIndex - 1));
                }
                return global::Library.Functions.ToDotNetArray(aLevels);
            }
        }

        /// <summary>
        /// A folder always offers new, edit and delete, even when built in; Editable is not
        /// consulted here.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                var aItems = new __Array(new __Usual[0]);
                VulcanRTFuncs.Functions.AAdd(aItems,
                               new __Array(new __Usual[]
                                           {1365, Language.Language.GetLang("LANG_NEW"), true}));
                VulcanRTFuncs.Functions.AAdd(aItems,
                               new __Array(new __Usual[]
                                           {1367, Language.Language.GetLang("LANG_EDIT"), true}));
                VulcanRTFuncs.Functions.AAdd(aItems,
                               new __Array(new __Usual[]
                                           {1366, Language.Language.GetLang("LANG_DELETE"), true}));
                return aItems;
            }
        }

        #endregion

        #endregion

        #endregion
    }

    /// <summary>
    /// Menu data for one custom report: its id, its label and an extra option string.
    /// ShowOptionsDialog starts false, and neither constructor sets it.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class JrxmlReportInfo
    {
        public int ReportID;
        public string ExtraOption = "";
        public string MenuLabel = "";
        public bool ShowOptionsDialog = false;

        public JrxmlReportInfo( int nReportID, string cMenuLabel)
        {
            MenuLabel = cMenuLabel;
            ReportID = nReportID;
            ExtraOption = "";
        }

        public JrxmlReportInfo(int nReportID, string cMenuLabel, string cExtraOption)
        {
            MenuLabel = cMenuLabel;
            ReportID = nReportID;
            ExtraOption = cExtraOption;
        }

        /// <summary>
        /// cflagNo is inserted as written into IN (...), so callers pass quoted, comma-separated
        /// values such as "'26', '20'". Only reports that are not built in and are either shared or
        /// created by the current database user are returned. A failed query gives an empty list,
        /// and the query is closed in both cases.
        /// </summary>
        public static IList<JrxmlReportInfo> GetCustomReports(Project oProject, string cflagNo)
        {
            IList<JrxmlReportInfo> oReports = new List<JrxmlReportInfo>();

            var cExtraOption = "";
            var oQry = new SQLQuery(oProject.Connection, "SELECT report_id, name, static_choices " +
                                                         "FROM report " +
                                                         "WHERE flag_no IN (" + cflagNo + ") " +
                                                         "AND built_in = FALSE AND (shared IS TRUE OR created_by=current_user)",
                                                         new __Array(new __Usual[0]));
            if (oQry.Success)
                while (!(oQry.EOF))
                {
                    cExtraOption = oQry.FieldGetStringByName("static_choices");
                    // At returns a 1-based position, so any value above 0 means the text appears
                    // somewhere in static_choices; "a=1&output-format=text/xml" matches. Matching
                    // reports get "&output-format=text/xml" as their extra option; all others get
                    // "".
                    if (VulcanRTFuncs.Functions.At("output-format=text/xml", cExtraOption) > 0)
                    {
                        oReports.Add(new JrxmlReportInfo(oQry.FieldGetIntByName("report_id"), oQry.FieldGetStringByName("name"), "&output-format=text/xml"));
                    }
                    else
                    {
                        oReports.Add(new JrxmlReportInfo(oQry.FieldGetIntByName("report_id"), oQry.FieldGetStringByName("name")));                            
                    }
                    // Moves forward one row; the loop ends at EOF.
                    oQry.Skip(1);
                }
            oQry.Close();
            return oReports;
        }

        /// <summary>
        /// Each of these wrappers only fixes the quoted flag list passed to GetCustomReports.
        /// </summary>
        public static IList<JrxmlReportInfo> GetCustomEquipmentTemplateReports(Project oProject)
        {
            return GetCustomReports(oProject, "'31'");
        }

        public static IList<JrxmlReportInfo> GetCustomRDSReports(Project oProject)
        {
            return GetCustomReports(oProject, "'19'");
        }

        public static IList<JrxmlReportInfo> GetCustomArticleReports(Project oProject)
        {
            return GetCustomReports(oProject, "'26', '20', '28', '24'");
        }

        public static IList<JrxmlReportInfo> GetCustomRDSTemplateReports(Project oProject)
        {
            return GetCustomReports(oProject, "'80'");
        }

        public static IList<JrxmlReportInfo> GetCustomEquipmentReports(Project oProject)
        {
            return GetCustomReports(oProject, "'25'");
        }

        public static IList<JrxmlReportInfo> GetCustomFunctionProgramReports(Project oProject)
        {
            return GetCustomReports(oProject, "'71', '86', '12'");
        }
    }

}
