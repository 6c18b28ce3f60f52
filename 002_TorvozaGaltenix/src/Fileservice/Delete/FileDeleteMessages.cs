#pragma warning disable 1591

// Messages of the FileDeletePortType: delete removes a stored file and returns false when there was none.
// Files are named by database, file table and file id.
namespace Torvoza.Galtenix.Fileservice.Delete {
    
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="delete", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class deleteRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="database")]
        public string database;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=1, Name="table")]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=2, Name="fileid")]
        public int fileid;
        
        public deleteRequest() {
        }
        
        public deleteRequest(string database, string table, int fileid) {
            this.database = database;
            this.table = table;
            this.fileid = fileid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="deleteResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public partial class deleteResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://files.service.example", Order=0, Name="return")]
        public bool @return;
        
        public deleteResponse() {
        }
        
        public deleteResponse(bool @return) {
            this.@return = @return;
        }
    }
}

#pragma warning restore 1591
