extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using SQLQuery = Classes::SQLQuery;
using TdbManager = Classes::TdbManager;
using Xunit;
using static Galtenix.Tests.Part004Tests;

namespace Galtenix.Tests
{
    /// <summary>TIDA (C19, C30): a system of a classification made and listed under it (as C30's existing systems list it) through the project's TdbManager.</summary>
    public class TdbTests
    {
        [Fact]
        public void NewSystemIsListedUnderItsClassification()
        {
            var project = OpenProject("1");
            var manager = (TdbManager)project.TdbManager;
            var number = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var query = SQLQuery.ExecuteQuery(project.Connection,
                "INSERT INTO tdb_system_classification (name, system_number) VALUES (?, ?) RETURNING id", new object[] { "Test class", number });
            int classificationId = query.FieldGetIntByName("id");
            query.Close();
            try
            {
                TdbSystem system = manager.CreateNewSystem("Ventilation " + number, null, classificationId);
                Assert.NotNull(system);
                Assert.True(system.ID > 0);

                Assert.Equal(new[] { system.ID }, manager.GetSystemsByClassificationId(classificationId).Select(s => s.ID));
            }
            finally
            {
                SQLQuery.ExecuteNoneQuery(project.Connection, "DELETE FROM tdb_system WHERE classification_id = ?", new object[] { classificationId });
                SQLQuery.ExecuteNoneQuery(project.Connection, "DELETE FROM tdb_system_classification WHERE id = ?", new object[] { classificationId });
            }
        }
    }
}
