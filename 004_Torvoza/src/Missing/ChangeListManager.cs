using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Saves made "using change list" or "using log note": BeginLogToChangeList asks the user for
    /// the change list (and, for a log note, the note) and opens a transaction; the save writes its
    /// rows (the database triggers write the log rows); CommitLogToChangeList marks the log rows
    /// written in that transaction with the change list and the note and commits;
    /// RollbackLogToChangeList undoes everything.
    /// </summary>
    public class ChangeListManager
    {
        protected Project oProject;
        protected Changelist oChangeList;
        protected string cLogNote = "";
        protected bool lLogging;

        public ChangeListManager(Project oProject)
        {
            this.oProject = oProject;
        }

        /// <summary>
        /// Asks for the change list (and the note when lLogNote) and starts the transaction.
        /// False when the user cancels or a log is already running; nothing is started then.
        /// </summary>
        public virtual bool BeginLogToChangeList(bool lLogNote, Window oOwner)
        {
            if (lLogging)
            {
                return false;
            }

            List<Changelist> aLists = new List<Changelist>();
            global::SQLQuery oQuery = new global::SQLQuery(oProject.Connection, "SELECT * FROM change_list ORDER BY name, id");
            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    Changelist oList = new Changelist((int)oQuery.FieldGetByName("id"), oProject);
                    if (oList.Load(oQuery))
                        aLists.Add(oList);
                    oQuery.Skip();
                }
            }
            oQuery.Close();

            Changelist oChosen;
            string cNote;
            if (!ChangeListDialog.Ask(oOwner, aLists, lLogNote, out oChosen, out cNote))
            {
                return false;
            }

            oChangeList = oChosen;
            cLogNote = cNote ?? "";
            if (oChangeList != null)
            {
                oChangeList.LogNote = cLogNote;
            }
            oProject.Connection.BeginTransaction();
            lLogging = true;
            return true;
        }

        /// <summary>
        /// Marks the log rows of this transaction (same transaction time and user) with the change
        /// list and the note, then commits. On a failure everything is rolled back and false
        /// returned.
        /// </summary>
        public virtual bool CommitLogToChangeList()
        {
            if (!lLogging)
            {
                return false;
            }

            bool lSuccess = true;
            List<string> aTables = new List<string>();
            global::SQLQuery oQuery = new global::SQLQuery(oProject.Connection,
                "SELECT c.table_name FROM information_schema.columns c WHERE c.table_schema = current_schema() AND c.column_name = ? " +
                "AND EXISTS (SELECT 1 FROM information_schema.columns n WHERE n.table_schema = c.table_schema AND n.table_name = c.table_name AND n.column_name = ?) " +
                "AND EXISTS (SELECT 1 FROM information_schema.columns t WHERE t.table_schema = c.table_schema AND t.table_name = c.table_name AND t.column_name = ?)",
                new __Array(new __Usual[] { "change_list", "note", "time" }));
            if (oQuery.Success)
            {
                while (!oQuery.EOF)
                {
                    aTables.Add((string)oQuery.FieldGetByName("table_name"));
                    oQuery.Skip();
                }
            }
            else
            {
                lSuccess = false;
            }
            oQuery.Close();

            object oListId = oChangeList == null ? null : (object)oChangeList.ID;
            foreach (string cTable in aTables)
            {
                if (!lSuccess)
                    break;
                // now() is the transaction's start time, which the triggers wrote into every log
                // row of this save.
                lSuccess = global::SQLQuery.ExecuteNoneQuery(oProject.Connection,
                    "UPDATE \"" + cTable.Replace("\"", "\"\"") + "\" SET change_list = ?, note = COALESCE(NULLIF(?, ''), note) WHERE time = now() AND username = session_user",
                    new object[] { oListId, cLogNote });
            }

            lLogging = false;
            if (!lSuccess)
            {
                oProject.Connection.Rollback();
                return false;
            }
            oProject.Connection.Commit();
            return true;
        }

        /// <summary>Undoes the save begun with BeginLogToChangeList.</summary>
        public virtual void RollbackLogToChangeList()
        {
            if (!lLogging)
            {
                return;
            }
            lLogging = false;
            oProject.Connection.Rollback();
        }

        /// <summary>
        /// The question BeginLogToChangeList asks: a change list (or none) and, for a log note,
        /// the note. With dialogs suppressed (tests, batch runs) the answer is DialogAnswer: OK
        /// (1) takes no change list and an empty note.
        /// </summary>
        private static class ChangeListDialog
        {
            public static bool Ask(Window oOwner, List<Changelist> aLists, bool lLogNote, out Changelist oChosen, out string cNote)
            {
                oChosen = null;
                cNote = "";
                if (VulcanVOGUIClasses.Functions.SuppressDialogs)
                {
                    return VulcanVOGUIClasses.Functions.DialogAnswer == 1;
                }

                using (var oForm = new System.Windows.Forms.Form())
                {
                    oForm.Text = Language.Language.GetLang("LANG_CHANGE_LIST");
                    oForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                    oForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    oForm.MinimizeBox = false;
                    oForm.MaximizeBox = false;
                    oForm.ClientSize = new System.Drawing.Size(360, lLogNote ? 200 : 90);

                    var oCombo = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, Left = 10, Top = 10, Width = 340 };
                    oCombo.Items.Add("");
                    foreach (Changelist oList in aLists)
                        oCombo.Items.Add(oList.Name);
                    oCombo.SelectedIndex = 0;
                    oForm.Controls.Add(oCombo);

                    var oNote = new System.Windows.Forms.TextBox { Multiline = true, Left = 10, Top = 40, Width = 340, Height = 110, Visible = lLogNote };
                    oForm.Controls.Add(oNote);

                    int nTop = lLogNote ? 160 : 50;
                    var oOK = new System.Windows.Forms.Button { Text = Language.Language.GetLang("LANG_OK"), Left = 190, Top = nTop, Width = 75, DialogResult = System.Windows.Forms.DialogResult.OK };
                    var oCancel = new System.Windows.Forms.Button { Text = Language.Language.GetLang("LANG_CANCEL"), Left = 275, Top = nTop, Width = 75, DialogResult = System.Windows.Forms.DialogResult.Cancel };
                    oForm.Controls.Add(oOK);
                    oForm.Controls.Add(oCancel);
                    oForm.AcceptButton = oOK;
                    oForm.CancelButton = oCancel;

                    if (oForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return false;
                    }
                    if (oCombo.SelectedIndex > 0)
                        oChosen = aLists[oCombo.SelectedIndex - 1];
                    cNote = lLogNote ? oNote.Text : "";
                    return true;
                }
            }
        }
    }
}
