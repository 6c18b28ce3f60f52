/*
 * Tests the ModelStoreUpload command line in three ways: parsing of switches, a whole run that
 * uploads one IFC file into a folder-based model store, and the exit code for a missing switch.
 * The upload test reads its target from edm_ms_* rows in the preferences table and from
 * EDMI_STANDIN_HOME. It therefore writes both first and removes them, with its temp folder, in
 * finally.
 */
using System;
using System.IO;
using ModelStoreUpload;
using Npgsql;
using Xunit;
using static Galtenix.Tests.Part004Tests;

namespace Galtenix.Tests
{
    [Collection("EDM store")] // EDMI_STANDIN_HOME is process-wide
    public class ModelStoreUploadTests
    {
        [Fact]
        public void ArgumentsTakeSeparateAndJoinedValues()
        {
            // The upload reads its switches through Arguments.
            var args = new Arguments(new[] { "--username", "anna", "--password=secret", "/server:localhost", "--files", @"C:\m\*.ifc", "--verbose" });
            Assert.Equal("anna", args["username"]);
            // Lookup ignores case, since the switch was given as "password".
            Assert.Equal("secret", args["PASSWORD"]);
            Assert.Equal("localhost", args["server"]);
            // A switch given with no value reads as "true".
            Assert.Equal("true", args["verbose"]);
            Assert.Equal(@"C:\m\*.ifc", args["files"]);   // a separate value holding ':'
            // A switch never given reads as null.
            Assert.Null(args["database"]);
        }

        [Fact]
        public void UploadsIfcFilesAsSegmentsOfTheModelStoreModel()
        {
            string store = Path.Combine(Path.GetTempPath(), "modelstoreupload-" + Guid.NewGuid().ToString("N"));
            // Workspace and Model match the edm_ms_workspace and edm_ms_model rows inserted below.
            Directory.CreateDirectory(Path.Combine(store, "Workspace", "Model"));
            string ifc = Path.Combine(store, "Building.ifc");
            File.WriteAllText(ifc, "ISO-10303-21;\nHEADER;\nFILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;\n" +
                "#1=IFCBUILDINGSTOREY('0h$ksovXH3Jeg0w$H7xwOW',$,'Plan 1',$,$,$,$,$,.ELEMENT.,3.5);\nENDSEC;\nEND-ISO-10303-21;\n");
            const string prefs = "('edm_ms_host','localhost'),('edm_ms_port','9090'),('edm_ms_workspace','Workspace'),('edm_ms_model','Model')";
            Execute("INSERT INTO preferences (name, value) VALUES " + prefs);
            try
            {
                Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", store);
                int rc = Program.Main(new[] { "--username=" + TestDb.Username, "--password=" + TestDb.Password,
                    "--server=" + TestDb.Host + ":" + TestDb.Port, "--database=" + TestDb.Database, "--files=" + ifc });
                Assert.Equal(0, rc);
                // A successful run leaves the file under Workspace/Model with its own name.
                Assert.True(File.Exists(Path.Combine(store, "Workspace", "Model", "Building.ifc")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", null);
                // The underscores are escaped because _ matches any one character in LIKE.
                Execute("DELETE FROM preferences WHERE name LIKE 'edm\\_ms\\_%'");
                Directory.Delete(store, true);
            }
        }

        [Fact]
        public void MissingParameterExitsWithOne()
        {
            // --database and --files are absent, so Main returns 1.
            Assert.Equal(1, Program.Main(new[] { "--username=anna", "--password=secret", "--server=localhost" }));
        }

        private static void Execute(string sql)
        {
            using (var connection = new NpgsqlConnection(TestDb.ConnectionString))
            {
                connection.Open();
                new NpgsqlCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }
}
