using ModelStoreUpload;
using Xunit;

namespace Galtenix.Tests
{
    public class ModelStoreUploadTests
    {
        [Fact]
        public void ArgumentsTakeSeparateAndJoinedValues()
        {
            // M1: the upload reads its switches through Arguments.
            var args = new Arguments(new[] { "--username", "anna", "--password=secret", "/server:localhost", "--verbose" });
            Assert.Equal("anna", args["username"]);
            Assert.Equal("secret", args["PASSWORD"]);
            Assert.Equal("localhost", args["server"]);
            Assert.Equal("true", args["verbose"]);
            Assert.Null(args["files"]);
        }
    }
}
