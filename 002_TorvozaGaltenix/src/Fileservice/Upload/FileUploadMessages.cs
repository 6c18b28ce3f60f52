#pragma warning disable 1591

// Messages of the FileUploadPortType: create/replace open an upload of a new or of a stored file and return its handle; append/appendBase64 add blocks and return the bytes received; appendFinished stores the file.
// Files are named by database, file table and file id.
namespace Torvoza.Galtenix.Fileservice.Upload {
    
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="create", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class createRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="database")]
        public string database;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="table")]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=2, Name="fileid")]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=3, Name="filename")]
        public string filename;
        
        public createRequest() {
        }
        
        public createRequest(string database, string table, int fileid, string filename) {
            this.database = database;
            this.table = table;
            this.fileid = fileid;
            this.filename = filename;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class createResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public string @return;
        
        public createResponse() {
        }
        
        public createResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="replace", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class replaceRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="database")]
        public string database;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="table")]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=2, Name="fileid")]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=3, Name="filename")]
        public string filename;
        
        public replaceRequest() {
        }
        
        public replaceRequest(string database, string table, int fileid, string filename) {
            this.database = database;
            this.table = table;
            this.fileid = fileid;
            this.filename = filename;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="replaceResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class replaceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public string @return;
        
        public replaceResponse() {
        }
        
        public replaceResponse(string @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="append", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class appendRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="handle")]
        public string handle;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="data")]
        public byte[] data;
        
        public appendRequest() {
        }
        
        public appendRequest(string handle, byte[] data) {
            this.handle = handle;
            this.data = data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class appendResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public long @return;
        
        public appendResponse() {
        }
        
        public appendResponse(long @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendBase64", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class appendBase64Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="handle")]
        public string handle;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="data")]
        public string data;
        
        public appendBase64Request() {
        }
        
        public appendBase64Request(string handle, string data) {
            this.handle = handle;
            this.data = data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendBase64Response", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class appendBase64Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public long @return;
        
        public appendBase64Response() {
        }
        
        public appendBase64Response(long @return) {
            this.@return = @return;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendFinished", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class appendFinishedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="handle")]
        public string handle;
        
        public appendFinishedRequest() {
        }
        
        public appendFinishedRequest(string handle) {
            this.handle = handle;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="appendFinishedResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class appendFinishedResponse {
        
        
        public appendFinishedResponse() {
        }
    }
}

#pragma warning restore 1591
