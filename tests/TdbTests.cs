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
    /// <summary>TIDA (C19): systems of a classification made, listed and found through the project's TdbManager.</summary>
    public class TdbTests
    {
        [Fact]
        public void NewSystemIsListedUnderItsClassificationAndFoundByTheQuickSearch()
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
                // The quick search matches the name; the system object is the one the manager keeps.
                var found = manager.SearchComponentsAndSystems(number, number, "", "", 0u, false, true);
                Assert.Equal(1u, VulcanRTFuncs.Functions.ALen(found));
                Assert.Same(manager.GetOrCreateSystem((uint)system.ID), Vulcan.__Usual.ToObject(found.__GetElement(0)));
                // Without name and description only numbers are searched, and nothing matches.
                Assert.Equal(0u, VulcanRTFuncs.Functions.ALen(manager.SearchComponentsAndSystems(number, number, "", "", 0u, false, false)));
            }
            finally
            {
                SQLQuery.ExecuteNoneQuery(project.Connection, "DELETE FROM tdb_system WHERE classification_id = ?", new object[] { classificationId });
                SQLQuery.ExecuteNoneQuery(project.Connection, "DELETE FROM tdb_system_classification WHERE id = ?", new object[] { classificationId });
            }
        }
    }
}
