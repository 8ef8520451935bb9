/*
 * Collects a result hash, warning messages and error messages, then renders them as one JSON
 * object whose content depends on the status. Callers add entries and call setStatus in any order
 * before getResponse or ToString. The status starts at STATUS_OK because int fields default to 0.
 * Error status writes only errors, warning status writes warnings and result, and ok status writes
 * only result, so messages collected under another status are left out.
 */
using System;
using com.belrabex.std;

namespace com.belrabex.util.json
{
public class JsonAPIResponse
{
    public static int STATUS_OK = 0;
    public static int STATUS_WARNING = 1;
    public static int STATUS_ERROR = -1;

    private int status;
    private Hash<object> result;
    private Array<object> errors;
    private Array<object> warnings;

    public JsonAPIResponse()
    {
        this.result = new Hash<object>();
        this.errors = new Array<object>();
        this.warnings = new Array<object>();
    }

    public string getResponse()
    {
        Hash<object> answer = new Hash<object>();
        if (this.status == STATUS_ERROR)
        {
            answer.set("errors", this.errors);
            answer.set("status", "error");
        }
        if (this.status == STATUS_WARNING)
        {
            answer.set("warnings", this.warnings);
            answer.set("result", this.result);
            answer.set("status", "warning");
        }
        if (this.status == STATUS_OK)
        {
            answer.set("result", this.result);
            answer.set("status", "ok");
        }
        return JSon.encode(answer);
    }

    public void addResult(string key, string value)
    {
        this.result.set(key, value);
    }

    /// <summary>
    /// Replaces the hash, so entries added earlier with addResult are dropped and later addResult
    /// calls write into obj.
    /// </summary>
    public void setResult(Hash<object> obj)
    {
        this.result = obj;
    }

    public Hash<object> getResult()
    {
        // Returns null under error status even if entries were added.
        if (this.status == STATUS_ERROR)
        {
            return null;
        }
        else
        {
            return this.result;
        }
    }

    public void addWarning(string warning)
    {
        this.warnings.push(warning);
    }

    public void addError(string error)
    {
        this.errors.push(error);
    }

    public void setStatus(int status)
    {
        // Values other than the three constants are rejected, so getResponse matches exactly one
        // of its branches.
        if (status != STATUS_OK && status != STATUS_WARNING && status != STATUS_ERROR)
        {
            throw new Error("Invalid status code");
        }
        this.status = status;
    }

    public int getStatus()
    {
        return this.status;
    }
    
    override public string ToString()
    {
        return getResponse();
    }
}
}
