extern alias Classes;
using System;
using System.IO;
using System.Xml;
using Classes::Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Vulcan;
using Xunit;
using static Galtenix.Tests.Part004Tests;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    /// <summary>
    /// Diagrams of a function (room level) kept in table diagram. The diagram editor
    /// itself (MainViewModel, the MindFusion control, requirement definitions with WPF colours)
    /// needs WPF, which Mono lacks; what runs here is the diagram record and its XML document.
    /// </summary>
    public class GraphTests
    {
        [Fact]
        public void FunctionDiagramSavedAndLoadedBackWithNodesAndLinks()
        {
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            // The planner's gross area of the function, saved from its area data, is read back with the function.
            var area = new global::Torvoza.Galtenix.Classes.GrossNetAreaManager().CreateAreaData(level);
            area.ChangeFunctionPlannerGrossArea(120);
            Assert.True(area.Save(), "areas");
            var reloaded = new RoomLevel(level.ID, "", project, "", 0);
            Assert.True(reloaded.Load(null));
            Assert.Equal(120m, reloaded.FunctionPlannerGrossArea);

            // The editor makes a new diagram for the function it shows.
            var context = new EditorContext { CurrentObject = level };
            Diagram diagram = context.CreateDiagram(project);
            Assert.Equal(level.ID, diagram.LevelID);
            diagram.Scale = 150;
            Assert.True(diagram.Save(), "insert");
            Assert.True(diagram.ID > 0);

            // The document as the diagram control writes it: two room nodes and a requirement link.
            diagram.Document = new XmlDocument();
            diagram.Document.LoadXml("<Diagram Version=\"1\"><Nodes>" +
                "<Node Class=\"RoomNode\" Id=\"0\"><Text>A</Text><id>11</id></Node>" +
                "<Node Class=\"RoomNode\" Id=\"1\"><Text>B</Text><id>12</id></Node></Nodes>" +
                "<Links><Link Class=\"RequirementLink\" Origin=\"0\" Destination=\"1\"><id>7</id></Link></Links></Diagram>");
            diagram.Image = new MemoryStream();
            diagram.Image.Write(new byte[] { 1, 2, 3 }, 0, 3);
            Assert.True(diagram.SaveDocumentAndImage(), "document");

            var query = new SQLQuery(project.Connection, "SELECT * FROM diagram WHERE level_id=?", new __Array(new __Usual[] { level.ID }));
            Assert.True(query.Success && !query.EOF);
            var loaded = new Diagram(query.FieldGetIntByName("id"), project);
            loaded.Load(query);
            // The image is stored as the bytes written, not the stream's whole buffer.
            Assert.Equal(new byte[] { 1, 2, 3 }, query.FieldGetBinaryByName("image"));
            query.Close();
            Assert.Equal(diagram.Name, loaded.Name);
            Assert.Equal(150, loaded.Scale);
            Assert.Null(loaded.Document);
            loaded.LoadDocument();
            Assert.Equal(2, loaded.Document.SelectNodes("/Diagram/Nodes/Node").Count);
            XmlElement link = (XmlElement)loaded.Document.SelectSingleNode("/Diagram/Links/Link");
            Assert.Equal("1", link.GetAttribute("Destination"));
            Assert.Equal("7", link["id"].InnerText);

            // Renaming updates the row; deleting removes it.
            loaded.Name = "Renamed " + unique;
            Assert.True(loaded.Save(), "update");
            loaded.Delete();
            Assert.True(loaded.Save(), "delete");
            query = new SQLQuery(project.Connection, "SELECT id FROM diagram WHERE level_id=?", new __Array(new __Usual[] { level.ID }));
            Assert.True(query.Success && query.EOF);
            query.Close();
        }
    }
}
