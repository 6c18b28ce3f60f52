// Stand-in for ProductionStackTrace (outside library): the exception report text.
using System;
using System.Text;

namespace ProductionStackTrace
{
    public static class ExceptionReporting
    {
        /// <summary>Type, message and stack trace of the exception and each inner exception.</summary>
        public static string GetExceptionReport(Exception ex)
        {
            var sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e != ex)
                    sb.AppendLine("---> (Inner Exception)");
                sb.AppendLine(e.GetType().FullName + ": " + e.Message);
                if (e.StackTrace != null)
                    sb.AppendLine(e.StackTrace);
            }
            return sb.ToString();
        }
    }
}
