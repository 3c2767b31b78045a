/*
 * The test classes that take ServiceFixture through IClassFixture get one instance per class, so
 * each such class has its own server and data. The fixture picks a free loopback port, starts the
 * StubServer Server on it from seed.json beside the test assembly, and writes that address into
 * the config file. It then signs in, so that Token, which reads the static token info, has a
 * value. The config file and ApplicationVariable are static and shared, so whichever fixture wrote
 * last is the one every model call uses.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CDCD_JasonSerielData;
using CDCS_Static;
using CDCS_Util;
using StubServer;

namespace EvbeLia.Tests
{
    /// <summary>
    /// Starts the service stand-in from its seed with a NAS folder, points the settings (NAS account
    /// included) at it, signs in and sets a local workspace.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public readonly Server Server;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private readonly string url;

        public ServiceFixture()
        {
            int port = FreePort();
            // Server is given the seed text itself, not a path, plus the folder where it keeps NAS
            // files.
            Server = new Server(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json")), Path.Combine(Folder, "nas"));
            Server.Start(port);
            url = "http://127.0.0.1:" + port + "/";
            // The service, sign-in and NAS addresses all point at this one server, so it must
            // answer all three kinds of request.
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, url, CommonUtil.GetConfigFile());
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.OAUTH_URL_KEY, url, CommonUtil.GetConfigFile());
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.NAS_URL_KEY, url, CommonUtil.GetConfigFile());
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.NAS_USER_KEY, "cdcnas", CommonUtil.GetConfigFile());
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.NAS_PASSWORD_KEY, "nas2026", CommonUtil.GetConfigFile());
            ApplicationVariable.workSpace = Path.Combine(Folder, "ws");
            // Sign-in has to come after the addresses are written. loginVertify returns a
            // Hashtable, and its tokeninfo entry holds the TokenInfo.
            Hashtable login = new LoginModel().loginVertify("zhangsan", "123456");
            ApplicationVariable.tokenInfo = (TokenInfo)login["tokeninfo"];
        }

        private static int FreePort()
        {
            // Port 0 asks the OS for any free port. The listener is stopped at once so the server
            // or a test can bind to it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// runs the action with the service address (not the NAS one) at a closed port, so each
        /// service call fails
        /// </summary>
        public void WithoutService(Action action)
        {
            // Afterwards this restores the fixture's own url, not whatever value the file held
            // before.
            IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, "http://127.0.0.1:" + FreePort() + "/", CommonUtil.GetConfigFile());
            try { action(); }
            finally { IniUtil.WriteValue(CommonConstant.COMMOM_SECTION, CommonConstant.SERVICE_URL_KEY, url, CommonUtil.GetConfigFile()); }
        }

        public string Token
        {
            // The token is read from the static field on each call, so a sign-in made by any other
            // fixture changes what this returns.
            get { return ApplicationVariable.tokenInfo.access_token; }
        }

        public void Dispose()
        {
            // The server is stopped first, then Folder is removed along with the NAS files and the
            // workspace under it.
            Server.Stop();
            Directory.Delete(Folder, true);
        }
    }
}
