using System.Collections.Generic;
using System.ServiceModel;
using Calbevex.BELVIZA.API;
using Microsoft.Extensions.Configuration;

namespace CaptureManagerService
{
    /// <summary>
    /// The stand-in's one service instance: a workflow, its parameters and its results in memory.
    /// </summary>
    public class CaptureManagerStandIn : ICaptureManager
    {
        private readonly IConfiguration _configuration;
        private string _workflowName;
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();
        private Dictionary<string, string> _results = new Dictionary<string, string>();

        public CaptureManagerStandIn(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void LoadWorkflow(string workflowName, string cultureCode)
        {
            if (string.IsNullOrEmpty(workflowName))
            {
                throw new FaultException("No workflow name was given.");
            }
            _workflowName = workflowName;
            _parameters.Clear();
            _results.Clear();
        }

        public void AddWorkflowParameter(string activityName, string propertyName, string value)
        {
            _parameters[activityName + "." + propertyName] = value;
        }

        public void ExecuteWorkflow()
        {
            if (_workflowName == null)
            {
                throw new FaultException("No workflow is loaded.");
            }
            _results = new Dictionary<string, string>(_parameters);
        }

        public string GetWorkflowResult(string activityName, string propertyName)
        {
            string key = activityName + "." + propertyName;
            if (!_results.TryGetValue(key, out string value))
            {
                throw new FaultException("There is no result " + key + ".");
            }
            return value;
        }

        public Dictionary<string, string> GetWorkflowResults()
        {
            return _results;
        }

        public List<string> GetDocumentDeviceNames() => DeviceNames("Document");

        public List<string> GetPhotoDeviceNames() => DeviceNames("Photo");

        public List<string> GetSignatureDeviceNames() => DeviceNames("Signature");

        public List<string> GetFingerprintCaptureDeviceNames() => DeviceNames("FingerprintCapture");

        public List<string> GetFingerprintVerifyDeviceNames() => DeviceNames("FingerprintVerify");

        public List<string> GetIrisDeviceNames() => DeviceNames("Iris");

        public List<string> GetOtherDeviceNames() => DeviceNames("Other");

        public string GetProductKey()
        {
            throw new FaultException("No product key is installed.");
        }

        private List<string> DeviceNames(string kind)
        {
            return _configuration.GetSection("Devices:" + kind).Get<List<string>>() ?? new List<string>();
        }
    }
}
