namespace DBAssessor.DatService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class LogErrorResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogErrorResponse", Namespace="http://www.sampleservices.example", Order=0)]
        public DBAssessor.DatService.LogErrorResponseBody Body;
        
        public LogErrorResponse() {
        }
        
        public LogErrorResponse(DBAssessor.DatService.LogErrorResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Register", Namespace="http://www.sampleservices.example", Order=0)]
        public DBAssessor.DatService.RegisterRequestBody Body;
        
        public RegisterRequest() {
        }
        
        public RegisterRequest(DBAssessor.DatService.RegisterRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterResponse", Namespace="http://www.sampleservices.example", Order=0)]
        public DBAssessor.DatService.RegisterResponseBody Body;
        
        public RegisterResponse() {
        }
        
        public RegisterResponse(DBAssessor.DatService.RegisterResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DatServicesSoapClient : System.ServiceModel.ClientBase<DBAssessor.DatService.DatServicesSoap>, DBAssessor.DatService.DatServicesSoap {
        
        public DatServicesSoapClient() {
        }
        
        public DatServicesSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public DatServicesSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DatServicesSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public DatServicesSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DBAssessor.DatService.CheckVersionResponse DBAssessor.DatService.DatServicesSoap.CheckVersion(DBAssessor.DatService.CheckVersionRequest request) {
            return base.Channel.CheckVersion(request);
        }

        public string CheckVersion(string token) {
            DBAssessor.DatService.CheckVersionRequest inValue = new DBAssessor.DatService.CheckVersionRequest();
            inValue.Body = new DBAssessor.DatService.CheckVersionRequestBody();
            inValue.Body.token = token;
            DBAssessor.DatService.CheckVersionResponse retVal = ((DBAssessor.DatService.DatServicesSoap)(this)).CheckVersion(inValue);
            return retVal.Body.CheckVersionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DBAssessor.DatService.LogErrorResponse DBAssessor.DatService.DatServicesSoap.LogError(DBAssessor.DatService.LogErrorRequest request) {
            return base.Channel.LogError(request);
        }
        
        public void LogError(int prodId, long revId, string msg, string details, string attachments, byte[] image) {
            DBAssessor.DatService.LogErrorRequest inValue = new DBAssessor.DatService.LogErrorRequest();
            inValue.Body = new DBAssessor.DatService.LogErrorRequestBody();
            inValue.Body.prodId = prodId;
            inValue.Body.revId = revId;
            inValue.Body.msg = msg;
            inValue.Body.details = details;
            inValue.Body.attachments = attachments;
            inValue.Body.image = image;
            ((DBAssessor.DatService.DatServicesSoap)(this)).LogError(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DBAssessor.DatService.RegisterResponse DBAssessor.DatService.DatServicesSoap.Register(DBAssessor.DatService.RegisterRequest request) {
            return base.Channel.Register(request);
        }
        
        public string Register(string token) {
            DBAssessor.DatService.RegisterRequest inValue = new DBAssessor.DatService.RegisterRequest();
            inValue.Body = new DBAssessor.DatService.RegisterRequestBody();
            inValue.Body.token = token;
            DBAssessor.DatService.RegisterResponse retVal = ((DBAssessor.DatService.DatServicesSoap)(this)).Register(inValue);
            return retVal.Body.RegisterResult;
        }
    }
}
