/*
 * Opens DotCMIS sessions over the AtomPub binding with NTLM authentication and supplies cache-free
 * operation contexts. CreateSession builds the parameters, sets process-wide TLS settings, then
 * calls the session factory. Failures are mapped to project exceptions unless the caller asks for
 * the raw exception, which CheckConnection does.
 */
using jalteRex.DotCMIS;
using jalteRex.Exceptions;
using jalteRex.Resources;
using DotCMIS;
using DotCMIS.Client;
using DotCMIS.Client.Impl;
using DotCMIS.Enums;
using DotCMIS.Exceptions;
using NLog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;

namespace jalteRex.DotCMIS
{
    public class SessionUtils
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// In milliseconds: 60000 is one minute to connect and 7200000 is two hours to read.
        /// </summary>
        private const string CONNECT_TIMEOUT = "60000";
        private const string READ_TIMEOUT = "7200000";

        /// <summary>
        /// Changes static ServicePointManager settings, so every HTTP connection in the process is
        /// affected. Only TLS 1.2 is offered, and a server certificate is accepted only when
        /// validation reported no errors.
        /// </summary>
        private static void SetSslParameters()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }

        public static ISession CreateSession(Uri atomPubUrl, string user, string password, string repositoryId, bool throwDortaRexException = true)
        {
            // create a session
            ISession session;
            var sessionParameters = GetPropertiesToCreateSession(atomPubUrl, user, password, repositoryId);
            SetSslParameters();
            try
            {
                 session = SessionFactory.NewInstance().CreateSession(sessionParameters);
            }
            catch (Exception ex)
            {
                // With throwDortaRexException false the raw exception is rethrown, so callers can
                // inspect the original failure.
                if (throwDortaRexException && !(ex is DortaRexGeneralException))
                {
                    // A CmisNotSupportedException from the factory is reported as a credentials
                    // problem.
                    if (ex is CmisNotSupportedException)
                    {
                        throw new DortaRexCredentialsException(ex);
                    }

                    throw new DortaRexGeneralException(ex);
                }
                throw;
            }
            ClassLogger.Trace(LogMessages.SessionCreated, user, atomPubUrl.AbsoluteUri);

            return session;
        }

        /// <summary>
        /// Succeeds by returning normally and discards the session; any failure surfaces as the
        /// exception from the factory, unwrapped.
        /// </summary>
        public static void CheckConnection(Uri atomPubUrl, string user, string password, string repositoryId)
        {
            CreateSession(atomPubUrl, user, password, repositoryId, false);
        }

        /// <summary>
        /// The last entry names the NTLM authentication provider class through its string key.
        /// </summary>
        public static Dictionary<string, string> GetPropertiesToCreateSession(Uri atomPubUrl, string user, string password, string repositoryId)
        {
            return new Dictionary<string, string>(7)
            {
                [SessionParameter.BindingType] = BindingType.AtomPub,
                [SessionParameter.ConnectTimeout] = CONNECT_TIMEOUT,
                [SessionParameter.ReadTimeout] = READ_TIMEOUT,
                [SessionParameter.AtomPubUrl] = atomPubUrl.AbsoluteUri,
                [SessionParameter.User] = user,
                [SessionParameter.Password] = password,
                [SessionParameter.RepositoryId] = repositoryId,
                ["org.apache.chemistry.dotcmis.binding.auth.classname"] = "DotCMIS.Binding.NtlmAuthenticationProvider"
            };
        }

        /// <summary>
        /// Caching is turned off, so each read made with this context goes to the server.
        /// GetFolder, CreateFolder and PolicyExists use it for lookups whose answers change as
        /// folders and policies are created.
        /// </summary>
        public static IOperationContext CreateOperationContext(ISession session)
        {
            var operationContext = session.CreateOperationContext();
            operationContext.CacheEnabled = false;

            return operationContext;
        }

    }
}
