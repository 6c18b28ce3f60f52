/*
 * Provides the shared state and default behaviour for project items built on DBRecord: creation
 * and change stamps, an image count and a lazy-load flag. MakeValid loads the record only while
 * the empty flag is set, and the Changed and ChangedBy getters call GetLastChanged whenever their
 * value is still empty. File lookups by name run GetFiles and scan the result with a codeblock
 * that compares each element's Name.
 */
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    ///  DBItem object. Baseklasse for alle DBItem objekter i prosjektet
    ///  </summary>
    public abstract class DBItem : DBRecord
    {
        protected string cCreatedBy = "";
        protected string cCreated = "";
        protected string cChanged = "";
        protected string cChangedBy = "";

        /// <summary>
        /// Starts true, so the first MakeValid call loads the record; only the IsEmpty setter
        /// changes it here.
        /// </summary>
        protected bool lIsEmpty = true;

        protected int nImageCount;

        /// <summary>
        /// DBRecord treats the ID 0 as empty and marks the record new; this constructor then resets
        /// lNew to false, so a parameterless item does not count as new.
        /// </summary>
        public DBItem() : base(0, null)
        {
            lNew = false;
        }

        public DBItem(int nId, Project oProject) : base(nId, oProject)
        {
        }

        /// <summary>
        /// Returns Load's result while the item is empty and true otherwise; the null query leaves
        /// it to the Load override how to fetch the data, and MakeValid itself does not clear
        /// lIsEmpty.
        /// </summary>
        public virtual bool MakeValid(params __Usual[] args)
        {
            bool lOK;

            if (lIsEmpty)
            {
                lOK = Load((SQLQuery)null);
            }
            else
            {
                lOK = true;
            }

            return lOK;
        }

        public virtual FileRecord NewFile(params __Usual[] args)
        {
            FileRecord oFile = null;

            return oFile;
        }

        public virtual bool FileExists(params __Usual[] args)
        {
            bool lOK;
            __Array aFiles;
            __Usual cFileName = default(__Usual);

            if (args != null && args.Length > 0)
            {
                cFileName = args[0];
            }

            aFiles = GetFiles();

            // AScan returns the 1-based position of the first element the matcher accepts and 0
            // when none does, so any non-zero result means a file with that name exists.
            if (VulcanRTFuncs.Functions.AScan(aFiles, new FileNameMatch(cFileName)) != 0)
            {
                lOK = true;
            }
            else
            {
                lOK = false;
            }

            return lOK;
        }

        public virtual __Array GetFiles(params __Usual[] args)
        {
            __Array aFiles = null;

            return aFiles;
        }

        public virtual FileRecord GetFile(params __Usual[] args)
        {
            __Array aFiles;
            uint nKey;
            FileRecord oFile;
            __Usual cFileName = default(__Usual);

            if (args != null && args.Length > 0)
            {
                cFileName = args[0];
            }

            aFiles = GetFiles();

            // nKey is 1-based: a match in the third element gives 3, which is read as element
            // index 2 below.
            nKey = VulcanRTFuncs.Functions.AScan(aFiles, new FileNameMatch(cFileName));

            if (nKey != 0)
            {
                oFile = (FileRecord)__Usual.ToObject(aFiles.__GetElement((int)nKey - 1));
            }
            else
            {
                oFile = null;
            }

            return oFile;
        }

        public virtual void GetLastChanged(params __Usual[] args)
        {
        }

        public virtual int ImageCount
        {
            get { return nImageCount; }
            set { nImageCount = value; }
        }

        /// <summary>
        /// Each read builds a new DBItemPicture with ID 0, so its constructor keeps time, user,
        /// note and position at their defaults.
        /// </summary>
        public virtual DBItemPicture NewImageObject
        {
            get
            {
                DBItemPicture oImage;

                oImage = new DBItemPicture(oProject, 0, "", "", "", 0);

                return oImage;
            }
        }

        public virtual __Array Images
        {
            get
            {
                __Array aImg = null;

                return aImg;
            }
        }

        /// <summary>
        /// Returns a new empty array on every read rather than null.
        /// </summary>
        public virtual __Array Occurrences
        {
            get
            {
                __Array aRet;

                aRet = new __Array(new __Usual[0]);

                return aRet;
            }
        }

        /// <summary>
        /// While the value is empty, every read calls GetLastChanged again until a value is set by
        /// that method or through the setter.
        /// </summary>
        public virtual string Changed
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(cChanged))
                {
                    GetLastChanged();
                }

                return cChanged;
            }
            set
            {
                cChanged = value;
            }
        }

        /// <summary>
        /// Unlike Changed, Created and CreatedBy have no fallback and return whatever the fields
        /// hold, empty by default.
        /// </summary>
        public virtual string Created
        {
            get
            {
                string returnValue;
                returnValue = cCreated;

                return returnValue;
            }
        }

        public virtual string ChangedBy
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(cChangedBy))
                {
                    GetLastChanged();
                }

                return cChangedBy;
            }
            set
            {
                cChangedBy = value;
            }
        }

        public virtual string CreatedBy
        {
            get
            {
                string returnValue;
                returnValue = cCreatedBy;

                return returnValue;
            }
        }

        /// <summary>
        /// Write-only; setting it true makes the next MakeValid reload the record.
        /// </summary>
        public virtual bool IsEmpty
        {
            set { lIsEmpty = value; }
        }

        /// <summary>
        /// Joins language labels as "created: Created by: CreatedBy / changed: Changed by:
        /// ChangedBy", with the "by" label lowercased; reading Changed and ChangedBy here may call
        /// GetLastChanged.
        /// </summary>
        public virtual string StatusText
        {
            get
            {
                string cStatusline = "";

                cStatusline = Language.Language.GetLang("LANG_CREATED") + ": " + Created + " " + VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_BY")) + ": " + CreatedBy + " / ";
                cStatusline += Language.Language.GetLang("LANG_CHANGED") + ": " + Changed + " " + VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_BY")) + ": " + ChangedBy;

                return cStatusline;
            }
        }

        public virtual string TabWindowUpdatedByOtherUser(params __Usual[] args)
        {
            VulcanRTFuncs.Functions.QOut("ERROR: Item:TabWindowUpdatedByOtherUser() must be implemented by the subclasses!");

            return "";
        }

        /// <summary>
        /// One-argument codeblock for AScan: it holds the wanted file name and, for each array
        /// element, reads that element's Name instance variable and compares it with StrEquals.
        /// </summary>
        private sealed class FileNameMatch : Codeblock
        {
            private readonly __Usual cFileName;

            internal FileNameMatch(__Usual cFileName) : base(1)
            {
                this.cFileName = cFileName;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual x = Codeblock._BlockArg(args, 0);

                return global::Library.Functions.StrEquals((string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "Name"), (string)cFileName);
            }
        }
    }
}
