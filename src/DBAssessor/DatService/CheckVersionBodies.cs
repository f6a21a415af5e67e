namespace DBAssessor.DatService
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.evravex.com")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CheckVersionRequestBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string token;
        
        public CheckVersionRequestBody()
        {
        }
        
        public CheckVersionRequestBody(string token)
        {
            this.token = token;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.evravex.com")]
    public class CheckVersionResponseBody
    {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string CheckVersionResult;
        
        public CheckVersionResponseBody()
        {
        }
        
        public CheckVersionResponseBody(string CheckVersionResult)
        {
            this.CheckVersionResult = CheckVersionResult;
        }
    }
}
