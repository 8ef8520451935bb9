/*
 * Wraps an ASP.NET response and records each header set through it in a Hash, so getHeader reads
 * back only headers added by setHeader, not those set elsewhere.
 */
using System.Web;
using Microsoft.Win32.SafeHandles;
using Microsoft.CSharp;
using com.belrabex.std;

namespace com.belrabex.system.service
{
    public class HttpResponse
    {
        private System.Web.HttpResponse res;
        private Hash<string> headers;

        public HttpResponse(System.Web.HttpResponse res)
        {
            this.headers = new Hash<string>();
            this.res = res;
        }

        public void setHeader(string name, string value)
        {
            this.headers.set(name, value);
            // AddHeader appends, so setting one name twice sends both values.
            res.AddHeader(name, value);
        }

        public void sendError(int num, string message)
        {
            // Errors are raised as an HttpException carrying the status code, so nothing after the
            // call runs.
            throw new HttpException(num, message);
        }

        public void writeBinary(Bytes data)
        {
            res.OutputStream.Write(data.getData(), 0, data.Length);
        }

        public void writeString(string s)
        {
            res.Write(s);
        }

        public void close()
        {
        }

        public string getHeader(string name)
        {
            return this.headers.get(name);
        }
    }
}
