/*
 * Represents one diagram row. Load reads its metadata (name, description, scale, level), and Save
 * writes it as an insert, update or delete chosen from the record's new, deleted and changed
 * flags. The XML document and the image are handled separately: LoadDocument fetches the XML on
 * demand, and SaveDocumentAndImage writes the XML text and the image bytes through a direct Npgsql
 * command. Setting Scale raises a property notification, which nodes placed on the diagram listen
 * to so they can resize.
 */
using System;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Classes;
using System.Xml;
using System.IO;
using Npgsql;
using System.ComponentModel;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Graph.Model
{
    /// <summary>
    /// Base class for a single diagram.
    /// </summary>
    public class Diagram : DBRecord
    {
        /// <summary>
        /// Constructor for existing diagrams.
        /// </summary>
        public Diagram(int id, Project project) : base(id,project) { }

        /// <summary>
        /// New diagrams start with id 0, so Save takes the insert path, and with a scale of 100.
        /// </summary>
        public Diagram(Project project)
            : base(0, project) 
        {
            Scale = 100;
        }

        private int scale;
        
        /// <summary>
        /// The diagrams name.
        /// </summary>
        public String Description { get; set; }

        public XmlDocument Document { get; set; }

        public MemoryStream Image { get; set; }

        /// <summary>
        /// The diagrams master room level id.
        /// </summary>
        public int LevelID { get; set; }

        /// <summary>
        /// Setting Scale notifies even when the value is unchanged; NodeBase handlers react to the
        /// "Scale" name by resizing their nodes.
        /// </summary>
        public int Scale
        {
            get { return scale; }
            set 
            { 
                scale = value;
                OnPropertyChanged("Scale");
            }
        }

        public override bool Load(SQLQuery query)
        {
            Name = query.FieldGetStringByName("name");
            Description = query.FieldGetStringByName("description");
            Scale = query.FieldGetIntByName("scale");
            LevelID = query.FieldGetIntByName("level_id");

            // Cleared last so that a freshly loaded record counts as unchanged and Save does
            // nothing until it is edited.
            lHasChanged = false;
            return true;
        }

        /// <summary>
        /// Loads the xml document on demand.
        /// </summary>
        public void LoadDocument()
        {
            SQLQuery query = SQLQuery.ExecuteQuery(oProject.Connection, "SELECT data FROM diagram Where id=?", new object[] { nID }, false);
            // With a failed query or no matching row, Document stays as it was; the same holds
            // when the data column is empty.
            if (!query.Success || query.EOF)
                return;

            string data = query.FieldGetStringByName("data");
            query.Close();
            if (!string.IsNullOrEmpty(data))
            {
                Document = new XmlDocument();
                Document.LoadXml(data);
            }
        }

        public override bool Save()
        {
            // A record that is neither new, deleted nor changed, or one created and deleted before
            // any save, needs no database call and reports success.
            if (!lNew && !lDeleted && !lHasChanged) return true;
            if (lNew && lDeleted) return true;

            string cmdText; object[] args; object[] lck;
            if (lNew)
            {
                cmdText = "INSERT INTO diagram (name, description, level_id, scale, project_id) VALUES (?, ?, ?, ?, ?) RETURNING id";
                // The last value is an empty string when a level is set, otherwise the project's
                // number; the flag array holds one entry per argument, in the same order.
                args = new object[] { Name, Description, LevelID, Scale, LevelID > 0 ? "" : oProject.Number };
                lck = new object[] { false, true, true, false, true };
            }
            else if (lDeleted)
            {
                cmdText = "DELETE FROM diagram WHERE id=?";
                args = new object[1] { nID };
                lck = new object[1] { false };
            }
            else
            {
                cmdText = "UPDATE diagram SET name=?, description=?, scale=? WHERE id=?";
                args = new object[] { Name, Description, Scale, nID };
                lck = new object[] { false, true, false, false };
            }
            SQLQuery query = SQLQuery.ExecuteQuery(oProject.Connection, cmdText, args, lck);

            // If query successfull, set object state
            bool result = query.Success;
            if (result)
            {
                // The insert ends in RETURNING id, so the generated key is read from the result
                // and the diagram becomes an existing record for later saves.
                if (lNew)
                    nID = query.FieldGetInt(1);

                lNew = false;
                lDeleted = false;
                HasChanged = false;
            }
            return result;
        }

        /// <summary>
        /// Saves to doc and image as blob.
        /// At this no SQL functions are used, because it does not work with that large data structures.
        /// </summary>
        /// <returns></returns>
        public bool SaveDocumentAndImage()
        {
            // A plain StringWriter reports UTF-16, and the XmlWriter would put that into the XML
            // declaration; this writer reports UTF-8, so the stored text declares utf-8.
            StringWriter xmlString = new StringWriterWithEncoding(Encoding.UTF8);
            XmlWriter writer = XmlWriter.Create(xmlString, new XmlWriterSettings() { Encoding = Encoding.UTF8 });
            Document.WriteTo(writer);
            writer.Close();

            // Document, Image and a saved id must all be present; the method returns true only
            // when exactly one row was updated.
            byte[] data = Image.ToArray();

            NpgsqlCommand command = new NpgsqlCommand("UPDATE diagram SET data=:data, image=:image WHERE id=:id", oProject.Connection.Connection);
            command.Parameters.AddWithValue("id", nID);
            command.Parameters.AddWithValue("data", xmlString.ToString());
            command.Parameters.AddWithValue("image", data);
            return command.ExecuteNonQuery() == 1;
        }
    }
    /// <summary>
    /// Derive from StringWriter to withhold encoding.
    /// </summary>
    class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// The encoding is fixed at construction and only reported, since the text itself is held
        /// as a .NET string.
        /// </summary>
        private Encoding encoding;

        public StringWriterWithEncoding(Encoding encoding) { this.encoding = encoding; }

        public override Encoding Encoding { get { return this.encoding; } }
    }
}
