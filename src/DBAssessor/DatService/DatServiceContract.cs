namespace DBAssessor.DatService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.sampleservices.example", ConfigurationName="DatService.DatServicesSoap")]
    public interface DatServicesSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sampleservices.example/CheckVersion", ReplyAction="*")]
        DBAssessor.DatService.CheckVersionResponse CheckVersion(DBAssessor.DatService.CheckVersionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sampleservices.example/LogError", ReplyAction="*")]
        DBAssessor.DatService.LogErrorResponse LogError(DBAssessor.DatService.LogErrorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.sampleservices.example/Register", ReplyAction="*")]
        DBAssessor.DatService.RegisterResponse Register(DBAssessor.DatService.RegisterRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CheckVersionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckVersion", Namespace="http://www.sampleservices.example", Order=0)]
        public DBAssessor.DatService.CheckVersionRequestBody Body;
        
        public CheckVersionRequest() {
        }
        
        public CheckVersionRequest(DBAssessor.DatService.CheckVersionRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class CheckVersionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="CheckVersionResponse", Namespace="http://www.sampleservices.example", Order=0)]
        public DBAssessor.DatService.CheckVersionResponseBody Body;
        
        public CheckVersionResponse() {
        }
        
        public CheckVersionResponse(DBAssessor.DatService.CheckVersionResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LogErrorRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogError", Namespace="http://www.sampleservices.example", Order=0)]
        public DBAssessor.DatService.LogErrorRequestBody Body;
        
        public LogErrorRequest() {
        }
        
        public LogErrorRequest(DBAssessor.DatService.LogErrorRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.sampleservices.example")]
    public class LogErrorRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int prodId;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public long revId;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string msg;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string details;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string attachments;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public byte[] image;
        
        public LogErrorRequestBody() {
        }
        
        public LogErrorRequestBody(int prodId, long revId, string msg, string details, string attachments, byte[] image) {
            this.prodId = prodId;
            this.revId = revId;
            this.msg = msg;
            this.details = details;
            this.attachments = attachments;
            this.image = image;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class LogErrorResponseBody {
        
        public LogErrorResponseBody() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.sampleservices.example")]
    public class RegisterRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string token;
        
        public RegisterRequestBody() {
        }
        
        public RegisterRequestBody(string token) {
            this.token = token;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.sampleservices.example")]
    public class RegisterResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string RegisterResult;
        
        public RegisterResponseBody() {
        }
        
        public RegisterResponseBody(string RegisterResult) {
            this.RegisterResult = RegisterResult;
        }
    }
}
