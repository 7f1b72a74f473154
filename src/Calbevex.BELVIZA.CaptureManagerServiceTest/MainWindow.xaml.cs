/*
 * Builds a WCF client for the capture manager service from app settings when the window loads,
 * then lets each button forward text box input to one service call and show the reply or the
 * error. The Loaded handler reads the address, timeout, message size and license mode, sizes a
 * BasicHttpBinding, and for https adds transport security. Under LSA it also installs and attaches
 * a client certificate; under MA it adds a JWT endpoint behavior. All handlers share the Client
 * channel, and certificate loading reads the static license mode, so that mode must be set before
 * any certificate is opened.
 */
using Calbevex.BELVIZA.API;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using Calbevex.BELVIZA.Utilities;
using Calbevex.BELVIZA.Utilities.JWT;

namespace Calbevex.BELVIZA.CaptureManagerServiceTest
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null until the Loaded handler succeeds; if creating it fails, every button handler
        /// throws on it and the error goes to its own catch.
        /// </summary>
        private ICaptureManager Client;
        /// <summary>
        /// Minutes, not seconds: every timeout below is built as TimeSpan(0, DefaultTimeout, 0).
        /// </summary>
        private int DefaultTimeout = 3;
        /// <summary>
        /// Static, so a config value written here stays for every later window in the process.
        /// </summary>
        private static int DefaultMaxMessageSize = 300000;
        /// <summary>
        /// Read from the LicenseMode setting during Loaded; an absent setting leaves it null and
        /// the Equals calls on it then throw.
        /// </summary>
        private static string _licenseMode;
        private static string _protocol;

        /// <summary>
        /// Wires each button to its handler; the client itself is built later in MainWindow_Loaded,
        /// once the window has loaded.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            Loaded += MainWindow_Loaded;
            LoadButton.Click += LoadButton_Click;
            SetParmButton.Click += SetParmButton_Click;
            ExecuteButton.Click += ExecuteButton_Click;
            GetResultButton.Click += GetResultButton_Click;
            GetResultsButton.Click += GetResultsButton_Click;
            GetDevicesbutton.Click += GetDevicesButton_Click;
            GetProductKeyButton.Click += GetProductKeyButton_Click;
        }

        /// <summary>
        /// Common error sink for every handler: shows only the exception message, under the window
        /// title.
        /// </summary>
        private void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //make the WCF client
                Cursor = Cursors.Wait;

                // A missing or malformed clientAddress throws here, before any binding is built,
                // and the catch below shows it.
                var address = new EndpointAddress(new Uri(ConfigurationManager.AppSettings["clientAddress"]));
                int timeout;
                // TryParse yields 0 on missing or non-numeric text, so e.g. "abc" keeps the
                // default 3 minutes while "5" makes it 5 minutes.
                int.TryParse(ConfigurationManager.AppSettings["clientTimeout"], out timeout);
                if(timeout > 0)
                {
                    DefaultTimeout = timeout;
                }
                int maxMessageSize;
                // Same rule as the timeout: only a positive parsed value replaces 300000.
                int.TryParse(ConfigurationManager.AppSettings["maxMessageSize"], out maxMessageSize);
                if (maxMessageSize > 0)
                {
                    DefaultMaxMessageSize = maxMessageSize;
                }
                _protocol = GetProtocolFromAddress();
                _licenseMode = ConfigurationManager.AppSettings["LicenseMode"];
                // Every size limit and quota below uses the one value, so raising maxMessageSize
                // raises them all together.
                var binding = new BasicHttpBinding();
                binding.MaxReceivedMessageSize = DefaultMaxMessageSize;
                binding.MaxBufferPoolSize = DefaultMaxMessageSize;
                binding.MaxBufferSize = DefaultMaxMessageSize;
                XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
                readerQuotas.MaxArrayLength = DefaultMaxMessageSize;
                readerQuotas.MaxStringContentLength = DefaultMaxMessageSize;
                readerQuotas.MaxBytesPerRead = DefaultMaxMessageSize;
                readerQuotas.MaxNameTableCharCount = DefaultMaxMessageSize;
                binding.ReaderQuotas = readerQuotas;
                // Open, close, send and receive share a single limit, and the channel's operation
                // timeout below is set to the same value.
                binding.CloseTimeout = new TimeSpan(0, DefaultTimeout, 0);
                binding.OpenTimeout = new TimeSpan(0, DefaultTimeout, 0);
                binding.ReceiveTimeout = new TimeSpan(0, DefaultTimeout, 0);
                binding.SendTimeout = new TimeSpan(0, DefaultTimeout, 0);

                // The factory is given this same binding object, whose security settings are still
                // changed below, before CreateChannel runs.
                ChannelFactory<ICaptureManager> factory = new ChannelFactory<ICaptureManager>(binding, address);
                if (GetProtocolFromAddress().Equals("https", StringComparison.InvariantCultureIgnoreCase))
                {
                    binding.Security.Mode = BasicHttpSecurityMode.Transport;
                    // Plain http skips this block, so the client certificate is only used over
                    // https.
                    if (_licenseMode.Equals("LSA", StringComparison.InvariantCultureIgnoreCase))
                    {
                        //Call load certificate 
                        LoadCert();
                        // LoadCert runs first so the certificate is in the current user store
                        // before it is set as the credential.
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                        factory.Credentials.ClientCertificate.Certificate = GetCertificate(ConfigurationManager.AppSettings["certificate"]);
                    }
                }
                // Checked on its own, not under https, so the JWT behavior is added over plain
                // http as well.
                if (_licenseMode.Equals("MA", StringComparison.InvariantCultureIgnoreCase)) // add JWT token authentication
                {
                    factory.Endpoint.EndpointBehaviors.Add(new JwtCreationEndpointBehavior()); //JWT --> MA
                }

                // Done last, after security and behaviors are set, so the channel is made from the
                // finished configuration.
                Client = factory.CreateChannel();
                ((IContextChannel)Client).OperationTimeout = new TimeSpan(0, DefaultTimeout, 0);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                // Resets to the default cursor whether setup worked or not.
                Cursor = null;
            }
        }
        
        /// <summary>
        /// Adds the configured certificate file to the current user's personal store unless an
        /// equal one is already there.
        /// </summary>
        private void LoadCert()
        {
            var currentUserStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            X509Certificate2 cert = GetCertificate(ConfigurationManager.AppSettings["certificate"]);

            // Needs write access because the store may be changed; it is closed again after the
            // check.
            currentUserStore.Open(OpenFlags.ReadWrite);
            if (!currentUserStore.Certificates.Contains(cert))
            {
                currentUserStore.Add(cert);
            }
            currentUserStore.Close();
        }

        private string GetProtocolFromAddress()
        {
            return new Uri(ConfigurationManager.AppSettings["clientAddress"]).Scheme;
        }

        private EndpointIdentity CreateEndpointIdentity()
        {
            try
            {
                var localMachineStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                localMachineStore.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection matches = localMachineStore.Certificates.Find(X509FindType.FindByThumbprint, GetCertificate(ConfigurationManager.AppSettings["certificate"]).Thumbprint, false);
                X509Certificate2 cert = matches[0];
                localMachineStore.Close();
                return EndpointIdentity.CreateX509CertificateIdentity(cert);
            }

            catch (Exception ex)
            {
                ShowError(ex);
                return null;
            }
        }

        /// <summary>
        /// The argument is the certificate file setting; the password comes from GetCertificateKey,
        /// so _licenseMode must already be set.
        /// </summary>
        private static X509Certificate2 GetCertificate(String certificate)
        {
            return new X509Certificate2(certificate, GetCertificateKey());
        }

        /// <summary>
        /// Picks the certificate password by license mode: LSA decrypts the stored setting, MA asks
        /// CertificateCrypto, any other mode gives null.
        /// </summary>
        private static string GetCertificateKey()
        {
            if (_licenseMode.Equals("LSA", StringComparison.InvariantCultureIgnoreCase))
            {
                // Re-reads appSettings from disk so a password changed while the program runs is
                // picked up.
                ConfigurationManager.RefreshSection("appSettings");
                return CertificateCryptoPassword.Decrypt(ConfigurationManager.AppSettings["certificatePassword"]);
            }
            else if (_licenseMode.Equals("MA", StringComparison.InvariantCultureIgnoreCase))
            {
                return CertificateCrypto.getKey();
            }
            return null;

        }

        /// <summary>
        /// The workflow name and culture code are sent as typed, with no checks here.
        /// </summary>
        private void LoadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                Client.LoadWorkflow(WorkflowBox.Text, CultureCodeBox.Text);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

        private void SetParmButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                // Sends one activity, property and value triple per click; add several by clicking
                // again.
                Client.AddWorkflowParameter(ParmActivityBox.Text, ParmPropertyBox.Text, ParmValueBox.Text);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

        private void ExecuteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                // Takes no input; it runs whatever workflow and parameters the service already
                // holds from earlier calls.
                Client.ExecuteWorkflow();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

        private void GetResultButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                // Replaces the result box text, unlike the device and results handlers, which
                // append to it.
                ResultBox.Text = Client.GetWorkflowResult(ResultActivityBox.Text, ResultPropertyBox.Text);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

        private void GetResultsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                // Each pair is appended without clearing the box, so repeated clicks pile results
                // up.
                Dictionary<string, string> results = Client.GetWorkflowResults();
                foreach (KeyValuePair<String, String> kvp in results)
                {
                    ResultBox.Text += String.Format("Key:{0}\nValue:{1}\n", kvp.Key, kvp.Value);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// The seven lists are fetched in turn; if one call throws, the ones after it are not
        /// shown.
        /// </summary>
        private void GetDevicesButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                displayDevices("Document", Client.GetDocumentDeviceNames());
                displayDevices("Photo", Client.GetPhotoDeviceNames());
                displayDevices("Signature", Client.GetSignatureDeviceNames());
                displayDevices("FingerprintCapture", Client.GetFingerprintCaptureDeviceNames());
                displayDevices("FingerprintVerify", Client.GetFingerprintVerifyDeviceNames());
                displayDevices("Iris", Client.GetIrisDeviceNames());
                displayDevices("Other", Client.GetOtherDeviceNames());
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// Writes one "type: name" line per device; an empty list adds nothing.
        /// </summary>
        private void displayDevices(string deviceType, List<string> devices)
        {
            foreach (string device in devices)
            {
                ResultBox.Text += String.Format("{0}: {1}\n", deviceType, device);
            }
        }

        /// <summary>
        /// Overwrites the result box with the product key string the service returns.
        /// </summary>
        private void GetProductKeyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                ResultBox.Text = Client.GetProductKey();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            finally
            {
                Cursor = null;
            }
        }

    }
}
