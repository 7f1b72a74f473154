using System.Collections.Generic;
using System.ServiceModel;

namespace Calbevex.BELVIZA.API
{
    /// <summary>
    /// The BELVIZA CaptureManager service contract: load a workflow, give it parameters, execute it,
    /// read its results, list the capture devices and get the product key.
    /// </summary>
    [ServiceContract]
    public interface ICaptureManager
    {
        /// <summary>
        /// No namespace is named on the contract, so the WCF default namespace is used; the canned
        /// reply in the utilities test repeats it.
        /// </summary>
        [OperationContract]
        void LoadWorkflow(string workflowName, string cultureCode);

        [OperationContract]
        void AddWorkflowParameter(string activityName, string propertyName, string value);

        /// <summary>
        /// Renaming an operation changes its SOAP action and body element names, such as the
        /// ExecuteWorkflowResponse element that the test writes by hand.
        /// </summary>
        [OperationContract]
        void ExecuteWorkflow();

        [OperationContract]
        string GetWorkflowResult(string activityName, string propertyName);

        [OperationContract]
        Dictionary<string, string> GetWorkflowResults();

        [OperationContract]
        List<string> GetDocumentDeviceNames();

        [OperationContract]
        List<string> GetPhotoDeviceNames();

        [OperationContract]
        List<string> GetSignatureDeviceNames();

        [OperationContract]
        List<string> GetFingerprintCaptureDeviceNames();

        [OperationContract]
        List<string> GetFingerprintVerifyDeviceNames();

        [OperationContract]
        List<string> GetIrisDeviceNames();

        [OperationContract]
        List<string> GetOtherDeviceNames();

        [OperationContract]
        string GetProductKey();
    }
}
