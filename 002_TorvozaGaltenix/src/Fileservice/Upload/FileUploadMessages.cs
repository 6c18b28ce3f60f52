namespace Torvoza.Galtenix.Fileservice.Upload {

    // Message types of the file service (http://files.service.example), with the parts the
    // FileDownloadManager / FileUploadManager send and read.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://files.service.example")]
    public class Exception1 {
        public string Message { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="create", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class createRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string filename;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="createResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class createResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="append", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class appendRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public byte[] data;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="appendResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class appendResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="appendBase64", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class appendBase64Request {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string data;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="appendBase64Response", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class appendBase64Response {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="appendFinished", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class appendFinishedRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public int size;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="appendFinishedResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class appendFinishedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="replace", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class replaceRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public int fileid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string table;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="replaceResponse", WrapperNamespace="http://files.service.example", IsWrapped=true)]
    public class replaceResponse {
    }
}
