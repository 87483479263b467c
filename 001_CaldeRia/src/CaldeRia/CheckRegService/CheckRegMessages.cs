namespace CaldeRia.CheckRegService {


    /// <summary> The registration the licence check service is asked about. </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName = "Check", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class CheckRequest {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string email;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 1)]
        public string registrationCode;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 2)]
        public string licenseKey;

        public CheckRequest() {
        }

        public CheckRequest(string email, string registrationCode, string licenseKey) {
            this.email = email;
            this.registrationCode = registrationCode;
            this.licenseKey = licenseKey;
        }
    }

    /// <summary> The service's answer: the signed licence. </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName = "CheckResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public partial class CheckResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace = "http://tempuri.org/", Order = 0)]
        public string CheckResult;
    }
}
