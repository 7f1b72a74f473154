/*
 * Checks both utilities against outside parties: Decrypt against a value made by openssl, and the
 * JWT behavior against a bare HttpListener that plays the service, captures the Authorization
 * header of one ExecuteWorkflow call and answers with an empty SOAP response.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using Calbevex.BELVIZA.API;
using Calbevex.BELVIZA.Utilities;
using Calbevex.BELVIZA.Utilities.JWT;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Calbevex.BELVIZA.Utilities.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void Decrypt_ReturnsThePasswordEncryptedByOpenssl()
        {
            // printf '%s' 'certificate password' | openssl enc -aes-256-cbc -K ... -iv ... -base64 -A
            Assert.Equal("certificate password", CertificateCryptoPassword.Decrypt("ncmjjcN4C/ddXys4JapbKChZhWCw5pCE51IQnqGSc1V="));
        }

        [Fact]
        public async Task JwtCreationEndpointBehavior_SendsABearerTokenSignedWithTheKey()
        {
            // Binding to port 0 lets the system choose a free port, which is released at once so
            // that HttpListener can take it.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string address = "http://localhost:" + ((IPEndPoint)port.LocalEndpoint).Port + "/CaptureManager.svc/";
            port.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();

            var factory = new ChannelFactory<ICaptureManager>(new BasicHttpBinding(), new EndpointAddress(address));
            factory.Endpoint.EndpointBehaviors.Add(new JwtCreationEndpointBehavior());
            // The proxy call blocks until a reply arrives, so it runs on another task while this
            // one answers it.
            Task call = Task.Run(() => factory.CreateChannel().ExecuteWorkflow());

            HttpListenerContext context = await listener.GetContextAsync();
            string authorization = context.Request.Headers["Authorization"];
            // An empty ExecuteWorkflowResponse in the default tempuri.org namespace is what the
            // client expects from the void operation, so the call ends without a fault.
            byte[] reply = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ExecuteWorkflowResponse xmlns=\"http://tempuri.org/\"/></s:Body></s:Envelope>");
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
            await call;
            listener.Stop();

            Assert.StartsWith("Bearer ", authorization);
            // Validation passes only if the certificateKey setting of the test configuration
            // decrypts to this text; the lifetime is still checked, while issuer and audience are
            // turned off because the token has neither.
            new JwtSecurityTokenHandler().ValidateToken(authorization.Substring("Bearer ".Length), new TokenValidationParameters
            {
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes("a key of thirty-two bytes or more for HS256")),
                ValidateIssuer = false,
                ValidateAudience = false,
            }, out SecurityToken token);
            Assert.Equal(Environment.UserName, ((JwtSecurityToken)token).Subject);
        }
    }
}
