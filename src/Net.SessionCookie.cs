/*
 * Keeps the session cookie in the "Cookie" entry of session_ident, which SessionCookie exposes.
 * Clearing stores null instead of removing the key, and SessionCookieIsSet tests that entry for
 * non-null.
 */
using System.Net;
using System.Collections.Generic;

public partial class Net
{
    public void ClearSessionCookie()
    {
        this.session_ident["Cookie"] = null;
    }
    
    public void SetSessionCookie(string s)
    {
        this.session_ident["Cookie"] = s;
    }

    public Dictionary<string, string> SessionCookie 
    { 
        get 
        {
            return this.session_ident; 
        }
    }
    
    public string GetSessionCookie()
    {
        return this.session_ident["Cookie"];
    }

    public bool SessionCookieIsSet
    {
        get
        {
            return (this.session_ident["Cookie"] != null);
        }
    }
}
