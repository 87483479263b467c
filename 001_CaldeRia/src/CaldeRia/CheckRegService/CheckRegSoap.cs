namespace CaldeRia.CheckRegService {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(
        ConfigurationName = "CheckRegService.CheckRegSoap"
        )]
    public interface CheckRegSoap {
	    
	    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Check", ReplyAction="*")]
	    CheckResponse Check(CheckRequest request);
	    
	    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/Check", ReplyAction="*")]
	    System.Threading.Tasks.Task<CheckResponse> CheckAsync(CheckRequest request);
	    
    }

}
