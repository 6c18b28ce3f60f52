#pragma warning disable 1591

// Messages of the FileDownloadPortType: start opens a stored file and returns its handle; read returns its next block, an empty block at the end.
// Files are named by database, file table and file id.
namespace Torvoza.Galtenix.Fileservice.Download {
    
    /// <summary>
    /// Detail of a fault the file service sends (element Exception).
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Exception", Namespace="http://files.service.example")]
    public partial class Exception1 {
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string message;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="start", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class startRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="database")]
        public string database;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="table")]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=2, Name="fileid")]
        public int fileid;
        
        public startRequest() {
        }
        
        public startRequest(string database, string table, int fileid) {
            this.database = database;
            this.table = table;
            this.fileid = fileid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="startResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class startResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public string @return;
        
        public startResponse() {
        }
        
        public startResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="read", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class readRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="handle")]
        public string handle;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="length")]
        public int length;
        
        public readRequest() {
        }
        
        public readRequest(string handle, int length) {
            this.handle = handle;
            this.length = length;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="readResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class readResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public byte[] @return;
        
        public readResponse() {
        }
        
        public readResponse(byte[] @return) {
            this.@return = @return;
        }
    }
}

#pragma warning restore 1591
