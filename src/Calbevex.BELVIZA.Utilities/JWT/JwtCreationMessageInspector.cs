/*
 * Adds a bearer token to each outgoing WCF request of the client it is attached to:
 * BeforeSendRequest builds a new JWT every time, finds or creates the request's HTTP header
 * property and writes the Authorization header into it, while AfterReceiveReply leaves the reply
 * alone.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Security.Claims;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace Calbevex.BELVIZA.Utilities.JWT
{
    /// <summary>
    /// Puts "Authorization: Bearer token" on each request: a JWT naming the current user, valid for five minutes,
    /// signed HS256 with the UTF-8 bytes of the MA key.
    /// </summary>
    internal class JwtCreationMessageInspector : IClientMessageInspector
    {
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(CertificateCrypto.getKey()));
            // The token carries only the sub claim and an expiry; no issuer or audience is set.
            var token = new JwtSecurityToken(
                claims: new[] { new Claim(JwtRegisteredClaimNames.Sub, Environment.UserName) },
                expires: DateTime.UtcNow.AddMinutes(5),
                signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));

            object property;
            HttpRequestMessageProperty httpRequest;
            // Reusing an HTTP property already on the message keeps headers that other code put
            // there; a new one is added only when none exists.
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                httpRequest = (HttpRequestMessageProperty)property;
            }
            else
            {
                httpRequest = new HttpRequestMessageProperty();
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequest);
            }
            // The indexer replaces any Authorization value already present.
            httpRequest.Headers[HttpRequestHeader.Authorization] = "Bearer " + new JwtSecurityTokenHandler().WriteToken(token);
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }
}
