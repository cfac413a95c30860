namespace KNmPlssgBD.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Xunit;

    [Collection("AppServer")]
    public class KNmPlssgTests
    {
        private readonly AppServerHost server;

        public KNmPlssgTests(AppServerHost server)
        {
            this.server = server;
        }

        [Fact]
        public void ProgramLoginLogsTheUserIn()
        {
            // A bare KNmPlssg rather than server.Client(), because this test makes the login
            // itself.
            using (KNmPlssg client = new KNmPlssg())
            {
                client.Set_Appserver("localhost", server.Port);
                object dataOut;
                string error;
                Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void GenericReturnsTheServiceResult()
        {
            using (KNmPlssg client = server.Client())
            {
                object dataOut;
                Assert.Equal(3, client.Generic(new object[] { "a", "b", 3 }, out dataOut));
                Assert.Equal(new object[] { 3, "b", "a" }, dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServerDate()
        {
            using (KNmPlssg client = server.Client())
            {
                // A minute either side, since the server reads the clock at some point while the
                // call runs, not at the moment the test does.
                Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            using (KNmPlssg client = server.Client())
            {
                // Drops the login line and anything older, so the check sees only this call.
                server.Printed();
                client.ActualizarSalidas("NM001");
                Assert.Contains("ActualizarSalidas: 'NM001'", server.Printed());
            }
        }

        [Fact]
        public void AsignaEmpresaReachesTheServer()
        {
            using (KNmPlssg client = server.Client())
            {
                server.Printed();
                client.AsignaEmpresa(new object[] { "01", 7 });
                Assert.Contains("AsignaEmpresa: {'01', '7'}", server.Printed());
            }
        }

        [Fact]
        public void BuscarPathProgramaArregloReturnsOnePathAProgram()
        {
            using (KNmPlssg client = server.Client())
            {
                object dataOut;
                client.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "U", "ana", out dataOut);
                Assert.Equal(new object[] { "NM001.exe", "NM002.exe" }, dataOut);
            }
        }

        [Fact]
        public void GenerarRMTReturnsTheServiceResult()
        {
            using (KNmPlssg client = server.Client())
            {
                Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
            }
        }

        [Fact]
        public void EjecutarSQLReturnsTheServiceOutput()
        {
            using (KNmPlssg client = server.Client())
            {
                object dataOut;
                string error;
                Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1" }, dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void AS_GetRecordsSendsParamsAndResetsThem()
        {
            using (KNmPlssg client = server.Client())
            {
                int recsOut;
                object parameters = new object[] { 1, 2 };
                object ownerData = "";
                Assert.Equal("select *", client.AS_GetRecords("p", -1, out recsOut, 0, "select *", ref parameters, ref ownerData));
                Assert.Equal(2, recsOut);
                Assert.Equal("", parameters);
            }
        }

        [Fact]
        public void AS_ApplyUpdatesTurnsANullResultIntoDBNull()
        {
            using (KNmPlssg client = server.Client())
            {
                int errorCount;
                object ownerData = "";
                Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("p", "delta", 0, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);
            }
        }

        [Fact]
        public void AS_ApplyUpdatesAndEjecutarSQLAreNotSentAgainAfterATimeout()
        {
            using (KNmPlssg client = server.Client())
            {
                server.Printed();
                // The client gives up after one second while the server holds this call for three,
                // so the client sees a timeout although the call still runs.
                server.HoldPastTimeout(client, "AS_ApplyUpdates");
                int errorCount;
                object ownerData = "";
                Assert.EndsWith("por favor ingrese nuevamente", Assert.Throws<COMException>(() => client.AS_ApplyUpdates("p", "delta", 0, out errorCount, ref ownerData)).Message);
            }
            using (KNmPlssg client = server.Client())
            {
                server.HoldPastTimeout(client, "EjecutarSQL");
                object dataOut;
                string error;
                Assert.EndsWith("por favor ingrese nuevamente", Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "update t set n = n + 1" }, out dataOut, out error)).Message);
            }
            // Lets the held EjecutarSQL call wake and print its line before the log is read.
            Thread.Sleep(3000);
            string printed = server.Printed();
            // One line for each operation means the client did not send either call again after
            // its timeout; the second client's login line is not counted.
            Assert.Single(Regex.Matches(printed, "AS_ApplyUpdates:"));
            Assert.Single(Regex.Matches(printed, "EjecutarSQL:"));
        }

        [Fact]
        public void AS_ExecuteKeepsParamsForAS_GetParamsAndAS_GetProviderNames()
        {
            using (KNmPlssg client = server.Client())
            {
                object parameters = "x";
                object ownerData = "";
                client.AS_Execute("p1", "exec", ref parameters, ref ownerData);
                Assert.Equal("exec", ownerData);
                Assert.Equal("x", client.AS_GetParams("p1", ref ownerData));
                client.AS_GetParams("p2", ref ownerData);
                Assert.Equal("p1,p2", client.AS_GetProviderNames());
            }
        }

        [Fact]
        public void AS_RowRequestAndAS_DataRequestReturnTheServiceResults()
        {
            using (KNmPlssg client = server.Client())
            {
                object ownerData = "";
                Assert.Equal("row", client.AS_RowRequest("p", "row", 1, ref ownerData));
                // RowRequest echoes the row, and DataRequest returns the item count, 2.
                Assert.Equal(2, client.AS_DataRequest("p", new object[] { 1, 2 }));
            }
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            KNmPlssg client = server.Client();
            client.Dispose();
            object dataOut;
            // The call after Dispose is expected to fail, with the channel's exception named in
            // the COMException text.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut)).Message);
        }

        [Fact]
        public void DBNullAndSingleValuesAreSentAsArrays()
        {
            using (KNmPlssg client = server.Client())
            {
                object dataOut;
                // DBNull is expected to go out as the array {""}; reversing one item leaves it as
                // it was.
                client.Generic(DBNull.Value, out dataOut);
                Assert.Equal(new object[] { "" }, dataOut);
                server.Printed();
                client.AS_DataRequest("p", DBNull.Value);
                Assert.Contains("AS_DataRequest: 'p', {''}", server.Printed());
                int recsOut;
                object parameters = DBNull.Value;
                object ownerData = "";
                Assert.Equal("", client.AS_GetRecords("p", 0, out recsOut, 0, null, ref parameters, ref ownerData));
                Assert.Contains("AS_GetRecords: 'p', '0', '0', '', {''}", server.Printed());
                parameters = 5;
                client.AS_GetRecords("p", 0, out recsOut, 0, "c", ref parameters, ref ownerData);
                // A single value, 5, is expected to go out as the one-item array {5}.
                Assert.Contains("AS_GetRecords: 'p', '0', '0', 'c', {'5'}", server.Printed());
            }
        }

        [Fact]
        public void AServiceFaultReachesTheCallerWithItsText()
        {
            using (KNmPlssg client = new KNmPlssg())
            {
                client.Set_Appserver("localhost", server.Port);
                Assert.Equal("GenerarRMT: the session has no login", Assert.Throws<COMException>(() => client.GenerarRMT(new object[0])).Message);
            }
        }

        [Fact]
        public void ANonArrayArgumentIsReportedAsInvalidCast()
        {
            using (KNmPlssg client = server.Client())
            {
                object dataOut;
                string error;
                // A string where an array is expected should give a message that starts with the
                // exception's full type name.
                Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => client.EjecutarSQL("select 1", out dataOut, out error)).Message);
            }
        }

        [Fact]
        public void ProgramLoginWithoutUserReturnsTheServerError()
        {
            using (KNmPlssg client = new KNmPlssg())
            {
                client.Set_Appserver("localhost", server.Port);
                object dataOut;
                string error;
                Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Equal("ProgramLogin: no user was given", error);
            }
        }

        [Fact]
        public void AfterARestartOnlyReconnectingMembersLogInAgain()
        {
            using (KNmPlssg reconnecting = server.Client())
            using (KNmPlssg generic = server.Client())
            {
                // Aborting the host drops both clients' sessions; the new host starts with no
                // logins.
                server.Restart();
                server.Printed();
                int recsOut;
                object parameters = new object[] { 1 };
                object ownerData = "";
                Assert.Equal("select *", reconnecting.AS_GetRecords("p", 0, out recsOut, 0, "select *", ref parameters, ref ownerData));
                // The reconnecting member is expected to log in again with the user last given,
                // ana, before it repeats its call.
                Assert.Contains("ProgramLogin: {'ana'}", server.Printed());
                object dataOut;
                // Generic does not reconnect, so it is expected to fail with the inactivity
                // message instead.
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut)).Message);
            }
        }
    }
}
