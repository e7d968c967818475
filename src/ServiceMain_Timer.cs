/*
 * Declares the shared Master connections that Timer2 and Timer4 threads reuse and OnStop closes.
 */
using Microsoft.Web.Administration;
using System.Data.SqlClient;
using System.Security.AccessControl;
using System.Timers;
namespace AppAgent
{
    public partial class ServiceMain
    {

        private SqlConnection conTimer2 = null;
        private SqlConnection conTimer4 = null;
    }
}
